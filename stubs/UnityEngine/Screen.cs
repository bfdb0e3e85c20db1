// Stand-in for Unity (UnityEngine): Screen, the window's size and mode as plain values that
// SetResolution changes; the monitor offers a few common sizes at 60 Hz.
namespace UnityEngine
{
    public static class Screen
    {
        private static Resolution current = MakeResolution(1920, 1080, new RefreshRate { numerator = 60, denominator = 1 });

        public static int width { get { return current.width; } }

        public static int height { get { return current.height; } }

        public static Resolution currentResolution { get { return current; } }

        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        public static Resolution[] resolutions
        {
            get
            {
                RefreshRate rate = new RefreshRate { numerator = 60, denominator = 1 };
                return new Resolution[]
                {
                    MakeResolution(800, 600, rate),
                    MakeResolution(1024, 768, rate),
                    MakeResolution(1280, 720, rate),
                    MakeResolution(1366, 768, rate),
                    MakeResolution(1600, 900, rate),
                    MakeResolution(1920, 1080, rate)
                };
            }
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode, current.refreshRateRatio);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            current = MakeResolution(width, height, preferredRefreshRate);
            fullScreenMode = fullscreenMode;
        }

        private static Resolution MakeResolution(int width, int height, RefreshRate rate)
        {
            Resolution resolution = new Resolution();
            resolution.width = width;
            resolution.height = height;
            resolution.refreshRateRatio = rate;
            return resolution;
        }
    }
}
