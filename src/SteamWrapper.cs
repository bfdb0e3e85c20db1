/*
 * Wraps Steamworks calls so that each one returns false or does nothing when SteamManager reports
 * Steam as not initialized.
 */
using UnityEngine;
using Steamworks;


public static class SteamWrapper {

    public static bool IsSteamOK()
    {
        return SteamManager.Initialized;
    }

    public static bool IsSteamRunningOnSteamDeck()
    {
        if (!IsSteamOK())
        {
            return false;
        }

        return SteamUtils.IsSteamRunningOnSteamDeck();
    }


    // Call when we unlocked an achievement
    public static void SteamAchievementActivate(string achievementID)
    {
        if(!IsSteamOK())
        {
            return;
        }

        // StoreStats sends the newly set achievement to Steam.
        SteamUserStats.SetAchievement(achievementID);

        SteamUserStats.StoreStats();
    }
}
