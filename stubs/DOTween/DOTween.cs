// Stand-in for DOTween (DG.Tweening): tweens advanced by the engine's frame loop, no drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutCirc }

    public delegate void TweenCallback();

    /// <summary>A running tween: waits its delay, reads its start, then sets the eased value each frame.</summary>
    public class Tweener
    {
        internal UnityEngine.Object target;
        internal bool killed;
        readonly float duration;
        float delay, elapsed;
        bool started;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        // Called at the start with the From flag; gives the setter for an eased fraction 0..1.
        readonly Func<bool, Action<float>> begin;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<bool, Action<float>> begin)
        {
            this.target = target; this.duration = duration; this.begin = begin;
            DOTween.Add(this);
        }

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        /// <summary>Jumps now to the given value and tweens back to the current one.</summary>
        public Tweener From() { started = true; apply = begin(true); apply(0f); return this; }

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return;
            if (!started) { started = true; apply = begin(false); }
            float p = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            apply(Evaluate(ease, p));
            if (p >= 1f) Complete();
        }

        internal void Complete()
        {
            if (!started) { started = true; apply = begin(false); }
            apply(1f);
            killed = true;
            if (onComplete != null) onComplete();
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return t * (2f - t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                default: return t;
            }
        }
    }

    /// <summary>Keeps the live tweens and advances them once a frame.</summary>
    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            StandInEngine.FrameUpdate += Update;
            StandInEngine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tweener t) { tweens.Add(t); }

        static void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target == null) t.killed = true; // target destroyed: killed silently
                else t.Advance(Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Kills the tweens of a target, first setting their end values and callbacks when complete.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                if (complete) t.Complete();
                t.killed = true; n++;
            }
            return n;
        }
    }

    /// <summary>The DO... shortcuts that the code calls.</summary>
    public static class ShortcutExtensions
    {
        static Func<bool, Action<float>> Lerp(Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return from =>
            {
                Vector3 a = get(), b = end;
                if (from) { b = a; a = end; }
                return t => set(a + (b - a) * t);
            };
        }

        static Func<bool, Action<float>> Axis(Func<Vector3> get, Action<Vector3> set, int axis, float end) // axis 0 = x, 1 = y
        {
            return from =>
            {
                float a = axis == 0 ? get().x : get().y, b = end;
                if (from) { b = a; a = end; }
                return t =>
                {
                    Vector3 v = get();
                    if (axis == 0) v.x = a + (b - a) * t; else v.y = a + (b - a) * t;
                    set(v);
                };
            };
        }

        public static Tweener DOMoveX(this Transform tr, float endValue, float duration)
        {
            return new Tweener(tr, duration, Axis(() => tr.position, v => tr.position = v, 0, endValue));
        }

        public static Tweener DOMoveY(this Transform tr, float endValue, float duration)
        {
            return new Tweener(tr, duration, Axis(() => tr.position, v => tr.position = v, 1, endValue));
        }

        public static Tweener DOLocalMoveY(this Transform tr, float endValue, float duration, bool snapping = false)
        {
            // snapping is ignored in this stub; in DOTween, true rounds the tweened value to whole
            // numbers.
            return new Tweener(tr, duration, Axis(() => tr.localPosition, v => tr.localPosition = v, 1, endValue));
        }

        public static Tweener DOScale(this Transform tr, float endValue, float duration)
        {
            return new Tweener(tr, duration, Lerp(() => tr.localScale, v => tr.localScale = v, new Vector3(endValue, endValue, endValue)));
        }

        public static Tweener DOColor(this SpriteRenderer sr, Color endValue, float duration)
        {
            return new Tweener(sr, duration, from =>
            {
                Color a = sr.color, b = endValue;
                if (from) { b = a; a = endValue; }
                return t => sr.color = new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
            });
        }

        /// <summary>Swings vibrato times along punch, fading out (back-swings scaled by elasticity), and ends where it began.</summary>
        public static Tweener DOPunchPosition(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // snapping is ignored here as well; DOTween rounds the punched position to whole
            // numbers when it is true.
            return new Tweener(tr, duration, _ =>
            {
                Vector3 start = tr.localPosition;
                return t =>
                {
                    float s = (float)Math.Sin(t * vibrato * Math.PI);
                    if (s < 0f) s *= elasticity;
                    tr.localPosition = t >= 1f ? start : start + punch * (s * (1f - t));
                };
            });
        }

        /// <summary>Random offsets within strength on x and y, fading out, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform tr, float duration, float strength = 1f)
        {
            System.Random rnd = new System.Random();
            return new Tweener(tr, duration, _ =>
            {
                Vector3 start = tr.localPosition;
                return t =>
                {
                    float k = strength * (1f - t);
                    tr.localPosition = t >= 1f ? start : start + new Vector3(((float)rnd.NextDouble() * 2f - 1f) * k, ((float)rnd.NextDouble() * 2f - 1f) * k, 0f);
                };
            });
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
