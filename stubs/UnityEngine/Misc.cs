// Stand-in for Unity's other engine components and helpers: Animator and AudioSource (they only record what they are told),
// Canvas, CanvasGroup, Camera, Renderer, ParticleSystem, GUI, RectTransformUtility, and AndroidJavaClass/Object (inert here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// The triggers set, oldest first.
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) { triggers.Add(name); }

        /// The state is named after the last trigger set.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(triggers.Count == 0 ? null : triggers[triggers.Count - 1]);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state != null && state == name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying;
        /// The clips played with PlayOneShot, oldest first.
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() { isPlaying = true; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class Camera : Behaviour
    {
        static Camera _main;

        /// Made on first use: a GameObject "Main Camera" holding a Camera.
        public static Camera main
        {
            get
            {
                if (_main == null)
                {
                    GameObject g = new GameObject("Main Camera");
                    g.tag = "MainCamera";
                    _main = g.AddComponent<Camera>();
                }
                return _main;
            }
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        MinMaxGradient startColor = new MinMaxGradient(Color.white);

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public MainModule main { get { return new MainModule(this); } }

        /// Reads and writes the particle system's values, as Unity's module does.
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public MinMaxGradient startColor { get { return system.startColor; } set { system.startColor = value; } }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public static class GUI
    {
        /// Immediate-mode GUI draws nothing here.
        public static void Label(Rect position, string text) { }
    }

    public static class RectTransformUtility
    {
        /// Screen points are world points here: the rectangle is the RectTransform's size placed around its position by its pivot.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector3 p = rect.position;
            float x0 = p.x - rect.pivot.x * rect.sizeDelta.x, y0 = p.y - rect.pivot.y * rect.sizeDelta.y;
            return screenPoint.x >= x0 && screenPoint.x < x0 + rect.sizeDelta.x && screenPoint.y >= y0 && screenPoint.y < y0 + rect.sizeDelta.y;
        }

        /// Screen points are world points here: the point itself, on the rectangle's plane.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) { }
        /// Never reached on this (Linux) player; does nothing.
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
