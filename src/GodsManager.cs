/*
 * Holds the god and god ability databases and derives each god's progression from save data:
 * level, experience, stat upgrade points and plus upgrades. Initialize builds ID lookup
 * dictionaries from the lists and must run before any lookup. Per-god records in
 * SaveFile.Instance.godSaveDatas are created lazily, so even reading a god's values creates its
 * record. GainGodExp turns scaled experience into levels, and AddGodLevel checks the
 * all-gods-maxed achievement on every change. Level supplies upgrade points, ability bonus and
 * ability max power; plus upgrades supply the multiplier on upgraded stats.
 */
using System.Collections.Generic;
using UnityEngine;
using UIButtonHelper;
using System.Linq;

public class GodsManager : Singleton<GodsManager>
{
    /// <summary>
    /// Caps levels in AddGodLevel and scales ability max power.
    /// </summary>
    public int maxGodLevel { get; private set; } = 500;
    /// <summary>
    /// Upper bound for stored experience in AddGodExp and RemoveGodExp.
    /// </summary>
    int maxGodExp = 999999999;
    int maxGodPlusUpgrade = 13;

    /// <summary>
    /// Per-level ability bonus, e.g. level 100 gives 1.0.
    /// </summary>
    float godAbilityBonusPerLevel = 0.01f;

    public List<GodInfo> godDatabaseList;
    public Dictionary<string, GodInfo> godDatabaseDictionary;

    public List<GodAbilityInfo> godAbilityDatabaseList;
    public Dictionary<string, GodAbilityInfo> godAbilityDatabaseDictionary;

    bool hasInitializedBefore = false;

    public void Initialize()
    {
        // Later calls return at once, so the dictionaries are built from the lists only once.
        if (hasInitializedBefore) return;

        godDatabaseDictionary = new Dictionary<string, GodInfo>();
        foreach (GodInfo god in godDatabaseList)
        {
            // Dictionary.Add throws on a duplicate ID, so every godID in the list must be
            // distinct.
            godDatabaseDictionary.Add(god.godID, god);
        }

        godAbilityDatabaseDictionary = new Dictionary<string, GodAbilityInfo>();
        foreach (GodAbilityInfo godability in godAbilityDatabaseList)
        {
            godAbilityDatabaseDictionary.Add(godability.abilityID, godability);
        }

        hasInitializedBefore = true;
    }

    public GodInfo GetGodInfo(string godID)
    {
        if (godDatabaseDictionary.ContainsKey(godID))
        {
            return godDatabaseDictionary[godID];
        }
        Debug.Log("No God Info found for ID: " + godID);
        // An unknown ID logs and falls back to the first listed god, so callers get a real entry
        // rather than null.
        return godDatabaseList[0];
    }

    public GodAbilityInfo GetGodAbilityInfo(string godabilityID)
    {
        if (godAbilityDatabaseDictionary.ContainsKey(godabilityID))
        {
            return godAbilityDatabaseDictionary[godabilityID];
        }
        Debug.Log("No God Info found for ID: " + godabilityID);
        // Unlike GetGodInfo, an unknown ability ID gives null.
        return null;
    }


    public bool AreGodShrinesUnlocked()
    {
        // Shrines open once dungeon2 is cleared; until then GainGodExp awards nothing.
        return DungeonManager.Instance.HasDungeonBeenCleared("dungeon2");
    }

    public bool CanEquipGodAbility(string godabilityID)
    {
        // "none" marks an empty ability slot and is always equippable.
        if(godabilityID == "none")
            return true;

        // An ability needs its god at level 50 or higher.
        return GetGodLevel(GetGodAbilityInfo(godabilityID).god.godID) >= 50;
    }


    /// <summary>
    /// A new record starts from GodSaveData's defaults.
    /// </summary>
    void MakeGodDataIfNoneExist(string godID)
    {
        if (!SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            GodSaveData newGodSaveData = new GodSaveData();
            SaveFile.Instance.godSaveDatas.Add(godID, newGodSaveData);
        }
    }

