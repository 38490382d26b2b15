/*
 * On is 0, Off is 1.
 */
namespace Doozy.Engine.UI
{
    public enum UIToggleState
    {
        On,
        Off
    }
}
