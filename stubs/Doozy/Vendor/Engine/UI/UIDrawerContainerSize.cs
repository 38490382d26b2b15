/*
 * Three drawer container sizes.
 */
namespace Doozy.Engine.UI
{
    public enum UIDrawerContainerSize
    {
        FullScreen, PercentageOfScreen, FixedSize
    }
}
