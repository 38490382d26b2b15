/*
 * View behaviour types, Unknown first.
 */
namespace Doozy.Engine.UI
{
    public enum UIViewBehaviorType
    {
        Unknown,
        Show,
        Hide,
        Loop
    }
}
