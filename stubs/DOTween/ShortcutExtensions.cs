// Replacement for DOTween: the shortcut tweens on engine and UI objects (transform, canvas group,
// graphic, image fill, slider, rect size, material float, camera field of view). Each captures
// its start value when it starts and stops when its target is destroyed.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration, FloatOptions options = default(FloatOptions))
        {
            return new ValueTweener<float>(target, get, set, end, duration,
                (a, b, f) => options.snapping ? (float)Math.Round(a + (b - a) * f) : a + (b - a) * f);
        }

        internal static Tweener Vector(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration,
            bool snapping = false, Func<Vector3, Vector3, Vector3> endFrom = null)
        {
            return new ValueTweener<Vector3>(target, get, set, end, duration, (a, b, f) =>
            {
                var v = Vector3.LerpUnclamped(a, b, f);
                return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
            }, endFrom);
        }

        /// <summary>Each Euler axis turns the shortest way (RotateMode.Fast).</summary>
        internal static Vector3 ShortestEnd(Vector3 start, Vector3 end)
        {
            return start + new Vector3(Mathf.DeltaAngle(start.x, end.x), Mathf.DeltaAngle(start.y, end.y), Mathf.DeltaAngle(start.z, end.z));
        }

        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.x, x =>
            {
                var p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, new FloatOptions { snapping = snapping });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.y, y =>
            {
                var p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, new FloatOptions { snapping = snapping });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode argument is never read. RotateMode here offers only Fast, with no
            // counterpart to DOTween's FastBeyond360, WorldAxisAdd or LocalAxisAdd.
            return Vector(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, false, ShortestEnd);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Vector(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, false, ShortestEnd);
        }

        /// <summary>Scales all three axes to endValue.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        // ---- UI ----

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        /// <summary>Fades the alpha of an Image, Text or other Graphic; the color channels stay as they are.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Float(target, () => target.color.a, a =>
            {
                var c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Float(target, () => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.value, v => target.value = v, endValue, duration, new FloatOptions { snapping = snapping });
        }

        // ---- Rendering ----

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            // There is no HasProperty check here. DOTween logs a warning and returns null for a
            // property the material lacks, while this stub builds the tween anyway.
            return Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return Float(target, () => target.fieldOfView, v => target.fieldOfView = v, endValue, duration);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Options of a float tween: snapping rounds each value to a whole number.</summary>
    public struct FloatOptions
    {
        public bool snapping;
    }
}
