/*
 * Holds the achievement list and tracks progress through the save file's completed and claimed ID
 * lists. CompleteAchievement records a completion once, shows a notification, reports it to Steam
 * and refreshes the overview panel. Claiming is kept separate, and the counting and category
 * queries each scan achievementDatabase against those save lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : Singleton<AchievementManager>
{
    public List<AchievementInfo> achievementDatabase;
    public Dictionary<string, AchievementInfo> achievementDatabaseDictionary;

    public List<AchievementNotification> achievementNotifications;
    /// <summary>
    /// Index of the next notification panel to use. It cycles through the list, so with 3 panels
    /// the order is 0, 1, 2, 0.
    /// </summary>
    private int currentAchievementNotification;

    private bool hasInitializedBefore;

    void Start()
    {
        InitializeAchievements();
    }

    public void InitializeAchievements()
    {
        // Start and outside callers may both call this, and the flag keeps the dictionary from
        // being rebuilt. A duplicate achievementID makes Dictionary.Add throw.
        if (hasInitializedBefore)
        {
            return;
        }
        achievementDatabaseDictionary = new Dictionary<string, AchievementInfo>();
        foreach (AchievementInfo achievement in achievementDatabase)
        {
            achievementDatabaseDictionary.Add(achievement.achievementID, achievement);
        }
        hasInitializedBefore = true;
    }

    public AchievementInfo GetAchievement(string achievementID)
    {
        if (achievementDatabaseDictionary.ContainsKey(achievementID)){
            return achievementDatabaseDictionary[achievementID];
        }
        // A missing ID is only logged, and the null result goes on to the caller.
        Debug.Log("achievement: " + achievementID + " not found");
        return null;
    }

    public List<AchievementInfo> GetAchievementsInCategory(int category)
    {
        List<AchievementInfo> achievementsInCategory = new List<AchievementInfo>();
        foreach (AchievementInfo achievement in achievementDatabase)
        {
            // The int argument is compared with the enum's integer value, which lets
            // AchievementMenu pass its page index straight in.
            if ((int)achievement.achievementCategory == category)
            {
                achievementsInCategory.Add(achievement);
            }
        }
        return achievementsInCategory;
        
    }

    public void CompleteAchievement(string achievementID)
    {
        // Completions are ignored unless a save file is open, and the next guard blocks them while
        // the title menu is showing.
        if (!MenuManager.Instance.IsInASaveFile())
        {
            return;
        }
        // Don't gain achievements in title menus
        if (MenuManager.Instance.titleMenu.gameObject.activeInHierarchy)
        {
            return;
        }
        // A duplicate completion returns here, so it gives no second notification or Steam call.
        if (SaveFile.Instance.achievementsCompleted.Contains(achievementID)){
            return;
        }
        SaveFile.Instance.achievementsCompleted.Add(achievementID);

        AchievementInfo achievementGained = GetAchievement(achievementID);
        DisplayAchievementNotification(achievementGained);
        SteamAchievementActivate(achievementID);
        MenuManager.Instance.overviewPanel.UpdatePanel();
    }

    private void DisplayAchievementNotification(AchievementInfo achievementGained)
    {
        // If there are more completions than panels in a quick burst, the oldest panel is reused,
        // and its animation restarts with the new achievement.
        achievementNotifications[currentAchievementNotification].AchievementGained(achievementGained);

        currentAchievementNotification += 1;
        if (currentAchievementNotification >= achievementNotifications.Count)
        {
            currentAchievementNotification = 0;
        }
    }

    //Claim reward
    public void ClaimAchievement(string achievementID)
    {
        // This records the claim without checking completion. AchievementButton makes that check
        // before it calls here.
        if (SaveFile.Instance.achievementsRewardsClaimed.Contains(achievementID))
        {
            return;
        }
        SaveFile.Instance.achievementsRewardsClaimed.Add(achievementID);
    }

    // Check if completed
    public bool HasCompletedAchievement(string achievementID)
    {
        if (SaveFile.Instance.achievementsCompleted.Contains(achievementID))
        {
            return true;
        }
        return false;
    }

    public int GetNumberOfCompletedAchievements()
    {
        int completedCount = 0;
        foreach (AchievementInfo achievement in achievementDatabase)
        {
            if (HasCompletedAchievement(achievement.achievementID))
            {
                completedCount++;
            }
        }
        return completedCount;
    }

    public int GetNumberOfClaimableAchievements()
    {
        int claimableCount = 0;
        foreach (AchievementInfo achievement in achievementDatabase)
        {
            // An achievement counts as claimable only when it is completed and its reward is not
            // yet claimed, the same test the row button uses.
            if (HasCompletedAchievement(achievement.achievementID) && !HasClaimedAchievementReward(achievement.achievementID))
            {
                claimableCount++;
            }
        }
        return claimableCount;
    }

    public bool HasClaimableAchievementsInCategory(AchievementCategory category)
    {
        foreach (AchievementInfo achievement in achievementDatabase)
        {
            if (achievement.achievementCategory == category 
                && HasCompletedAchievement(achievement.achievementID) 
                && !HasClaimedAchievementReward(achievement.achievementID))
            {
                return true;
            }
        }
        return false;
    }

    public bool HasClaimedAchievementReward(string achievementID)
    {
        if (SaveFile.Instance.achievementsRewardsClaimed.Contains(achievementID))
        {
            return true;
        }
        return false;
    }

    public void CheckSteamAchievements()
    {
        // Reports every completed achievement to Steam again, including ones from earlier
        // sessions.
        for (int i = 0; i < achievementDatabase.Count; i++)
        {
            if (HasCompletedAchievement(achievementDatabase[i].achievementID))
            {
                SteamAchievementActivate(achievementDatabase[i].achievementID);
            }
        }
    }

    void SteamAchievementActivate(string steamAchievementID)
    {
        SteamWrapper.SteamAchievementActivate(steamAchievementID);
    }

}
