/*
 * Two loop animation states.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum ButtonLoopAnimationType
    {
        Normal,
        Selected
    }
}