    public GodSaveData GetGodSaveData(string godID)
    {
        MakeGodDataIfNoneExist(godID);
        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            return SaveFile.Instance.godSaveDatas[godID];
        }
        return null;
    }

    public int GetGodLevel(string godID)
    {
        return GetGodSaveData(godID).godLevel;
    }

    public float GetGodAbilityBonus(string godID)
    {
        return GetGodLevel(godID) * godAbilityBonusPerLevel;
    }

    public int GetGodAbilityMaxPower(string id)
    {
        float mult = 1;
        if (!string.IsNullOrEmpty(id))
        {
            // The multiplier falls linearly with level: level 0 gives 1, 250 gives 0.75, 500 gives
            // 0.5.
            mult = 1 - (((float)GetGodLevel(id) / maxGodLevel) * 0.50f);
        }

        // So max power runs 3000, 2250, 1500 for those levels, never below 1; an empty id keeps
        // 3000.
        return Mathf.Max((3000f * mult).ToRoundedCappedInt(), 1);
    }

    public string GetGodAbilityBonusString(string godID)
    {
        // Level 250 gives 2.5, shown as "2.5%".
        return (GetGodLevel(godID) * godAbilityBonusPerLevel).ToString("0.0") + "%";
    }

    public bool IsGodAtMax(string godID)
    {
        return GetGodSaveData(godID).godLevel >= maxGodLevel;
    }


    // Stat upgrades
    public int GetPointsSpentOnUpgrade(string godID, string upgradeID)
    {
        return GetGodSaveData(godID).GetPointsSpentInUpgrade(upgradeID);
    }

    public int GetTotalPointsSpentOnUpgrades(string godID)
    {
        int val = 0;

        GodInfo godInfo = GetGodInfo(godID);

        for (int i = 0; i < godInfo.statUpgrades.Count; i++)
        {
            // Sums points over the stat IDs in the god's upgrade definitions.
            val += GetPointsSpentOnUpgrade(godID, godInfo.statUpgrades[i].stat.statID);
        }

        return val;
    }

    public int GetMaxPointsForUpgrades()
    {
        return 250;
    }

    public float GetTotalUpgradedStat(string godID, string upgradeID)
    {
        float value = 0;

        MakeGodDataIfNoneExist(godID);

        GodStatUpgrade statUpgrade = GetGodInfo(godID).GetStatUpgrade(upgradeID);
        int pointsSpent = GetPointsSpentOnUpgrade(godID, upgradeID);
        // Points also raise their own multiplier: 50 points give 1.5.
        float plusMult = 1 + (pointsSpent / 100f);
        // With 50 points at 2 per upgrade this is 100 × 1.5 = 150.
        value = (pointsSpent * statUpgrade.amountPerUpgrade) * plusMult;

        // A plus upgrade of 1 multiplies by 1.2, giving 180.
        value *= GetGodBonusesMultiplier(godID);

        if (statUpgrade.stat.statDisplayType == StatDisplayType.Normal)
        {
            // Normal stats are rounded to a whole number; other display types keep fractions.
            value = value.ToRoundedCappedInt();
        }

        return value;
    }

    public float GetTotalAscendancyStatBonus(string godID, string upgradeID)
    {
        float value = 0;

        MakeGodDataIfNoneExist(godID);

        // One sixth of the upgraded stat: 180 gives 30, while 100 gives 16.67, which Normal stats
        // round up to 17.
        value = GetTotalUpgradedStat(godID, upgradeID) / 6f;

        if (GetGodInfo(godID).GetStatUpgrade(upgradeID).stat.statDisplayType == StatDisplayType.Normal)
        {
            value = Mathf.CeilToInt(value);
        }

        return value;
    }

    public void PutPointsIntoStatUpgrade(string godID, string upgradeID, int amount)
    {
        GetGodSaveData(godID).SpendUpgradePoint(upgradeID, amount);
    }

    public int GetUnusedUpgradePointsOfGod(string godID)
    {
        // Each level grants one point, e.g. level 120 with 100 spent leaves 20.
        int godPoints = GetGodLevel(godID);
        int spentPoints = GetGodSaveData(godID).GetTotalPointsSpentOnUpgrades();
        return godPoints - spentPoints;
    }

    public void ResetUpgradePoints(string godID)
    {
        GetGodSaveData(godID).ClearUpgradePoints();
    }



    public int GainGodExp(string godID, ExpGainAmountType expAmountType, int expAmountOverride = 0, bool increasebar = true)
    {
        if (!AreGodShrinesUnlocked())
            return 0;

        // A maxed god gains no experience and 0 is returned.
        if (IsGodAtMax(godID))
            return 0;

        int expAmount = 1;

        switch (expAmountType)
        {
            case ExpGainAmountType.Little:
                expAmount = 1;
                break;

            case ExpGainAmountType.Normal:
                expAmount = 2;
                break;

            case ExpGainAmountType.High:
                expAmount = 4;
                break;
        }

        // A positive override replaces the tier amount.
        if (expAmountOverride > 0)
        {
            expAmount = expAmountOverride;
        }

        // Scaled by the world experience rate, e.g. Normal 2 × 1.5 = 3; the clamp keeps at least 1
        // even at small rates.
        expAmount = (expAmount * SaveFile.Instance.worldExperienceRate).ToRoundedCappedInt();
        expAmount = Mathf.Clamp(expAmount, 1, 999999999);

        // Read once before adding, so each level gained in this call removes the amount needed at
        // the starting level.
        int expNeeded = GetGodExpNeeded(godID);
        AddGodExp(godID, expAmount);

        // Converts experience into levels until it runs short or the god reaches max level;
        // leftover experience stays.
        while (GetCurrentGodExp(godID) >= expNeeded && GetGodLevel(godID) < maxGodLevel)
        {
            RemoveGodExp(godID, expNeeded);
            AddGodLevel(godID, 1);
        }

        // The return value is the scaled amount, not reduced by the experience cap in AddGodExp.
        MenuManager.Instance.dungeoningMenu.UpdateGodExp(godID, increasebar);
        return expAmount;
    }

    void AddGodExp(string godID, int expAmount)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            GodSaveData godSaveData = SaveFile.Instance.godSaveDatas[godID];
            godSaveData.godExp += expAmount;
            godSaveData.godExp = Mathf.Clamp(godSaveData.godExp, 0, maxGodExp);
        }
    }

    void RemoveGodExp(string godID, int expAmount)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            GodSaveData godSaveData = SaveFile.Instance.godSaveDatas[godID];
            godSaveData.godExp -= expAmount;
            godSaveData.godExp = Mathf.Clamp(godSaveData.godExp, 0, maxGodExp);
        }
    }

    public void AddGodLevel(string godID, int levelAmount)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            GodSaveData godSaveData = SaveFile.Instance.godSaveDatas[godID];
            godSaveData.godLevel += levelAmount;
            // The clamp keeps the level within 0 to maxGodLevel, so a negative levelAmount stops
            // at 0.
            godSaveData.godLevel = Mathf.Clamp(godSaveData.godLevel, 0, maxGodLevel);
        }

        CheckAllGodsMaxedAchievement();
    }

    private void CheckAllGodsMaxedAchievement()
    {
        foreach (GodInfo godInfo in godDatabaseList)
        {
            // Stops at the first god below max; IsGodAtMax also creates records for gods not yet
            // saved.
            if (!IsGodAtMax(godInfo.godID)) return;
        }
        AchievementManager.Instance.CompleteAchievement("Polytheist");
    }

    public void AddGodPlusUpgrade(string godID)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            GodSaveData godSaveData = SaveFile.Instance.godSaveDatas[godID];

            // Plus upgrades stop at 13.
            if (godSaveData.plusUpgrade < maxGodPlusUpgrade)
                godSaveData.IncreasePlusUpgrade();
        }
    }

    public int GetCurrentGodExp(string godID)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            return SaveFile.Instance.godSaveDatas[godID].godExp;
        }
        return 0;
    }

    public int GetGodExpNeeded(string godID)
    {
        // Level 0 needs 125, level 9 needs 1250.
        return ((GetGodLevel(godID) + 1) * 100 * 1.25f).ToRoundedCappedInt();
    }

    public int GetGodPlusUpgrade(string godID)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            return SaveFile.Instance.godSaveDatas[godID].plusUpgrade;
        }
        return 0;
    }

    public bool AreAllGodsAtPlusUpgrade(int plusUpgradeLevel)
    {
        // True only when every god in the database is at or above the given plus upgrade.
        bool allPlusUpgraded = true;
        for (int i = 0; i < godDatabaseList.Count; i++)
        {
            if (GetGodPlusUpgrade(godDatabaseList[i].godID) < plusUpgradeLevel)
            {
                allPlusUpgraded = false;
            }
        }
        return allPlusUpgraded;
    }

    public float GetGodBonusesMultiplier(string godID)
    {
        MakeGodDataIfNoneExist(godID);

        float val = 1;
        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            // Each plus upgrade adds 0.2, so the maximum 13 gives 3.6.
            val += SaveFile.Instance.godSaveDatas[godID].plusUpgrade * 0.2f;
        }
        return val;
    }

    public bool IsGodAtMaxPlusUpgrade(string godID)
    {
        MakeGodDataIfNoneExist(godID);

        if (SaveFile.Instance.godSaveDatas.ContainsKey(godID))
        {
            return SaveFile.Instance.godSaveDatas[godID].plusUpgrade >= maxGodPlusUpgrade;
        }
        return false;
    }
}
