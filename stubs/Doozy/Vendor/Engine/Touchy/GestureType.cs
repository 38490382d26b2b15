/*
 * Three gesture kinds.
 */
namespace Doozy.Engine.Touchy
{
    public enum GestureType
    {
        Tap,
        LongTap,
        Swipe
    }
}
