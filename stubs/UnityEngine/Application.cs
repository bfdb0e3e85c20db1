// Stand-in for Unity (UnityEngine): Application, the player build's paths and flags.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static bool isConsolePlatform
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        // GAME_DATA_DIR, else ./userdata; made on first use.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = "userdata";
                }
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // start/StreamingAssets: beside the start's output (copied there) or found from the current folder up.
        public static string streamingAssetsPath
        {
            get
            {
                string beside = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
                if (Directory.Exists(beside))
                {
                    return beside;
                }
                foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        string candidate = Path.Combine(dir.FullName, "start", "StreamingAssets");
                        if (Directory.Exists(candidate))
                        {
                            return candidate;
                        }
                    }
                }
                return Path.Combine(Directory.GetCurrentDirectory(), "start", "StreamingAssets");
            }
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        // Ends the console player: no further commands are read.
        public static void Quit()
        {
            ConsolePlayer.RequestQuit();
        }
    }
}
