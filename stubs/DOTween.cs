// Stand-in for DOTween (DG.Tweening): the tweens src/ starts. A tween waits its delay, then moves
// its value each frame from where it stood at its start to the end value over its duration, then
// runs OnComplete. Engine steps the tweens once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum PathType { Linear }
    public enum PathMode { TopDown2D }

    public class Tweener
    {
        internal readonly object target;
        readonly float duration;
        readonly Func<Tweener, Action<float>> begin;
        Action<float> apply;
        float delay, elapsed;
        internal Action complete;
        internal bool closePath;

        internal Tweener(object target, float duration, Func<Tweener, Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnComplete(Action action) { complete = action; return this; }
        /// <summary>For a path: closePath returns it to where it started.</summary>
        public Tweener SetOptions(bool closePath) { this.closePath = closePath; return this; }

        /// <summary>Moves the value; true once it has reached the end.</summary>
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay) return false;
            apply ??= begin(this);
            // Progress here grows linearly with time. DOTween applies its default ease, OutQuad
            // unless changed, so mid-tween values differ from the real library.
            float done = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(done);
            return done >= 1;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp, float duration) =>
            Add(new Tweener(target, duration, _ => { T start = get(); return done => set(lerp(start, end, done)); }));

        internal static Tweener Add(Tweener tween)
        {
            tweens.Add(tween);
            return tween;
        }

        public static void Kill(object target) => tweens.RemoveAll(t => t.target == target);
        public static void KillAll() => tweens.Clear();

        internal static void Step(float deltaTime)
        {
            foreach (var tween in tweens.ToList())
            {
                if (!tweens.Contains(tween) || !tween.Step(deltaTime)) continue;
                tweens.Remove(tween);
                tween.complete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Image image, float end, float duration) =>
            DOTween.To(image, () => image.color.a, a => image.color.a = a, end, Mathf.Lerp, duration);

        public static Tweener DOFade(this CanvasGroup group, float end, float duration) =>
            DOTween.To(group, () => group.alpha, a => group.alpha = a, end, Mathf.Lerp, duration);

        public static Tweener DOColor(this SpriteRenderer sprite, Color end, float duration) =>
            DOTween.To(sprite, () => sprite.color, c => sprite.color = c, end, Color.Lerp, duration);

        public static Tweener DOAnchorPos(this RectTransform rect, Vector2 end, float duration) =>
            DOTween.To(rect, () => rect.anchoredPosition, p => rect.anchoredPosition = p, end, Vector2.Lerp, duration);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.position, p => t.position = p, end, Vector3.Lerp, duration);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localScale, s => t.localScale = s, end, Vector3.Lerp, duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) => DOScaleAxis(t, 0, end, duration);
        public static Tweener DOScaleY(this Transform t, float end, float duration) => DOScaleAxis(t, 1, end, duration);
        public static Tweener DOScaleZ(this Transform t, float end, float duration) => DOScaleAxis(t, 2, end, duration);

        static Tweener DOScaleAxis(Transform t, int axis, float end, float duration) =>
            DOTween.To(t, () => t.localScale[axis], v => { var s = t.localScale; s[axis] = v; t.localScale = s; }, end, Mathf.Lerp, duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration) =>
            DOTween.To(t, () => t.localRotation, r => t.localRotation = r, Quaternion.Euler(end), Quaternion.Slerp, duration);

        /// <summary>Moves to end while hopping numJumps times, each jumpPower high.</summary>
        public static Tweener DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration) =>
            DOTween.Add(new Tweener(t, duration, _ =>
            {
                var start = t.localPosition;
                return done => t.localPosition = Vector3.Lerp(start, end, done) + new Vector3(0, jumpPower * MathF.Abs(MathF.Sin(MathF.PI * numJumps * done)), 0);
            }));

        /// <summary>Moves along the waypoints at an even speed; a linear path turns at each waypoint.</summary>
        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution) =>
            DOTween.Add(new Tweener(t, duration, tween =>
            {
                var points = new[] { t.localPosition }.Concat(path).ToList();
                if (tween.closePath) points.Add(points[0]);
                float length = Enumerable.Range(1, points.Count - 1).Sum(i => (points[i] - points[i - 1]).magnitude);
                return done =>
                {
                    float left = done * length;
                    for (int i = 1; i < points.Count; i++)
                    {
                        float leg = (points[i] - points[i - 1]).magnitude;
                        t.localPosition = Vector3.MoveTowards(points[i - 1], points[i], left);
                        if (left <= leg) return;
                        left -= leg;
                    }
                };
            }));
    }
}
