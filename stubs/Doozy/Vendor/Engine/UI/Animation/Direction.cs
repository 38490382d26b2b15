/*
 * Anchor directions plus a custom position.
 */
namespace Doozy.Engine.UI.Animation
{
    public enum Direction
    {
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        CustomPosition
    }
}
