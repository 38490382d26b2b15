/*
 * Three input modes.
 */
namespace Doozy.Engine.UI.Input
{
    public enum InputMode
    {
        None,
        KeyCode,
        VirtualButton
    }
}
