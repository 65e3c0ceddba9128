// Replacement of DOTween (namespaces DG.Tweening, DG.Tweening.Core), written from the calls the
// game makes: tweens run on the frame driver's scaled clock with delay, ease, loops, relative end
// values, start values read when the tween starts, OnComplete, Kill and WaitForCompletion.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();
    /// <summary>
    /// Only these eases exist here, where DOTween offers many more. Any value that Evaluate does
    /// not list, such as Unset, falls back to the OutQuad curve.
    /// </summary>
    public enum Ease { Unset, Linear, InBack, OutBack, OutQuad, OutQuart, InOutQuart }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, started, completed, killed;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;

        /// <summary>Ends the tween; with complete it first jumps to the end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (killed || completed) return;
            if (complete)
            {
                if (!started) { started = true; begin?.Invoke(); }
                apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
                completed = true;
                onComplete?.Invoke();
            }
            killed = true;
        }

        public CustomYieldInstruction WaitForCompletion() => new WaitTween(this);

        sealed class WaitTween : CustomYieldInstruction
        {
            readonly Tween m_Tween;
            public WaitTween(Tween tween) { m_Tween = tween; }
            public override bool keepWaiting => !m_Tween.completed && !m_Tween.killed;
        }

        internal void Update(float dt)
        {
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
            }
            if (!started) { started = true; begin?.Invoke(); }
            elapsed += dt;
            while (duration > 0 && elapsed >= duration && (loops < 0 || completedLoops + 1 < loops))
            {
                elapsed -= duration;
                completedLoops++;
            }
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1f);
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            apply(Evaluate(ease, backwards ? 1 - t : t));
            if (t >= 1 && (loops >= 0 && completedLoops + 1 >= loops))
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutQuart: return 1 - MathF.Pow(1 - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - MathF.Pow(-2 * t + 2, 4) / 2;
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    /// <summary>
    /// Sequence has no members of its own here, unlike DOTween's Sequence, which has Append, Join,
    /// Insert and similar methods to chain tweens.
    /// </summary>
    public sealed class Sequence : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        static DOTween()
        {
            Engine.reset += () => s_Tweens.Clear();
            Engine.tweenUpdate += Update;
        }

        static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.killed && !t.completed) t.Update(dt);
                if (t.killed || t.completed) s_Tweens.Remove(t);
            }
        }

        /// <summary>A tween from the value read when it starts to the end that endFrom gives for that
        /// start (the flag says whether SetRelative was called).</summary>
        internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, float duration,
            Func<T, bool, T> endFrom, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener { target = target, duration = duration };
            T start = default, to = default;
            tween.begin = () => { start = get(); to = endFrom(start, tween.relative); };
            tween.apply = t => set(lerp(start, to, t));
            s_Tweens.Add(tween);
            return tween;
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) =>
            Make(target, get, set, duration, (s, rel) => rel ? s + end : end, (a, b, t) => a + (b - a) * t);

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Float(null, () => getter(), v => setter(v), endValue, duration);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Make(null, () => getter(), v => setter(v), duration, (s, rel) => rel ? s + endValue : endValue, Color.LerpUnclamped);

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in s_Tweens.ToArray())
                if (t.target == target && !t.killed && !t.completed) { t.Kill(complete); count++; }
            return count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Vec(Transform t, bool local, float duration, Func<Vector3, bool, Vector3> endFrom) =>
            DOTween.Make(t, () => local ? t.localPosition : t.position, v => { if (local) t.localPosition = v; else t.position = v; },
                duration, endFrom, Vector3.LerpUnclamped);

        static Tweener Scale(Transform t, float duration, Func<Vector3, bool, Vector3> endFrom) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = v, duration, endFrom, Vector3.LerpUnclamped);

        static Func<Vector3, bool, Vector3> To(Vector3 end) => (s, rel) => rel ? s + end : end;
        static Func<Vector3, bool, Vector3> X(float x) => (s, rel) => new Vector3(rel ? s.x + x : x, s.y, s.z);
        static Func<Vector3, bool, Vector3> Y(float y) => (s, rel) => new Vector3(s.x, rel ? s.y + y : y, s.z);

        /// <summary>
        /// snapping is ignored by every move here, where DOTween rounds the tweened values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false) => Vec(t, false, duration, To(end));
        public static Tweener DOMoveX(this Transform t, float x, float duration, bool snapping = false) => Vec(t, false, duration, X(x));
        public static Tweener DOMoveY(this Transform t, float y, float duration, bool snapping = false) => Vec(t, false, duration, Y(y));
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false) => Vec(t, true, duration, To(end));
        public static Tweener DOLocalMoveX(this Transform t, float x, float duration, bool snapping = false) => Vec(t, true, duration, X(x));
        public static Tweener DOLocalMoveY(this Transform t, float y, float duration, bool snapping = false) => Vec(t, true, duration, Y(y));
        /// <summary>
        /// Tweens localPosition.y, where DOTween's DOAnchorPosY tweens the RectTransform's
        /// anchoredPosition.y. The two differ whenever the anchors or pivot shift the rect.
        /// </summary>
        public static Tweener DOAnchorPosY(this RectTransform t, float y, float duration, bool snapping = false) => Vec(t, true, duration, Y(y));
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Scale(t, duration, To(end));
        public static Tweener DOScale(this Transform t, float end, float duration) => Scale(t, duration, To(Vector3.one * end));

        /// <summary>
        /// Turns the local Euler angles, where DOTween's DORotate turns the world rotation. The
        /// result differs under a rotated parent.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) => DOLocalRotate(t, end, duration, mode);

        /// <summary>
        /// mode is ignored and each Euler angle is interpolated on its own. For example, from 350
        /// to 10 it turns back through 180, where DOTween's Fast mode takes the short 20-degree
        /// way.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Make(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, To(end), Vector3.LerpUnclamped);

        /// <summary>Swings around the start by punch, fading out, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = v, duration, (s, rel) => s,
                (s, e, k) => s + punch * (MathF.Sin(MathF.PI * Math.Max(vibrato, 1) * k) * (1 - k)));

        /// <summary>
        /// elasticity and snapping are ignored here. In DOTween, elasticity sets how far the punch
        /// swings back past the start. Here the motion is a fading sine with vibrato half-swings,
        /// so the default of 10 gives ten half-swings.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false) =>
            DOTween.Make(t, () => t.localPosition, v => t.localPosition = v, duration, (s, rel) => s,
                (s, e, k) => s + punch * (MathF.Sin(MathF.PI * Math.Max(vibrato, 1) * k) * (1 - k)));

        /// <summary>Shakes the scale by up to strength, fading out, and ends where it began.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            DOTween.Make(t, () => t.localScale, v => t.localScale = v, duration, (s, rel) => s,
                (s, e, k) => k >= 1 ? s : s + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0)) * (1 - k));

        /// <summary>Moves to end along numJumps arcs of height jumpPower.</summary>
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false) =>
            DOTween.Make(t, () => t.position, v => t.position = v, duration, To(end),
                (s, e, k) => Vector3.LerpUnclamped(s, e, k) + Vector3.up * (jumpPower * MathF.Abs(MathF.Sin(MathF.PI * numJumps * k)))).SetEase(Ease.Linear);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            DOTween.Float(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) =>
            DOTween.Float(r, () => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), end, duration);

        public static Tweener DOFloat(this Material m, float end, string property, float duration) =>
            DOTween.Float(m, () => m.GetFloat(property), v => m.SetFloat(property, v), end, duration);

        /// <summary>Ends the target's tweens; with complete they jump to their end first.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>Plays the target's paused tweens; tweens here are never paused, so none change.</summary>
        public static int DOPlay(this Component target) => 0;
    }
}
