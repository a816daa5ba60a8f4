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
        public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
        public static float timeScale = 1f;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.LogSink?.Invoke(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate = 30;
        public static string version = "1.0";
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static int sleepTimeout;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class SystemInfo
    {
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
            if (layout != null)
                foreach (string line in File.ReadAllLines(layout))
                    if (line.Trim().Length > 0) types.Add(FindType(line.Trim()));
            if (type != null && typeof(Component).IsAssignableFrom(type) && !types.Any(t => type.IsAssignableFrom(t))) types.Insert(0, type);
            Engine.Batch(() => { foreach (Type t in types) if (t != null) g.AddComponent(t); }, true);
            if (type == null || type == typeof(GameObject)) return g;
            return g.GetComponent(type);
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
                        g.transform.position = g.transform.position + (Vector3)(rb2.velocity * dt);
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
