// Stand-in for DOTween (Demigiant's tweening library): written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core { internal class CorePlaceholder { } }
namespace DG.Tweening.Plugins.Options { internal class OptionsPlaceholder { } }

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only three eases exist here, while DOTween has many more; Eval treats any value other than
    /// Linear and OutBack as OutQuad.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }

    public class Tween
    {
        public float timeScale = 1;
        internal object target;
        internal float duration, delay, waited, elapsed, overshoot = 1.70158f;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal bool unscaled, speedBased, paused, started, killed;
        internal TweenCallback onComplete, onStepComplete;
        internal Func<float> begin;   // captures the start values; returns the length (for speed-based tweens)
        internal Action<float> set;   // applies progress u (eased; loop count added for Incremental)

        public void Pause() { paused = true; }
        public void Play() { paused = false; }
        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete && loops > 0) { if (!started) Begin(); loop = loops - 1; Apply(1); }
            killed = true;
            if (complete && loops > 0) Call(onComplete);
        }

        void Begin()
        {
            started = true;
            float len = begin();
            if (speedBased) duration = duration > 0 ? len / duration : 0;
        }

        void Apply(float t)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = Eval(back ? 1 - t : t);
            set(loopType == LoopType.Incremental ? loop + e : e);
        }

        float Eval(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack: t -= 1; return t * t * ((overshoot + 1) * t + overshoot) + 1;
                default: return -t * (t - 2);
            }
        }

        static void Call(TweenCallback c) { if (c != null) Engine.Guard(() => c()); }

        internal void Update()
        {
            if (killed) return;
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (paused) return;
            float dt = (unscaled ? Time.unscaledDeltaTime : Time.deltaTime) * timeScale;
            if (!started)
            {
                waited += dt;
                if (waited < delay - 1e-5f) return;
                dt = waited - delay;
                Begin();
                if (killed) return;
            }
            elapsed += dt;
            while (!killed)
            {
                if (duration > 0 && elapsed < duration - 1e-5f) { Apply(elapsed / duration); return; }
                Apply(1);
                loop++;
                Call(onStepComplete);
                if (killed) return;
                if (loops >= 0 && loop >= loops) { killed = true; Call(onComplete); return; }
                if (duration <= 0) return;
                elapsed -= duration;
            }
        }
    }

    public class Tweener : Tween { }

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(object target, float duration, Func<float> begin, Action<float> set)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, set = set };
            tweens.Add(t);
            return t;
        }

        internal static void Step()
        {
            // A throwing setter kills its tween (as DOTween's safe mode does); the others go on.
            // Tweens added meanwhile start next frame; killed ones are only flagged until RemoveAll.
            for (int i = 0, n = tweens.Count; i < n; i++)
            {
                var t = tweens[i];
                try { t.Update(); } catch (Exception e) { t.killed = true; Engine.Report(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            for (int i = 0, count = tweens.Count; i < count; i++)
            {
                var t = tweens[i];
                if (!t.killed && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            }
            return n;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.ease = ease; t.overshoot = overshoot; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops < 0 ? -1 : Math.Max(loops, 1); t.loopType = loopType; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
    }

    public static class ShortcutExtensions
    {
        static Vector3 L(Vector3 a, Vector3 b, float u) { return a + (b - a) * u; }
        static float L(float a, float b, float u) { return a + (b - a) * u; }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 s = default;
            return TweenManager.Add(t, duration, () => { s = t.position; return Vector3.Distance(s, end); }, u => t.position = L(s, end, u));
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.position.x; return Math.Abs(end - s); },
                u => { var p = t.position; p.x = L(s, end, u); t.position = p; });
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.position.y; return Math.Abs(end - s); },
                u => { var p = t.position; p.y = L(s, end, u); t.position = p; });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            Vector3 s = default;
            return TweenManager.Add(t, duration, () => { s = t.localPosition; return Vector3.Distance(s, end); }, u => t.localPosition = L(s, end, u));
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.localPosition.y; return Math.Abs(end - s); },
                u => { var p = t.localPosition; p.y = L(s, end, u); t.localPosition = p; });
        }

        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(new Vector3(end, end, end), duration); }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            Vector3 s = default;
            return TweenManager.Add(t, duration, () => { s = t.localScale; return Vector3.Distance(s, end); }, u => t.localScale = L(s, end, u));
        }

        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.localScale.x; return Math.Abs(end - s); },
                u => { var v = t.localScale; v.x = L(s, end, u); t.localScale = v; });
        }

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.localScale.y; return Math.Abs(end - s); },
                u => { var v = t.localScale; v.y = L(s, end, u); t.localScale = v; });
        }

        // FastBeyond360 goes by the full difference (Incremental loops keep adding).
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode)
        {
            Vector3 s = default, e = end;
            return TweenManager.Add(t, duration, () =>
            {
                s = t.eulerAngles;
                return Vector3.Distance(s, e);
            }, u => t.eulerAngles = L(s, e, u));
        }

        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D)
        { return Path(t, path, duration, type, false); }

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType type = PathType.Linear, PathMode mode = PathMode.Full3D)
        { return Path(t, path, duration, type, true); }

        // From the current position through the points; the curve is sampled and walked by length.
        static Tweener Path(Transform t, Vector3[] path, float duration, PathType type, bool local)
        {
            var pts = new List<Vector3>();
            var len = new List<float>();
            return TweenManager.Add(t, duration, () =>
            {
                var w = new List<Vector3> { local ? t.localPosition : t.position };
                w.AddRange(path);
                pts.Add(w[0]); len.Add(0);
                int n = w.Count, steps = type == PathType.CatmullRom ? 16 : 1;
                for (int i = 0; i + 1 < n; i++)
                {
                    Vector3 p0 = i > 0 ? w[i - 1] : w[0] * 2 - w[1], p1 = w[i], p2 = w[i + 1], p3 = i + 2 < n ? w[i + 2] : w[n - 1] * 2 - w[n - 2];
                    for (int k = 1; k <= steps; k++)
                    {
                        float a = (float)k / steps, a2 = a * a, a3 = a2 * a;
                        Vector3 p = steps == 1 ? p2 : (p1 * 2 + (p2 - p0) * a + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * a2 + (p1 * 3 - p0 - p2 * 3 + p3) * a3) * 0.5f;
                        len.Add(len[len.Count - 1] + Vector3.Distance(pts[pts.Count - 1], p));
                        pts.Add(p);
                    }
                }
                return len[len.Count - 1];
            }, u =>
            {
                float d = Math.Clamp(u, 0, 1) * len[len.Count - 1];
                int i = 1;
                while (i < len.Count - 1 && len[i] < d) i++;
                Vector3 p = pts[0];
                if (len.Count > 1) { float seg = len[i] - len[i - 1]; p = L(pts[i - 1], pts[i], seg > 0 ? (d - len[i - 1]) / seg : 1); }
                if (local) t.localPosition = p; else t.position = p;
            });
        }

        // Shakes around the start scale, fading out, and ends on it.
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 s = default;
            // The randomness argument is ignored here: all three axes swing together on one sine,
            // vibrato times over the tween, whereas DOTween shakes along random directions.
            var tw = TweenManager.Add(t, duration, () => { s = t.localScale; return 0; },
                u => t.localScale = u >= 1 ? s : s + Vector3.one * (strength * (fadeOut ? 1 - u : 1) * (float)Math.Sin(u * vibrato * 2 * Math.PI)));
            tw.ease = Ease.Linear;
            return tw;
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            Vector2 s = default;
            return TweenManager.Add(t, duration, () => { s = t.anchoredPosition; return Vector2.Distance(s, end); }, u => t.anchoredPosition = s + (end - s) * u);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(t, duration, () => { s = t.anchoredPosition.y; return Math.Abs(end - s); },
                u => { var p = t.anchoredPosition; p.y = L(s, end, u); t.anchoredPosition = p; });
        }

        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
        {
            float s = 0;
            return TweenManager.Add(g, duration, () => { s = g.alpha; return Math.Abs(end - s); }, u => g.alpha = L(s, end, u));
        }

        // Kills the tweens whose target is this object; complete jumps them to the end and calls OnComplete.
        public static int DOKill(this Component target, bool complete = false) { return TweenManager.Kill(target, complete); }
    }
}
