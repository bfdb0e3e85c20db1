// Stand-in for Unity (UnityEngine): Screen, the window's size and mode as plain values that
// SetResolution changes; the monitor offers a few common sizes at 60 Hz. As Unity's player, the
// window comes back at the size it was last set to: the size is kept in the data folder.
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        private const string SizeFile = "ScreenSize.txt";

        private static Resolution current;

        /// <summary>
        /// The data folder the size was last read from or written to.
        /// </summary>
        private static string sizeFolder;

        public static int width { get { return Current.width; } }

        public static int height { get { return Current.height; } }

        public static Resolution currentResolution { get { return Current; } }

        /// <summary>
        /// The size last set with this data folder ("width height" in its file), else 1920x1080.
        /// </summary>
        private static Resolution Current
        {
            get
            {
                if (sizeFolder != Application.persistentDataPath)
                {
                    sizeFolder = Application.persistentDataPath;
                    string path = Path.Combine(sizeFolder, SizeFile);
                    string[] size = File.Exists(path) ? File.ReadAllText(path).Split(' ') : new[] { "1920", "1080" };
                    current = MakeResolution(int.Parse(size[0]), int.Parse(size[1]), new RefreshRate { numerator = 60, denominator = 1 });
                }
                return current;
            }
        }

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
            SetResolution(width, height, fullscreenMode, Current.refreshRateRatio);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, RefreshRate preferredRefreshRate)
        {
            current = MakeResolution(width, height, preferredRefreshRate);
            fullScreenMode = fullscreenMode;
            sizeFolder = Application.persistentDataPath;
            Directory.CreateDirectory(sizeFolder);
            File.WriteAllText(Path.Combine(sizeFolder, SizeFile), width + " " + height);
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
