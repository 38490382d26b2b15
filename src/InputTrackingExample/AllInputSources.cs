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

            // Both counters are milliseconds since boot. For example, TickCount 10000 and dwTime
            // 7500 give an input 2.5 s ago.
            return System.DateTime.Now.AddMilliseconds(-(System.Environment.TickCount - lii.dwTime));
        }
        
        internal struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }
    }
}
