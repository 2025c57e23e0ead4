// Stand-in for DOTween (DG.Tweening), not its code: tweens that run over time on the engine stand-in's frame loop
// and end on their final value, with the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack, Flash }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum UpdateType { Normal, Late, Fixed, Manual }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, started, killed, completed, backwards, unscaled;
        internal Sequence parent;
        internal TweenCallback onStart, onComplete, onUpdate, onKill;
        public float timeScale = 1f;

        /// <summary>The whole length: the delay and every loop (-1 for endless loops).</summary>
        internal float Full { get { return loops < 0 ? -1f : delay + Length * loops; } }
        internal virtual float Length { get { return duration; } }

        internal void Tick(float dt)
        {
            if (killed || !playing) return;
            if (target is UnityEngine.Object && !(UnityEngine.Object)target) { Kill(); return; }
            elapsed += backwards ? -dt * timeScale : dt * timeScale;
            if (elapsed < 0) elapsed = 0;
            Goto(elapsed);
        }

        internal void Goto(float time)
        {
            if (time < delay && !started) return;
            if (!started)
            {
                started = true;
                Begin();
                if (onStart != null) onStart();
            }
            float local = Math.Max(0f, time - delay);
            float len = Length;
            bool done = loops >= 0 && local >= len * loops;
            int loop = len <= 0 ? 0 : (int)(local / len);
            float t = len <= 0 ? 1f : (local - loop * len) / len;
            if (done) { loop = Math.Max(0, loops - 1); t = 1f; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(t, loop);
            if (onUpdate != null) onUpdate();
            if (backwards && time <= 0f) { playing = false; return; }
            if (done && !completed && !backwards)
            {
                completed = true;
                playing = false;
                if (onComplete != null) onComplete();
                if (autoKill && parent == null) Kill();
            }
        }

        internal virtual void Begin() { }
        internal abstract void Apply(float t, int loop);

        public void Kill() { Kill(false); }
        public void Kill(bool complete)
        {
            if (killed) return;
            if (complete && !completed) { Goto(Full < 0 ? delay + Length : Full); }
            killed = true;
            TweenManager.Remove(this);
            if (onKill != null) onKill();
        }
        public void PlayForward() { playing = true; backwards = false; }
        public void PlayBackwards() { playing = true; backwards = true; completed = false; }
        public void Restart() { elapsed = 0; completed = false; playing = true; backwards = false; Goto(0f); }
        public void Complete() { if (!completed) Goto(Full < 0 ? delay + Length : Full); }
        public bool IsActive() { return !killed; }
        public bool IsPlaying() { return !killed && playing; }
        public float Duration() { return Length; }
        public float Elapsed() { return elapsed; }
    }

    public class Tweener : Tween
    {
        internal Func<float[]> getter;
        internal Action<float[]> setter;
        internal float[] startValue, endValue;
        internal bool relative, from;
        internal Func<float, float, float, float> lerp = (a, b, t) => a + (b - a) * t;

        internal override void Begin()
        {
            startValue = getter();
            if (relative) endValue = endValue.Select((v, i) => v + startValue[i]).ToArray();
            if (from) { float[] s = startValue; startValue = endValue; endValue = s; }
        }
        internal override void Apply(float t, int loop)
        {
            float e = Easing.Evaluate(ease, t);
            float[] v = new float[endValue.Length];
            for (int i = 0; i < v.Length; i++)
            {
                float a = startValue[i], b = endValue[i];
                if (loopType == LoopType.Incremental) { a += (b - startValue[i]) * loop; b += (endValue[i] - startValue[i]) * loop; }
                v[i] = lerp(a, b, e);
            }
            setter(v);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        float lastStart;
        float lastTime;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }
        internal override float Length
        {
            get
            {
                float end = callbacks.Count > 0 ? callbacks.Max(c => c.Key) : 0f;
                foreach (KeyValuePair<float, Tween> i in items) end = Math.Max(end, i.Key + Math.Max(0f, i.Value.Full));
                return Math.Max(end, duration);
            }
        }
        Sequence Add(float at, Tween t)
        {
            if (t == null) return this;
            TweenManager.Remove(t);
            t.parent = this;
            items.Add(new KeyValuePair<float, Tween>(at, t));
            return this;
        }
        public Sequence Append(Tween t) { lastStart = Length; return Add(lastStart, t); }
        public Sequence Join(Tween t) { return Add(lastStart, t); }
        public Sequence Insert(float atPosition, Tween t) { return Add(atPosition, t); }
        public Sequence Prepend(Tween t)
        {
            float d = Math.Max(0f, t.Full);
            for (int i = 0; i < items.Count; i++) items[i] = new KeyValuePair<float, Tween>(items[i].Key + d, items[i].Value);
            return Add(0f, t);
        }
        public Sequence AppendInterval(float interval) { duration = Length + interval; return this; }
        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++) items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
            duration += interval;
            return this;
        }
        public Sequence AppendCallback(TweenCallback callback) { callbacks.Add(new KeyValuePair<float, TweenCallback>(Length, callback)); return this; }
        public Sequence InsertCallback(float atPosition, TweenCallback callback) { callbacks.Add(new KeyValuePair<float, TweenCallback>(atPosition, callback)); return this; }

        internal override void Apply(float t, int loop)
        {
            float time = t * Length;
            if (loop != lastLoop) { lastLoop = loop; lastTime = 0f; }
            foreach (KeyValuePair<float, Tween> i in items.ToArray())
            {
                if (time >= i.Key) i.Value.Goto(time - i.Key);
            }
            foreach (KeyValuePair<float, TweenCallback> c in callbacks.ToArray())
            {
                if (c.Key > lastTime - 1e-6f && c.Key <= time && !(c.Key == 0f && lastTime > 0f)) c.Value();
            }
            lastTime = time + 1e-6f;
        }
    }

    static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo: return t == 0f || t == 1f ? t : t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
                case Ease.InOutBack:
                    {
                        float s2 = s * 1.525f;
                        return t < 0.5f ? 2f * t * t * ((s2 + 1f) * 2f * t - s2) : 0.5f * ((2f * t - 2f) * (2f * t - 2f) * ((s2 + 1f) * (2f * t - 2f) + s2) + 2f);
                    }
                // Flash, which has no case here, runs linear in this stub; in DOTween, Flash makes
                // the value flicker over the tween.
                default: return t;
            }
        }
    }

    static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static bool hooked;
        internal static void Add(Tween t)
        {
            if (!hooked) { hooked = true; Engine.onFrame += Update; }
            active.Add(t);
        }
        internal static void Remove(Tween t) { active.Remove(t); }
        internal static IEnumerable<Tween> All { get { return active.ToArray(); } }
        static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                try { t.Tick(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { Sequence s = new Sequence(); TweenManager.Add(s); return s; }
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenExtensions.Make(null, () => new[] { getter() }, v => setter(v[0]), new[] { endValue }, duration);
        }
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenExtensions.Make(null, () => TweenExtensions.V(getter()), v => setter(new Vector3(v[0], v[1], v[2])), TweenExtensions.V(endValue), duration);
        }
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return TweenExtensions.Make(null, () => new[] { getter().x, getter().y }, v => setter(new Vector2(v[0], v[1])), new[] { endValue.x, endValue.y }, duration);
        }
        public static int Kill(object targetOrId) { return Kill(targetOrId, false); }
        public static int Kill(object targetOrId, bool complete)
        {
            Tween[] found = TweenManager.All.Where(t => Equals(t.target, targetOrId)).ToArray();
            foreach (Tween t in found) t.Kill(complete);
            return found.Length;
        }
        public static void KillAll() { foreach (Tween t in TweenManager.All) t.Kill(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t) where T : Tween { t.autoKill = true; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t) where T : Tweener { t.relative = true; return t; }
        public static T SetRelative<T>(this T t, bool isRelative) where T : Tweener { t.relative = isRelative; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        /// <summary>
        /// SetId overwrites the target here, unlike DOTween, which keeps id and target apart. A
        /// tween given an id is then no longer found by DOKill on its component, and DOTween.Kill
        /// matches it only by that id.
        /// </summary>
        public static T SetId<T>(this T t, object id) where T : Tween { t.target = id; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T From<T>(this T t) where T : Tweener { t.from = true; return t; }
        public static T From<T>(this T t, bool isRelative) where T : Tweener { t.from = true; t.relative = isRelative; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; t.backwards = false; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }

        internal static float[] V(Vector3 v) { return new[] { v.x, v.y, v.z }; }
        internal static float[] C(Color c) { return new[] { c.r, c.g, c.b, c.a }; }
        internal static Vector3 V3(float[] v) { return new Vector3(v[0], v[1], v[2]); }
        internal static Color C4(float[] v) { return new Color(v[0], v[1], v[2], v[3]); }

        internal static Tweener Make(object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration)
        {
            Tweener t = new Tweener { target = target, getter = getter, setter = setter, endValue = end, duration = duration };
            TweenManager.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform tr, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool[] axes)
        {
            return TweenExtensions.Make(tr, () => TweenExtensions.V(get()), v =>
            {
                Vector3 cur = get();
                set(new Vector3(axes[0] ? v[0] : cur.x, axes[1] ? v[1] : cur.y, axes[2] ? v[2] : cur.z));
            }, TweenExtensions.V(end), duration);
        }
        static readonly bool[] XYZ = { true, true, true }, X = { true, false, false }, Y = { false, true, false };

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) { return Move(t, () => t.position, v => t.position = v, endValue, duration, XYZ); }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) { return Move(t, () => t.position, v => t.position = v, new Vector3(endValue, 0, 0), duration, X); }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) { return Move(t, () => t.position, v => t.position = v, new Vector3(0, endValue, 0), duration, Y); }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) { return Move(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, XYZ); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) { return Move(t, () => t.localPosition, v => t.localPosition = v, new Vector3(endValue, 0, 0), duration, X); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) { return Move(t, () => t.localPosition, v => t.localPosition = v, new Vector3(0, endValue, 0), duration, Y); }
        /// <summary>
        /// These snapping overloads, like DOAnchorPosX's, ignore the flag here; in DOTween, true
        /// rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping) { return t.DOLocalMove(endValue, duration); }
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping) { return t.DOLocalMoveX(endValue, duration); }
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping) { return t.DOLocalMoveY(endValue, duration); }
        /// <summary>
        /// This is a plain relative move that writes the whole position each frame. DOTween's
        /// blendable tweens instead add their change, so several can run on one transform together.
        /// </summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            return Move(t, () => t.localPosition, v => t.localPosition = v, byValue, duration, XYZ).SetRelative();
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) { return Move(t, () => t.localScale, v => t.localScale = v, endValue, duration, XYZ); }
        public static Tweener DOScale(this Transform t, float endValue, float duration) { return t.DOScale(new Vector3(endValue, endValue, endValue), duration); }
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) { return Move(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, 0, 0), duration, X); }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) { return Move(t, () => t.localScale, v => t.localScale = v, new Vector3(0, endValue, 0), duration, Y); }
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) { return t.DORotate(endValue, duration, RotateMode.Fast); }
        /// <summary>
        /// Euler angles are lerped per axis here, so Fast can turn the long way round (350° to 10°
        /// passes through 180°) and FastBeyond360 acts the same. In DOTween, Fast takes the
        /// shortest route.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 euler = t.eulerAngles;
            Tweener tw = Move(t, () => euler, v => { euler = v; t.eulerAngles = v; }, endValue, duration, XYZ);
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd) tw.relative = true;
            return tw;
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) { return t.DOLocalRotate(endValue, duration, RotateMode.Fast); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 euler = t.localEulerAngles;
            Tweener tw = Move(t, () => euler, v => { euler = v; t.localEulerAngles = v; }, endValue, duration, XYZ);
            if (mode == RotateMode.LocalAxisAdd || mode == RotateMode.WorldAxisAdd) tw.relative = true;
            return tw;
        }
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) { return Move(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, new[] { true, true, false }); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration) { return Move(t, () => t.anchoredPosition, v => t.anchoredPosition = v, new Vector3(endValue, 0, 0), duration, X); }
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping) { return t.DOAnchorPosX(endValue, duration); }
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration) { return Move(t, () => t.anchoredPosition, v => t.anchoredPosition = v, new Vector3(0, endValue, 0), duration, Y); }
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) { return Move(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, new[] { true, true, false }); }

        static Tweener Fade(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return TweenExtensions.Make(target, () => new[] { get() }, v => set(v[0]), new[] { endValue }, duration);
        }
        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return Fade(g, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue, duration);
        }
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) { return Fade(g, () => g.alpha, a => g.alpha = a, endValue, duration); }
        public static Tweener DOFade(this Material m, float endValue, float duration)
        {
            return Fade(m, () => m.color.a, a => { Color c = m.color; c.a = a; m.color = c; }, endValue, duration);
        }
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return Fade(r, () => r.color.a, a => { Color c = r.color; c.a = a; r.color = c; }, endValue, duration);
        }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return TweenExtensions.Make(g, () => TweenExtensions.C(g.color), v => g.color = TweenExtensions.C4(v), TweenExtensions.C(endValue), duration);
        }
        public static Tweener DOColor(this Material m, Color endValue, float duration)
        {
            return TweenExtensions.Make(m, () => TweenExtensions.C(m.color), v => m.color = TweenExtensions.C4(v), TweenExtensions.C(endValue), duration);
        }
        public static Tweener DOValue(this Slider s, float endValue, float duration) { return Fade(s, () => s.value, v => s.value = v, endValue, duration); }

        public static int DOKill(this Component target) { return DOKill(target, false); }
        public static int DOKill(this Component target, bool complete) { return DOTween.Kill(target, complete); }
        public static int DOKill(this Material target) { return DOTween.Kill(target, false); }
        public static int DOPlayBackwards(this Component target)
        {
            Tween[] found = TweenManager.All.Where(t => Equals(t.target, target)).ToArray();
            foreach (Tween t in found) t.PlayBackwards();
            return found.Length;
        }
        public static int DOPlay(this Component target)
        {
            Tween[] found = TweenManager.All.Where(t => Equals(t.target, target)).ToArray();
            foreach (Tween t in found) t.Play();
            return found.Length;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>
    /// Has no members of its own here; in DOTween this type carries the typed getter, setter, start
    /// and end values and plugin options.
    /// </summary>
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener { }
}
namespace DG.Tweening.Core.Enums
{
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate, IgnoreOnComplete }
}
namespace DG.Tweening.Plugins
{
    public class Vector3Plugin { }
}
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }
}
