namespace Doozy.Engine.UI
{
    /// <summary>
    /// PopupCanvas is 0, so a default value reads PopupCanvas.
    /// </summary>
    public enum PopupDisplayOn //When a popup view is showing, does it use the popup's canvas or the target's canvas?
    {
        PopupCanvas, TargetCanvas
    }
}
