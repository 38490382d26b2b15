/*
 * Minimizes the window when the assigned button is clicked and exposes RestoreWindow for other
 * code, both by calling ShowWindow on the handle GetActiveWindow returned in Start.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;

public class WindowTrayManager : MonoBehaviour
{
    [SerializeField] private Button minimizeButton;

    // Import the necessary Windows API functions
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetActiveWindow();

    [DllImport("user32.dll")]
    private static extern bool ShowWindow(System.IntPtr hWnd, int nCmdShow);

    /// <summary>
    /// Win32 ShowWindow commands: 6 minimizes the window and 9 restores it.
    /// </summary>
    private const int SW_MINIMIZE = 6;
    private const int SW_RESTORE = 9;

    private System.IntPtr windowHandle;

    private void Start()
    {
        windowHandle = GetActiveWindow();
        // minimizeButton must be assigned, and the listener is added once per Start.
        minimizeButton.onClick.AddListener(MinimizeWindow);
    }

    private void MinimizeWindow()
    {
        ShowWindow(windowHandle, SW_MINIMIZE);
    }

    public void RestoreWindow()
    {
        ShowWindow(windowHandle, SW_RESTORE);
    }
}
