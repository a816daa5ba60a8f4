// Stand-in for DOTween's shortcuts (DG.Tweening.ShortcutExtensions and the UI module DOTweenModuleUI): Transform, RectTransform, Image/Text tweens.
using System;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, int axis = -1)
        {
            Action<Vector3> put = set;
            if (axis == 0) put = v => { Vector3 c = get(); set(new Vector3(v.x, c.y, c.z)); };
            if (axis == 1) put = v => { Vector3 c = get(); set(new Vector3(c.x, v.y, c.z)); };
            return TweenManager.Make(new TweenerCore<Vector3, Vector3, VectorOptions>(), target, get, put, end, duration, Vector3.Lerp);
        }

        /// <summary>
        /// snapping is ignored here and in the other shortcuts that take it, so values are never
        /// rounded to whole numbers, whereas DOTween rounds them when snapping is true.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return V3(target, () => target.position, v => target.position = v, endValue, duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { return V3(target, () => target.position, v => target.position = v, new Vector3(endValue, 0, 0), duration, 0); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        { return V3(target, () => target.position, v => target.position = v, new Vector3(0, endValue, 0), duration, 1); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        { return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        { return V3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(endValue, 0, 0), duration, 0); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        { return V3(target, () => target.localPosition, v => target.localPosition = v, new Vector3(0, endValue, 0), duration, 1); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        { return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        { return V3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        { return V3(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, 0, 0), duration, 0); }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        { return V3(target, () => target.localScale, v => target.localScale = v, new Vector3(0, endValue, 0), duration, 1); }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(target, false, endValue, duration, mode); }
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        { return Rotate(target, true, endValue, duration, mode); }

        // Euler angles as plain numbers: Fast takes the short way per axis, the Add modes turn by the given angles.
        static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotate(Transform tr, bool local, Vector3 end, float duration, RotateMode mode)
        {
            Func<Vector3> get = () => local ? tr.localEulerAngles : tr.eulerAngles;
            Action<Vector3> set = v => { if (local) tr.localEulerAngles = v; else tr.eulerAngles = v; };
            // WorldAxisAdd and LocalAxisAdd both just add the angles to the start Euler angles,
            // whereas DOTween adds WorldAxisAdd about world axes and LocalAxisAdd about the
            // target's own axes.
            Func<Vector3, Vector3, float, Vector3> lerp;
            if (mode == RotateMode.Fast) lerp = (s, e, f) => Vector3.Lerp(e - new Vector3(Wrap(e.x - s.x), Wrap(e.y - s.y), Wrap(e.z - s.z)), e, f);
            else if (mode == RotateMode.FastBeyond360) lerp = Vector3.Lerp;
            else lerp = (s, e, f) => s + e * f;
            return TweenManager.Make(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(), tr, get, set, end, duration, lerp);
        }

        static float Wrap(float a) { return a - 360f * (float)Math.Round(a / 360f); }

        /// <summary>
        /// pathType, pathMode, resolution and gizmoColor are ignored, so even PathType.CatmullRom
        /// moves along straight legs, whereas DOTween curves through the points.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        { return MovePath(target, false, path, duration); }
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        { return MovePath(target, true, path, duration); }

        // Moves from the current position through the points, at even speed along the straight legs.
        static TweenerCore<Vector3, Path, PathOptions> MovePath(Transform tr, bool local, Vector3[] points, float duration)
        {
            var t = new TweenerCore<Vector3, Path, PathOptions>();
            Path path = new Path();
            Action<Vector3> set = v => { if (local) tr.localPosition = v; else tr.position = v; };
            t.target = tr;
            t.duration = duration;
            t.capture = () => path.points = new[] { local ? tr.localPosition : tr.position }.Concat(points).ToArray();
            t.apply = f => set(path.At(f));
            t.from = () => { };
            TweenManager.Register(t);
            return t;
        }

        public static int DOKill(this Component target, bool complete = false)
        { return TweenManager.Filter(target, t => { t.Kill(complete); return true; }); }
        public static int DOPause(this Component target)
        { return TweenManager.Filter(target, t => { bool was = t.isPlaying; t.Pause(); return was; }); }
        public static int DOPlay(this Component target)
        { return TweenManager.Filter(target, t => { bool was = t.isPlaying; t.Play(); return !was && t.isPlaying; }); }
    }

    public static class DOTweenModuleUI
    {
        static TweenerCore<Vector2, Vector2, VectorOptions> V2(RectTransform target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration, int axis = -1)
        {
            Action<Vector2> put = set;
            if (axis == 0) put = v => set(new Vector2(v.x, get().y));
            if (axis == 1) put = v => set(new Vector2(get().x, v.y));
            return TweenManager.Make(new TweenerCore<Vector2, Vector2, VectorOptions>(), target, get, put, end, duration,
                (a, b, f) => new Vector2(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { return V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        { return V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(endValue, 0), duration, 0); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        { return V2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, new Vector2(0, endValue), duration, 1); }
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        { return V2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration); }

        static TweenerCore<Color, Color, ColorOptions> Col(Graphic target, Color end, float duration, bool alphaOnly)
        {
            Action<Color> set = c => target.color = c;
            if (alphaOnly) set = c => { Color k = target.color; target.color = new Color(k.r, k.g, k.b, c.a); };
            return TweenManager.Make(new TweenerCore<Color, Color, ColorOptions>(), target, () => target.color, set, end, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration) { return Col(target, endValue, duration, false); }
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Text target, Color endValue, float duration) { return Col(target, endValue, duration, false); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration) { return Col(target, new Color(0, 0, 0, endValue), duration, true); }
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration) { return Col(target, new Color(0, 0, 0, endValue), duration, true); }
    }
}
