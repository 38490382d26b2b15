/*
 * Four animation actions.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum AnimationAction
    {
        Move,
        Rotate,
        Scale,
        Fade
    }
}
