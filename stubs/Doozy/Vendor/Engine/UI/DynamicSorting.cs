/*
 * Four sorting modes.
 */
namespace Doozy.Engine.UI
{
    public enum DynamicSorting
    {
        Disabled, InFront, Behind, Custom
    }
}
