// Stand-in for Unity's math and input value types: Vector2, Vector3, Quaternion (kept as Euler angles), Color, Color32,
// Rect, Mathf, Random, and the enums KeyCode, TouchPhase, RuntimePlatform, TextAnchor with the Touch struct.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 one { get { return new Vector2(1f, 1f); } }
        public static Vector2 up { get { return new Vector2(0f, 1f); } }
        public static Vector2 down { get { return new Vector2(0f, -1f); } }
        public static Vector2 left { get { return new Vector2(-1f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
        public Vector2 normalized
        {
            get
            {
                float m = magnitude;
                return m > 1E-05f ? this / m : zero;
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
        public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

        float Magnitude() { return (float)Math.Sqrt(x * x + y * y + z * z); }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        public static Vector3 Normalize(Vector3 value)
        {
            float m = value.Magnitude();
            return m > 1E-05f ? value / m : zero;
        }

        /// Unclamped t is clamped to [0, 1], as in Unity.
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.Magnitude();
            if (m <= maxDistanceDelta || m < 1E-05f) return target;
            return current + d / m * maxDistanceDelta;
        }

        /// The angle in degrees between two vectors (0 to 180).
        public static float Angle(Vector3 from, Vector3 to)
        {
            float den = from.Magnitude() * to.Magnitude();
            if (den < 1E-15f) return 0f;
            float dot = (from.x * to.x + from.y * to.y + from.z * to.z) / den;
            if (dot < -1f) dot = -1f; else if (dot > 1f) dot = 1f;
            return (float)(Math.Acos(dot) * 180.0 / Math.PI);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// A rotation kept as its Euler angles (degrees); x, y, z, w are the quaternion's components as Unity gives them.
    public struct Quaternion
    {
        /// <summary>
        /// Unity keeps a rotation as its four quaternion components and derives the angles from
        /// them; this stub keeps the three angles as given and computes x, y, z and w from them on
        /// every read.
        /// </summary>
        Vector3 euler;

        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { euler = new Vector3(x, y, z) }; }
        public static Quaternion Euler(Vector3 euler) { return new Quaternion { euler = euler }; }

        /// Each angle in [0, 360), as Unity reads them back.
        public Vector3 eulerAngles
        {
            // The angles are only wrapped here, so Euler(370, -30, 0) reads back as (10, 330, 0).
            // Unity may give back another triple for the same rotation, such as (80, 180, 180) for
            // Euler(100, 0, 0).
            get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
            set { euler = value; }
        }

        static float Wrap(float a)
        {
            a %= 360f;
            return a < 0f ? a + 360f : a;
        }

        // Unity applies z, then x, then y: q = qy * qx * qz.
        double H(float a) { return a * Math.PI / 360.0; }
        public float x { get { double cx = Math.Cos(H(euler.x)), sx = Math.Sin(H(euler.x)), cy = Math.Cos(H(euler.y)), sy = Math.Sin(H(euler.y)), cz = Math.Cos(H(euler.z)), sz = Math.Sin(H(euler.z)); return (float)(sx * cy * cz + cx * sy * sz); } }
        public float y { get { double cx = Math.Cos(H(euler.x)), sx = Math.Sin(H(euler.x)), cy = Math.Cos(H(euler.y)), sy = Math.Sin(H(euler.y)), cz = Math.Cos(H(euler.z)), sz = Math.Sin(H(euler.z)); return (float)(cx * sy * cz - sx * cy * sz); } }
        public float z { get { double cx = Math.Cos(H(euler.x)), sx = Math.Sin(H(euler.x)), cy = Math.Cos(H(euler.y)), sy = Math.Sin(H(euler.y)), cz = Math.Cos(H(euler.z)), sz = Math.Sin(H(euler.z)); return (float)(cx * cy * sz - sx * sy * cz); } }
        public float w { get { double cx = Math.Cos(H(euler.x)), sx = Math.Sin(H(euler.x)), cy = Math.Cos(H(euler.y)), sy = Math.Sin(H(euler.y)), cz = Math.Cos(H(euler.z)), sz = Math.Sin(H(euler.z)); return (float)(cx * cy * cz + sx * sy * sz); } }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

        /// Unity's conversion (not HDR): H, S, V are expected in [0, 1]; an H outside it gives black.
        public static Color HSVToRGB(float H, float S, float V)
        {
            Color c = white;
            if (S == 0f) { c.r = V; c.g = V; c.b = V; return c; }
            if (V == 0f) { c.r = 0f; c.g = 0f; c.b = 0f; return c; }
            c.r = 0f; c.g = 0f; c.b = 0f;
            float h6 = H * 6f;
            int sector = (int)Math.Floor(h6);
            float t = h6 - sector;
            float v1 = V * (1f - S), v2 = V * (1f - S * t), v3 = V * (1f - S * (1f - t));
            switch (sector)
            {
                case 0: c.r = V; c.g = v3; c.b = v1; break;
                case 1: c.r = v2; c.g = V; c.b = v1; break;
                case 2: c.r = v1; c.g = V; c.b = v3; break;
                case 3: c.r = v1; c.g = v2; c.b = V; break;
                case 4: c.r = v3; c.g = v1; c.b = V; break;
                case 5: c.r = V; c.g = v1; c.b = v2; break;
                case 6: c.r = V; c.g = v3; c.b = v1; break;
                case -1: c.r = V; c.g = v1; c.b = v2; break;
            }
            c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b);
            return c;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }
        static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color32 Lerp(Color32 a, Color32 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        /// True when the two rectangles share some area (touching edges do not count), as Unity's Overlaps.
        public bool Overlaps(Rect other)
        {
            return other.x + other.width > x && other.x < x + width && other.y + other.height > y && other.y < y + height;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        internal static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    public static class Random
    {
        /// <summary>
        /// This is System.Random, not Unity's generator: a seed gives a repeatable sequence, but
        /// not the numbers Unity gives for that seed.
        /// </summary>
        static System.Random rng = new System.Random();

        /// Starts the sequence again from a seed (the tests use it so that a round plays the same every time).
        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// A float in [min, max] (both ends included).
        public static float Range(float min, float max)
        {
            return min + (float)rng.NextDouble() * (max - min);
        }

        /// An int in [min, max): max is never returned, unless min equals max.
        public static int Range(int min, int max)
        {
            if (max <= min) return min;
            return rng.Next(min, max);
        }
    }

    public enum KeyCode
    {
        D = 100,
        J = 106,
        K = 107,
        W = 119,
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
