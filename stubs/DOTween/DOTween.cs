// Stand-in for DOTween (DG.Tweening): the tweens, settings and shortcuts the scripts call, run by StandInTween.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear = 1, OutQuad = 6 }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { LocalAxisAdd = 1 }

    public class Tweener : StandInTween
    {
        Ease easeType = Ease.OutQuad;

        public Tweener() { ease = Eval; }

        float Eval(float t)
        {
            switch (easeType)
            {
                case Ease.Linear: return t;
                default: return t * (2 - t);
            }
        }

        public Tweener SetEase(Ease e) { easeType = e; return this; }
        public Tweener SetLoops(int count, LoopType type) { loops = count; yoyo = type == LoopType.Yoyo; return this; }
        public Tweener Play() => this;

        internal static Tweener Go<T>(UnityEngine.Object target, float duration, Func<T> get, Action<T> set, Func<T, float, T> at)
        {
            var tw = new Tweener { duration = duration };
            T from = default;
            tw.begin = () => from = get();
            tw.apply = p => set(at(from, p));
            tw.Run(target);
            return tw;
        }
    }

    public static class ShortcutExtensions
    {
        // As in DOTween, Kill is an extension: on a tween that never started it does nothing.
        public static void Kill(this Tweener t) => t?.Stop();

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Tweener.Go(t, duration, () => t.localScale, v => t.localScale = v, (a, p) => Vector3.LerpUnclamped(a, end, p));

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode) =>
            Tweener.Go(t, duration, () => t.localRotation, v => t.localRotation = v, (a, p) => a * Quaternion.Euler(end * p));

        public static Tweener DOFade(this Image img, float end, float duration) =>
            Tweener.Go(img, duration, () => img.color.a, a => { Color c = img.color; c.a = a; img.color = c; }, (a, p) => Mathf.LerpUnclamped(a, end, p));
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Scale }
        public AnimationType animationType;
        public float duration = 1f;
        public Vector3 endValueV3;
        Tweener tween;

        /// <summary>
        /// Unlike DOTween's component, which builds its tween itself when it starts, this stub
        /// builds none until the first DORestart, and then a scale tween to endValueV3.
        /// </summary>
        public void DORestart(bool fromHere)
        {
            if (tween != null) tween.Restart(fromHere);
            else tween = transform.DOScale(endValueV3, duration);
        }
    }
}
