// Stand-in for the DOTween tweening plug-in: linear tweens in scaled time, advanced each frame by a
// hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T value);

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal float elapsed;
        internal Action<float> apply;      // gets the progress, 0 to 1
        internal TweenCallback onComplete;

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return TweenRunner.Add(null, duration, p => setter(startValue + (endValue - startValue) * p));
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            float start = target.anchoredPosition.y;
            return TweenRunner.Add(target, duration, p =>
            {
                Vector2 position = target.anchoredPosition;
                position.y = start + (endValue - start) * p;
                target.anchoredPosition = position;
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.x;
            return TweenRunner.Add(target, duration, p =>
            {
                Vector3 position = target.localPosition;
                position.x = start + (endValue - start) * p;
                target.localPosition = position;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float start = target.localPosition.y;
            return TweenRunner.Add(target, duration, p =>
            {
                Vector3 position = target.localPosition;
                position.y = start + (endValue - start) * p;
                target.localPosition = position;
            });
        }

        // Fast turns each angle the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = target.eulerAngles;
            // The mode argument is never read, so every mode turns each angle the short way. This
            // differs from DOTween, where FastBeyond360 and the two axis-add modes rotate in other
            // ways.
            Vector3 change = new Vector3(Turn(start.x, endValue.x), Turn(start.y, endValue.y), Turn(start.z, endValue.z));
            return TweenRunner.Add(target, duration, p => target.eulerAngles = new Vector3(start.x + change.x * p, start.y + change.y * p, start.z + change.z * p));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            float start = target.fillAmount;
            return TweenRunner.Add(target, duration, p => target.fillAmount = start + (endValue - start) * p);
        }

        static float Turn(float from, float to)
        {
            float change = (to - from) % 360f;
            return change > 180f ? change - 360f : change < -180f ? change + 360f : change;
        }
    }

    // Advances every tween once a frame; kept across scene loads.
    class TweenRunner : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static Tweener Add(UnityEngine.Object target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!ReferenceEquals(tween.target, null) && tween.target == null)
                {
                    tweens.Remove(tween);      // the target was destroyed: dropped without OnComplete
                    continue;
                }
                tween.elapsed += Time.deltaTime;
                // Progress goes to apply with no easing, so every tween here moves at a constant
                // rate. DOTween eases with OutQuad unless another ease is set.
                float progress = tween.duration > 0f ? Math.Min(1f, tween.elapsed / tween.duration) : 1f;
                tween.apply(progress);
                if (progress >= 1f)
                {
                    tweens.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        tween.onComplete();
                    }
                }
            }
        }
    }
}
