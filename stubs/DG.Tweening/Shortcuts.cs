// Stand-in for DOTween's shortcuts: the DO* methods on Transform, Graphic, Image, CanvasGroup and
// Slider that make a tween of one of their values, with that component as the tween's target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>The ends are exact: at p = 1 the value is the end value itself.</summary>
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return p >= 1f ? b : a + (b - a) * p;
        }

        internal static float Lerp(float a, float b, float p)
        {
            return p >= 1f ? b : a + (b - a) * p;
        }

        internal static Color Lerp(Color a, Color b, float p)
        {
            return new Color(Lerp(a.r, b.r, p), Lerp(a.g, b.g, p), Lerp(a.b, b.b, p), Lerp(a.a, b.a, p));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, duration, () => target.localScale, v => target.localScale = v, endValue, Lerp);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// snapping is ignored in this stub, here and in the other move and DOValue shortcuts,
        /// unlike DOTween, which rounds the tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, Lerp);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.localPosition.x, v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z), endValue, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, Lerp);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.position, v => target.position = v, endValue, Lerp);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.position.x, v => target.position = new Vector3(v, target.position.y, target.position.z), endValue, Lerp);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.position.y, v => target.position = new Vector3(target.position.x, v, target.position.z), endValue, Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        /// <summary>
        /// Fast turns each angle the short way to the end; FastBeyond360 turns through the whole
        /// difference of angles, full turns included; LocalAxisAdd turns by the end value around the
        /// object's own axes.
        /// </summary>
        private static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                return DOTween.Make(target, duration, () => target.localRotation, v => target.localRotation = v, Quaternion.identity,
                    (a, b, p) => a * Quaternion.Euler(endValue * p));
            }
            return DOTween.Make(target, duration, () => local ? target.localEulerAngles : target.eulerAngles,
                v =>
                {
                    if (local)
                    {
                        target.localEulerAngles = v;
                    }
                    else
                    {
                        target.eulerAngles = v;
                    }
                },
                endValue, (a, b, p) => mode == RotateMode.Fast ? a + Shortest(b - a) * p : Lerp(a, b, p));
        }

        private static Vector3 Shortest(Vector3 d)
        {
            return new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360f;
            if (degrees > 180f)
            {
                degrees -= 360f;
            }
            else if (degrees < -180f)
            {
                degrees += 360f;
            }
            return degrees;
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(target, duration, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(target, duration, () => target.color, v => target.color = v, endValue, Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, duration, () => target.alpha, v => target.alpha = v, endValue, Lerp);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(target, duration, () => target.value, v => target.value = v, endValue, Lerp);
        }

        /// <summary>Kills the tweens whose target is this component.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}
