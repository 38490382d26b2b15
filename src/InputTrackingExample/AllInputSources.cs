using System.Runtime.InteropServices;

namespace InputTrackingExample
{
    /// <summary>
    /// Reads the time of the last keyboard or mouse input anywhere in the session through
    /// GetLastInputInfo.
    /// </summary>
    public class AllInputSources
    {
        [DllImport("User32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);
        
        public System.DateTime GetLastInputTime()
        {
            LASTINPUTINFO lii = new LASTINPUTINFO();
            // The struct size must be set before the call.
            lii.cbSize = (uint)Marshal.SizeOf(lii);

            GetLastInputInfo(ref lii);

            // Both counters are milliseconds since boot in 32 bits that wrap, so their difference is
            // taken in that unsigned arithmetic. For example, TickCount 10000 and dwTime 7500 give an
            // input 2.5 s ago, and so do TickCount 1000 and dwTime 4294965796 (before the wrap).
            return System.DateTime.Now.AddMilliseconds(-(double)unchecked((uint)System.Environment.TickCount - lii.dwTime));
        }
        
        internal struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }
    }
}
