// Stand-in for DOTween's core (DG.Tweening): tweens, sequences and their settings, driven by UnityEngine.Engine.Tick.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these eases exist in this stub; DOTween's Ease enum has many more.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InCirc, InExpo, OutBack, OutBounce, Flash }
    public enum LoopType { Restart, Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease? ease;                       // null: DOTween's default (OutQuad) for tweeners, linear for sequences
        internal bool active = true, isPlaying = true, autoKill = true, startupDone, playedOnce, isComplete;
        internal Sequence parent;
        internal TweenCallback onComplete, onPlay;

        internal float FullDuration { get { return loops == -1 && duration > 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1); } }

        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }

        // loop index and position inside it; an exact loop boundary counts as the end of the previous loop
        internal void LoopPos(float full, out int loop, out float pos)
        {
            if (duration <= 0) { loop = 0; pos = 0; return; }
            loop = (int)(full / duration);
            pos = full - loop * duration;
            if (loops != -1 && loop >= loops) { loop = Math.Max(loops, 1) - 1; pos = duration; }
            else if (pos <= 0 && loop > 0) { loop--; pos = duration; }
        }

        internal float Map(int loop, float pos) { return loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - pos : pos; }

        internal virtual void Startup() { }
        internal abstract void Render(float prev, float full, bool first);

        internal void Goto(float full)
        {
            if (TargetGone) return;
            bool first = !startupDone;
            if (!startupDone) { startupDone = true; Startup(); }
            if (!playedOnce) { playedOnce = true; TweenManager.Fire(onPlay); }
            float prev = position;
            position = full;
            Render(prev, full, first);
            bool done = full >= FullDuration;
            if (done && !isComplete) { isComplete = true; TweenManager.Fire(onComplete); }
            isComplete = done;
        }

        internal virtual void MarkKilled() { active = false; }
    }

    public abstract class Tweener : Tween
    {
        internal Action capture;                   // reads the start value
        internal Action<float> apply;              // sets the value at an eased fraction
        internal Action from;                      // From(): jump to the end value, tween back to the current one

        internal override void Startup() { capture(); }

        internal override void Render(float prev, float full, bool first)
        {
            if (TargetGone) return;
            LoopPos(full, out int loop, out float pos);
            float f = duration > 0 ? Map(loop, pos) / duration : 1;
            apply(Evaluate(ease ?? (Ease)(-1), f));
        }

        static float Evaluate(Ease e, float t)
        {
            const float hp = (float)(Math.PI / 2);
            switch (e)
            {
                case (Ease)(-1): return -t * (t - 2);                                   // OutQuad
                case Ease.InSine: return 1 - (float)Math.Cos(t * hp);
                case Ease.OutSine: return (float)Math.Sin(t * hp);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.InCirc: return -((float)Math.Sqrt(1 - t * t) - 1);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                // Ease.Flash is treated as linear here, whereas DOTween's Flash makes the value
                // blink back and forth.
                default: return t;                                                      // Linear, Flash
            }
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float pos; public Tween tween; public TweenCallback callback; }
        readonly List<Item> items = new List<Item>();
        internal float lastInsert;

        internal void Add(float pos, Tween t, TweenCallback cb)
        {
            if (t != null)
            {
                if (t.parent != null || startupDone) return;
                TweenManager.active.Remove(t);
                t.parent = this;
                lastInsert = pos;
                pos += t.delay;
                t.delay = 0;
                if (t.loops == -1) t.loops = 1;
                duration = Math.Max(duration, pos + t.FullDuration);
            }
            else if (cb == null) { duration = Math.Max(duration, pos); return; }
            items.Add(new Item { pos = pos, tween = t, callback = cb });
        }

        internal override void Startup()
        {
            List<Item> sorted = items.OrderBy(i => i.pos).ToList();
            items.Clear();
            items.AddRange(sorted);
        }

        internal override void Render(float prev, float full, bool first)
        {
            if (duration <= 0) { Cycle(0, 0, first, first); return; }
            LoopPos(prev, out int pl, out float pp);
            LoopPos(full, out int cl, out float cp);
            for (int l = pl; l <= cl && active; l++)
            {
                float a = l == pl ? pp : 0, b = l == cl ? cp : duration;
                bool restart = l > pl && loopType == LoopType.Restart;
                if (restart) Cycle(duration, 0, false, false);
                Cycle(Map(l, a), Map(l, b), restart || first && l == pl, true);
            }
        }

        void Cycle(float from, float to, bool inclusive, bool callbacks)
        {
            if (to >= from)
            {
                foreach (Item i in items)
                {
                    if (!active) return;
                    if (i.callback != null)
                    {
                        if (callbacks && (from < i.pos || inclusive && from == i.pos) && i.pos <= to) TweenManager.Fire(i.callback);
                        continue;
                    }
                    Tween t = i.tween;
                    if (to < i.pos || from > i.pos + t.FullDuration && t.startupDone) continue;
                    t.Goto(Math.Min(to - i.pos, t.FullDuration));
                }
            }
            else
            {
                for (int k = items.Count - 1; k >= 0 && active; k--)
                {
                    Item i = items[k];
                    Tween t = i.tween;
                    if (t == null || !t.startupDone || from < i.pos || to > i.pos + t.FullDuration) continue;
                    t.Goto(Math.Max(to - i.pos, 0));
                }
            }
        }

        internal override void MarkKilled()
        {
            active = false;
            foreach (Item i in items) i.tween?.MarkKilled();
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            Sequence s = new Sequence { ease = Ease.Linear };
            TweenManager.Register(s);
            return s;
        }

        /// <summary>
        /// Only a Vector3 overload exists here; DOTween also offers To for float, int, Color and
        /// other types.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Make(new TweenerCore<Vector3, Vector3, DG.Tweening.Plugins.Options.VectorOptions>(), null,
                () => getter(), v => setter(v), endValue, duration, Vector3.Lerp);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.startupDone) t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, t == null ? LoopType.Restart : t.loopType); }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.startupDone || t.parent != null) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T From<T>(this T t) where T : Tweener { if (t != null && t.active && !t.startupDone) t.from(); return t; }

        public static Sequence Append(this Sequence s, Tween t) { s?.Add(s.duration, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s?.Add(s.lastInsert, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s?.Add(s.duration + interval, null, null); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s?.Add(s.duration, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.parent != null) return;
            if (complete && t.loops != -1 && !t.isComplete) t.Goto(t.FullDuration);
            TweenManager.Kill(t);
        }

        public static T Pause<T>(this T t) where T : Tween { if (t != null && t.active) t.isPlaying = false; return t; }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isPlaying || t.isComplete) return t;
            t.isPlaying = true;
            if (t.playedOnce) TweenManager.Fire(t.onPlay);
            return t;
        }

        public static void PlayForward(this Tween t) { t.Play(); }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Empty in this stub, whereas DOTween's TweenerCore also exposes startValue, endValue and
    /// changeValue and methods such as ChangeEndValue.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct { }

    // The registry of playing tweens (top level only; nested ones are driven by their Sequence).
    internal static class TweenManager
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static TweenManager() { Engine.Tick += Update; }

        internal static void Register(Tween t) { active.Add(t); }

        internal static void Kill(Tween t) { t.MarkKilled(); active.Remove(t); }

        internal static void Fire(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was silently taken care of > " + e); }
        }

        static void Update(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.TargetGone) { Kill(t); continue; }
                float step = dt;
                if (t.elapsedDelay < t.delay)
                {
                    t.elapsedDelay += dt;
                    if (t.elapsedDelay < t.delay) continue;
                    step = t.elapsedDelay - t.delay;
                }
                try { t.Goto(Math.Min(t.position + step, t.FullDuration)); }
                catch (Exception e) { Debug.LogWarning("DOTween: target or field is missing/null, tween killed > " + e.Message); Kill(t); continue; }
                if (t.isComplete && t.active)
                {
                    if (t.autoKill) Kill(t);
                    else t.isPlaying = false;
                }
            }
        }

        internal static int Filter(object target, Func<Tween, bool> op)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
                if (t.active && ReferenceEquals(t.target, target) && op(t)) n++;
            return n;
        }

        // A tweener from start (read at startup) to end; From() swaps them at once.
        internal static TC Make<TC, T>(TC t, object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) where TC : Tweener
        {
            T start = default(T);
            t.target = target;
            t.duration = duration;
            t.capture = () => start = get();
            t.apply = f => set(lerp(start, end, f));
            t.from = () => { T cur = get(); set(end); end = cur; };
            Register(t);
            return t;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>
    /// These options are empty here, whereas DOTween's VectorOptions carries the axis constraint
    /// and the snapping setting.
    /// </summary>
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        internal Vector3[] points;

        internal Vector3 At(float f)
        {
            float total = 0;
            for (int i = 1; i < points.Length; i++) total += Len(points[i] - points[i - 1]);
            if (total <= 0) return points[points.Length - 1];
            float d = Math.Max(0, Math.Min(1, f)) * total;
            for (int i = 1; i < points.Length; i++)
            {
                float len = Len(points[i] - points[i - 1]);
                if (d <= len && len > 0) return Vector3.Lerp(points[i - 1], points[i], d / len);
                d -= len;
            }
            return points[points.Length - 1];
        }

        static float Len(Vector3 v) { return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z); }
    }
}
