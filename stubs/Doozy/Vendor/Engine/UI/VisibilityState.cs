/*
 * Four view visibility states.
 */
namespace Doozy.Engine.UI
{
    public enum VisibilityState
    {
        Visible,
        NotVisible,
        Hiding,
        Showing
    }
}
