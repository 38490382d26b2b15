/*
 * Five toggle behaviour triggers.
 */
namespace Doozy.Engine.UI
{
    public enum UIToggleBehaviorType
    {
        OnClick,
        OnPointerEnter,
        OnPointerExit,
        OnSelected,
        OnDeselected
    }
}
