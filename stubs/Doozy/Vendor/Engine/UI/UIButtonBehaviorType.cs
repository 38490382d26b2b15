/*
 * Ten button behaviour triggers.
 */
namespace Doozy.Engine.UI
{
    public enum UIButtonBehaviorType
    {
        OnClick,
        OnDoubleClick,
        OnLongClick,
        OnPointerEnter,
        OnPointerExit,
        OnPointerDown,
        OnPointerUp,
        OnSelected,
        OnDeselected,
        OnRightClick
    }
}
