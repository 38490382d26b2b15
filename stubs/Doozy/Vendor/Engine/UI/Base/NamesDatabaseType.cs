/*
 * Four names database kinds.
 */
namespace Doozy.Engine.UI.Base
{
    public enum NamesDatabaseType
    {
        UIButton,
        UICanvas,
        UIView,
        UIDrawer
    }
}
