/*
 * Three button animation types.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum ButtonAnimationType
    {
        Punch,
        State,
        Animator
    }
}
