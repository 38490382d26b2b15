/*
 * Eight-way and four-way swipe directions.
 */
namespace Doozy.Engine.Touchy
{
    public enum Swipe
    {
        None,
        UpLeft,
        Up,
        UpRight,
        Left,
        Right,
        DownLeft,
        Down,
        DownRight
    }

    public enum SimpleSwipe
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
