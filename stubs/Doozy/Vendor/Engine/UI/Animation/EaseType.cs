/*
 * Two easing modes with fixed integer values.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum EaseType
    {
        Ease = 0,
        AnimationCurve = 1
    }
}
