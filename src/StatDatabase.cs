/*
 * Indexes equip and potion stat definitions by statID and rolls random bonus stats onto equipment.
 * InitializeStats fills two dictionaries from the inspector lists, and GetStat reads them, so
 * InitializeStats must run first. The three rolling methods share one pattern: build a weighted
 * pool from the list that matches the item's slot, then draw until an acceptable stat comes up.
 * New bonuses get a roll between 0.5 and 1.5. The remaining methods format expedition point text,
 * compute level-based health and stat bonuses, and decide whether a stat shows its cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
public class StatDatabase : Singleton<StatDatabase>
{

    public List<StatInfo> statDatabaseList;
    /// <summary>
    /// Not stored in either dictionary; GetStat matches it only after both dictionary lookups miss.
    /// </summary>
    public StatInfo expeditionPowerStatInfo;
    public List<StatInfo> potionStatDatabaseList;
    [Space]
    public string CappedStatIndicator = "*";

    Dictionary<string, StatInfo> statDatabaseDictionary;
    Dictionary<string, StatInfo> potionStatDatabaseDictionary;

    bool hasInitializedBefore;


    // This dictionary basically goes through all the list above and assigns a key for each of them. This is basically a way to query them by string. 
    public void InitializeStats()
    {
        // Fast decline if the game has already initialized the stats beforehand.
        if (hasInitializedBefore)
        {
            return;
        }

        // Dictionary.Add throws on a repeated key, so each statID must be unique within its list.
        statDatabaseDictionary = new Dictionary<string, StatInfo>();

        foreach (StatInfo d in statDatabaseList)
        {
            statDatabaseDictionary.Add(d.statID, d);
        }

        potionStatDatabaseDictionary = new Dictionary<string, StatInfo>();

        foreach (StatInfo p in potionStatDatabaseList)
        {
            potionStatDatabaseDictionary.Add(p.statID, p);
        }
    }

    // This is the database for retrieving stats. I like using this kind of system because it is a bit more dynamic for me. 

    public StatInfo GetStat(string statID)
    {
        // Equip stats are searched first, so an ID present in both lists resolves to the equip
        // entry. An ID that matches nothing returns null.
        if (statDatabaseDictionary.ContainsKey(statID))
        {
            return statDatabaseDictionary[statID];
        }
        else if (potionStatDatabaseDictionary.ContainsKey(statID))
        {
            return potionStatDatabaseDictionary[statID];
        }
        else if (expeditionPowerStatInfo.statID == statID)
        {
            return expeditionPowerStatInfo;
        }
        else
        {
            return null;
        }

    }

    // This is when we generate stat bonuses onto an equip item. Stat on generation happens "when a character obtains an item".
    public List<StatBonusOnItem> GenerateBonusStatsForEquip(int amountToGenerate, EquipItemInfo equipItemInfo)
    {
        List<StatInfo> statTempList = new List<StatInfo>();
        List<StatInfo> statFullList = new List<StatInfo>();
        List<StatBonusOnItem> newBonusStats = new List<StatBonusOnItem>();

        List<StatInfo> equipStatDatabase = statDatabaseList;

        // Utility-slot items draw only from the potion stats; every other slot draws from the
        // equip stats.
        if (equipItemInfo.equipSlot == EquipSlot.Utility)
        {
            equipStatDatabase = potionStatDatabaseList;
        }

        foreach (StatInfo p in equipStatDatabase)
        {
            if (!p.cannotBeGeneratedOnEquips && p.CanGenerateOnEquipType(equipItemInfo.subItemType))
            {
                // Each eligible stat is added once per point of rarityInEquipGeneration, which
                // weights the draw: with weights 3 and 1, the first stat has a 3 in 4 chance per
                // draw.
                for (int i = 0; i < p.rarityInEquipGeneration; i++)
                {
                    statFullList.Add(p);
                }
            }
        }

        // i advances only when a stat not already chosen is drawn, so the result holds
        // amountToGenerate distinct stats in the order they were drawn.
        for (int i = 0; i < amountToGenerate;)
        {
            int max = statFullList.Count;
            int random = UnityEngine.Random.Range(0, max);
            StatInfo statInfo = statFullList[random];
            if (statTempList.Count > 0)
            {
                if (!statTempList.Contains(statInfo))
                {
                    statTempList.Add(statInfo);
                    i++;
                }
            }
            else
            {
                statTempList.Add(statInfo);
                i++;
            }
        }

        foreach (StatInfo s in statTempList)
        {
            StatBonusOnItem newBonus = new StatBonusOnItem();
            newBonus.statID = s.statID;
            newBonus.statRoll = UnityEngine.Random.Range(0.5f, 1.5f);
            newBonusStats.Add(newBonus);
        }

        return newBonusStats;
    }

    // Adds one new bonus stat that the equip item doesn't have yet.
    public void AddBonusStatToEquip(EquipItemObject equipItemObject)
    {
        List<StatInfo> statTempList = new List<StatInfo>();
        List<StatInfo> statFullList = new List<StatInfo>();


        List<StatInfo> equipStatDatabase = statDatabaseList;

        // The item's static info supplies the slot and subItemType used to filter the pool.
        EquipItemInfo equipItemInfo = ItemDatabase.Instance.GetEquipItemInfo(equipItemObject.itemID);

        if (equipItemInfo.equipSlot == EquipSlot.Utility)
        {
            equipStatDatabase = potionStatDatabaseList;
        }
        foreach (StatInfo p in equipStatDatabase)
        {
            if (!p.cannotBeGeneratedOnEquips && p.CanGenerateOnEquipType(equipItemInfo.subItemType))
            {
                for (int i = 0; i < p.rarityInEquipGeneration; i++)
                {
                    statFullList.Add(p);
                }
            }
        }

        // Redraws until a statID absent from the item's current bonuses comes up, so exactly one
        // new stat is appended.
        for (int i = 0; i < 1;)
        {
            bool stillContainsStat = false;
            int max = statFullList.Count;
            int random = UnityEngine.Random.Range(0, max);
            StatInfo statInfo = statFullList[random];
            foreach (StatBonusOnItem bonusStat in equipItemObject.bonusStatsOnEquip)
            {
                if (bonusStat.statID == statInfo.statID)
                {
                    stillContainsStat = true;
                }
            }

            if (!stillContainsStat)
            {
                statTempList.Add(statInfo);
                i++;
            }
        }

        foreach (StatInfo s in statTempList)
        {
            StatBonusOnItem newBonus = new StatBonusOnItem();
            newBonus.statID = s.statID;
            newBonus.statRoll = UnityEngine.Random.Range(0.5f, 1.5f);
            // The new bonus is written into the item's own list rather than returned.
            equipItemObject.bonusStatsOnEquip.Add(newBonus);
        }


    }

    // Used when rerolling a stat on an equip item 

    public void RerollBonusStatOnEquip(EquipItemObject equipItemObject, int bonusStatToReroll)
    {

        List<StatInfo> statTempList = new List<StatInfo>();
        List<StatInfo> statFullList = new List<StatInfo>();


        List<StatInfo> equipStatDatabase = statDatabaseList;

        EquipItemInfo equipItemInfo = ItemDatabase.Instance.GetEquipItemInfo(equipItemObject.itemID);

        if (equipItemInfo.equipSlot == EquipSlot.Utility)
        {
            equipStatDatabase = potionStatDatabaseList;
        }
        foreach (StatInfo p in equipStatDatabase)
        {
            if (!p.cannotBeGeneratedOnEquips && p.CanGenerateOnEquipType(equipItemInfo.subItemType))
            {
                for (int i = 0; i < p.rarityInEquipGeneration; i++)
                {
                    statFullList.Add(p);
                }
            }
        }

        // Every current bonus is excluded, including the one being rerolled, so the replacement
        // always differs from all stats already on the item.
        for (int i = 0; i < 1;)
        {
            bool stillContainsStat = false;
            int max = statFullList.Count;
            int random = UnityEngine.Random.Range(0, max);
            StatInfo statInfo = statFullList[random];
            foreach (StatBonusOnItem bonusStat in equipItemObject.bonusStatsOnEquip)
            {
                if (bonusStat.statID == statInfo.statID)
                {
                    stillContainsStat = true;
                }
            }

            if (!stillContainsStat)
            {
                statTempList.Add(statInfo);
                i++;
            }
        }

        // Only the statID changes and the old statRoll is kept. bonusStatToReroll must be a valid
        // index into bonusStatsOnEquip.
        equipItemObject.bonusStatsOnEquip[bonusStatToReroll].statID = statTempList[0].statID;
        equipItemObject.timesModsRerolled += 1;
    }

    public string GetTotalExpeditionPointsString(Character character)
    {

        // The rich-text size and color tags style the number that follows the label.
        string EPString = "Expedition\nPoints\n<size=40><color=purple>"
        + character.GetTotalExpeditionPoints().ToString("0");

        return EPString;
    }

    public string GetTotalPartyEPString(List<Character> charactersInParty)
    {
        int totalEP = 0;

        // An empty party gives a total of 0.
        foreach (Character c in charactersInParty)
        {
            totalEP += c.GetTotalExpeditionPoints();
        }

        string EPString = 
            LocalizationManager.Localize("StatDatabaseTotalPartyEP") + "\n<size=40><color=purple>"
        + totalEP.ToString("0");

        return EPString;
    }

    public (double, double) CalculateTotalBonuses(int level)
    {
        double totalHealthBonus = 0;
        double totalStatBonus = 0;

        // An out-of-range level is only logged, not rejected. Below 1 the totals stay 0, and above
        // 999 they stop growing at level 999's values.
        if (level < 1 || level > 999)
        {
            Debug.Log("Level must be between 1 and 999.");
        }

        // Bands with falling rates per level: 0.5 health and 1 stat up to level 100, then 0.4/0.8
        // to 250, 0.3/0.6 to 500, 0.2/0.4 to 750 and 0.1/0.2 to 999. For example, level 120 gives
        // health 50 + 8 = 58 and stat 100 + 16 = 116.
        if (level >= 1)
        {
            totalHealthBonus += Mathf.Min(level, 100) * 0.5;
            totalStatBonus += Mathf.Min(level, 100) * 1.0;
        }

        if (level >= 101)
        {
            totalHealthBonus += Mathf.Min(level - 100, 150) * 0.4;
            totalStatBonus += Mathf.Min(level - 100, 150) * 0.8;
        }

        if (level >= 251)
        {
            totalHealthBonus += Mathf.Min(level - 250, 250) * 0.3;
            totalStatBonus += Mathf.Min(level - 250, 250) * 0.6;
        }

        if (level >= 501)
        {
            totalHealthBonus += Mathf.Min(level - 500, 250) * 0.2;
            totalStatBonus += Mathf.Min(level - 500, 250) * 0.4;
        }

        if (level >= 751)
        {
            totalHealthBonus += Mathf.Min(level - 750, 249) * 0.1;
            totalStatBonus += Mathf.Min(level - 750, 249) * 0.2;
        }

        return (totalHealthBonus, totalStatBonus);
    }


    /// <summary>
    /// The two block-chance stats return false; every other ID returns true, unknown ones included.
    /// </summary>
    public bool ShouldShowCap(StatInfo stat)
    {
        if (stat.statID == "physicalblockchance")
        {
            return false;
        }
        if (stat.statID == "magicalblockchance")
        {
            return false;
        }
        return true;
    }


}
