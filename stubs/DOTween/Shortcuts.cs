// Stand-in for DOTween (not the real package): the DOTween entry points, settings and the shortcut tweens the game uses.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>Creates the runner; the stand-in always runs in safe mode (a tween whose target is gone stops quietly).</summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            // All three arguments are ignored and nothing is returned here, unlike DOTween, whose
            // Init applies them and returns an object for setting capacities.
            DOTweenComponent.Ensure();
        }

        public static Sequence Sequence() => new Sequence();

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return ShortcutExtensions.Vector3Tween(null, getter, setter, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Tweens play on their own from their first frame, so this only hands the tween back.</summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        internal static TweenerCore<Vector3, Vector3, VectorOptions> Vector3Tween(Object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(target, getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
        }

        internal static TweenerCore<Color, Color, ColorOptions> ColorTween(Object target, DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(target, getter, setter, endValue, duration, Color.Lerp, (a, b) => a + b);
        }

        // Axis shortcuts tween the whole vector but write back only their axis.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration)
        {
            return Vector3Tween(target, () => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration)
        {
            return Vector3Tween(target, () => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0), duration);
        }

        /// <summary>Turns the short way round on each axis (unless relative).</summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
                Vector3.LerpUnclamped, (a, b) => a + b, (start, end) => start + new Vector3(ShortAngle(end.x - start.x), ShortAngle(end.y - start.y), ShortAngle(end.z - start.z)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Vector3Tween(target, () => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z), new Vector3(0, endValue, 0), duration);
        }

        /// <summary>Moves in a straight line to the end while hopping numJumps parabolas of height jumpPower.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var jump = new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration,
                (a, b, p) =>
                {
                    float hop = p * numJumps % 1f;
                    return Vector3.LerpUnclamped(a, b, p) + Vector3.up * (jumpPower * 4 * hop * (1 - hop));
                }, (a, b) => a + b).SetEase(Ease.Linear);
            Sequence sequence = DOTween.Sequence().Append(jump);
            sequence.target = target;
            return sequence;
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Image target, float endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = new Color(target.color.r, target.color.g, target.color.b, c.a), new Color(0, 0, 0, endValue), duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this TMP_Text target, float endValue, float duration)
        {
            return ColorTween(target, () => target.color, c => target.alpha = c.a, new Color(0, 0, 0, endValue), duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y),
                new Vector2(0, endValue), duration, Vector2.LerpUnclamped, (a, b) => a + b);
        }

        private static float ShortAngle(float delta) => ((delta % 360f) + 540f) % 360f - 180f;
    }
}
