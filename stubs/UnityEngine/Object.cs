// Stand-in for the Unity engine (Object, GameObject, Component, Behaviour, MonoBehaviour): written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        // A destroyed object equals null and is false, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, false, (position, rotation));
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);

        // Only root objects (or components on them) are kept, as in Unity; a DDOL root later parented
        // under a scene object dies with it.
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            if (g.transform.p is null) g.ddol = true;
            else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object
        {
            var l = FindObjectsOfType<T>(includeInactive);
            return l.Length > 0 ? l[0] : null;
        }
        // Hierarchy order: roots in creation order, each depth first.
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var l = new List<T>();
            foreach (var r in Engine.Roots) Collect(r, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool inc, List<T> l) where T : Object
        {
            if (!inc && !g.self) return;
            if (g is T x) l.Add(x);
            foreach (var c in g.comps) if (c is T y && !c.destroyed) l.Add(y);
            foreach (var k in g.transform.kids) Collect(k.go, inc, l);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        // Lifecycle state kept by Engine: Awake done, OnEnable delivered, Start done, waiting for a deferred Awake.
        internal bool awoken, on, started, pending;
        internal Action upd;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);

        internal virtual bool Enabled => true;
        // Hooks for stub components: after AddComponent/clone creation, and when destroyed.
        internal virtual void OnAddedInternal() { }
        internal virtual void OnDestroyInternal() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Engine.Refresh(this); }
        }
        internal override bool Enabled => _enabled;
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> cos;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
        public void StopCoroutine(IEnumerator routine) => StopWhere(c => ReferenceEquals(c.root, routine));
        public void StopCoroutine(Coroutine routine) => StopWhere(c => c == routine);
        public void StopAllCoroutines() => StopWhere(c => true);
        void StopWhere(Predicate<Coroutine> p)
        {
            if (cos == null) return;
            foreach (var c in cos.ToArray()) if (p(c)) { c.done = true; cos.Remove(c); }
        }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0, false);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate, true);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool self = true, ddol;
        /// <summary>
        /// Any string can be set as a tag here, and CompareTag just compares strings. Unity throws
        /// when a tag not defined in the tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer here, unlike Unity, which only allows layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.Register(this);
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool bare) { this.name = name; Engine.Register(this); }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => self;
        public bool activeInHierarchy
        {
            get
            {
                for (var g = this; ;)
                {
                    if (!g.self) return false;
                    var p = g.tr.p;
                    if (p is null) return true;
                    g = p.go;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (self == value || destroyed) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.RefreshTree(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) tr = t;
            comps.Add(c);
            c.OnAddedInternal();
            Engine.Added(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(tr is RectTransform)) return tr.ToRect();
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (Engine.building) { c.pending = true; Engine.pendingAwake.Add(c); }
            else Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t && !c.destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t && !c.destroyed) l.Add(t);
            return l.ToArray();
        }
        // Depth first from this object; inactive objects are skipped unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>(1);
            if (includeInactive || activeInHierarchy) Walk(this, includeInactive, l, true);
            return l.Count > 0 ? l[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            if (includeInactive || activeInHierarchy) Walk(this, includeInactive, l, false);
            return l.ToArray();
        }
        static bool Walk<T>(GameObject g, bool inc, List<T> l, bool one)
        {
            foreach (var c in g.comps) if (c is T t && !c.destroyed) { l.Add(t); if (one) return true; }
            foreach (var k in g.tr.kids) if ((inc || k.go.self) && Walk(k.go, inc, l, one)) return true;
            return false;
        }
        public T GetComponentInParent<T>()
        {
            // Inactive objects are searched here as well. Unity's GetComponentInParent without
            // includeInactive only finds components on active objects.
            for (var t = tr; !(t is null); t = t.p) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.Send(this, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, options);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent, Type requiredComponent2 = null, Type requiredComponent3 = null)
        { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}
