// Stand-in for DOTween's entry points (DG.Tweening): DOTween.To over float, Vector2, Vector3 and
// Color getters/setters, DOTween.Kill by target, the settings and control extensions on tweens
// (SetEase, SetUpdate, SetTarget, OnUpdate, OnComplete, Kill, IsActive), and the shortcut
// extensions the scripts call (DOScale, DOLocalMove, DOFade, DOColor, DOKill). A shortcut's tween
// has its component as target: DOKill on that component kills it, and destroying the component
// kills it too.
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>The ease of a tween whose ease was not set.</summary>
        internal const Ease DefaultEase = Ease.OutQuad;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            TweenManager.Add(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) =>
            TweenManager.Add(new ValueTweener<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped));

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            TweenManager.Add(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped));

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            TweenManager.Add(new ValueTweener<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t)));

        /// <summary>Kills every tween whose target (SetTarget, or a shortcut's component) is this object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var tweens = TweenManager.Live.Where(t => ReferenceEquals(t.m_target, targetOrId)).ToList();
            foreach (var t in tweens) t.Kill(complete);
            return tweens.Count;
        }
    }

    /// <summary>Settings, chained after creation.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.m_ease = ease; return t; }

        /// <summary>A Normal-update tween, moved by unscaled time when isIndependentUpdate is true.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t.SetUpdate(UpdateType.Normal, isIndependentUpdate);

        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t == null) return null;
            t.m_updateType = updateType;
            t.m_isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.m_target = target; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.m_onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.m_onComplete = action; return t; }
    }

    /// <summary>Control of a live tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete, it first jumps to its end and calls OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.m_active) return;
            if (complete) TweenManager.Complete(t);
            t.m_active = false;
        }

        /// <summary>True until the tween completes or is killed.</summary>
        public static bool IsActive(this Tween t) => t != null && t.m_active;
    }

    /// <summary>Shortcuts: tweens of a component's property, with the component as target.</summary>
    public static class ShortcutExtensions
    {
        static Tweener Target(Tweener t, Component target) { t.m_target = target; return t; }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Target(DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration), target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Target(DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration), target);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Target(DOTween.To(() => target.alpha, v => target.alpha = v, endValue, duration), target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Target(DOTween.To(() => target.color, v => target.color = v, endValue, duration), target);

        /// <summary>Kills every tween whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
