/*
 * Three view start behaviours.
 */
namespace Doozy.Engine.UI
{
    public enum UIViewStartBehavior
    {
        DoNothing,
        Hide,
        PlayShowAnimation
    }
}
