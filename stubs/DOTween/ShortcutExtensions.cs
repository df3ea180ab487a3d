// Stand-in for the DOTween library (DG.Tweening): the DO* shortcuts this project calls.
// Each makes a tween on its target that sets the end value when its time has passed.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            // DOTween changes the scale a little on each frame over the duration. Here the scale
            // keeps its start value until the time is up and then jumps to endValue, and the other
            // shortcuts in this stub work the same way.
            return new Tweener(target, duration, () => target.localScale = new Vector3(endValue, endValue, endValue));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.localScale = endValue);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var scale = target.localScale;
                scale.x = endValue;
                target.localScale = scale;
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.position = endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var position = target.position;
                position.y = endValue;
                target.position = position;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var position = target.localPosition;
                position.y = endValue;
                target.localPosition = position;
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping)
        {
            return new Tweener(target, duration, () =>
            {
                var position = target.anchoredPosition;
                position.x = snapping ? Mathf.Round(endValue) : endValue;
                target.anchoredPosition = position;
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.sizeDelta = endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var color = target.color;
                color.a = endValue;
                target.color = color;
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () => target.color = endValue);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => target.alpha = endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var color = target.color;
                color.a = endValue;
                target.color = color;
            });
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var color = target.color;
                color.a = endValue;
                target.color = color;
            });
        }

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => target.verticalNormalizedPosition = endValue);
        }

        /// <summary>Kills, without OnComplete, the running tweens of this component.</summary>
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }
    }
}
