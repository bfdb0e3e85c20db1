// Stand-in for Steamworks.NET (Steamworks.SteamUserStats): achievements are kept in the stand-in's
// folder, in achievements.txt, one unlocked achievement's API name a line. SetAchievement changes
// the local state; StoreStats writes it to the file.
using System.Collections.Generic;
using System.IO;

namespace Steamworks
{
    public static class SteamUserStats
    {
        const string AchievementsFileName = "achievements.txt";

        /// <summary>
        /// Unlocked achievements, read from the file on first use.
        /// </summary>
        static List<string> achievements;

        static string loadedFrom;

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.IsInitialized || string.IsNullOrEmpty(pchName))
            {
                return false;
            }
            List<string> unlocked = GetAchievements();
            if (!unlocked.Contains(pchName))
            {
                unlocked.Add(pchName);
            }
            return true;
        }

        public static bool StoreStats()
        {
            if (!SteamAPI.IsInitialized)
            {
                return false;
            }
            File.WriteAllLines(Path.Combine(SteamAPI.standInDirectory, AchievementsFileName), GetAchievements());
            return true;
        }

        static List<string> GetAchievements()
        {
            if (achievements == null || loadedFrom != SteamAPI.standInDirectory)
            {
                achievements = new List<string>();
                loadedFrom = SteamAPI.standInDirectory;
                string path = Path.Combine(SteamAPI.standInDirectory, AchievementsFileName);
                if (File.Exists(path))
                {
                    foreach (string line in File.ReadAllLines(path))
                    {
                        string name = line.Trim();
                        if (name.Length > 0 && !achievements.Contains(name))
                        {
                            achievements.Add(name);
                        }
                    }
                }
            }
            return achievements;
        }
    }
}
