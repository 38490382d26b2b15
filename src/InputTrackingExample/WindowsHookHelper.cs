/*
 * Declares User32 entry points for installing, chaining and removing Windows hooks, with the
 * callback delegate type.
 */
using System.Runtime.InteropServices;

namespace InputTrackingExample
{
    public class WindowsHookHelper
    {
        /// <summary>
        /// A delegate handed to SetWindowsHookEx must stay referenced by the caller, or the garbage
        /// collector may free it while Windows still calls it.
        /// </summary>
        public delegate nint HookDelegate(int Code, nint wParam, nint lParam);

        [DllImport("User32.dll")]
        public static extern nint CallNextHookEx(nint hHook, int nCode, nint wParam, nint lParam);

        [DllImport("User32.dll")]
        public static extern nint UnhookWindowsHookEx(nint hHook);

        [DllImport("User32.dll")]
        public static extern nint SetWindowsHookEx(int idHook, HookDelegate lpfn, nint hmod, int dwThreadId);
    }
}
