// A small working replacement of DOTween (not DOTween's code): the shortcuts the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener tween(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, Func<Vector3, Vector3, float, Vector3> lerp = null)
        {
            return DOTween.add(new Tweener(target, duration, getter, setter, end, lerp));
        }

        static Tweener localAxis(Transform target, int axis, float endValue, float duration)
        {
            return tween(target, duration, () => target.localPosition, v => target.localPosition = v, Vector3.zero, (a, b, t) =>
            {
                float[] p = { a.x, a.y, a.z };
                p[axis] += (endValue - p[axis]) * t;
                return new Vector3(p[0], p[1], p[2]);
            });
        }

        /// <summary>
        /// The snapping argument is ignored in DOLocalMoveX, DOLocalMoveY and DOLocalMoveZ here,
        /// unlike DOTween, where snapping set to true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return localAxis(target, 0, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return localAxis(target, 1, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return localAxis(target, 2, endValue, duration);
        }

        /// <summary>
        /// LocalAxisAdd turns by the given angles, past 360; Fast takes each angle the short way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        static Tweener rotate(Transform target, Func<Quaternion> getter, Action<Quaternion> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion start = Quaternion.identity;
            if (mode == RotateMode.LocalAxisAdd)
            {
                // The tweened value is the angle added so far on top of the rotation at the start.
                return tween(target, duration, () => { start = getter(); return Vector3.zero; }, v => setter(start * Quaternion.Euler(v)), endValue);
            }
            return tween(target, duration, () => getter().eulerAngles, v => setter(Quaternion.Euler(v)), endValue, (a, b, t) =>
                new Vector3(shortLerp(a.x, b.x, t), shortLerp(a.y, b.y, t), shortLerp(a.z, b.z, t)));
        }

        static float shortLerp(float a, float b, float t)
        {
            float delta = ((b - a) % 360 + 540) % 360 - 180;
            return a + delta * t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return tween(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        /// <summary>
        /// Pauses the running tweens of this target.
        /// </summary>
        public static int DOPause(this Transform target)
        {
            return DOTween.pause(target);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return tween(target, duration, () => new Vector3(target.color.a, 0, 0), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0, 0));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return tween(target, duration, () => new Vector3(target.fillAmount, 0, 0), v => target.fillAmount = v.x, new Vector3(endValue, 0, 0));
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return tween(target, duration, () => new Vector3(target.value, 0, 0), v => target.value = v.x, new Vector3(endValue, 0, 0));
        }
    }
}
