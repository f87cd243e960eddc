// Stand-in for DOTween (DG.Tweening) and its UI module: the shortcut tweens the scripts start on
// transforms and UI graphics, with SetEase, SetDelay and OnComplete. Tweens step on the engine's
// frame loop, linearly (the ease is kept but not used), whether or not their object is active.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Imitates DOTween's shortcut tweens: Play queues a tween, and Step, run each frame by
    /// EngineLoop, advances each one, reading its start value only once its delay ends, then
    /// removes finished tweens and those whose target was destroyed, calling OnComplete only for
    /// finished ones whose target still exists.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease { Linear, InBack, OutBack, OutBounce, OutCirc, OutCubic }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;
        // Called once the delay is over: reads the start value and gives the setter for progress 0..1.
        internal Func<Action<float>> begin;
        Action<float> apply;

        // One frame; true once the end value is set.
        internal bool Advance()
        {
            elapsed += Time.deltaTime;
            if (elapsed < delay - 1e-4f) return false;
            if (apply == null) apply = begin();
            float p = duration <= 0 ? 1 : (elapsed - delay) / duration;
            apply(p < 1 - 1e-4f ? Math.Max(p, 0) : 1);
            return p >= 1 - 1e-4f;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static List<Tween> running = new List<Tween>();

        static DOTween()
        {
            EngineLoop.tweenSteps.Add(Step);
            EngineLoop.Resetting += running.Clear;
        }

        internal static Tweener Play(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin };
            running.Add(t);
            return t;
        }

        // Tweens started during this step begin on the next frame.
        static void Step()
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.target && !t.Advance()) continue;
                running.Remove(t);
                if (!t.target || t.onComplete == null) continue;
                try { t.onComplete(); } catch (Exception ex) { EngineLoop.Report(ex); }
            }
        }

        // Exactly the end value at progress 1.
        internal static float To(float a, float b, float p) { return p >= 1 ? b : a + (b - a) * p; }
        internal static Vector3 To(Vector3 a, Vector3 b, float p) { return p >= 1 ? b : Vector3.Lerp(a, b, p); }
        internal static Color To(Color a, Color b, float p) { return p >= 1 ? b : Color.Lerp(a, b, p); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Play(t, duration, () => { Vector3 a = t.localScale; return p => t.localScale = DOTween.To(a, endValue, p); });
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Play(t, duration, () => { Vector3 a = t.localPosition; return p => t.localPosition = DOTween.To(a, endValue, p); });
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.Play(t, duration, () =>
            {
                float a = t.localPosition.y;
                return p => { Vector3 v = t.localPosition; v.y = DOTween.To(a, endValue, p); t.localPosition = v; };
            });
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
        {
            // Each Euler angle is lerped on its own, so 350 to 10 degrees turns the long way
            // through 180, unlike DOTween, whose default rotate mode takes the shortest way.
            return DOTween.Play(t, duration, () => { Vector3 a = t.eulerAngles; return p => t.eulerAngles = DOTween.To(a, endValue, p); });
        }

        public static Tweener DOColor(this Image g, Color endValue, float duration)
        {
            return DOTween.Play(g, duration, () => { Color a = g.color; return p => g.color = DOTween.To(a, endValue, p); });
        }

        public static Tweener DOFade(this Image g, float endValue, float duration) { return Fade(g, endValue, duration); }
        public static Tweener DOFade(this Text g, float endValue, float duration) { return Fade(g, endValue, duration); }

        // Only the alpha of the colour.
        static Tweener Fade(Graphic g, float endValue, float duration)
        {
            return DOTween.Play(g, duration, () =>
            {
                float a = g.color.a;
                return p => { Color c = g.color; c.a = DOTween.To(a, endValue, p); g.color = c; };
            });
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
