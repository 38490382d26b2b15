// Stand-in for Unity's Screen, Resolution, RefreshRate, FullScreenMode and QualitySettings. There is
// no display: the screen is state that SetResolution and fullScreenMode change and the scripts read
// back, with a fixed list of supported modes (all at 60 Hz) and Unity's six default quality levels.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct RefreshRate
    {
        public uint numerator;
        public uint denominator;
        /// <summary>Hertz; NaN when the denominator is 0.</summary>
        public double value => denominator == 0 ? double.NaN : (double)numerator / denominator;
    }

    public struct Resolution
    {
        int m_Width, m_Height;
        RefreshRate m_RefreshRate;
        public int width => m_Width;
        public int height => m_Height;
        public RefreshRate refreshRateRatio => m_RefreshRate;
        public override string ToString() => m_Width + " x " + m_Height + " @ " + m_RefreshRate.value + "Hz";
        internal static Resolution Make(int w, int h) => Make(w, h, new RefreshRate { numerator = 60, denominator = 1 });
        internal static Resolution Make(int w, int h, RefreshRate rate) => new Resolution { m_Width = w, m_Height = h, m_RefreshRate = rate };
    }

    public static class Screen
    {
        // The modes the (imaginary) display supports, smallest first, as Unity lists them.
        static readonly Resolution[] s_modes =
        {
            Resolution.Make(800, 600), Resolution.Make(1024, 768), Resolution.Make(1280, 720), Resolution.Make(1366, 768),
            Resolution.Make(1600, 900), Resolution.Make(1920, 1080), Resolution.Make(2560, 1440),
        };
        static Resolution s_current;
        static FullScreenMode s_mode;

        static Screen()
        {
            Reset();
            Engine.ResetHooks += Reset;
        }

        static void Reset()
        {
            s_current = Resolution.Make(1920, 1080);
            s_mode = FullScreenMode.FullScreenWindow;
        }

        public static int width => s_current.width;
        public static int height => s_current.height;
        public static Resolution currentResolution => s_current;
        public static Resolution[] resolutions => s_modes.ToArray();
        public static FullScreenMode fullScreenMode { get => s_mode; set => s_mode = value; }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_current = Resolution.Make(width, height, s_current.refreshRateRatio);
            s_mode = fullscreenMode;
        }
    }

    public static class QualitySettings
    {
        // Unity's default quality levels of a new project.
        static readonly string[] s_names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static string[] names => (string[])s_names.Clone();
    }
}
