// Stand-in for the Unity engine: the player loop (not Unity API) driving messages, coroutines, invokes, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FixedStep = 0.02f;
        public static Action<string> LevelLoader;
        public static List<string> Errors = new List<string>();
        public static string PrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
        public static bool QuitRequested { get; internal set; }

        internal class PendingInvoke { public MonoBehaviour owner; public string name; public double due; public float rate; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static bool buildingAsset;
        static int placeholderDepth;
        const double Eps = 1e-6;

        public static IEnumerable<GameObject> SceneObjects { get { var r = new List<GameObject>(); foreach (var g in objects.ToList()) if (g.transform.parent == null && !g.destroyed && !g.isAsset) AddTree(g, r); return r; } }
        internal static List<GameObject> Tree(GameObject g) { var r = new List<GameObject>(); AddTree(g, r); return r; }
        static void AddTree(GameObject g, List<GameObject> r) { r.Add(g); foreach (var c in g.transform.children.ToList()) AddTree(c.gameObject, r); }

        public static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            foreach (var b in behaviours) b.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); Errors.Clear();
            Time.Reset(); Input.Reset(); Resources.cache.Clear();
            QuitRequested = false;
        }

        public static void Run(float seconds)
        {
            // Every frame here lasts exactly FixedStep, unlike Unity's varying frame time. Eps
            // keeps float error from adding a frame: Run(1) at the default 0.02 gives 50 Steps
            // even if the division lands a hair above 50. A quit request stops the loop early.
            int frames = (int)Math.Ceiling(seconds / FixedStep - Eps);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        /// <summary>
        /// One frame runs Start, Update, coroutines, invokes, LateUpdate, the trigger pass and the
        /// delayed destroys, in that order; unlike Unity's loop, there is no FixedUpdate or
        /// rendering stage.
        /// </summary>
        public static void Step()
        {
            Input.BeginFrame();
            Time.Advance(FixedStep);
            var live = Live();
            foreach (var b in live)
                if (!b.started && !b.destroyed && b.isActiveAndEnabled && b.awoken)
                {
                    b.started = true;
                    if (Message(b, "Start") is IEnumerator r) StartRoutine(b, r, "Start");
                }
            foreach (var b in live) if (Has(b, "Update") && b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (Time.frameCount >= c.resumeFrame && Time.now + Eps >= c.resumeTime && (!(c.waitFor is Coroutine w) || w.done)) { c.waitFor = null; Advance(c); }
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var i in invokes.ToList())
            {
                if (!invokes.Contains(i) || Time.now + Eps < i.due) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                var m = FindMethod(i.owner.GetType(), i.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Invoke(i.owner, m, null);
            }
            foreach (var b in live) if (Has(b, "LateUpdate") && b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, "LateUpdate");
            // Triggers are checked only while some object has a trigger BoxCollider or contacts
            // are still recorded, so a trigger on any other collider shape never starts this pass.
            if (objects.Any(g => g.GetComponent<BoxCollider>()?.isTrigger == true) || Physics.touching.Count > 0) Physics.Triggers();
            foreach (var d in destroys.ToList())
                if (Time.now + Eps >= d.due) { destroys.Remove(d); DestroyNow(d.obj); }
            objects.RemoveAll(g => g.destroyed || g.isAsset);
            behaviours.RemoveAll(b => b.destroyed);
        }
        static bool Has(MonoBehaviour b, string message) => FindMethod(b.GetType(), message, 0) != null;
        internal static List<MonoBehaviour> Live() => behaviours.Where(b => !b.destroyed && !b.gameObject.isAsset).ToList();

        public static void PressKey(KeyCode key) => Input.pending.Add(key);

        public static void MarkAsset(GameObject go)
        {
            foreach (var g in Tree(go)) g.isAsset = true;
            if (go.transform.parent != null) { go.transform.parent.children.Remove(go.transform); go.transform.m_parent = null; }
        }

        // ---- active state ----
        internal static List<(GameObject g, bool was)> ActiveStates(GameObject root) => Tree(root).Select(g => (g, g.activeInHierarchy)).ToList();
        internal static void ApplyActiveChanges(List<(GameObject g, bool was)> before)
        {
            foreach (var (g, was) in before)
            {
                bool now = g.activeInHierarchy;
                if (now && !was) foreach (var c in g.components.ToList()) { if (!g.activeInHierarchy) break; Wake(c); }
                else if (was && !now)
                {
                    foreach (var c in g.components.ToList()) if (c is Behaviour b) Disable(b);
                    foreach (var c in coroutines) if (c.owner.gameObject == g) c.done = true;
                }
            }
        }
        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Fill(c);
                Message(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Enable(b);
        }
        internal static void Enable(Behaviour b) { if (b.live) return; b.live = true; Message(b, "OnEnable"); }
        internal static void Disable(Behaviour b) { if (!b.live) return; b.live = false; Message(b, "OnDisable"); }

        // ---- messages ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name, int args)
        {
            if (methodCache.TryGetValue((t, name, args), out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition);
            return methodCache[(t, name, args)] = m;
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            if (args != null) for (int i = 0; i < ps.Length; i++)
                    if (args[i] == null && ps[i].ParameterType.IsValueType) args[i] = Activator.CreateInstance(ps[i].ParameterType);
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        internal static object Message(Component c, string name)
        {
            if (!(c is MonoBehaviour)) return null;
            var m = FindMethod(c.GetType(), name, 0);
            return m == null ? null : Invoke(c, m, null);
        }
        internal static bool Send(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (c.destroyed) continue;
                var m1 = FindMethod(c.GetType(), name, 1);
                if (m1 != null && value != null && !m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m1 = null;
                var m = value != null ? m1 ?? FindMethod(c.GetType(), name, 0) : FindMethod(c.GetType(), name, 0) ?? m1;
                if (m == null) continue;
                any = true;
                Invoke(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(c);
            Advance(c);
            return c;
        }
        static void Advance(Coroutine c)
        {
            try { if (!c.routine.MoveNext()) { Finish(c); return; } }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            object y = c.routine.Current;
            c.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.resumeTime = Time.now + w.seconds;
            else if (y is Coroutine sub) c.waitFor = sub;
            else if (y is IEnumerator e) c.waitFor = StartRoutine(c.owner, e, null);
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (var p in coroutines.Where(p => p.waitFor == c && !p.done).ToList()) { p.waitFor = null; Advance(p); }
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                var tree = Tree(go);
                foreach (var g in tree) foreach (var c in g.components.ToList()) if (c is Behaviour b) Disable(b);
                foreach (var g in tree) foreach (var c in g.components.ToList()) if (c.awoken) Message(c, "OnDestroy");
                go.transform.m_parent?.children.Remove(go.transform);
                foreach (var g in tree) { g.destroyed = true; foreach (var c in g.components) Kill(c); }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b) Disable(b);
                if (c.awoken) Message(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                invokes.RemoveAll(i => i.owner == mb);
                foreach (var co in coroutines) if (co.owner == mb) co.done = true;
            }
        }
        internal static void UnloadScene()
        {
            foreach (var g in SceneObjects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList()) DestroyNow(g);
        }

        // ---- serialized fields, Instantiate, placeholders ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] SerializedFields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var r)) return r;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(Object) && x != typeof(object); x = x.BaseType)
                list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType)));
            return fieldCache[t] = list.ToArray();
        }
        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine")
                || (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t));
        }
        static bool PlainSerializableClass(Type t) => t.IsClass && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !t.IsGenericType && !t.IsAbstract;

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(CopyValue(e, map, depth));
                    return nl;
            }
            if (v.GetType().IsValueType || depth > 7) return v.GetType().IsValueType ? v : null;
            var n = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(v.GetType(), true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            foreach (var f in SerializedFields(v.GetType())) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
            return n;
        }

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A plain asset is copied only through its serialized fields, so everything else
                // keeps the new object's constructor values: a Material clone keeps shader, color,
                // mainTexture and renderQueue, but colors set by SetColor under any name other
                // than _Color come back white, while Unity's copy keeps every property.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                foreach (var f in SerializedFields(original.GetType())) f.SetValue(copy, CopyValue(f.GetValue(original), new Dictionary<Object, Object>(), 0));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            bool was = buildingAsset;
            buildingAsset = true;
            GameObject root;
            try { root = CopyTree(src, null, map); }
            finally { buildingAsset = was; }
            foreach (var kv in map)
                if (kv.Key is Component sc && !(sc is Transform))
                {
                    Fill(sc);  // a prefab's blank placeholders are made once and shared by its copies
                    foreach (var f in SerializedFields(sc.GetType())) f.SetValue(kv.Value, CopyValue(f.GetValue(sc), map, 0));
                }
            root.name = src.name + "(Clone)";
            root.transform.localPosition = pos ?? src.transform.position;
            root.transform.localRotation = rot ?? src.transform.rotation;
            if (!was)
            {
                var tree = Tree(root);
                foreach (var g in tree) { g.isAsset = false; objects.Add(g); }
                ApplyActiveChanges(tree.Select(g => (g, false)).ToList());
            }
            return map[original];
        }
        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, m_active = src.m_active };
            map[src] = g; map[src.transform] = g.transform;
            var t = g.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            if (parent != null) { t.m_parent = parent; parent.children.Add(t); }
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_go = g;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
                g.components.Add(n);
                if (n is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = n;
            }
            foreach (var child in src.transform.children) CopyTree(child.gameObject, t, map);
            return g;
        }

        static void Fill(Component c) { if (!c.filled) { c.filled = true; FillPlaceholders(c); } }
        static void FillPlaceholders(object target, int depth = 0)
        {
            foreach (var f in SerializedFields(target.GetType()))
                if (f.GetValue(target) == null) { var v = Placeholder(f.FieldType, f.Name, depth); if (v != null) f.SetValue(target, v); }
        }
        /// <summary>
        /// Unlike Unity, which leaves an unassigned object reference null, a null field of a
        /// built-in engine type gets a fresh object named after the field (a new GameObject for a
        /// component type), made as a scene object. Fields of game-defined or abstract types, and
        /// any requested while another placeholder is being made, stay null.
        /// </summary>
        static object Placeholder(Type t, string name, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType) return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (t.Assembly != typeof(Object).Assembly || t.IsAbstract || placeholderDepth > 0 || t == typeof(Object) || t == typeof(Component)
                    || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                placeholderDepth++;
                bool was = buildingAsset;
                buildingAsset = false;
                try
                {
                    if (t == typeof(GameObject)) return new GameObject(name);
                    if (t == typeof(Transform)) return new GameObject(name).transform;
                    if (typeof(Component).IsAssignableFrom(t)) return new GameObject(name).AddComponent(t);
                    var o = (Object)Activator.CreateInstance(t, true);
                    o.name = name;
                    return o;
                }
                finally { placeholderDepth--; buildingAsset = was; }
            }
            if (!PlainSerializableClass(t) || depth > 5 || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var n = Activator.CreateInstance(t, true);
            FillPlaceholders(n, depth + 1);
            return n;
        }
    }
}
