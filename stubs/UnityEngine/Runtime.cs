// Stand-in for Unity's runtime services: Time, Debug, Application, Screen, SystemInfo, PlayerPrefs (kept in a file),
// Input (set by the host), Resources (data files and blank prefabs), SceneManager, yield instructions, attributes,
// and the colliders and rigidbodies that the mini-games' trigger rules rest on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// These are plain writable fields that hold whatever was last assigned. In Unity the
        /// engine advances them each frame, and scripts cannot set deltaTime, time or frameCount.
        /// </summary>
        public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.LogSink?.Invoke(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors go to the same sink as Log with no level marked, while Unity keeps
        /// the three apart.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public static class Application
    {
        /// <summary>
        /// This is always LinuxPlayer, whatever the machine, while Unity reports the platform the
        /// player runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// This starts at 30 here; Unity's default is -1, the platform's own rate.
        /// </summary>
        public static int targetFrameRate = 30;
        public static string version = "1.0";
        /// <summary>
        /// OpenURL only writes a log line and Quit only raises a flag, while Unity opens the
        /// address and closes the player.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
        /// <summary>
        /// The fullscreen argument is ignored and the new size holds at once, while Unity applies a
        /// resolution change only when the frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
        /// <summary>
        /// The value comes from the JH_DEVICE_ID setting, or else the lowercase hex SHA-1 of the
        /// machine name, so two machines with the same name share it; Unity derives it from the
        /// device itself.
        /// </summary>
        public static string deviceUniqueIdentifier = Environment.GetEnvironmentVariable("JH_DEVICE_ID") ?? HtppId(Environment.MachineName);
        static string HtppId(string s) { return Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(s))).ToLowerInvariant(); }
    }

    public static class PlayerPrefs
    {
        /// The file the prefs are kept in (a setting: JH_PLAYERPREFS).
        public static string FilePath = Environment.GetEnvironmentVariable("JH_PLAYERPREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "jh-player", "playerprefs.json");
        static Dictionary<string, string> data;
        static string loadedFrom;

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    data = File.Exists(FilePath) ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return data;
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Data));
        }
        /// <summary>
        /// Every change rewrites the whole file at once, while Unity keeps changes in memory until
        /// Save or quit.
        /// </summary>
        static void Set(string key, string v) { Data[key] = v; Save(); }
        static string Get(string key, char type) { return Data.TryGetValue(key, out string v) && v.Length > 0 && v[0] == type ? v.Substring(2) : null; }

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly List<Touch> touches = new List<Touch>();

        /// Host: press or release a key; a press is seen by GetKeyDown in the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) downFrame[key] = Engine.frameCount + 1;
            if (!down) held.Remove(key);
        }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Touch[] t) { touches.Clear(); touches.AddRange(t); }
        internal static void Clear() { downFrame.Clear(); held.Clear(); axes.Clear(); touches.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return downFrame.TryGetValue(key, out int f) && f == Time.frameCount; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis name that its
        /// input settings lack.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void Clear() { cache.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, null); }
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + (type == null ? "" : type.FullName);
            if (cache.TryGetValue(key, out Object o) && o) return o;
            // Unity returns null for a path with nothing behind it, but this stub still makes an
            // object: an empty TextAsset, a new instance, or a blank GameObject holding any
            // component that was asked for.
            o = Make(path, type);
            cache[key] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string full = Path.Combine(Engine.ResourcesRoot, path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            string data = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*").FirstOrDefault(f => !f.EndsWith(".prefab")) : null;
            string layout = File.Exists(full + ".prefab") ? full + ".prefab" : null;
            if (type == typeof(TextAsset) || type == null && data != null && layout == null)
                return new TextAsset(data == null ? "" : File.ReadAllText(data)) { name = file };
            if (type != null && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                if (type.IsAbstract) return null;
                Object a = (Object)Activator.CreateInstance(type, true);
                a.name = file;
                return a;
            }
            GameObject g = new GameObject(file);
            Engine.MakeAsset(g);
            g.lenient = true;
            List<Type> types = new List<Type>();
            List<string[]> children = new List<string[]>();   // "child/path: Type[, inactive]": a script on a child of the prefab
            List<string> assigns = new List<string>();        // "field[i].field/child = Type ... #Tag @Name" or "field.field = values": see Assign
            if (layout != null)
                foreach (string line in File.ReadAllLines(layout))
                    if (line.Contains("=")) assigns.Add(line);
                    else if (line.Contains(":")) children.Add(line.Split(':', ','));
                    else if (line.Trim().Length > 0) types.Add(FindType(line.Trim()));
            if (type != null && typeof(Component).IsAssignableFrom(type) && !types.Any(t => type.IsAssignableFrom(t))) types.Insert(0, type);
            Engine.Batch(() =>
            {
                List<Component> made = new List<Component>();
                foreach (Type t in types) if (t != null) made.Add(g.AddComponent(t));
                foreach (string[] c in children)
                {
                    GameObject cg = g.transform.Find(c[0].Trim()).gameObject;
                    made.Add(cg.AddComponent(FindType(c[1].Trim())));
                    if (c.Length > 2 && c[2].Trim() == "inactive") cg.SetActive(false);
                }
                foreach (string a in assigns) Assign(g, a, made);
                foreach (Component m in made) if (m is MonoBehaviour mb) Engine.WireNow(mb);   // the prefab's scripts are wired, as a scene's are
            }, true);
            if (type == null || type == typeof(GameObject)) return g;
            return g.GetComponent(type);
        }

        /// A layout line "target = words". The target walks from the prefab's root: ".field" or ".field[i]" a serialized field of
        /// a script on the object (the first segment needs no dot), "/child" a child object. A field that holds an object (a
        /// prefab that the script instantiates) gets a prefab of its own, apart from this one as in Unity, named after the field;
        /// the words then add components ("Type"), a tag ("#Tag") or a name ("@Name") to the object reached. A field of plain
        /// values (numbers, enums, vectors, arrays of numbers) takes the words as its value.
        static void Assign(GameObject root, string line, List<Component> made)
        {
            int eq = line.IndexOf('=');
            string[] words = line.Substring(eq + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            GameObject g = root;
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(line.Substring(0, eq), @"([./]?)(\w+)(?:\[(\d+)\])?"))
            {
                string name = m.Groups[2].Value;
                if (m.Groups[1].Value == "/") { g = g.transform.Find(name).gameObject; continue; }
                int index = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : -1;
                Component owner = null;
                System.Reflection.FieldInfo f = null;
                foreach (Component c in g.components)
                    for (Type t = c.GetType(); t != null && f == null; t = t.BaseType)
                        if ((f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) != null) owner = c;
                if (f == null) throw new ArgumentException("prefab layout: no field " + name + " on " + g.name);
                Type ft = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
                if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                {
                    object[] vals = words.Select(w => ft.IsEnum ? Enum.Parse(ft, w) : ft == typeof(string) ? w : Convert.ChangeType(w, ft == typeof(Vector2) || ft == typeof(Vector3) ? typeof(float) : ft, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    object v = ft == typeof(Vector2) ? new Vector2((float)vals[0], (float)vals[1]) : ft == typeof(Vector3) ? new Vector3((float)vals[0], (float)vals[1], (float)vals[2]) : vals[0];
                    if (f.FieldType.IsArray) { Array arr = Array.CreateInstance(ft, vals.Length); for (int i = 0; i < vals.Length; i++) arr.SetValue(vals[i], i); v = arr; }
                    f.SetValue(owner, v);
                    return;
                }
                Array array = null;
                object cur = f.GetValue(owner);
                if (index >= 0)
                {
                    array = cur as Array;
                    if (array == null || array.Length <= index)
                    {
                        Array longer = Array.CreateInstance(ft, index + 1);
                        if (array != null) Array.Copy(array, longer, array.Length);
                        f.SetValue(owner, array = longer);
                    }
                    cur = array.GetValue(index);
                }
                GameObject next = cur as GameObject ?? (cur as Component)?.gameObject;
                if (next == null)
                {
                    next = new GameObject(index >= 0 ? name + index : name);
                    Engine.MakeAsset(next);
                    next.lenient = true;
                    object v = next;
                    if (ft == typeof(Transform) || ft == typeof(RectTransform)) v = next.transform;   // a prefab held by its transform
                    else if (ft != typeof(GameObject)) made.Add((Component)(v = Engine.CreateComponent(next, ft, false)));
                    if (array != null) array.SetValue(v, index); else f.SetValue(owner, v);
                }
                g = next;
            }
            foreach (string w in words)
            {
                Type t = w[0] == '#' || w[0] == '@' ? null : FindType(w) ?? FindType("UnityEngine." + w) ?? throw new ArgumentException("prefab layout: no type " + w);
                if (w[0] == '#') g.tag = w.Substring(1);
                else if (w[0] == '@') g.name = w.Substring(1);
                else if (g.FindComponent(t) == null) made.Add(Engine.CreateComponent(g, t, false));
            }
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        /// A type by its name, from any loaded assembly (the prefab layout files name the root scripts).
        public static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = asm.GetType(name, false);
                if (t != null) break;
            }
            return types[name] = t;
        }

        /// <summary>
        /// This unloads nothing and returns an operation that is done already, while Unity's
        /// finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class YieldInstruction { }
    public class AsyncOperation : YieldInstruction { public bool isDone { get { return true; } } }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The constructor keeps no type, so nothing can add the required component the way Unity's
    /// AddComponent does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    // ---------------- physics: overlaps that call the trigger messages ----------------
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 Extent { get { return Vector3.zero; } }
        internal virtual bool Circle { get { return false; } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extent { get { return size; } }
    }
    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override Vector3 Extent { get { return new Vector3(radius * 2, height, radius * 2); } }
    }
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector3 Extent { get { return Vector3.zero; } }
        internal virtual bool Circle { get { return false; } }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector3 Extent { get { return size; } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector3 Extent { get { return new Vector3(radius * 2, radius * 2, 0); } }
        internal override bool Circle { get { return true; } }
    }
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic, useGravity = true;
    }
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public bool isKinematic;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();
        internal static void Clear() { touching.Clear(); }

        struct Body { public Component c; public bool is2D, trigger, circle; public Vector3 pos, ext; }

        internal static void Step(float dt)
        {
            var bodies = new List<Body>();
            foreach (GameObject g in Engine.AllSceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c.destroyed) continue;
                    if (c is Rigidbody rb && !rb.isKinematic)
                    {
                        if (rb.useGravity) rb.velocity = rb.velocity + gravity * dt;
                        g.transform.position = g.transform.position + rb.velocity * dt;
                    }
                    else if (c is Rigidbody2D rb2 && !rb2.isKinematic)
                    {
                        // 2D bodies get no gravity here, while Unity pulls a dynamic Rigidbody2D
                        // down by the 2D gravity.
                        rb2.velocity = rb2.velocity * (1f / (1f + rb2.drag * dt));   // linear drag, as Unity's 2D physics applies it
                        g.transform.position = g.transform.position + (Vector3)(rb2.velocity * dt);
                    }
                    Vector3 s = g.transform.lossyScale;
                    if (c is Collider c3 && c3.enabled)
                        bodies.Add(new Body { c = c, is2D = false, trigger = c3.isTrigger, circle = c3.Circle, pos = g.transform.position + c3.center, ext = Scale(c3.Extent, s) });
                    else if (c is Collider2D c2 && c2.enabled)
                        bodies.Add(new Body { c = c, is2D = true, trigger = c2.isTrigger, circle = c2.Circle, pos = g.transform.position + (Vector3)c2.offset, ext = Scale(c2.Extent, s) });
                }
            }
            var now = new HashSet<(Component, Component)>();
            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count; j++)
                {
                    Body a = bodies[i], b = bodies[j];
                    // No Rigidbody is needed here: any two colliders on different objects, with at
                    // least one a trigger, get messages, while Unity needs a Rigidbody on one of
                    // them.
                    if (a.is2D != b.is2D || a.c.gameObject == b.c.gameObject || !(a.trigger || b.trigger) || !Overlap(a, b)) continue;
                    now.Add((a.c, b.c));
                }
            foreach (var p in now)
            {
                bool enter = touching.Remove(p);
                string what = enter ? "Stay" : "Enter";
                Send(p.Item1, p.Item2, what);
                Send(p.Item2, p.Item1, what);
            }
            foreach (var p in touching)
            {
                Send(p.Item1, p.Item2, "Exit");
                Send(p.Item2, p.Item1, "Exit");
            }
            touching.Clear();
            foreach (var p in now) touching.Add(p);
        }

        static Vector3 Scale(Vector3 e, Vector3 s) { return new Vector3(Math.Abs(e.x * s.x), Math.Abs(e.y * s.y), Math.Abs(e.z * s.z)); }

        /// <summary>
        /// Shapes are tested as boxes in x and y only, so z is ignored, a capsule counts as its
        /// bounding box and a circle against a box uses the box test.
        /// </summary>
        static bool Overlap(Body a, Body b)
        {
            float dx = Math.Abs(a.pos.x - b.pos.x), dy = Math.Abs(a.pos.y - b.pos.y);
            if (a.circle && b.circle)
            {
                float r = (a.ext.x + b.ext.x) / 2;
                return dx * dx + dy * dy < r * r;
            }
            return dx < (a.ext.x + b.ext.x) / 2 && dy < (a.ext.y + b.ext.y) / 2;
        }

        static void Send(Component self, Component other, string what)
        {
            GameObject g = self.gameObject;
            if (g == null || g.destroyed || other.destroyed) return;
            string name = "OnTrigger" + what + (self is Collider2D ? "2D" : "");
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.isActiveAndEnabled) Engine.Call(mb, name, other);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
