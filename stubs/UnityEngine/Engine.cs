// Stand-in for the Unity engine (not Unity's code): the frame loop that the host drives, MonoBehaviour life,
// coroutines, Invoke, Destroy at the end of the frame, scenes, and the blank placeholders of prefab and scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's handle on the engine: scene builders, the frame loop, scene objects.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<WWW> requests = new List<WWW>();
        static readonly List<KeyValuePair<float, Action>> scheduled = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static string pendingScene;

        /// <summary>The length of one frame, in seconds.</summary>
        public static float frameLength = 1f / 30f;
        /// <summary>The name of the scene now loaded.</summary>
        public static string activeScene = "";
        /// <summary>Called once a frame after the coroutines (DOTween's tweens run here).</summary>
        public static event Action onFrame;

        internal static readonly Dictionary<string, Action<GameObject>> prefabBuilders = new Dictionary<string, Action<GameObject>>();

        public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
        /// <summary>The components a prefab carries: run on the blank prefab that Resources.Load gives for that path.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> builder) { prefabBuilders[path] = builder; }

        /// <summary>Unloads the scene's objects and runs the builder registered under that name.</summary>
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            // Objects are unloaded and activeScene is set before the builder lookup, so an unknown
            // name leaves an empty scene; Unity logs the same error but keeps the scene that is
            // already loaded.
            foreach (GameObject root in roots.ToArray()) if (!root.keepOnLoad) DestroyNow(root);
            activeScene = name;
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            // as a scene loads: every object and component is there before the placeholders are filled and Awake runs
            List<Component> added = building = new List<Component>();
            builder();
            building = null;
            foreach (Component c in added) Serialization.FillPlaceholders(c);
            foreach (GameObject root in roots.ToArray()) Activate(root);
        }
        static List<Component> building;

        public static IEnumerable<GameObject> Roots { get { return roots.ToArray(); } }

        /// <summary>The object at a path below from, or null (no placeholder is made).</summary>
        public static Transform FindExisting(Transform from, string path)
        {
            Transform t = from;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.gameObject.destroyed);
                if (t == null) return null;
            }
            return t;
        }
        internal static void LoadSceneLater(string name) { pendingScene = name; }

        /// <summary>A scene object: its missing serialized fields, children and components are blank placeholders.</summary>
        public static GameObject CreateSceneObject(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, false);
            go.placeholder = go.built = true;
            if (parent != null) { go.transform.parentTr = parent; parent.children.Add(go.transform); }
            else roots.Add(go);
            return go;
        }

        /// <summary>Advances the game by the given span of time, frame by frame.</summary>
        public static void Step(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameLength));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame: Start, Update, Invoke, coroutines, tweens, LateUpdate, end of frame, destroys, scene loads.</summary>
        public static void Frame()
        {
            WaitForRequests();
            Time.Advance(frameLength);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            }
            foreach (KeyValuePair<float, Action> due in scheduled.Where(s => s.Key <= Time.time).ToArray())
            {
                scheduled.Remove(due);
                Guard(due.Value);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready(false)) co.Advance();
            }
            // Physics advances once a frame by the frame's scaled delta time, and no FixedUpdate
            // is called. Unity instead steps physics in fixed steps of fixedDeltaTime and calls
            // FixedUpdate on each step.
            Rigidbody2D.Simulate(Time.deltaTime);
            if (onFrame != null) Guard(onFrame);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Ready(true)) co.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        static void WaitForRequests()
        {
            foreach (WWW w in requests.ToArray()) w.Wait();
            requests.RemoveAll(w => w.isDone);
        }

        internal static void Schedule(float delay, Action action) { scheduled.Add(new KeyValuePair<float, Action>(Time.time + delay, action)); }
        internal static void Unschedule(Func<Action, bool> which) { scheduled.RemoveAll(s => which(s.Value)); }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
        }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            methods[key] = m;
            return m;
        }
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            Guard(() =>
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator) mb.StartCoroutine((IEnumerator)r);
            });
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

        internal static Component AddComponent(GameObject go, Type type, bool fill)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            go.components.Add(c);
            if (fill && building != null) building.Add(c);
            else if (fill) Serialization.FillPlaceholders(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !go.isAsset)
            {
                behaviours.Add(mb);
                if (go.activeInHierarchy && building == null) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.isEnabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy) { mb.live = true; Call(mb, "OnEnable"); }
        }
        static void Sleep(MonoBehaviour mb)
        {
            if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
        }

        /// <summary>Runs Awake and OnEnable of what has just become active under go.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (GameObject g in go.SelfAndDescendants().ToArray())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null) Wake(mb);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) { Activate(go); return; }
            foreach (GameObject g in go.SelfAndDescendants().ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null) continue;
                    Sleep(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.gameObject.activeInHierarchy) return;
            if (mb.isEnabled) Wake(mb); else Sleep(mb);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                GameObject[] all = go.SelfAndDescendants().ToArray();
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour) Sleep((MonoBehaviour)c);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            mb.StopAllCoroutines();
                            mb.CancelInvoke();
                            if (mb.awoken) Call(mb, "OnDestroy");
                            behaviours.Remove(mb);
                        }
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                Transform p = go.transform.parentTr;
                if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Can't destroy Transform component"); return; }
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null)
                {
                    Sleep(mb);
                    mb.StopAllCoroutines();
                    mb.CancelInvoke();
                    if (mb.awoken) Call(mb, "OnDestroy");
                    behaviours.Remove(mb);
                }
                comp.gameObject.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        internal static GameObject FindPath(string path)
        {
            string p = path.TrimStart('/');
            string[] parts = p.Split('/');
            GameObject found = null;
            if (parts.Length == 1 && !path.StartsWith("/"))
            {
                found = roots.ToArray().SelectMany(r => r.SelfAndDescendants()).FirstOrDefault(g => g.name == p && g.activeInHierarchy);
            }
            else
            {
                GameObject root = roots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
                if (root != null)
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    found = t == null ? null : t.gameObject;
                }
                if (found == null && !path.StartsWith("/"))
                {
                    found = roots.ToArray().SelectMany(r => r.SelfAndDescendants()).Where(g => g.name == parts[0] && g.activeInHierarchy)
                        .Select(g => g.transform.Find(string.Join("/", parts, 1, parts.Length - 1))).FirstOrDefault(t => t != null)?.gameObject;
                }
            }
            // When nothing matches and a placeholder root exists, the stub makes a blank root
            // named after the first path part and searches below it. Unity makes no object when a
            // lookup finds none.
            if (found == null && roots.Any(r => r.placeholder))
            {
                GameObject root = roots.FirstOrDefault(r => r.name == parts[0]);
                if (root == null) { root = CreateSceneObject(parts[0]); root.standsIn = true; root.built = false; }
                if (!root.placeholder) return null;
                found = parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1))?.gameObject;
            }
            return found != null && found.activeInHierarchy ? found : null;
        }

        internal static GameObject CreatePlaceholder(string name, Transform parent)
        {
            GameObject go = new GameObject(name, false);
            go.placeholder = true;
            go.isAsset = parent.gameObject.isAsset;
            go.transform.parentTr = parent;
            parent.children.Add(go.transform);
            return go;
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        object waitingFor;
        float resumeAt;
        int yieldedFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (owner.destroyed) { done = true; return false; }
            object w = waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (yieldedFrame == Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= resumeAt;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= resumeAt;
            if (w is Coroutine) return ((Coroutine)w).done;
            if (w is WWW) return ((WWW)w).isDone;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            // Any other yielded value, null and WaitForFixedUpdate included, resumes on a later
            // frame after Update. Unity resumes WaitForFixedUpdate after a physics step instead.
            return true;
        }

        internal void Advance()
        {
            while (stack.Count > 0 && !done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
                waitingFor = y;
                yieldedFrame = Time.frameCount;
                if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
                if (y is WaitForSecondsRealtime) resumeAt = Time.realtimeSinceStartup + ((WaitForSecondsRealtime)y).waitTime;
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// This is always false in the stub, where Unity keeps waiting until waitTime real seconds
        /// have passed. Coroutines here still wait, because Coroutine.Ready checks
        /// WaitForSecondsRealtime against resumeAt before it asks keepWaiting.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// isDone starts true here, so a yielded operation resumes on a later frame, and progress
        /// is only 0 or 1. In Unity, progress rises through values in between while it loads.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;
        readonly List<string> invokes = new List<string>();

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == methodName);
            if (m == null) return null;
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value }));
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines) if (co.owner == this && co.routine == routine) co.done = true;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.coroutines)
                if (co.owner == this && co.routine.GetType().Name.Contains("<" + methodName + ">")) co.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines) if (co.owner == this) co.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            string token = methodName + "#" + Guid.NewGuid();
            invokes.Add(token);
            Action run = null;
            run = () =>
            {
                if (destroyed || !invokes.Contains(token)) return;
                if (repeatRate > 0f) Engine.Schedule(repeatRate, run); else invokes.Remove(token);
                MethodInfo m = Engine.Method(GetType(), methodName);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
                m.Invoke(this, null);
            };
            Engine.Schedule(time, run);
        }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(t => t.StartsWith(methodName + "#")); }
        public bool IsInvoking(string methodName) { return invokes.Any(t => t.StartsWith(methodName + "#")); }
        public bool IsInvoking() { return invokes.Count > 0; }

        public static void print(object message) { Debug.Log(message); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// Real time here is the sum of the frame lengths passed to Advance, not wall-clock time as
        /// in Unity, so it moves only as frames are stepped.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        /// <summary>
        /// This always equals Time.time and is not reset when a scene loads, unlike Unity, where it
        /// counts from the latest level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    /// <summary>Which fields Unity serializes; placeholders for them; their copies on Instantiate.</summary>
    internal static class Serialization
    {
        internal const int ListPlaceholders = 12;
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != engine; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
        }

        static Type Element(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static void FillPlaceholders(Component c)
        {
            int depth = 0;
            for (Transform t = c.transform; t != null; t = t.parentTr) depth++;
            if (depth > 12) return;
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object have = f.GetValue(c);
                if (have is Array && typeof(Object).IsAssignableFrom(Element(f.FieldType)) && !f.IsDefined(typeof(HideInInspector), true))
                {
                    // an array that the script sizes itself: the prefab's entries take its slots
                    Array slots = (Array)have;
                    for (int i = 0; i < slots.Length; i++)
                        if (slots.GetValue(i) == null) slots.SetValue(Blank(c, Element(f.FieldType), f.Name + i, false), i);
                }
                if (have != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) { f.SetValue(c, ""); continue; }
                if (f.IsDefined(typeof(HideInInspector), true)) continue;
                // A null object reference gets a blank object, found up the hierarchy or made as a
                // placeholder child. Unity leaves an unassigned reference null.
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    Object o = Blank(c, ft, f.Name);
                    if (o != null) f.SetValue(c, o);
                    continue;
                }
                Type et = Element(ft);
                if (et == null) continue;
                if (!typeof(Object).IsAssignableFrom(et))
                {
                    // Unity gives a serialized array or list of plain values as empty, never null
                    if (Copied(et)) f.SetValue(c, ft.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(ft));
                    continue;
                }
                // A null serialized array or list of objects gets ListPlaceholders (12) blank
                // entries, where Unity gives the length saved in the scene or prefab.
                IList list = ft.IsArray ? (IList)Array.CreateInstance(et, ListPlaceholders) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < ListPlaceholders; i++)
                {
                    Object o = Blank(c, et, f.Name + i, false);
                    if (ft.IsArray) list[i] = o; else list.Add(o);
                }
                f.SetValue(c, list);
            }
        }

        static Object Blank(Component owner, Type type, string name, bool single = true)
        {
            if (type.IsAbstract || type.IsInterface) return null;
            if (type == typeof(GameObject)) return Child(owner, name).gameObject;
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Transform holder = Child(owner, name);
                holder.gameObject.rowHolder = true;
                return holder;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                // each element of a list is an object of its own
                for (Transform t = owner.transform; single && t != null; t = t.parentTr)
                {
                    Component up = t.gameObject.FindComponent(type);
                    if (up != null) return up;
                }
                if (single && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != engine)
                {
                    // a panel of the game's own that the scene holds once (built with it, not a blank): the inspector points at it
                    Component same = owner.transform.root.gameObject.SelfAndDescendants().Where(g => g.built).Select(g => g.FindComponent(type)).FirstOrDefault(x => x != null);
                    if (same != null) return same;
                }
                Transform child = Child(owner, name);
                Component existing = child.gameObject.FindComponent(type);
                if (existing != null) return existing;
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != engine && child.gameObject.components.Count == 1)
                {
                    child.gameObject.selfActive = false;
                    child.gameObject.heldInactive = true;
                }
                return Engine.AddComponent(child.gameObject, type, true);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        static Transform Child(Component owner, string name)
        {
            foreach (Transform c in owner.transform.children) if (c.gameObject.name == name) return c;
            return Engine.CreatePlaceholder(name, owner.transform).transform;
        }

        static bool Copied(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Assembly == engine;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Map(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            Object mapped;
            if (o != null && map.TryGetValue(o, out mapped)) return mapped;
            return v;
        }

        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (type.Assembly == engine)
            {
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(from) is Events.UnityEventBase) ((Events.UnityEventBase)f.GetValue(to)).TakePersistent((Events.UnityEventBase)f.GetValue(from));
                        else if (!f.IsInitOnly) f.SetValue(to, Map(f.GetValue(from), map));
                if (from is Behaviour) ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
                return;
            }
            ((Behaviour)to).isEnabled = ((Behaviour)from).isEnabled;
            foreach (FieldInfo f in Fields(type))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(from);
                if (v == null) { f.SetValue(to, null); continue; }
                Type et = Element(ft);
                // An element or field holding a [Serializable] class is copied by reference, so
                // the clone shares that instance with the original. Unity's Instantiate gives the
                // clone its own copy.
                if (et != null && Copied(et))
                {
                    IList src = (IList)v;
                    IList list = ft.IsArray ? (IList)Array.CreateInstance(et, src.Count) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < src.Count; i++) { if (ft.IsArray) list[i] = Map(src[i], map); else list.Add(Map(src[i], map)); }
                    f.SetValue(to, list);
                }
                else if (Copied(ft)) f.SetValue(to, Map(v, map));
            }
        }
    }
}
