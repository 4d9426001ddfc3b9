// Stand-in for DOTween (DG.Tweening): the tweens, settings and shortcuts the scripts call, run by StandInTween.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tweener : StandInTween
    {
        Ease easeType = Ease.OutQuad;

        public Tweener() { ease = Eval; }

        float Eval(float t)
        {
            switch (easeType)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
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

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            mode == RotateMode.LocalAxisAdd
                ? Tweener.Go(t, duration, () => t.localRotation, v => t.localRotation = v, (a, p) => a * Quaternion.Euler(end * p))
                : Tweener.Go(t, duration, () => t.rotation, v => t.rotation = v, (a, p) => Quaternion.Slerp(a, Quaternion.Euler(end), p));

        public static Tweener DOFade(this Image img, float end, float duration) =>
            Tweener.Go(img, duration, () => img.color.a, a => { Color c = img.color; c.a = a; img.color = c; }, (a, p) => Mathf.LerpUnclamped(a, end, p));
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Scale, Rotate, Fade }
        public AnimationType animationType;
        public float duration = 1f, delay, endValueFloat;
        public Vector3 endValueV3;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        Tweener tween;

        public void DORestart(bool fromHere)
        {
            if (tween != null) tween.Restart(fromHere);
            else if (animationType == AnimationType.Scale) tween = transform.DOScale(endValueV3, duration);
            else if (animationType == AnimationType.Rotate) tween = transform.DORotate(endValueV3, duration);
            else tween = GetComponent<Image>().DOFade(endValueFloat, duration);
            tween.SetEase(easeType).SetLoops(loops, loopType).delay = delay;
        }
    }
}
