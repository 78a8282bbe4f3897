// Stand-in for DOTween (DG.Tweening): a small working tween engine on the engine stand-in's clock,
// with the shortcuts, eases, loops and callbacks that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Unset, Linear, OutQuad, InCubic, InOutQuart, InQuint, OutQuint, InBack, OutBack, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum ScrambleMode { None }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete, onKill;
        internal Func<Action<float>> setup;
        internal Action<float> apply;
        internal bool killed;

        internal void Apply(float t)
        {
            if (apply == null) apply = setup();
            apply(Evaluate(ease, t));
        }

        // The position in the current loop, 0 to 1, with Yoyo loops running backwards on odd loops.
        internal float Position(out bool done)
        {
            int loop = duration <= 0 ? int.MaxValue : (int)Math.Floor(elapsed / duration);
            done = loops >= 0 && loop >= loops;
            if (done) loop = loops - 1;
            float t = done ? 1 : (elapsed - loop * duration) / duration;
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t;
        }

        internal void Kill(bool complete)
        {
            if (killed) return;
            if (complete)
            {
                Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
                if (onComplete != null) Engine.Guard(() => onComplete());
            }
            killed = true;
            if (onKill != null) Engine.Guard(() => onKill());
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - 8 * (float)Math.Pow(t - 1, 4);
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return (float)Math.Pow(t - 1, 5) + 1;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * (2 * Math.PI) / 0.3) + 1);
                default: return -t * (t - 2);
            }
        }
    }
    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            var t = new Tweener { target = target, duration = duration, setup = setup };
            tweens.Add(t);
            return t;
        }

        internal static void Tick(float deltaTime)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed) continue;
                // A tween whose target was destroyed stops without calling back.
                if (t.target == null) { t.killed = true; continue; }
                t.elapsed += deltaTime;
                var p = t.Position(out bool done);
                if (done) t.Kill(true);
                else t.Apply(p);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() { tweens.Clear(); }

        internal static int Kill(UnityEngine.Object target, bool complete)
        {
            var list = tweens.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            foreach (var t in list) t.Kill(complete);
            return list.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Func<Action<float>> Lerp(Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            return () => { var from = get(); var to = end(from); return v => set(Vector3.LerpUnclamped(from, to, v)); };
        }

        /// <summary>
        /// snapping is ignored in this stub, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(t, duration, Lerp(() => t.position, v => t.position = v, f => endValue));
        }
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.position, v => t.position = new Vector3(v.x, t.position.y, t.position.z), f => new Vector3(endValue, f.y, f.z)));
        }
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.position, v => t.position = new Vector3(t.position.x, v.y, t.position.z), f => new Vector3(f.x, endValue, f.z)));
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.localScale, v => t.localScale = v, f => endValue));
        }
        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }
        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.localScale, v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), f => new Vector3(endValue, f.y, f.z)));
        }
        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.localScale, v => t.localScale = new Vector3(t.localScale.x, v.y, t.localScale.z), f => new Vector3(f.x, endValue, f.z)));
        }
        public static Tweener DOScaleZ(this Transform t, float endValue, float duration)
        {
            return DOTween.To(t, duration, Lerp(() => t.localScale, v => t.localScale = new Vector3(t.localScale.x, t.localScale.y, v.z), f => new Vector3(f.x, f.y, endValue)));
        }
        // Fast mode: each angle turns the short way round to its target.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.To(t, duration, Lerp(() => t.rotation.eulerAngles, v => t.rotation = Quaternion.Euler(v), f => f + new Vector3(
                Mathf.Repeat(endValue.x - f.x + 180, 360) - 180, Mathf.Repeat(endValue.y - f.y + 180, 360) - 180, Mathf.Repeat(endValue.z - f.z + 180, 360) - 180)));
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return DOTween.To(g, duration, () => { var from = g.color.a; return v => { var c = g.color; c.a = from + (endValue - from) * v; g.color = c; }; });
        }
        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return DOTween.To(g, duration, () => { var from = g.color; return v => g.color = Color.LerpUnclamped(from, endValue, v); });
        }
        /// <summary>
        /// richTextEnabled is ignored here and every character counts, unlike DOTween, which with
        /// rich text enabled reveals tags whole rather than letter by letter.
        /// </summary>
        public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return DOTween.To(text, duration, () =>
            {
                var from = text.text;
                return v =>
                {
                    int n = (int)Math.Round(endValue.Length * Mathf.Clamp01(v));
                    text.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : string.Empty);
                };
            });
        }

        /// <summary>Kills the target's tweens, completing them first when told to; a null target does nothing.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return target == null ? 0 : DOTween.Kill(target, complete);
        }
    }
}
