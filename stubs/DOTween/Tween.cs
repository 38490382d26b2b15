// Stand-in for DOTween's tweens (DG.Tweening): Tween and Tweener, the ease and update-type enums,
// the callbacks, and the manager that advances every live tween in Engine.Step: Normal tweens in
// the update hook by Time.deltaTime (unscaled when independent), Fixed ones in the fixed hook,
// Late ones in the late hook. A tween reads its start value on its first step, applies its eased
// value each step, calls OnUpdate, then OnComplete once at its duration, and stops being active.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum UpdateType { Normal, Late, Fixed }

    public abstract class Tween
    {
        internal object m_target;
        internal float m_duration, m_elapsed;
        internal Ease m_ease = DOTween.DefaultEase;
        internal UpdateType m_updateType = UpdateType.Normal;
        internal bool m_isIndependentUpdate, m_active = true, m_started;
        internal TweenCallback m_onUpdate, m_onComplete;

        /// <summary>Reads the start value (first step).</summary>
        internal abstract void Startup();
        /// <summary>Sets the value for an eased position between start (0) and end (1).</summary>
        internal abstract void Apply(float easedPosition);
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tween of one value between its start (read from the getter) and an end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Core.DOGetter<T> m_getter;
        readonly Core.DOSetter<T> m_setter;
        readonly Func<T, T, float, T> m_lerp;
        readonly T m_end;
        T m_start;

        internal ValueTweener(Core.DOGetter<T> getter, Core.DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            m_getter = getter;
            m_setter = setter;
            m_end = endValue;
            m_duration = Math.Max(0f, duration);
            m_lerp = lerp;
        }

        internal override void Startup() => m_start = m_getter();
        internal override void Apply(float easedPosition) => m_setter(m_lerp(m_start, m_end, easedPosition));
    }

    /// <summary>Keeps the live tweens and advances them from the engine's frame hooks.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.UpdateHooks += () => StepAll(UpdateType.Normal);
            Engine.LateHooks += () => StepAll(UpdateType.Late);
            Engine.FixedStepHooks += () => StepAll(UpdateType.Fixed);
            Engine.ResetHooks += Clear;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            s_tweens.Add(t);
            return t;
        }

        internal static IEnumerable<Tween> Live => s_tweens.Where(t => t.m_active);

        static void Clear()
        {
            foreach (var t in s_tweens) t.m_active = false;
            s_tweens.Clear();
        }

        static void StepAll(UpdateType type)
        {
            // Time.deltaTime is the fixed step inside the fixed hook; unscaled variants for independent tweens.
            float scaled = Time.deltaTime;
            float unscaled = type == UpdateType.Fixed ? Time.fixedUnscaledDeltaTime : Time.unscaledDeltaTime;
            foreach (var t in s_tweens.ToList())
                if (t.m_active && t.m_updateType == type)
                    Step(t, t.m_isIndependentUpdate ? unscaled : scaled);
            s_tweens.RemoveAll(t => !t.m_active);
        }

        static void Step(Tween t, float dt)
        {
            // A tween whose target was destroyed is killed.
            if (t.m_target is UnityEngine.Object o && o == null) { t.m_active = false; return; }
            if (t.m_started && dt <= 0f && t.m_elapsed < t.m_duration) return;
            if (!Run(t, () => { if (!t.m_started) { t.m_started = true; t.Startup(); } })) return;
            t.m_elapsed = Math.Min(t.m_duration, t.m_elapsed + Math.Max(0f, dt));
            // A tolerance so that steps summing to the duration (5 x 0.02 for 0.1) end it, despite rounding.
            bool done = t.m_elapsed >= t.m_duration - 1e-5f;
            if (done) t.m_elapsed = t.m_duration;
            float position = t.m_duration <= 0f ? 1f : t.m_elapsed / t.m_duration;
            if (!Run(t, () => t.Apply(EaseCurves.Evaluate(t.m_ease, position)))) return;
            if (t.m_onUpdate != null && !Run(t, () => t.m_onUpdate())) return;
            if (done && t.m_active) Finish(t);
        }

        /// <summary>Ends the tween and calls its OnComplete once.</summary>
        internal static void Finish(Tween t)
        {
            t.m_active = false;
            if (t.m_onComplete != null) Run(t, () => t.m_onComplete());
        }

        /// <summary>Jumps to the end value (Kill(true)).</summary>
        internal static void Complete(Tween t)
        {
            if (!t.m_active) return;
            if (!Run(t, () => { if (!t.m_started) { t.m_started = true; t.Startup(); } })) return;
            t.m_elapsed = t.m_duration;
            if (!Run(t, () => t.Apply(EaseCurves.Evaluate(t.m_ease, 1f)))) return;
            if (t.m_onUpdate != null && !Run(t, () => t.m_onUpdate())) return;
            if (t.m_active) Finish(t);
        }

        // An exception inside a tween kills it and is logged, instead of stopping the frame.
        static bool Run(Tween t, Action a)
        {
            try { a(); return true; }
            catch (Exception e)
            {
                t.m_active = false;
                Debug.LogException(e);
                return false;
            }
        }
    }
}
