/*
 * Five connection triggers.
 */
namespace Doozy.Engine.UI.Connections
{
    public enum UIConnectionTrigger
    {
        ButtonClick,
        ButtonDoubleClick,
        ButtonLongClick,
        GameEvent,
        TimeDelay
    }
}
