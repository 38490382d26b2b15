/*
 * Two single-click modes.
 */
namespace Doozy.Engine.UI
{
    public enum SingleClickMode
    {
        Instant,
        Delayed
    }
}
