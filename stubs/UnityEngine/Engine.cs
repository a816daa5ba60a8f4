// Stand-in for Unity's player loop: the frame loop, the MonoBehaviour life cycle found by reflection, coroutines,
// Invoke, Destroy, Instantiate of a whole hierarchy, scene loading, the wiring of serialized fields and 2D/3D trigger overlaps.
// The host (stubs/Player) and the tests drive it with Step/Run/RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static event Action<float> Tick;
        public static Action<string> LogSink = Console.WriteLine;
        public static Action<string> SceneLoader;
        // src/Assets/Resources as the build copies it beside the program (Assets/Resources/...), or a Resources folder there
        public static string ResourcesRoot = System.IO.Directory.Exists(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"))
            ? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources") : System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
        public static bool QuitRequested;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        static int suspend;
        static string pendingScene;
        internal static int frameCount;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        class InvokeCall { public MonoBehaviour owner; public string name; public float time; public float rate; }

        // ---------------- frames ----------------
        public static void Step(float dt = 1f / 30)
        {
            frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            Time.frameCount = frameCount;

            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Live(mb) && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            // Physics steps before FixedUpdate here, while Unity runs FixedUpdate first and then
            // its physics simulation.
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb) && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb) && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (InvokeCall ic in invokes.ToArray())
            {
                if (!invokes.Contains(ic)) continue;
                if (!Live(ic.owner)) { invokes.Remove(ic); continue; }
                if (Time.time + 1e-5f < ic.time) continue;
                if (ic.rate < 0) invokes.Remove(ic); else ic.time += Math.Max(ic.rate, 1e-4f);
                Call(ic.owner, ic.name);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !Live(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; coroutines.Remove(c); continue; }
                if (c.lastFrame == frameCount || !c.Ready()) continue;
                Advance(c);
                if (c.done) coroutines.Remove(c);
            }
            Tick?.Invoke(Time.deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && Live(mb) && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time + 1e-5f) { destroys.Remove(d); DestroyNow(d.Key); }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                foreach (GameObject g in roots.ToArray()) if (!g.keepOnLoad) DestroyNow(g);
                SceneLoader?.Invoke(s);
            }
        }

        public static void Run(float seconds, float dt = 1f / 30)
        {
            for (float t = 0; t < seconds - 1e-5f; t += dt) Step(dt);
        }

        public static bool RunUntil(Func<bool> cond, float maxSeconds = 10, float dt = 1f / 30)
        {
            var watch = System.Diagnostics.Stopwatch.StartNew();
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (cond()) return true;
                Step(dt);
                if (coroutines.Any(c => c.waitObj != null)) System.Threading.Thread.Sleep(2);
                if (watch.Elapsed.TotalSeconds > maxSeconds + 20) break;
            }
            return cond();
        }

        public static void Reset()
        {
            foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); pending.Clear();
            suspend = 0; pendingScene = null; QuitRequested = false;
            Time.timeScale = 1; Time.time = 0;
            Resources.Clear();
            Input.Clear();
            Physics.Clear();
        }

        internal static void LoadScene(string name) { pendingScene = name; }

        /// Builds objects and scripts with their life cycle held back, wires the new scripts' serialized fields,
        /// then runs Awake/OnEnable for them, as a loaded scene does.
        public static void BuildScene(Action build) { Batch(build, true); }

        internal static void Batch(Action build, bool wire)
        {
            suspend++;
            int start = pending.Count;
            try
            {
                build();
                if (wire) for (int i = start; i < pending.Count; i++) Wire(pending[i]);
            }
            finally { suspend--; }
            if (suspend == 0)
            {
                MonoBehaviour[] list = pending.ToArray();
                pending.Clear();
                foreach (MonoBehaviour mb in list) if (Live(mb) && mb.gameObject.InScene) Activate(mb);
            }
        }

        // ---------------- objects ----------------
        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { roots.Remove(g); }
        static bool Live(MonoBehaviour mb) { return !ReferenceEquals(mb, null) && !mb.destroyed && mb.gameObject != null && !mb.gameObject.destroyed; }

        public static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject r in roots.ToArray())
                if (!r.destroyed && !r.isAsset) foreach (GameObject g in Subtree(r)) yield return g;
        }
        internal static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToArray())
                if (!c.destroyed) foreach (GameObject x in Subtree(c.gameObject)) yield return x;
        }

        internal static GameObject FindByPath(string path)
        {
            if (!path.Contains("/")) return AllSceneObjects().FirstOrDefault(g => g.name == path && g.activeInHierarchy);
            string[] parts = path.TrimStart('/').Split('/');
            foreach (GameObject r in roots.ToArray())
            {
                if (r.destroyed || r.isAsset || r.name != parts[0]) continue;
                Transform t = r.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null && r.activeInHierarchy) return t.gameObject;   // as in Unity, a path needs only its first object active
            }
            return null;
        }

        /// A blank placeholder object made by the stand-in (lenient: missing children and components appear on demand).
        public static GameObject MakeBlank(string name, Transform parent)
        {
            GameObject g = new GameObject(name);
            g.lenient = true;
            if (parent != null) g.transform.SetParent(parent, false);
            return g;
        }

        internal static void MakeAsset(GameObject g) { g.isAsset = true; roots.Remove(g); }

        internal static Component CreateComponent(GameObject go, Type t, bool wire)
        {
            Component result = null;
            Batch(() =>
            {
                result = (Component)Activator.CreateInstance(t, true);
                result.Attach(go);
                go.components.Add(result);
                if (result is MonoBehaviour mb && go.InScene) { behaviours.Add(mb); pending.Add(mb); }
                else if (result is MonoBehaviour amb && wire) pending.Add(amb);
            }, wire);
            return result;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!Live(mb) || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (Live(mb) && mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy) { mb.enabledCalled = true; Call(mb, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject g, bool now)
        {
            foreach (GameObject x in Subtree(g).ToArray())
                foreach (Component c in x.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || pending.Contains(mb)) continue;
                    if (now) Activate(mb);
                    else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (!mb.gameObject.activeInHierarchy || !mb.gameObject.InScene || pending.Contains(mb)) return;
            if (value) Activate(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (destroys.Any(d => ReferenceEquals(d.Key, o))) return;
            destroys.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (GameObject x in Subtree(g).Reverse().ToArray())
                {
                    foreach (Component c in x.components.ToArray()) DestroyComponent(c);
                    x.destroyed = true;
                }
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                roots.Remove(g);
            }
            else if (o is Transform tr) DestroyNow(tr.gameObject);
            else if (o is Component comp) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
                foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }

        // ---------------- reflection calls ----------------
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
            for (Type x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethods(All | BindingFlags.DeclaredOnly).Where(mi => mi.Name == name).OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
            methods[(t, name)] = m;
            return m;
        }

        internal static void Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { arg };
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && name == "Start") StartCoroutine(mb, e, name);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
        }

        public static void LogException(Exception ex) { Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace); }

        // ---------------- coroutines ----------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            if (c.done) coroutines.Remove(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.lastFrame = frameCount;
            c.resumeAt = -1; c.waitObj = null; c.waitCo = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                else if (y is CustomYieldInstruction cy) c.waitObj = cy;
                else if (y is Coroutine co) c.waitCo = co;
                else if (y is IEnumerator e) { c.stack.Push(e); continue; }
                return;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == owner && which(c)) { c.done = true; coroutines.Remove(c); }
        }

        // ---------------- invoke ----------------
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            invokes.Add(new InvokeCall { owner = mb, name = name, time = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.owner == mb && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.owner == mb && i.name == name); }

        // ---------------- Instantiate ----------------
        static readonly HashSet<string> skip = new HashSet<string> { "children", "_parent", "_go", "destroyed", "_name", "awoken", "started", "enabledCalled", "_transform", "components", "isAsset", "keepOnLoad" };

        internal static Object Clone(Object original, Transform parent)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An object that is neither a GameObject nor a component is copied shallowly with
                // MemberwiseClone, so its reference fields, such as a Material's table of values,
                // are shared with the original, unlike Unity, whose copy is independent.
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", All).Invoke(original, null);
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var newBehaviours = new List<MonoBehaviour>();
            GameObject root = null;
            suspend++;
            try
            {
                root = CloneTree(src, map, newBehaviours);
                root.name = src.name + "(Clone)";
                bool active = root.activeSelfFlag;
                root.activeSelfFlag = false;
                if (parent != null) root.transform.SetParent(parent, false);
                foreach (var kv in map.ToArray()) CopyFields(kv.Key, kv.Value, map);
                root.activeSelfFlag = active;
            }
            finally { suspend--; }
            foreach (MonoBehaviour mb in newBehaviours) if (root.InScene) { behaviours.Add(mb); if (suspend > 0) pending.Add(mb); }
            if (suspend == 0) foreach (MonoBehaviour mb in newBehaviours) if (root.InScene) Activate(mb);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<MonoBehaviour> mbs)
        {
            GameObject g = new GameObject(src.name);
            g.activeSelfFlag = src.activeSelfFlag;
            g.lenient = src.lenient;
            g.tag = src.tag; g.layer = src.layer;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(g);
                g.components.Add(n);
                map[c] = n;
                if (n is MonoBehaviour mb) mbs.Add(mb);
            }
            foreach (Transform ch in src.transform.children.ToArray())
            {
                if (ch.destroyed) continue;
                GameObject cg = CloneTree(ch.gameObject, map, mbs);
                cg.activeSelfFlag = false;
                bool act = ch.gameObject.activeSelfFlag;
                cg.transform.SetParent(g.transform, false);
                cg.activeSelfFlag = act;
            }
            return g;
        }

        static readonly Assembly stubAssembly = typeof(Object).Assembly;

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (skip.Contains(f.Name) && t.Assembly == stubAssembly || f.IsInitOnly && t.Assembly == stubAssembly && f.FieldType.IsClass && !typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    bool stub = t.Assembly == stubAssembly;
                    if (!stub && !Serialized(f)) continue;
                    object v = f.GetValue(from);
                    f.SetValue(to, MapValue(v, map, stub));
                }
            }
        }

        static object MapValue(object v, Dictionary<Object, Object> map, bool stub)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type vt = v.GetType();
            if (vt.IsArray && v is Array arr && typeof(Object).IsAssignableFrom(vt.GetElementType()))
            {
                Array na = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(MapValue(arr.GetValue(i), map, stub), i);
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(vt.GetGenericArguments()[0]))
            {
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object x in (IList)v) nl.Add(MapValue(x, map, stub));
                return nl;
            }
            if (vt.IsClass && vt.Assembly == stubAssembly && vt.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(vt);
            if (vt.IsArray) return ((Array)v).Clone();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(vt, v);
            // Any other value, including an instance of a game's own serializable class, stays the
            // same reference in the clone, while Unity's serialization gives the clone its own
            // copy.
            return v;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        // ---------------- wiring ----------------
        static void Wire(MonoBehaviour mb)
        {
            // Fills a game script's serialized fields that the scene left empty with objects found
            // by name or with new blank placeholders; Unity has no such step and leaves an
            // unassigned reference null.
            if (!Live(mb) || mb.GetType().Assembly == stubAssembly) return;
            GameObject scope = mb.gameObject.InScene ? null : mb.transform.root.gameObject;
            for (Type t = mb.GetType(); t != null && t.Assembly != stubAssembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(All | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector))) continue;
                    object cur = f.GetValue(mb);
                    // an empty array or list that the scene sizes is filled even when the field has an initializer (the scene's data wins)
                    if (cur != null && !(cur is ICollection empty && ArrayLengths.ContainsKey(t.Name + "." + f.Name) && empty.Count == 0)) {
                        // an initializer's array of empty references (new Image[3]) gets the scene's objects, element by element
                        if (cur is Object[] refs && refs.Length > 0 && refs.All(r => ReferenceEquals(r, null)))
                            for (int i = 0; i < refs.Length; i++) refs.SetValue(WireValue(mb, f.FieldType.GetElementType(), f.Name + i, scope, t.Name + "." + f.Name + i), i);
                        continue;
                    }
                    object v = WireValue(mb, f.FieldType, f.Name, scope, t.Name + "." + f.Name);
                    if (v != null) f.SetValue(mb, v);
                }
            }
        }

        static IEnumerable<GameObject> Candidates(GameObject scope) { return scope == null ? AllSceneObjects() : Subtree(scope); }
        /// An object inside another script's object whose own field of that name points at it (itemParent, sksParent, ...) is that script's,
        /// not a namesake's elsewhere in the scene.
        static bool HeldByOther(GameObject x, MonoBehaviour mb)
        {
            for (Transform a = x.transform.parent; a != null; a = a.parent)
            {
                if (mb.transform.IsChildOf(a)) return false;
                foreach (Component c in a.gameObject.components)
                    if (c is MonoBehaviour o && o.GetType().Assembly != stubAssembly && o.GetType().GetField(x.name, All) is FieldInfo f
                        && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Transform) || f.FieldType == typeof(RectTransform))) return true;
            }
            return false;
        }

        /// Lengths of the serialized arrays and lists that the missing scenes and prefabs held, by "Type.field" (the host fills it);
        /// each element is wired like a single field named field0, field1, ...
        public static readonly Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();

        /// "Type.field" (or "Type.fieldN", an element) that the scene points at the same object as another field of that script,
        /// or at the object of that name when the script has no such field.
        public static readonly Dictionary<string, string> SameAs = new Dictionary<string, string>();

        static object WireValue(MonoBehaviour mb, Type ft, string name, GameObject scope, string key = null, bool element = false)
        {
            if (ft == typeof(string)) return "";
            if (key != null && SameAs.TryGetValue(key, out string other))
            {
                FieldInfo of = mb.GetType().GetField(other, All);
                if (of == null) return WireValue(mb, ft, other, scope);   // not a field: the scene object of that name (lands0 -> luoSenDe)
                if (of.GetValue(mb) == null) of.SetValue(mb, WireValue(mb, of.FieldType, other, scope));
                return of.GetValue(mb);
            }
            bool list = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
            if (ft.IsArray || list)
            {
                Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                int n = key != null && ArrayLengths.TryGetValue(key, out int len) ? len : 0;
                Array arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++) arr.SetValue(WireValue(mb, et, name + i, scope, key + i, true) ?? (et.IsValueType ? Activator.CreateInstance(et) : null), i);
                if (ft.IsArray) return arr;
                IList l = (IList)Activator.CreateInstance(ft);
                foreach (object x in arr) l.Add(x);
                return l;
            }
            if (ft == typeof(GameObject) || ft == typeof(Transform) || ft == typeof(RectTransform))
            {
                IEnumerable<GameObject> all = Subtree(mb.gameObject).Concat(Candidates(scope)).Where(x => x != mb.gameObject && !HeldByOther(x, mb));
                // two fields may name one object in different letter case (inbuluo / inBuLuo): an exact name first, then any case, but only
                // in the script's own prefab or above or below it (window: Window), not a namesake elsewhere in the scene (diaLog: not Window/dialog)
                GameObject g = all.FirstOrDefault(x => x.name == name) ?? all.FirstOrDefault(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase)
                    && (scope != null || mb.transform.IsChildOf(x.transform) || x.transform.IsChildOf(mb.transform))) ?? MakeBlank(name, mb.transform);
                return ft == typeof(GameObject) ? (object)g : g.transform;
            }
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.Assembly != stubAssembly)
                {
                    if (ft.IsAbstract) return null;
                    // the object named after the field first, when the scene holds several of the type (bornLeft / bornRight)
                    // an array's element is its own object (signItemLists0, signItemLists1, ...), not the first of the type
                    foreach (GameObject g in Subtree(mb.gameObject).Concat(Candidates(scope)).OrderBy(x => x.name == name ? 0 : 1).Where(x => !element || x.name == name)
                        .Where(x => !(x.lenient && x.transform.parent == mb.transform && x.name != name)))   // another field's own blank child (leftModel / rightModel)
                        foreach (Component c in g.components) if (!c.destroyed && ft.IsInstanceOfType(c) && c != mb) return c;
                    GameObject child = MakeBlank(name, mb.transform);
                    Component n = (Component)Activator.CreateInstance(ft, true);
                    n.Attach(child);
                    child.components.Add(n);
                    if (child.InScene) behaviours.Add((MonoBehaviour)n);
                    pending.Add((MonoBehaviour)n);
                    return n;
                }
                // the script's own child of that name, when the scene lists it with this component
                foreach (GameObject g in Subtree(mb.gameObject))
                    if (g.name == name && g != mb.gameObject && g.FindComponent(ft) is Component own) return own;
                Type make = ft;
                if (ft.IsAbstract || ft == typeof(Behaviour) || ft == typeof(Component) || ft == typeof(MonoBehaviour))
                {
                    make = ft.Name == "Graphic" || ft.Name == "MaskableGraphic" ? stubAssembly.GetType("UnityEngine.UI.Image")
                        : ft == typeof(Collider2D) ? typeof(BoxCollider2D) : ft == typeof(Collider) ? typeof(BoxCollider) : null;
                    if (make == null) return null;
                }
                GameObject b = MakeBlank(name, mb.transform);
                return b.AddComponent(make);
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract || ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                Object a = (Object)Activator.CreateInstance(ft, true);
                a.name = name;
                return a;
            }
            if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute)) && ft.Assembly != stubAssembly && ft.GetConstructor(Type.EmptyTypes) != null && !typeof(Delegate).IsAssignableFrom(ft))
                return Activator.CreateInstance(ft);
            return null;
        }

        internal static void WireNow(MonoBehaviour mb) { Batch(() => pending.Add(mb), true); }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int lastFrame;
        internal float resumeAt = -1;
        internal CustomYieldInstruction waitObj;
        internal Coroutine waitCo;

        internal bool Ready()
        {
            if (resumeAt >= 0) return Time.time + 1e-5f >= resumeAt;
            if (waitObj != null) return !waitObj.keepWaiting;
            if (waitCo != null) return waitCo.done;
            return true;
        }
    }
}
