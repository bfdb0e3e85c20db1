/*
 * Asset that defines one achievement: its icons, ID, category and base reward. Its name and
 * description are localization keys built from the ID, and its payout scales with the save file's
 * world currency rate.
 */
using UnityEngine;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "AchievementInfo", menuName = "ScriptableObjects/AchievementInfo")]
public class AchievementInfo : ScriptableObject
{
    public Sprite icon;
    public Sprite icon2;

    public string achievementID;

    public AchievementCategory achievementCategory;
    public int rewardCurrency;

    

    public string GetName()
    {
        // The key is the prefix plus the ID, so ID "Kill100" looks up "AchievementNameKill100".
        return LocalizationManager.Localize("AchievementName" + achievementID);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize("AchievementDesc" + achievementID);
    }

    public int GetCurrencyReward()
    {
        // 100 at rate 1.5 gives 150. RoundToInt sends halves to the even integer, so 50 at 1.25
        // (62.5) gives 62.
        return Mathf.RoundToInt(rewardCurrency * SaveFile.Instance.worldCurrencyRate);
    }


}
