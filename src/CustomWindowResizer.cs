/*
 * Turns a UI element into a window edge or corner grip. On pointer down it releases mouse capture
 * and sends the native window a non-client left-button-down message carrying the hit-test code for
 * the chosen edge, so Windows runs its own resize loop. Entering the element shows a
 * direction-specific cursor loaded from Resources, and leaving restores the default cursor. The
 * window handle is taken once in Start and shared by every later message, and the user32 imports
 * only exist on Windows.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;

public class CustomWindowResizer : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    private static extern bool ReleaseCapture();

    [DllImport("user32.dll")]
    private static extern bool SendMessage(System.IntPtr hWnd, uint Msg, int wParam, int lParam);

    /// <summary>
    /// Win32 hit-test codes sent as wParam of WM_NCLBUTTONDOWN, telling Windows which border was
    /// grabbed; for example BottomRight sends 17.
    /// </summary>
    private const int HTLEFT = 10;
    private const int HTRIGHT = 11;
    private const int HTTOP = 12;
    private const int HTTOPLEFT = 13;
    private const int HTTOPRIGHT = 14;
    private const int HTBOTTOM = 15;
    private const int HTBOTTOMLEFT = 16;
    private const int HTBOTTOMRIGHT = 17;
    private const uint WM_NCLBUTTONDOWN = 0x00A1;
    private const uint WM_NCLBUTTONUP = 0x00A2;

    /// <summary>
    /// Set once in Start from GetActiveWindow, so it refers to whichever window was active at that
    /// moment.
    /// </summary>
    private System.IntPtr windowHandle;
    /// <summary>
    /// A zero hot spot anchors each cursor texture at its top-left pixel.
    /// </summary>
    private Vector2 hotSpot = Vector2.zero;
    private Texture2D cursorTexture;
    /// <summary>
    /// Not assigned anywhere in this class, so it keeps the enum's default value.
    /// </summary>
    private CursorMode cursorMode;

    public enum ResizeDirection { Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }
    /// <summary>
    /// Set in the Inspector; drives both the hit-test code in GetResizeDirection and the texture in
    /// UpdateCursor.
    /// </summary>
    public ResizeDirection resizeDirection;

    private void Start()
    {
        windowHandle = GetActiveWindow();
        UpdateCursor();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        int resizeDirection = GetResizeDirection(this.resizeDirection);
        StartResizing(resizeDirection);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        StopResizing();
        UpdateCursor();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        UpdateCursor();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A null texture returns the cursor to the system default once the pointer leaves the
        // grip.
        Cursor.SetCursor(null, Vector2.zero, cursorMode);
    }

    /// <summary>
    /// Releasing capture first frees the mouse from the press on the client area, so the following
    /// non-client down message makes Windows treat the drag as a grab on the real border; Left, for
    /// example, sends wParam 10.
    /// </summary>
    private void StartResizing(int direction)
    {
        ReleaseCapture();
        SendMessage(windowHandle, WM_NCLBUTTONDOWN, direction, 0);
    }

    /// <summary>
    /// lParam 0 carries no cursor position; only the message itself is needed to end the press.
    /// </summary>
    private void StopResizing()
    {
        SendMessage(windowHandle, WM_NCLBUTTONUP, 0, 0);
    }

    private int GetResizeDirection(ResizeDirection direction)
    {
        switch (direction)
        {
            case ResizeDirection.Left:
                return HTLEFT;
            case ResizeDirection.Right:
                return HTRIGHT;
            case ResizeDirection.Top:
                return HTTOP;
            case ResizeDirection.Bottom:
                return HTBOTTOM;
            case ResizeDirection.TopLeft:
                return HTTOPLEFT;
            case ResizeDirection.TopRight:
                return HTTOPRIGHT;
            case ResizeDirection.BottomLeft:
                return HTBOTTOMLEFT;
            case ResizeDirection.BottomRight:
                return HTBOTTOMRIGHT;
            // Not reached for the eight named values; an out-of-range value cast to the enum
            // resizes from the bottom-right.
            default:
                return HTBOTTOMRIGHT;
        }
    }

    /// <summary>
    /// Reloads the texture from a Resources/Cursors folder on each call; a missing asset gives
    /// null, which Cursor.SetCursor treats as the default cursor.
    /// </summary>
    private void UpdateCursor()
    {
        switch (resizeDirection)
        {
            case ResizeDirection.Left:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_left");
                break;
            case ResizeDirection.Right:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_right");
                break;
            case ResizeDirection.Top:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_top");
                break;
            case ResizeDirection.Bottom:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_bottom");
                break;
            case ResizeDirection.TopLeft:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_top_left");
                break;
            case ResizeDirection.TopRight:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_top_right");
                break;
            case ResizeDirection.BottomLeft:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_bottom_left");
                break;
            case ResizeDirection.BottomRight:
                cursorTexture = Resources.Load<Texture2D>("Cursors/resize_bottom_right");
                break;
            default:
                cursorTexture = null;
                break;
        }

        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }
}
