// Stand-in for DOTween (DG.Tweening): the tweens the game starts, moved linearly over the engine's simulated time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // Kept for the callers; every tween here runs linearly whatever its ease.
    public enum Ease { OutQuad }

    public class Tweener
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply; // sets the value at progress t (0 to 1)
    }

    public static class DOTween
    {
        static readonly List<Tweener> running = new List<Tweener>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = getter();
            return Start(null, duration, t => setter(from + (endValue - from) * t));
        }

        internal static Tweener Start(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            if (duration <= 0)
            {
                apply(1);
            }
            else
            {
                running.Add(tween);
            }
            return tween;
        }

        // Called by the engine's frame loop at the tweens step.
        internal static void Update(float deltaTime)
        {
            foreach (Tweener tween in running.ToArray())
            {
                // A tween whose target was destroyed is dropped.
                if (!ReferenceEquals(tween.target, null) && tween.target == null)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                float t = Math.Min(1f, tween.elapsed / tween.duration);
                tween.apply(t);
                if (t >= 1)
                {
                    running.Remove(tween);
                }
            }
        }

        // Called by Engine.Reset.
        internal static void Clear()
        {
            running.Clear();
        }

        internal static int Kill(UnityEngine.Object target)
        {
            return running.RemoveAll(t => ReferenceEquals(t.target, target));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            return t;
        }

        // snapping (whole numbers) is not applied: the callers pass false.
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping)
        {
            Vector2 from = target.anchoredPosition;
            return DOTween.Start(target, duration, t => target.anchoredPosition =
                new Vector2(from.x + (endValue.x - from.x) * t, from.y + (endValue.y - from.y) * t));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping)
        {
            float from = target.anchoredPosition.x;
            return DOTween.Start(target, duration, t => target.anchoredPosition =
                new Vector2(from + (endValue - from) * t, target.anchoredPosition.y));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.Start(target, duration, t =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * t;
                target.color = c;
            });
        }

        // Drops the target's running tweens where they are (complete is not applied: the callers pass false).
        public static int DOKill(this Component target, bool complete)
        {
            return DOTween.Kill(target);
        }
    }

    // An animation set up in the editor; here it only keeps whether it plays.
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool isPlaying;

        public void DOPause()
        {
            isPlaying = false;
        }

        public void DORestart(bool fromHere)
        {
            isPlaying = true;
        }
    }
}
