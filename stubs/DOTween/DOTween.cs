// Stand-in for DOTween (DG.Tweening), not DOTween itself: the members the games call, tweening
// transforms in game time. The engine stand-in steps the tweens once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InOutQuad }

    public enum LoopType { Yoyo }

    /// <summary>Runs from the value when it is made to the end value over its duration, eased.</summary>
    public class Tweener
    {
        internal Transform target;
        internal Action<float> apply;
        internal float duration, elapsed;
        private Ease ease;
        private bool loopsForever;
        private TweenCallback onComplete;

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Loops -1 go back and forth for good.</summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            loopsForever = loops < 0;
            return this;
        }

        /// <summary>Called once, after the end value is set; not when the tween is killed.</summary>
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Moves on by dt; at the end the tween is removed and OnComplete called.</summary>
        internal void Step(float dt)
        {
            elapsed += dt;
            float k = duration > 0 ? elapsed / duration : 1;
            if (loopsForever)
            {
                int leg = (int)k;
                k -= leg;
                apply(Eased(leg % 2 == 0 ? k : 1 - k));
                return;
            }
            if (k < 1)
            {
                apply(Eased(k));
                return;
            }
            apply(1);
            DOTween.tweens.Remove(this);
            onComplete?.Invoke();
        }

        private float Eased(float k)
        {
            if (ease == Ease.Linear) return k;
            return k < 0.5f ? 2 * k * k : 1 - 2 * (1 - k) * (1 - k);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public static int KillAll()
        {
            int count = tweens.Count;
            tweens.Clear();
            return count;
        }

        internal static Tweener Add(Transform target, float duration, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Moves every live tween on; a tween of a destroyed object stops.</summary>
        internal static void Step(float dt)
        {
            foreach (Tweener tween in tweens.ToList())
            {
                if (!tweens.Contains(tween)) continue;
                if (tween.target.gameObject.destroyed) tweens.Remove(tween);
                else tween.Step(dt);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return DOTween.Add(target, duration, k => target.position = Vector3.Lerp(from, endValue, k));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, 0, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return MoveAxis(target, 1, endValue, duration);
        }

        /// <summary>Tweens the position's x (axis 0) or y (axis 1) alone.</summary>
        private static Tweener MoveAxis(Transform target, int axis, float endValue, float duration)
        {
            float from = axis == 0 ? target.position.x : target.position.y;
            return DOTween.Add(target, duration, k =>
            {
                Vector3 p = target.position;
                if (axis == 0) p.x = from + (endValue - from) * k;
                else p.y = from + (endValue - from) * k;
                target.position = p;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.Add(target, duration, k => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, k));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.eulerAngles;
            return DOTween.Add(target, duration, k => target.eulerAngles = Vector3.Lerp(from, endValue, k));
        }

        /// <summary>Stops the target's tweens where they are, without OnComplete.</summary>
        public static int DOKill(this Transform target)
        {
            return DOTween.tweens.RemoveAll(t => t.target == target);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>SharkController imports DG.Tweening.Core but uses nothing from it.</summary>
    internal static class Namespace { }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>SharkController imports DG.Tweening.Plugins.Options but uses nothing from it.</summary>
    internal static class Namespace { }
}
