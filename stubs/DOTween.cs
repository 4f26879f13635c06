// Replacement for DOTween (DG.Tweening): the tweens and sequences the project starts, ticked by
// the engine's frames. A tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, OutSine, InExpo }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float delay, elapsed;
        internal bool started;
        internal abstract float Duration { get; }
        internal abstract bool TargetAlive { get; }
        internal abstract bool Targets(object target);
        internal abstract void Start();
        internal abstract void Apply(float time);
    }

    /// <summary>Moves one value from a start to an end over its duration.</summary>
    public class Tweener : Tween
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 from, to, endValue;
        internal Vector3? fromValue;
        internal bool relative, isFrom, punch;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal Object target;

        internal override float Duration => duration;
        internal override bool TargetAlive => target;
        internal override bool Targets(object t) => ReferenceEquals(t, target);

        internal override void Start()
        {
            Vector3 current = fromValue ?? getter();
            Vector3 end = relative ? current + endValue : endValue;
            if (punch) { from = current; to = endValue; }
            else if (isFrom) { from = end; to = current; }
            else { from = current; to = end; }
        }

        internal override void Apply(float time)
        {
            float t = duration <= 0 ? 1 : Mathf.Clamp01(time / duration);
            if (punch)
            {
                // Shakes about the start and settles back on it.
                setter(from + to * ((float)Math.Sin(t * Math.PI * 4) * (1 - t)));
                return;
            }
            setter(from + (to - from) * Eased(t));
        }

        float Eased(float t) => ease switch
        {
            Ease.OutSine => (float)Math.Sin(t * Math.PI / 2),
            Ease.InExpo => t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10),
            _ => t * (2 - t),
        };
    }

    /// <summary>Plays its tweens one after another; a joined tween starts with the one before it.</summary>
    public class Sequence : Tween
    {
        internal readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();
        float lastStart;

        internal override float Duration => items.Select(i => i.at + i.tween.delay + i.tween.Duration).DefaultIfEmpty(0).Max();
        internal override bool TargetAlive => items.All(i => i.tween.TargetAlive);
        internal override bool Targets(object t) => items.Any(i => i.tween.Targets(t));
        internal override void Start() { }

        internal override void Apply(float time)
        {
            foreach (var (tween, at) in items)
            {
                float local = time - at - tween.delay;
                if (local < 0) continue;
                if (!tween.started) { tween.started = true; tween.Start(); }
                tween.Apply(local);
            }
        }

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            lastStart = Duration;
            items.Add((t, lastStart));
            return this;
        }

        public Sequence Join(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((t, lastStart));
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Player.LateTick += Update;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>
        /// This stub matches only targets, unlike DOTween's IsTweening, which also matches tweens
        /// by their id.
        /// </summary>
        public static bool IsTweening(object targetOrId) => tweens.Any(t => t.Targets(targetOrId));

        static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.TargetAlive) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                float time = t.elapsed - t.delay;
                if (time < 0) continue;
                if (!t.started) { t.started = true; t.Start(); }
                Player.Guard(() => t.Apply(time));
                if (time >= t.Duration)
                {
                    tweens.Remove(t);
                    if (t.onComplete != null) Player.Guard(() => t.onComplete());
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tweener { t.relative = true; return t; }
        public static T From<T>(this T t) where T : Tweener { t.isFrom = true; return t; }
        public static T From<T>(this T t, Vector3 fromValue) where T : Tweener { t.fromValue = fromValue; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
            DOTween.Add(new Tweener { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration });

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.position, v => t.position = v, endValue, duration);

        /// <summary>Only X moves; the other axes stay where they are.</summary>
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            To(t, () => t.localPosition, v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), new Vector3(endValue, 0, 0), duration);

        /// <summary>
        /// This stub ignores vibrato and elasticity and always shakes through two sine cycles that
        /// shrink linearly to zero, unlike DOTween, where vibrato and elasticity shape the punch.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = To(t, () => t.localScale, v => t.localScale = v, punch, duration);
            tween.punch = true;
            return tween;
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            To(g, () => new Vector3(g.alpha, 0, 0), v => g.alpha = v.x, new Vector3(endValue, 0, 0), duration);
    }
}
