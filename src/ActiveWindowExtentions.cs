using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// The desktop calls of the timer: the foreground app's process name, the running apps, the time
/// since the last input, and the borderless timer window (topmost, size, minimise, drag, title bar).
/// </summary>
public static class ActiveWindowExtentions
{
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetForegroundWindow();

    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(System.IntPtr hWnd, out uint lpdwProcessId);

    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    private static extern bool SetWindowPos(System.IntPtr hWnd, System.IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [DllImport("user32.dll")]
    private static extern bool GetWindowRect(System.IntPtr hWnd, out RECT lpRect);

    [DllImport("user32.dll")]
    private static extern bool MoveWindow(System.IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(System.IntPtr hWnd, int nIndex);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(System.IntPtr hWnd, int nIndex, int dwNewLong);

    [DllImport("user32.dll")]
    private static extern bool ReleaseCapture();

    [DllImport("user32.dll")]
    private static extern bool SendMessage(System.IntPtr hWnd, uint Msg, int wParam, int lParam);

    private static readonly System.IntPtr HWND_TOPMOST = new System.IntPtr(-1);
    private static readonly System.IntPtr HWND_NOTOPMOST = new System.IntPtr(-2);
    private const uint SWP_NOSIZE = 0x0001;
    private const uint SWP_NOMOVE = 0x0002;
    private const uint SWP_NOZORDER = 0x0004;
    private const uint SWP_FRAMECHANGED = 0x0020;
    private const int SW_MINIMIZE = 6;
    private const int GWL_STYLE = -16;
    private const int WS_CAPTION = 0x00C00000;
    private const uint WM_NCLBUTTONDOWN = 0x00A1;
    private const int HTCAPTION = 2;

    private struct RECT
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }

    /// <summary>
    /// The process name of the window in front, or "" when it can't be read.
    /// </summary>
    public static string GetProcessAppNameOfActiveWindow()
    {
        GetWindowThreadProcessId(GetForegroundWindow(), out uint processId);
        if (processId == 0) return "";
        try
        {
            using (Process process = Process.GetProcessById((int)processId))
            {
                return process.ProcessName;
            }
        }
        catch (System.ArgumentException)
        {
            // The process has ended.
            return "";
        }
    }

    public static IEnumerable<string> GetAllProcessesAppNames()
    {
        return Process.GetProcesses().Select(p => p.ProcessName).Distinct().ToList();
    }

    /// <summary>
    /// Milliseconds since the last keyboard or mouse input.
    /// </summary>
    public static uint GetLastIdleDur()
    {
        var lastInput = new InputTrackingExample.AllInputSources().GetLastInputTime();
        return (uint)System.Math.Max(0, (System.DateTime.Now - lastInput).TotalMilliseconds);
    }

    public static void SetTopMost(System.IntPtr hWnd)
    {
        SetWindowPos(hWnd, HWND_TOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
    }

    public static void SetNoTopMost(System.IntPtr hWnd)
    {
        SetWindowPos(hWnd, HWND_NOTOPMOST, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE);
    }

    /// <summary>
    /// Gives the window the new size, keeping its top-left corner, and reports the size it then
    /// has (0, 0 when the window can't be read).
    /// </summary>
    public static void ResizeAndMoveWindow(int width, int height, System.IntPtr hWnd, out int x, out int y)
    {
        x = 0;
        y = 0;
        if (!GetWindowRect(hWnd, out RECT rect)) return;
        MoveWindow(hWnd, rect.Left, rect.Top, width, height, true);
        if (!GetWindowRect(hWnd, out rect)) return;
        x = rect.Right - rect.Left;
        y = rect.Bottom - rect.Top;
    }

    public static void MinimizeWindow()
    {
        ShowWindow(GetActiveWindow(), SW_MINIMIZE);
    }

    /// <summary>
    /// Hands the drag to the system, as a press on the title bar would.
    /// </summary>
    public static void StartDraggingWindow()
    {
        ReleaseCapture();
        SendMessage(GetActiveWindow(), WM_NCLBUTTONDOWN, HTCAPTION, 0);
    }

    public static void HideWindowToolbar()
    {
        System.IntPtr hWnd = GetActiveWindow();
        SetWindowLong(hWnd, GWL_STYLE, GetWindowLong(hWnd, GWL_STYLE) & ~WS_CAPTION);
        SetWindowPos(hWnd, System.IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
    }
}
