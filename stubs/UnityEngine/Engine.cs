// Stand-in for the Unity engine (frame loop, lifecycle messages, coroutines, invokes, Instantiate/Destroy, Time): written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1;
        /// <summary>
        /// Every frame lasts exactly 1/60 s of unscaled time in this stub, unlike Unity, where
        /// deltaTime follows the real time the last frame took.
        /// </summary>
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static float unscaledDeltaTime { get; internal set; } = 1f / 60;
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
        public static float time => (float)Engine.now;
        public static float unscaledTime => (float)Engine.unow;
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    // Remaining time lives in the coroutine: the game reuses one instance.
    public sealed class WaitForSeconds : YieldInstruction { internal float t; public WaitForSeconds(float seconds) { t = seconds; } }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> f; public WaitUntil(Func<bool> predicate) { f = predicate; } public override bool keepWaiting => !f(); }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour b;
        internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
        internal IEnumerator root;
        internal bool done;
        internal int frame;          // frame of the last yield: resumes in a later frame
        internal double at;          // WaitForSeconds: scaled time to resume at
        internal CustomYieldInstruction cy;
        internal Coroutine waitCo;
    }

    // The frame loop the host drives, and the engine's bookkeeping.
    public static class Engine
    {
        internal static double now, unow;
        internal static bool building, dirty;
        internal static string pendingScene;
        internal static readonly List<Component> pendingAwake = new List<Component>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> ticks = new List<Component>();
        static readonly List<Coroutine> cos = new List<Coroutine>();
        static readonly List<Inv> invs = new List<Inv>();
        static readonly List<Object> destroyQ = new List<Object>();
        static readonly List<(Object o, double at)> timed = new List<(Object, double)>();

        /// <summary>Live root objects, in creation order.</summary>
        public static List<GameObject> Roots
        {
            get { var l = new List<GameObject>(); foreach (var g in objects) if (!g.destroyed && g.tr.p is null) l.Add(g); return l; }
        }

        // Runs a game callback; an exception is printed and the frame goes on, as in Unity.
        public static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }
        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Debug.LogError("Exception: " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = 1f / 60;
            Time.deltaTime = Time.timeScale / 60f;
            unow += 1.0 / 60;
            now += Time.timeScale / 60.0;
            Input.BeginFrame();
            Guard(Physics2D.MouseStep);
            int n = ticks.Count;
            for (int i = 0; i < n; i++)
            {
                var c = ticks[i];
                if (c.on && !c.started && !c.destroyed) { c.started = true; CallStart(c); }
            }
            n = ticks.Count;
            for (int i = 0; i < n; i++)
            {
                var c = ticks[i];
                if (c.on && c.started && c.upd != null && !c.destroyed) try { c.upd(); } catch (Exception e) { Report(e); }
            }
            StepCoroutines();
            StepInvokes();
            Guard(DG.Tweening.TweenManager.Step);
            // Physics steps once per frame here, after Update, coroutines and invokes, unlike
            // Unity, where the fixed-step physics runs before Update and may run zero or several
            // times in one frame.
            Guard(Physics2D.Step);
            for (int i = 0; i < timed.Count; i++)
                if (now >= timed[i].at) { var o = timed[i].o; timed.RemoveAt(i--); DestroyNow(o); }
            for (int i = 0; i < destroyQ.Count; i++) DestroyNow(destroyQ[i]);
            destroyQ.Clear();
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; SceneManager.Load(s); }
            if (dirty)
            {
                dirty = false;
                objects.RemoveAll(g => g.destroyed);
                ticks.RemoveAll(c => c.destroyed);
            }
        }

        /// <summary>Frames at 60 per second.</summary>
        public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame(); }

        /// <summary>Destroys every object (DontDestroyOnLoad too) and clears the engine's state.</summary>
        public static void Reset()
        {
            building = false;
            pendingAwake.Clear();
            foreach (var g in Roots) DestroyNow(g);
            objects.Clear(); ticks.Clear(); cos.Clear(); invs.Clear(); destroyQ.Clear(); timed.Clear();
            pendingScene = null;
            now = unow = 0;
            Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = Time.unscaledDeltaTime = 1f / 60;
            Input.Reset();
            EventSystems.EventSystem.PointerOverUI = false;
            EventSystems.EventSystem.current = null;
            SceneManager.active = "";
            // Random gets the same fixed seed on every reset, so runs repeat exactly, unlike
            // Unity, which seeds its generator differently each time the player starts.
            Random.InitState(12345);
        }

        // ---- lifecycle ----
        sealed class Msgs { internal MethodInfo awake, enable, disable, destroy, start, update; }
        static readonly Dictionary<Type, Msgs> msgs = new Dictionary<Type, Msgs>();
        static Msgs M(Type t)
        {
            if (msgs.TryGetValue(t, out var m)) return m;
            return msgs[t] = new Msgs
            {
                awake = Method(t, "Awake"), enable = Method(t, "OnEnable"), disable = Method(t, "OnDisable"),
                destroy = Method(t, "OnDestroy"), start = Method(t, "Start"), update = Method(t, "Update")
            };
        }

        // A method by name declared in the type or a base (public or not): mode 0 with no parameter,
        // 1 preferring one parameter, 2 preferring none (1 and 2 accept either).
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Method(Type type, string name, int mode = 0)
        {
            if (methods.TryGetValue((type, name, mode), out var r)) return r;
            MethodInfo zero = null, one = null;
            for (var t = type; t != null && t != typeof(Object) && (zero == null || one == null); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && zero == null) zero = m;
                    else if (n == 1 && one == null) one = m;
                }
            return methods[(type, name, mode)] = mode == 0 ? zero : mode == 1 ? one ?? zero : zero ?? one;
        }

        static void Call(Component c, MethodInfo m)
        {
            if (m == null) return;
            try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null); } catch (Exception e) { Report(e); }
        }

        static void CallStart(Component c)
        {
            var m = M(c.GetType()).start;
            if (m == null) return;
            if (m.ReturnType == typeof(void)) Call(c, m);
            else if (c is MonoBehaviour b)
                try { StartCo(b, m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null) as IEnumerator); } catch (Exception e) { Report(e); }
        }

        internal static void Register(GameObject g) => objects.Add(g);

        internal static void Added(Component c)
        {
            var m = M(c.GetType());
            if (m.update != null)
                c.upd = m.update.ReturnType == typeof(void) ? (Action)m.update.CreateDelegate(typeof(Action), c) : () => m.update.Invoke(c, null);
            if (m.update != null || m.start != null) ticks.Add(c);
        }

        // Brings a component's Awake / OnEnable / OnDisable up to date with its object's state.
        internal static void Refresh(Component c)
        {
            if (c.pending || c.destroyed) return;
            bool act = c.go.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                Call(c, M(c.GetType()).awake);
                if (c.destroyed) return;
                act = c.go.activeInHierarchy;
            }
            bool want = act && c.Enabled;
            if (want == c.on) return;
            c.on = want;
            Call(c, want ? M(c.GetType()).enable : M(c.GetType()).disable);
        }

        // After an object's activeInHierarchy changed: its subtree's components; inactive ones lose their coroutines.
        internal static void RefreshTree(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.comps.ToArray()) Refresh(c);
            if (!g.activeInHierarchy)
                foreach (var c in g.comps) if (c is MonoBehaviour b) b.StopAllCoroutines();
            foreach (var k in g.tr.kids.ToArray()) if (k.go.self) RefreshTree(k.go);
        }

        internal static void RunPending()
        {
            var l = pendingAwake.ToArray();
            pendingAwake.Clear();
            foreach (var c in l) c.pending = false;
            foreach (var c in l) Refresh(c);
        }

        // ---- SendMessage ----
        internal static void Send(GameObject g, string name, object value, SendMessageOptions o)
        {
            // As documented, inactive objects get no messages.
            bool any = false, live = !g.destroyed && g.activeInHierarchy;
            for (int i = 0; live && i < g.comps.Count; i++)
            {
                var c = g.comps[i];
                var m = Method(c.GetType(), name, value != null ? 1 : 2);
                if (m == null || c.destroyed) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    args = new[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : Convert(value, pt) };
                }
                try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); } catch (Exception e) { Report(e); }
            }
            if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {name} has no receiver!");
        }
        static object Convert(object v, Type t)
        {
            if (v == null || t.IsInstanceOfType(v) || !(v is IConvertible)) return v;
            if (t.IsEnum) return Enum.ToObject(t, v);
            return t.IsPrimitive ? System.Convert.ChangeType(v, t, System.Globalization.CultureInfo.InvariantCulture) : v;
        }

        // ---- coroutines ----
        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e)
        {
            if (e == null) return null;
            if (!b.go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{b.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { b = b, root = e };
            c.st.Push(e);
            (b.cos ??= new List<Coroutine>()).Add(c);
            cos.Add(c);
            Advance(c);
            return c;
        }

        // Runs the coroutine to its next yield (nested enumerators run inside it).
        static void Advance(Coroutine c)
        {
            while (c.st.Count > 0)
            {
                var e = c.st.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Report(x); more = false; c.st.Clear(); }
                if (c.done) return;
                if (!more) { if (c.st.Count > 0) c.st.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction)) { c.st.Push(inner); continue; }
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.at = now + w.t;
                else if (y is CustomYieldInstruction cy) c.cy = cy;
                else if (y is Coroutine k) c.waitCo = k;
                return;
            }
            c.done = true;
            c.b.cos?.Remove(c);
        }

        static void StepCoroutines()
        {
            int n = cos.Count;
            for (int i = 0; i < n; i++)
            {
                var c = cos[i];
                if (c.done || c.frame >= Time.frameCount) continue;
                if (c.b.destroyed) { c.done = true; continue; }
                if (now < c.at) continue;
                if (c.cy != null)
                {
                    bool wait;
                    try { wait = c.cy.keepWaiting; } catch (Exception x) { Report(x); c.done = true; c.b.cos?.Remove(c); continue; }
                    if (wait) continue;
                    c.cy = null;
                }
                if (c.waitCo != null) { if (!c.waitCo.done) continue; c.waitCo = null; }
                Advance(c);
            }
            cos.RemoveAll(c => c.done);
        }

        // ---- Invoke ----
        sealed class Inv { internal MonoBehaviour b; internal string name; internal MethodInfo m; internal double at; internal float rate; internal bool repeat, dead; }

        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate, bool repeat)
        {
            var m = Method(b.GetType(), name);
            if (m == null) { Debug.LogError($"Trying to Invoke method: {b.GetType().Name}.{name} couldn't be called."); return; }
            invs.Add(new Inv { b = b, name = name, m = m, at = now + time, rate = rate, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour b, string name)
        {
            foreach (var v in invs) if (v.b == b && (name == null || v.name == name)) v.dead = true;
        }

        // Scaled time; keep running on inactive objects; a short repeat rate catches up within the frame.
        static void StepInvokes()
        {
            int n = invs.Count;
            for (int i = 0; i < n; i++)
            {
                var v = invs[i];
                for (int k = 0; k < 1000 && !v.dead && now >= v.at; k++)
                {
                    if (v.b.destroyed) { v.dead = true; break; }
                    if (!v.repeat) v.dead = true;
                    else v.at += v.rate > 0 ? v.rate : now - v.at + 1e-9;
                    Call(v.b, v.m);
                }
            }
            invs.RemoveAll(v => v.dead);
        }

        // ---- Destroy ----
        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            if (t > 0) timed.Add((o, now + t));
            else destroyQ.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Subtree(g, all);
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.on) { c.on = false; Call(c, M(c.GetType()).disable); }
                foreach (var x in all) { foreach (var c in x.comps.ToArray()) Kill(c); x.destroyed = true; }
                if (!(g.tr.p is null)) g.tr.p.kids.Remove(g.tr);
                dirty = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c.on) { c.on = false; Call(c, M(c.GetType()).disable); }
                Kill(c);
                c.go.comps.Remove(c);
            }
            else if (!(o is Transform)) o.destroyed = true;
        }
        static void Subtree(GameObject g, List<GameObject> l) { l.Add(g); foreach (var k in g.tr.kids) Subtree(k.go, l); }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken) Call(c, M(c.GetType()).destroy);
            c.destroyed = true;
            dirty = true;
            if (c is MonoBehaviour b) b.StopAllCoroutines();
            try { c.OnDestroyInternal(); } catch (Exception e) { Report(e); }
        }

        internal static void UnloadScene()
        {
            foreach (var g in Roots) if (!g.ddol) DestroyNow(g);
        }

        // ---- Instantiate ----
        static readonly object Skip = new object();

        // A stub class held in a component field (e.g. UnityEvent) may implement this to choose what a clone gets.
        internal interface IStubCopy { object CopyForClone(); }

        internal static Object Clone(Object original, Transform parent, bool stays, (Vector3 pos, Quaternion rot)? at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.go;
            // An object that is neither a GameObject nor a component gets a memberwise copy here,
            // so its reference-typed fields stay shared with the original. Unity instead copies
            // such an object through serialization.
            if (src is null) { var a = original.ShallowCopy(); a.name = original.name + "(Clone)"; return a; }
            if (parent == null) parent = null;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component a, Component b)>();
            var root = CopyTree(src, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (a, b) in pairs)
                if (!(a is Transform))
                {
                    if (a is Behaviour ba) ((Behaviour)b)._enabled = ba._enabled;
                    CopyFields(a, b, map);
                }
            Transform t = root.tr, s = src.tr;
            if (parent is null) { t.lp = s.position; t.lr = s.rotation; }
            else
            {
                t.p = parent; parent.kids.Add(t);
                if (stays) { t.position = s.position; t.rotation = s.rotation; }
            }
            if (at != null) { t.position = at.Value.pos; t.rotation = at.Value.rot; }
            if (building) pendingAwake.AddRange(pairs.ConvertAll(p => p.b));
            else
            {
                foreach (var p in pairs) p.b.pending = false;
                foreach (var p in pairs) Refresh(p.b);
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(s.name, true) { tag = s.tag, layer = s.layer, self = s.self };
            map[s] = g;
            foreach (var c in s.comps)
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.pending = true;
                if (n is Transform nt) { var st = (Transform)c; nt.lp = st.lp; nt.lr = st.lr; nt.ls = st.ls; if (n is RectTransform nr) nr.sizeDelta = ((RectTransform)c).sizeDelta; }
                g.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var k in s.tr.kids)
            {
                var kg = CopyTree(k.go, map, pairs);
                kg.tr.p = g.tr; g.tr.kids.Add(kg.tr);
            }
            return g;
        }

        static bool IsStub(Type t) => t.Assembly == typeof(Object).Assembly;

        // Fields Instantiate copies: game types follow Unity serialization (public or [SerializeField]);
        // stub types copy all their instance fields. Delegates and readonly fields are never copied.
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (IsStub(t) || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) l.Add(f);
                }
            return fieldCache[type] = l.ToArray();
        }

        static void CopyFields(object a, object b, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(a.GetType()))
            {
                var v = Copy(f.GetValue(a), IsStub(f.DeclaringType), map, depth);
                if (v != Skip) f.SetValue(b, v);
            }
        }

        // Copies one serialized value: Objects remapped into the clone, lists/arrays as new ones,
        // [Serializable] game classes deep; anything else keeps the new instance's own value (Skip).
        static object Copy(object v, bool stub, Dictionary<Object, Object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return Skip;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var x = Copy(a.GetValue(i), stub, map, depth + 1); if (x != Skip) n.SetValue(x, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var x = Copy(e, stub, map, depth + 1); if (x != Skip) l.Add(x); }
                return l;
            }
            if (v is IStubCopy sc) return sc.CopyForClone();
            if (stub || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return Skip;
            if (IsStub(t)) return Activator.CreateInstance(t, true);
            var c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, map, depth + 1);
            return c;
        }
    }
}
