/*
 * Three drawer behaviours.
 */
namespace Doozy.Engine.UI
{
    public enum UIDrawerBehaviorType
    {
        Open,
        Close,
        Drag
    }
}
