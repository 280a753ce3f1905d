// Stand-in for DOTween (DG.Tweening): tweens wait for Play or Restart, take their start values at the first play,
// stay reusable after completing, and are advanced each frame after Update.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only three eases exist in this stub; OutQuad is the default, as in DOTween, which offers
    /// many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutExpo }
    public enum PathType { Linear, CubicBezier }
    public enum PathMode { Sidescroller2D }
    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        static readonly List<Tween> playing = new List<Tween>();
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action start;
        internal Action<float> apply;
        internal bool isPlaying, isStarted, isComplete, isKilled;

        static Tween()
        {
            Engine.Updated += () => { foreach (var t in playing.ToList()) t.Advance(Time.deltaTime); };
            Engine.Unloading += playing.Clear;
        }

        internal void Play()
        {
            if (isKilled || isPlaying || isComplete) return;
            if (!isStarted) { isStarted = true; start?.Invoke(); }
            isPlaying = true;
            playing.Add(this);
        }

        internal void Restart()
        {
            if (isKilled) return;
            if (!isStarted) { isStarted = true; start?.Invoke(); }
            elapsed = 0;
            isComplete = false;
            apply?.Invoke(0);
            if (!isPlaying) { isPlaying = true; playing.Add(this); }
        }

        internal void Kill(bool complete)
        {
            if (complete && !isComplete) { apply?.Invoke(1); onComplete?.Invoke(); }
            isKilled = true; isPlaying = false;
            playing.Remove(this);
        }

        void Advance(float dt)
        {
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply?.Invoke(Evaluate(t));
            if (t < 1) return;
            isPlaying = false; isComplete = true;
            playing.Remove(this);
            onComplete?.Invoke();
        }

        float Evaluate(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.OutExpo => t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t),
            _ => -t * (t - 2),
        };
    }

    public class Tweener : Tween
    {
        internal float[] fromValue;
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.Play(); return t; }
        public static void Restart(this Tween t) => t.Restart();
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Tweener From(this Tweener t, float fromValue) { t.fromValue = new[] { fromValue }; t.apply?.Invoke(-1); return t; }
    }

    public static class DOVirtual
    {
        /// <summary>
        /// This stub's delayed call waits for Play and counts down in scaled Time.deltaTime, while
        /// DOTween's DelayedCall starts at once and by default ignores time scale.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback) =>
            new Tween { duration = delay, ease = Ease.Linear, onComplete = callback };
    }

    public static class ShortcutExtensions
    {
        /// <summary>A tween of several floats read by get and written by set; apply(-1) writes the From value at once.</summary>
        static Tweener Values(Func<float[]> get, Action<float[]> set, float[] end, float duration)
        {
            var t = new Tweener { duration = duration };
            float[] from = null;
            t.start = () => from = t.fromValue ?? get();
            t.apply = e =>
            {
                if (e < 0) { set(t.fromValue); return; }
                set(from.Select((f, i) => f + (end[i] - f) * e).ToArray());
            };
            return t;
        }

        static float[] V(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V(float[] f) => new Vector3(f[0], f[1], f[2]);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Values(() => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            Values(() => new[] { target.color.a }, v => { var c = target.color; c.a = v[0]; target.color = c; }, new[] { endValue }, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Values(() => V(target.localPosition), v => target.localPosition = V(v), V(endValue), duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(() => target.localEulerAngles, e => target.localEulerAngles = e, endValue, duration, mode);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(() => target.eulerAngles, e => target.eulerAngles = e, endValue, duration, mode);

        static Tweener Rotate(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            var t = new Tweener { duration = duration };
            Vector3 from = default, delta = default;
            t.start = () =>
            {
                from = get();
                delta = end - from;
                if (mode == RotateMode.Fast)
                    for (int i = 0; i < 3; i++) delta[i] = ((delta[i] % 360) + 540) % 360 - 180;
            };
            t.apply = e => set(from + delta * e);
            return t;
        }

        /// <summary>Moves along a path from the current position: Linear runs through the points in turn, CubicBezier
        /// takes the points in threes (end, control 1, control 2).</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // pathMode and resolution are ignored in this stub, while DOTween uses them for
            // orientation along the path and for subdividing curved paths.
            var t = new Tweener { duration = duration };
            var points = path.ToArray();
            Vector3 from = default;
            t.start = () => from = target.position;
            t.apply = e =>
            {
                if (pathType == PathType.CubicBezier)
                {
                    int segments = points.Length / 3;
                    float s = e * segments; int i = Math.Min((int)s, segments - 1); float u = s - i;
                    var p0 = i == 0 ? from : points[i * 3 - 3];
                    var (p1, c1, c2) = (points[i * 3], points[i * 3 + 1], points[i * 3 + 2]);
                    float v = 1 - u;
                    target.position = p0 * (v * v * v) + c1 * (3 * v * v * u) + c2 * (3 * v * u * u) + p1 * (u * u * u);
                    return;
                }
                var all = new[] { from }.Concat(points).ToArray();
                float total = 0;
                for (int i = 1; i < all.Length; i++) total += Vector3.Distance(all[i - 1], all[i]);
                float want = e * total;
                for (int i = 1; i < all.Length; i++)
                {
                    float len = Vector3.Distance(all[i - 1], all[i]);
                    if (want <= len || i == all.Length - 1)
                    {
                        target.position = len <= 0 ? all[i] : Vector3.LerpUnclamped(all[i - 1], all[i], Math.Min(want / len, 1));
                        return;
                    }
                    want -= len;
                }
            };
            return t;
        }
    }
}
