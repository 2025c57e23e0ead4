// Stand-in for the Unity engine (not Unity's code): objects, GameObject, Component, Transform, Unity's null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        string objName = "";
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get { return objName; } set { objName = value ?? ""; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (IsNull(a) && IsNull(b)) return true;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f) { Engine.Schedule(t, () => Destroy(obj, 0f)); return; }
            if (obj.destroyPending) return;
            obj.destroyPending = true;
            Engine.destroyQueue.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent == null) go.keepOnLoad = true;
            else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t) { return FindObjectsOfType(t).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// In this stub only objects reachable from the registered roots are searched, so a type
        /// that is neither GameObject nor Component gives an empty array. Unity also returns loaded
        /// instances of such types, such as ScriptableObjects.
        /// </summary>
        public static Object[] FindObjectsOfType(Type t)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject root in Engine.roots.ToArray())
            {
                foreach (GameObject go in root.SelfAndDescendants())
                {
                    if (!go.activeInHierarchy) continue;
                    if (t.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.components) if (t.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone(original, null, false);
            Transform tr = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, parent, false);
            Transform tr = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) { return Clone(original, null, false); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false); }
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) { return Clone(original, parent, worldPositionStays); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate<Object>(original, position, rotation); }

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A non-GameObject original gets a fresh instance with only its name set, while
                // Unity copies the original's serialized field values into the clone.
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = srcGo.CopyTree(map);
            copy.name = srcGo.name + "(Clone)";
            if (copy.heldInactive) { copy.heldInactive = false; copy.selfActive = true; }
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component && !(pair.Key is Transform)) Serialization.CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (pair.Value is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)pair.Value);
            }
            if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
            else Engine.AddRoot(copy);
            // These lines overwrite the local layout after parenting, so worldPositionStays has no
            // effect in this stub. When it is true, Unity keeps the original's world position
            // instead.
            copy.transform.localPosition = srcGo.transform.localPosition;
            copy.transform.localScale = srcGo.transform.localScale;
            copy.transform.localRotation = srcGo.transform.localRotation;
            Engine.Activate(copy);
            return original is GameObject ? copy : map[original];
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal bool keepOnLoad;
        /// <summary>true for prefab and scene objects: their missing serialized fields, children and components are blank placeholders</summary>
        internal bool placeholder;
        internal bool isAsset;
        /// <summary>inactive only by the stand-in (a game script's field placeholder, kept from waking as a prefab is): its copies are active</summary>
        internal bool heldInactive;
        /// <summary>a root that the game found by a name the scene was not built with: it stands for the scene object holding the game's managers</summary>
        internal bool standsIn;
        /// <summary>a prefab or scene object held by a Transform field: the rows a script reads from it are there</summary>
        internal bool rowHolder;
        /// <summary>built by a scene or prefab builder as the scene holds it (not a blank placeholder)</summary>
        internal bool built;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool addRoot)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, whereas a new GameObject in
            // Unity gets a plain Transform.
            tr = new RectTransform();
            tr.Attach(this);
            components.Add(tr);
            if (addRoot) Engine.AddRoot(this);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = tr; t != null; t = t.parent) if (!t.gameObject.selfActive) return false;
                return tr.root.gameObject.isRoot;
            }
        }
        internal bool isRoot { get { return Engine.roots.Contains(this); } }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            heldInactive = false;
            if (selfActive == value) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Engine.ActiveChanged(this, was);
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in tr.children.ToArray())
                foreach (GameObject g in c.gameObject.SelfAndDescendants()) yield return g;
        }

        public Component AddComponent(Type type) { return Engine.AddComponent(this, type, placeholder); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        /// <summary>
        /// Unity searches only this object and returns null when nothing matches. This stub can
        /// instead return a script held by another object in the scene, or add a new component.
        /// </summary>
        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && standsIn && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly)
            {
                Component[] held = Engine.roots.ToArray().SelectMany(r => r.SelfAndDescendants()).Select(g => g.FindComponent(type)).Where(x => x != null).ToArray();
                if (held.Length == 1) return held[0];
            }
            // a game script is added only to a blank placeholder: an object that a builder built holds the scripts that the scene gives it, no more
            if (c == null && placeholder && !isAsset && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !(built && typeof(MonoBehaviour).IsAssignableFrom(type) && type.Assembly != typeof(Object).Assembly)) c = AddComponent(type);
            return c;
        }
        public T GetComponent<T>()
        {
            object c = GetComponent(typeof(T));
            return c == null ? default(T) : (T)c;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants())
            {
                if (!includeInactive && !g.activeInHierarchy && g != this) continue;
                object c = g.FindComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return placeholder ? GetComponent<T>() : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            // a prefab's group of icons or rows: a placeholder without children gets a few blank ones carrying T
            if (placeholder && !isAsset && tr.children.Count == 0 && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(Transform).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
                for (int i = 0; i < Serialization.ListPlaceholders; i++) Engine.CreatePlaceholder(name + i, tr).GetComponent(typeof(T));
            foreach (GameObject g in SelfAndDescendants())
            {
                if (!includeInactive && !g.activeInHierarchy && g != this) continue;
                foreach (Component c in g.components) if (c is T && !c.destroyed) list.Add((T)(object)c);
            }
            if (list.Count == 0 && rowHolder && tr.children.Count == 0 && typeof(Component).IsAssignableFrom(typeof(T)))
                for (int i = 0; i < Serialization.ListPlaceholders; i++) list.Add((T)(object)Engine.CreatePlaceholder(name + i, tr).GetComponent(typeof(T)));
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parent)
            {
                object c = t.gameObject.FindComponent(typeof(T));
                if (c != null) return (T)c;
            }
            return default(T);
        }
        public void SendMessage(string method) { SendMessage(method, null); }
        /// <summary>
        /// A method that no component has is skipped silently here, while Unity by default logs an
        /// error for a message with no receiver.
        /// </summary>
        public void SendMessage(string method, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
            }
        }

        public static GameObject Find(string path) { return Engine.FindPath(path); }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.roots.ToArray().SelectMany(r => r.SelfAndDescendants()).Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        internal GameObject CopyTree(Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(name, false);
            copy.selfActive = selfActive;
            copy.heldInactive = heldInactive;
            copy.tag = tag;
            copy.layer = layer;
            copy.placeholder = placeholder;
            copy.rowHolder = rowHolder;
            copy.built = built;
            map[this] = copy;
            map[tr] = copy.tr;
            copy.tr.CopyLayout(tr);
            foreach (Component c in components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in tr.children)
            {
                GameObject cg = child.gameObject.CopyTree(map);
                cg.tr.parentTr = copy.tr;
                copy.tr.children.Add(cg.tr);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        GameObject go;
        internal void Attach(GameObject owner) { go = owner; }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public void SendMessage(string method) { go.SendMessage(method); }
        public void SendMessage(string method, object value) { go.SendMessage(method, value); }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return isEnabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Vector3 scale = Vector3.one;
        Quaternion localRot = Quaternion.identity;

        internal virtual void CopyLayout(Transform from)
        {
            localPos = from.localPos;
            scale = from.scale;
            localRot = from.localRot;
        }

        public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index)
        {
            // On a placeholder, an index from childCount up to 99 creates blank children instead
            // of throwing as Unity does.
            if (index >= children.Count && index < 100 && gameObject.placeholder)
                while (children.Count <= index) Engine.CreatePlaceholder(name + children.Count, this);
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (parentTr != null) parentTr.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTr = p;
            if (p != null) p.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays) position = world;
            Engine.ActiveChanged(gameObject, was);
        }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part && !c.gameObject.destroyed) { next = c; break; }
                if (next == null)
                {
                    if (!t.gameObject.placeholder) return null;
                    // On a placeholder, a missing name creates a blank child here, whereas Unity's
                    // Find returns null.
                    next = Engine.CreatePlaceholder(part, t).transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }
        public int GetSiblingIndex() { return parentTr == null ? 0 : parentTr.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentTr == null) return;
            parentTr.children.Remove(this);
            parentTr.children.Insert(Math.Max(0, Math.Min(index, parentTr.children.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Vector3 position
        {
            // Both directions ignore the parent's rotation, so world position is only offset and
            // scaled. Unity also rotates the local position by the parent's rotation.
            get { return parentTr == null ? localPos : parentTr.position + Vector3.Scale(parentTr.lossyScale, localPos); }
            set
            {
                if (parentTr == null) { localPos = value; return; }
                Vector3 s = parentTr.lossyScale;
                Vector3 d = value - parentTr.position;
                localPos = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }
        public Vector3 localScale { get { return scale; } set { scale = value; } }
        public Vector3 lossyScale { get { return parentTr == null ? scale : Vector3.Scale(parentTr.lossyScale, scale); } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        /// <summary>
        /// Each Translate adds straight to localPosition and the Space argument is ignored. Unity
        /// moves along the object's own axes by default, and along world axes for Space.World.
        /// </summary>
        public void Translate(Vector3 v) { localPos += v; }
        public void Translate(Vector3 v, Space space) { localPos += v; }
        public void Translate(float x, float y, float z) { localPos += new Vector3(x, y, z); }
        public void Rotate(Vector3 euler) { localRot = localRot * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle) { localRot = localRot * Quaternion.AngleAxis(angle, axis); }
        /// <summary>
        /// The body is empty here, so the rotation never changes, unlike Unity, which turns the
        /// object toward the target.
        /// </summary>
        public void LookAt(Transform target) { }
        /// <summary>
        /// Both conversions skip rotation, unlike Unity's full transform.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { Vector3 s = lossyScale; Vector3 d = p - position; return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z); }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 size = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        /// <summary>
        /// The offset setters discard the value, while Unity changes anchoredPosition and sizeDelta
        /// to match.
        /// </summary>
        public Vector2 offsetMin { get { return anchoredPosition - Vector2.Scale(size, pivot); } set { } }
        public Vector2 offsetMax { get { return anchoredPosition + Vector2.Scale(size, Vector2.one - pivot); } set { } }
        public Rect rect { get { return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y); } }
        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            if (axis == Axis.Horizontal) size = new Vector2(value, size.y); else size = new Vector2(size.x, value);
        }
        /// <summary>
        /// These do nothing in this stub. Unity's SetInsetAndSizeFromParentEdge sets the anchors,
        /// position and size against the parent edge.
        /// </summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float value) { }
        public void ForceUpdateRectTransforms() { }
        /// <summary>
        /// The corners are the position plus the unrotated, unscaled rect, while Unity applies the
        /// full world transform.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Vector3 p = position; Rect r = rect;
            corners[0] = p + new Vector3(r.xMin, r.yMin); corners[1] = p + new Vector3(r.xMin, r.yMax);
            corners[2] = p + new Vector3(r.xMax, r.yMax); corners[3] = p + new Vector3(r.xMax, r.yMin);
        }
        internal override void CopyLayout(Transform from)
        {
            base.CopyLayout(from);
            RectTransform r = from as RectTransform;
            if (r == null) return;
            size = r.size; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
