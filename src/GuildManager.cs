/*
 * Holds guild-wide progression whose state lives mostly on the SaveFile singleton: points spent
 * per guild upgrade, kill counts per monster race, the unique legendary collection and lifetime
 * statistic counters. InitializeGuild must run once to build the upgrade lookup that
 * GetGuildUpgrade and GetBonusFromGuildUpgrade read. Spending a point through
 * AllocateBuildUpgrade, or calling UpdateStatsOfAllGuildMembers directly, first rebuilds the
 * kill-derived stat bonus table from the saved kill counts and then has every roster character run
 * UpdateStats. The DataAdd methods add to long counters clamped by ClampLongData, and the DataGet
 * methods format those same counters as display strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using Unity.VisualScripting;

//MANAGES GUILD UPGRADES, GUILD DATA AND RANKS
//guild rank determined by quest rank, guild cannot change it
public class GuildManager : Singleton<GuildManager>
{
    /// <summary>
    /// Used as an integer divisor in UpdateDefeatedEnemyStatUpgrades, so it must stay above zero;
    /// kills short of a full multiple earn nothing extra, so 19 kills at 10 give only 1 step.
    /// </summary>
    [SerializeField]
    int monsterDefeatedBonusThreshold = 10; //10 kills worth of monsters to gain 1 point of a monster bonus (if set to 10, kill 100 to get 10 )

    /// <summary>
    /// Upper clamp on the kills counted toward the bonus, and also the kill count at which
    /// ReportMonsterDefeat completes the MonsterFan achievement.
    /// </summary>
    [SerializeField]
    int monsterDefeatedBonusMax = 100; //amount of monsters required to defeat to get entire small bonus

    /// <summary>
    /// Serialized upgrade definitions; GetStatBonusFromGuildUpgrades walks this list in order,
    /// while lookups by ID go through the dictionary built from it.
    /// </summary>
    public List<GuildUpgradeInfo> guildUpgradeDatabaseList;
    /// <summary>
    /// Null until InitializeGuild fills it from guildUpgradeDatabaseList; later changes to the list
    /// are not mirrored here.
    /// </summary>
    public Dictionary<string, GuildUpgradeInfo> guildUpgradeDatabaseDictionary;

    /// <summary>
    /// Maps a statID to the summed kill bonus of every monster race that grants that stat; replaced
    /// whole on each rebuild and null until UpdateDefeatedEnemyStatUpgrades first runs.
    /// </summary>
    Dictionary<string, float> statUpgradesFromDefeatedMonsters;

    //data
    [SerializeField]
    long maxDataAmount = 999999999999999999; //max to prevent horrible stuff

    /// <summary>
    /// Sprite sets for the three emblem layers; the GetRandomGuildEmblemLayer methods return
    /// indices into these lists, not sprites.
    /// </summary>
    public List<Sprite> guildEmblemLayerA;
    public List<Sprite> guildEmblemLayerB;
    public List<Sprite> guildEmblemLayerC;

    /// <summary>
    /// Makes InitializeGuild do its work once per instance; it is set only after every upgrade has
    /// been added.
    /// </summary>
    bool hasInitializedBefore = false;

    public void InitializeGuild()
    {
        if(hasInitializedBefore)
        {
            return;
        }

        guildUpgradeDatabaseDictionary = new Dictionary<string, GuildUpgradeInfo>();

        foreach(GuildUpgradeInfo g in guildUpgradeDatabaseList)
        {
            // Dictionary.Add throws ArgumentException on a repeated upgradeID, which stops the
            // loop before the flag is set, so a later call starts again from a new empty
            // dictionary.
            guildUpgradeDatabaseDictionary.Add(g.upgradeID, g);
        }

        this.hasInitializedBefore = true;
    }

    //iterate over monster database and calculate how many bonuses you should have from each
    public void UpdateDefeatedEnemyStatUpgrades()
    {
        // A new dictionary each call, so totals from an earlier call never carry over and each
        // race is counted once per call.
        statUpgradesFromDefeatedMonsters = new Dictionary<string, float>();

        for (int i = 0; i < Singleton<CharacterMaker>.Instance.monsterRaceDatabase.Count; i++)
        {
            MonsterInfo m = Singleton<CharacterMaker>.Instance.monsterRaceDatabase[i];

            // Kills are clamped to monsterDefeatedBonusMax and then integer-divided by the
            // threshold: with 10 and 100, 57 kills give 5 steps, 250 kills give 10 and 9 kills
            // give 0.
            int amountOfBonusOwedFromKills = Mathf.Clamp(GetAmountOfMonsterDefeated(m.GetID()), 0, monsterDefeatedBonusMax) / monsterDefeatedBonusThreshold;
            // The bonus is the per-step amount times the steps, so a race with statPerDefeatBonus
            // 2 and 5 steps contributes 10.
            float bonusRecieved = ((float)m.statPerDefeatBonus * (float)amountOfBonusOwedFromKills);
            string editedStat = m.statDefeatBonus.statID;

            // Races that grant the same stat add up, so two races worth 10 each on one stat give
            // 20.
            if (statUpgradesFromDefeatedMonsters.ContainsKey(editedStat))
            {
                statUpgradesFromDefeatedMonsters[editedStat] += bonusRecieved;
            }
            else
            {
                statUpgradesFromDefeatedMonsters.Add(editedStat, bonusRecieved);
            }

            
        }
    }
        

    public GuildUpgradeInfo GetGuildUpgrade(string guildUpgradeID)
    {
        // InitializeGuild must have run before this, since the dictionary is null until then;
        // unknown IDs return null.
        if(guildUpgradeDatabaseDictionary.ContainsKey(guildUpgradeID))
        {
            return guildUpgradeDatabaseDictionary[guildUpgradeID];
        }

        return null;
    }

    public int GetPointsInGuildUpgrade(GuildUpgradeInfo guildUpgradeToCheck)
    {
        // An upgrade with no entry in the saved points counts as zero points.
        if(Singleton<SaveFile>.Instance.guildUpgradePoints.ContainsKey(guildUpgradeToCheck.upgradeID))
        {
            return Singleton<SaveFile>.Instance.guildUpgradePoints[guildUpgradeToCheck.upgradeID];
        }

        return 0;
    }

    public void AllocateBuildUpgrade(GuildUpgradeInfo guildUpgradeToAllocate)
    {
        // Starts at zero so a first allocation stores 1.
        int valueToRecieve = 0;

        //clear old value first
        if(Singleton<SaveFile>.Instance.guildUpgradePoints.ContainsKey(guildUpgradeToAllocate.upgradeID))
        {
            valueToRecieve = Singleton<SaveFile>.Instance.guildUpgradePoints[guildUpgradeToAllocate.upgradeID];
            // The old entry is removed and re-added with one more point, so 3 saved points become
            // 4.
            Singleton<SaveFile>.Instance.guildUpgradePoints.Remove(guildUpgradeToAllocate.upgradeID);
        }

        Singleton<SaveFile>.Instance.guildUpgradePoints.Add(guildUpgradeToAllocate.upgradeID, valueToRecieve + 1);

        // Refreshes kill bonuses and every roster character's stats once the point is stored;
        // GetUnspentGuildUpgradePoints is not consulted here.
        UpdateStatsOfAllGuildMembers();
    }

    public float GetStatBonusFromGuildUpgrades(string statID)
    {
        // Only the first upgrade in list order whose stat list contains statID decides the result;
        // later upgrades naming the same stat are not added in.
        foreach(GuildUpgradeInfo g in guildUpgradeDatabaseList)
        {
            if(g.upgradeStats.Count > 0)
            { 
                foreach(StatInfo s in g.upgradeStats)
                {
                    if(statID == s.statID)
                    {
                        // Returns a multiplier: 3 points at amountPerUpgrade 0.05 give 1.15, and
                        // zero points give exactly 1.
                        return ((float)GetPointsInGuildUpgrade(g) * g.amountPerUpgrade) + 1.0f;
                    }
                }
            }
        }
        // 1 is the neutral multiplier returned when no upgrade lists the stat.
        return 1.0f;
    }

    public float GetBonusFromGuildUpgrade(string guildUpgradeID)
    {
        //sanity check that stat exsits
        if(GetGuildUpgrade(guildUpgradeID) == null)
        {
            // An unknown ID is only logged; execution goes on and the method returns 0 below.
            Debug.Log(guildUpgradeID + " does not exist in database");
        }

        if(Singleton<SaveFile>.Instance.guildUpgradePoints.ContainsKey(guildUpgradeID))
        {
            GuildUpgradeInfo g = GetGuildUpgrade(guildUpgradeID);
            if(g == null)
            {
                return 0.0f;
            }

            // Additive rather than a multiplier, unlike GetStatBonusFromGuildUpgrades: 4 points at
            // 0.1 return 0.4, and an ID with no saved points returns 0.
            return ((float)Singleton<SaveFile>.Instance.guildUpgradePoints[guildUpgradeID] * g.amountPerUpgrade);
        }

        return 0.0f;
    }

    public float GetStatUpgradeFromDefeatedMonsters(string statID)
    {
        // While the title menu is active in the hierarchy every kill bonus reads as zero, and the
        // table is not consulted.
        if(Singleton<MenuManager>.Instance.titleMenu.gameObject.activeInHierarchy)
        {
            return 0.0f;
        }

        // Outside the title menu the table must already exist, which means
        // UpdateDefeatedEnemyStatUpgrades has run at least once.
        if(statUpgradesFromDefeatedMonsters.ContainsKey(statID))
        {
            return statUpgradesFromDefeatedMonsters[statID];
        }

        return 0.0f;
    }
        

    public void UpdateStatsOfAllGuildMembers()
    {

        // The kill table is rebuilt before the characters update, so an UpdateStats that reads
        // GetStatUpgradeFromDefeatedMonsters sees current kill counts.
        UpdateDefeatedEnemyStatUpgrades();

        foreach(Character c in Singleton<SaveFile>.Instance.characterRoster)
        {
            c.UpdateStats();
        }
    }

    public int GetUnspentGuildUpgradePoints()
    {
        // Total points are (guildQuestLevel + 1) times points per rank plus completed big boss
        // quests: level 2, 3 points per rank and 1 boss quest give 10.
        int maxPoints = ((Singleton<SaveFile>.Instance.guildQuestLevel + 1) * GetGuildUpgradePointsPerRank()) + Singleton<QuestManager>.Instance.GetAmountOfCompletedBigBossQuests();

        int spentPoints = GetSpentGuildUpgradePoints();

        // Not clamped, so it goes below zero when saved spending is larger than the total.
        return maxPoints - spentPoints;
    }

    public int GetSpentGuildUpgradePoints()
    {
        int totalPoints = 0;

        // Sums every saved entry, including ones whose IDs are not in the upgrade database.
        foreach(int p in Singleton<SaveFile>.Instance.guildUpgradePoints.Values)
        {
            totalPoints += p;
        }

        return totalPoints;
    }

    public void ResetAllGuildUpgradePoints()
    {
        // Only the saved points are cleared; character stats keep their values until
        // UpdateStatsOfAllGuildMembers runs.
        Singleton<SaveFile>.Instance.guildUpgradePoints.Clear();
    }

    public int GetGuildUpgradePointsPerRank()
    {
        // Points per rank come straight from the save file's worldGuildPoints.
        return Singleton<SaveFile>.Instance.worldGuildPoints;
    }

    //monster defeats
    public void ReportMonsterDefeat(string monsterID, int amount = 1)
    {
        // A first defeat creates the entry with the given amount; later defeats add to it.
        if(Singleton<SaveFile>.Instance.totalMonsterKills.ContainsKey(monsterID))
        {
            Singleton<SaveFile>.Instance.totalMonsterKills[monsterID] += amount;
        }
        else
        {
            Singleton<SaveFile>.Instance.totalMonsterKills.Add(monsterID, amount);
        }

        // Checked on every report once a count reaches monsterDefeatedBonusMax, so the achievement
        // call repeats after the first time.
        if (Singleton<SaveFile>.Instance.totalMonsterKills[monsterID] >= monsterDefeatedBonusMax)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("MonsterFan");
        }

        // Clamped after the achievement check into 0 to 99999999, so a negative amount can lower a
        // count but never below zero.
        Singleton<SaveFile>.Instance.totalMonsterKills[monsterID] = Mathf.Clamp(Singleton<SaveFile>.Instance.totalMonsterKills[monsterID],0,99999999); //cap at stupid amount
    }
    
    /// <summary>
    /// Static scratch list shared by every instance and reused between calls; cleared at the start
    /// of each use.
    /// </summary>
    static List<string> _tempidlist = new();
	    
    public void ReportAllKnownMonstersDefeat()
    {
        // Keys are copied out first so totalMonsterKills is not being enumerated while
        // ReportMonsterDefeat writes into it.
        _tempidlist.Clear();
        
        foreach (KeyValuePair<string, int> kvp in Singleton<SaveFile>.Instance.totalMonsterKills)
        {
            _tempidlist.Add(kvp.Key);
        }

        foreach (string key in _tempidlist)
        {
            // Adds one kill to each monster already recorded; monsters with no entry are left
            // untouched.
            ReportMonsterDefeat(key);
        }
    }

    public int GetAmountOfMonsterDefeated(string monsterID)
    {
        if(Singleton<SaveFile>.Instance.totalMonsterKills.ContainsKey(monsterID))
        {
            return Singleton<SaveFile>.Instance.totalMonsterKills[monsterID];
        }

        return 0;
    } 

    public int GetMonsterDefeatedBonusThreshold()
    {
        return monsterDefeatedBonusThreshold;
    }

    public int GetMonsterDefeatedBonusMax()
    {
        return monsterDefeatedBonusMax;
    }

    public void CheckInventoryForLegendaryIDs()
    {
        int invCount = Singleton<SaveFile>.Instance.inventory.itemInventory.Count;

        // Only the first 1000 inventory entries are scanned, which bounds the work for very large
        // inventories.
        if(invCount > 1000)
        {
            invCount = 1000;
        }

        if(invCount > 0)
        {
            for(int i = 0; i < invCount; i++)
            {
                if(Singleton<SaveFile>.Instance.inventory.itemInventory[i].GetItemType() == ItemType.Equipment)
                {
                    // Items typed as Equipment are cast to EquipItemObject before the legendary
                    // check.
                    EquipItemObject item = Singleton<SaveFile>.Instance.inventory.itemInventory[i] as EquipItemObject;
                    if(item.IsUniqueLegendary())
                    {
                        // Duplicates are filtered by AddUniqueLegendaryToGuildCollection, so
                        // rescanning the same items adds nothing new.
                        AddUniqueLegendaryToGuildCollection(item.itemID);
                    }
                }
            }
        }

        // Equipped gear is scanned as well, so a legendary worn by any roster character is
        // recorded; empty slots are null and skipped.
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            for(int j = 0; j < Singleton<SaveFile>.Instance.characterRoster[i].equippedEquipment.Count; j++)
            {
                if(Singleton<SaveFile>.Instance.characterRoster[i].equippedEquipment[j] != null)
                { 
                    if(Singleton<SaveFile>.Instance.characterRoster[i].equippedEquipment[j].IsUniqueLegendary())
                    {
                        AddUniqueLegendaryToGuildCollection(Singleton<SaveFile>.Instance.characterRoster[i].equippedEquipment[j].itemID);
                    }
                }
            }
        }
    }

    public void AddUniqueLegendaryToGuildCollection(string uniqueLegendaryID)
    {
        // Adds only IDs not yet present, so the collection holds each legendary once and only
        // first finds are logged.
        if(Singleton<SaveFile>.Instance.uniqueLegendaryCollection.Contains(uniqueLegendaryID) == false)
        {
            Singleton<SaveFile>.Instance.uniqueLegendaryCollection.Add(uniqueLegendaryID);

            Debug.Log("new legendary acquired: " + uniqueLegendaryID);
        }
    }

    public bool IsUniqueLegendaryInGuildCollection(string uniqueLegendaryID)
    {
        return Singleton<SaveFile>.Instance.uniqueLegendaryCollection.Contains(uniqueLegendaryID);
    }


    public bool IsMainCharacterTheBestInSkill(string skillID)
    {
        // Roster index 0 sets the bar and is compared with itself in the loop; ties still return
        // true, only a strictly higher level elsewhere returns false, and an empty roster throws
        // on this index.
        int highestLevel = Singleton<SaveFile>.Instance.characterRoster[0].GetSkillLevel(skillID, false);

        for(int i = 0; i< Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if(Singleton<SaveFile>.Instance.characterRoster[i].GetSkillLevel(skillID, false) > highestLevel)
            {
                return false;
            }
        }

        return true;
    }

    public Character GetSkillMasterInRoster(string skillID)
    {
        // Starts from level 0 with character 0 as fallback, so if nobody is above 0 the first
        // roster character is returned; the strict comparison lets the earliest character win a
        // tie.
        int highestLevel = 0;
        Character character = Singleton<SaveFile>.Instance.characterRoster[0];

        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.characterRoster[i].GetSkillLevel(skillID, false) > highestLevel)
            {
                highestLevel = Singleton<SaveFile>.Instance.characterRoster[i].GetSkillLevel(skillID, false);
                character =  Singleton<SaveFile>.Instance.characterRoster[i];
            }
        }

        return character;
    }

    //Guild Emblem stuff
    public int GetRandomGuildEmblemLayerA()
    {
        // Integer Random.Range excludes its max, giving an index from 0 to Count - 1; an empty
        // list returns 0.
        return UnityEngine.Random.Range(0, guildEmblemLayerA.Count);
    }

    public int GetRandomGuildEmblemLayerB()
    {
        return UnityEngine.Random.Range(0, guildEmblemLayerB.Count);
    }

    public int GetRandomGuildEmblemLayerC()
    {
        return UnityEngine.Random.Range(0, guildEmblemLayerC.Count);
    }

    //Guild Data

    /*
     * Guild Data Overall Guidelines to Keep this more efficient
     * 
     * "DungeonData" - data obtained on a per level basis, resets every level
     * "SessionData" - data obtained on a "run" basis. "Quest" is functionally a "run" here so starting a new run with new stuff will end the previous session and add another quest attempt
     * "TotalData" - data obtained from beginning of the game to the end of the game. these datas are grouped together after a dungeon level is complete, and then cleared post dungeon level
     *               >>"completing" a level is defined as concluding the level, with either success or failure
     *               >>not "completing" a level is defined as simply returning to the title screen or quitting the game while still in the dungeon level, and has a polite prompt attached
     */

    //this is the data storage and conversion for long data, to prevent going over the cap of the long, note that "int" values are all stored as long
    public long ClampLongData(long dataAmount)
    {
        // Clamps into 0 to maxDataAmount; the cap sits far below long.MaxValue, so adding any int
        // to a clamped value cannot wrap before the next clamp.
        return Math.Clamp(dataAmount, 0, maxDataAmount);
    }

    //TIME PLAYED DATA( IN THE DUNGEON )
    public void DataAddDungeonTime(int amount = 1) //one second added every second
    {
        // Every DataAdd method uses this pattern of add then clamp, so a negative amount can
        // subtract but never take a counter below zero.
        Singleton<SaveFile>.Instance.guildDataTotalDungeonTime += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonTime = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonTime);
    }

    public void DataAddDungeonRuns(int amount = 1) //total started dungeon levels
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonRuns += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonRuns = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonRuns);
    }

    public void DataAddDungeonFloors(int amount = 1) //total floors begun in dungeon
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonFloors += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonFloors = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonFloors);
    }

    public void DataAddDungeonSuccesses(int amount = 1) //total floors completed successfully
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonSuccesses += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonSuccesses = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonSuccesses);
    }

    public void DataAddDungeonFailures(int amount = 1) //total floors completed with failure
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonFailures += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonFailures = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonFailures);
    }

    public void DataAddDungeonLevelUps(int amount = 1) //total floors forced
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonLevelUps += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonLevelUps = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonLevelUps);
    }

    public void DataAddDungeonExp(int amount = 1) //total dungeon exp gained
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonExp += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonExp = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonExp);
    }

    public void DataAddDungeonEvents(int amount = 1) //total dungeon tile events triggered
    {
        Singleton<SaveFile>.Instance.guildDataTotalDungeonEvents += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDungeonEvents = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDungeonEvents);
    }

    public void DataAddSecretEvents(int amount = 1) //total "secret" events triggered
    {
        Singleton<SaveFile>.Instance.guildDataTotalSecretEvents += amount;
        Singleton<SaveFile>.Instance.guildDataTotalSecretEvents = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalSecretEvents);
    }

    public void DataAddEncounters(int amount = 1) //total battle encounters
    {
        Singleton<SaveFile>.Instance.guildDataTotalEncounters += amount;
        Singleton<SaveFile>.Instance.guildDataTotalEncounters = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalEncounters);
    }

    public void DataAddAmbushes(int amount = 1) //total battle ambushes
    {
        Singleton<SaveFile>.Instance.guildDataTotalAmbushes += amount;
        Singleton<SaveFile>.Instance.guildDataTotalAmbushes = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalAmbushes);
    }

    public void DataAddAdvantages(int amount = 1) //total battle "advantages" aka battles where you are not ambushed
    {
        Singleton<SaveFile>.Instance.guildDataTotalAdvantages += amount;
        Singleton<SaveFile>.Instance.guildDataTotalAdvantages = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalAdvantages);
    }

    public void DataAddChestsOpened(int amount = 1) //total chests opened
    {
        Singleton<SaveFile>.Instance.guildDataTotalChestsOpened += amount;
        Singleton<SaveFile>.Instance.guildDataTotalChestsOpened = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalChestsOpened);
    }

    public void DataAddChestsUnlocked(int amount = 1) //total chests unlocked
    {
        Singleton<SaveFile>.Instance.guildDataTotalChestsUnlocked += amount;
        Singleton<SaveFile>.Instance.guildDataTotalChestsUnlocked = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalChestsUnlocked);
    }

    public void DataAddMimicsFound(int amount = 1) //total mimics found
    {
        Singleton<SaveFile>.Instance.guildDataTotalMimicsFound += amount;
        Singleton<SaveFile>.Instance.guildDataTotalMimicsFound = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalMimicsFound);
    }

    public void DataAddTrapsDisarmed(int amount = 1) //total traps dissarmed
    {
        Singleton<SaveFile>.Instance.guildDataTotalTrapsDisarmed += amount;
        Singleton<SaveFile>.Instance.guildDataTotalTrapsDisarmed = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalTrapsDisarmed);
    }

    public void DataAddTrapsSprung(int amount = 1) //total traps sprung
    {
        Singleton<SaveFile>.Instance.guildDataTotalTrapsSprung += amount;
        Singleton<SaveFile>.Instance.guildDataTotalTrapsSprung = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalTrapsSprung);
    }

    public void DataAddTreasureFloors(int amount = 1) //total treasure floors cleared
    {
        Singleton<SaveFile>.Instance.guildDataTotalTreasureFloors += amount;
        Singleton<SaveFile>.Instance.guildDataTotalTreasureFloors = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalTreasureFloors);
    }

    public void DataAddItemsGained(int amount = 1) //total items gained
    {
        Singleton<SaveFile>.Instance.guildDataTotalItemsGained += amount;
        Singleton<SaveFile>.Instance.guildDataTotalItemsGained = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalItemsGained);
    }

    public void DataAddLegendariesFound(int amount = 1) //total legendary items gained
    {
        Singleton<SaveFile>.Instance.guildDataTotalLegendariesFound += amount;
        Singleton<SaveFile>.Instance.guildDataTotalLegendariesFound = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalLegendariesFound);
        // The achievement call happens on every call with a positive amount, not only the first.
        if (amount > 0)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("LegendaryFind");
        }
    }

    public void DataAddBossKills(int amount = 1) //total boss kills
    {
        Singleton<SaveFile>.Instance.guildDataTotalBossKills += amount;
        Singleton<SaveFile>.Instance.guildDataTotalBossKills = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalBossKills);
    }

    public void DataAddEliteKills(int amount = 1) //total elite kills
    {
        Singleton<SaveFile>.Instance.guildDataTotalEliteKills += amount;
        Singleton<SaveFile>.Instance.guildDataTotalEliteKills = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalEliteKills);
    }

    public void DataAddKills(int amount = 1) //total kills
    {
        Singleton<SaveFile>.Instance.guildDataTotalKills += amount;
        Singleton<SaveFile>.Instance.guildDataTotalKills = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalKills);
    }

    public void DataAddDeaths(int amount = 1) //total deaths
    {
        Singleton<SaveFile>.Instance.guildDataTotalDeaths += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDeaths = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDeaths);
    }

    public void DataAddRevives(int amount = 1) //total revives
    {
        Singleton<SaveFile>.Instance.guildDataTotalRevives += amount;
        Singleton<SaveFile>.Instance.guildDataTotalRevives = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalRevives);
    }

    public void DataAddDamageDealt(int amount = 1) //total damage dealt
    {
        Singleton<SaveFile>.Instance.guildDataTotalDamageDealt += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDamageDealt = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDamageDealt);
    }

    public void DataAddDamageTaken(int amount = 1) //total damage taken
    {
        Singleton<SaveFile>.Instance.guildDataTotalDamageTaken += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDamageTaken = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDamageTaken);
    }

    public void DataAddHealing(int amount = 1) //total health restored/healing abilities used (health restored is interesting - it can be over the limit of your health)
    {
        Singleton<SaveFile>.Instance.guildDataTotalHealing += amount;
        Singleton<SaveFile>.Instance.guildDataTotalHealing = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalHealing);
    }

    public void DataAddCrits(int amount = 1) //total critical hits
    {
        Singleton<SaveFile>.Instance.guildDataTotalCrits += amount;
        Singleton<SaveFile>.Instance.guildDataTotalCrits = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalCrits);
    }

    public void DataAddAbilityUses(int amount = 1) //total total abilities attempted
    {
        Singleton<SaveFile>.Instance.guildDataTotalAbilityUses += amount;
        Singleton<SaveFile>.Instance.guildDataTotalAbilityUses = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalAbilityUses);
    }

    public void DataAddBlocks(int amount = 1) //total blocks
    {
        Singleton<SaveFile>.Instance.guildDataTotalBlocks += amount;
        Singleton<SaveFile>.Instance.guildDataTotalBlocks = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalBlocks);
    }

    public void DataAddDodges(int amount = 1) //total dodges
    {
        Singleton<SaveFile>.Instance.guildDataTotalDodges += amount;
        Singleton<SaveFile>.Instance.guildDataTotalDodges = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalDodges);
    }

    public void DataAddMisses(int amount = 1) //total misses
    {
        Singleton<SaveFile>.Instance.guildDataTotalMisses += amount;
        Singleton<SaveFile>.Instance.guildDataTotalMisses = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalMisses);
    }

    public void DataAddStatusesGained(int amount = 1) //total status effects gained
    {
        Singleton<SaveFile>.Instance.guildDataTotalStatusesGained += amount;
        Singleton<SaveFile>.Instance.guildDataTotalStatusesGained = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalStatusesGained);
    }

    public void DataAddSkillLevelUps(int amount = 1) //total skills leveled up
    {
        Singleton<SaveFile>.Instance.guildDataTotalSkillLevelUps += amount;
        Singleton<SaveFile>.Instance.guildDataTotalSkillLevelUps = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalSkillLevelUps);
    }

    public void DataAddSkillExpGained(int amount = 1) //total number of times skill exp tick
    {
        Singleton<SaveFile>.Instance.guildDataTotalSkillExpGained += amount;
        Singleton<SaveFile>.Instance.guildDataTotalSkillExpGained = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalSkillExpGained);
    }

    public void DataAddCurrencyGained(long amount = 1) //total currency gained
    {
        // Gained currency takes a long amount while spent currency below takes an int; both share
        // the same clamp.
        Singleton<SaveFile>.Instance.guildDataTotalCurrencyGained += amount;
        Singleton<SaveFile>.Instance.guildDataTotalCurrencyGained = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalCurrencyGained);
    }

    public void DataAddCurrencySpent(int amount = 1) //total currency spent
    {
        Singleton<SaveFile>.Instance.guildDataTotalCurrencySpent += amount;
        Singleton<SaveFile>.Instance.guildDataTotalCurrencySpent = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalCurrencySpent);
    }

    public void DataAddUtilityUses(int amount = 1) //total items used
    {
        Singleton<SaveFile>.Instance.guildDataTotalUtilityUses += amount;
        Singleton<SaveFile>.Instance.guildDataTotalUtilityUses = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalUtilityUses);
    }

    public void DataAddEquipmentUpgrades(int amount = 1) //total equipment upgraded
    {
        Singleton<SaveFile>.Instance.guildDataTotalEquipmentUpgrades += amount;
        Singleton<SaveFile>.Instance.guildDataTotalEquipmentUpgrades = ClampLongData(Singleton<SaveFile>.Instance.guildDataTotalEquipmentUpgrades);
    }

    //these data methods convert the game data into a string that can be displayed in UI.

    public string DataGetTotalDungeonTime()
    {
        // The stored counter is read as whole seconds.
        TimeSpan timerecord = TimeSpan.FromSeconds(Singleton<SaveFile>.Instance.guildDataTotalDungeonTime);
        // TotalHours is cast to int so hours past 24 keep counting instead of turning into days;
        // minutes and seconds are not zero-padded, so 3725 seconds show as 1:2:5 with grey colons.
        return ((int)timerecord.TotalHours) + "<color=grey>:</color>" + timerecord.Minutes + "<color=grey>:</color>" + timerecord.Seconds;
    }

    public string DataGetTotalDungeonRuns()
    {
        // N0 adds group separators and no decimals in the current culture, so 1234567 shows as
        // 1,234,567 under en-US; each DataGet method below uses this format.
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonRuns.ToString("N0");
    }

    public string DataGetTotalDungeonFloors()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonFloors.ToString("N0");
    }

    public string DataGetTotalDungeonSuccesses()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonSuccesses.ToString("N0");
    }

    public string DataGetTotalDungeonFailures()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonFailures.ToString("N0");
    }

    public string DataGetTotalDungeonLevelUps()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonLevelUps.ToString("N0");
    }

    public string DataGetTotalDungeonExp()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonExp.ToString("N0");
    }

    public string DataGetTotalDungeonEvents()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDungeonEvents.ToString("N0");
    }

    public string DataGetTotalSecretEvents()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalSecretEvents.ToString("N0");
    }

    public string DataGetTotalEncounters()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalEncounters.ToString("N0");
    }

    public string DataGetTotalAmbushes()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalAmbushes.ToString("N0");
    }

    public string DataGetTotalAdvantages()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalAdvantages.ToString("N0");
    }

    public string DataGetTotalChestsOpened()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalChestsOpened.ToString("N0");
    }

    public string DataGetTotalChestsUnlocked()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalChestsUnlocked.ToString("N0");
    }

    public string DataGetTotalMimicsFound()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalMimicsFound.ToString("N0");
    }

    public string DataGetTotalTrapsDisarmed()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalTrapsDisarmed.ToString("N0");
    }

    public string DataGetTotalTrapsSprung()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalTrapsSprung.ToString("N0");
    }

    public string DataGetTotalTreasureFloors()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalTreasureFloors.ToString("N0");
    }

    public string DataGetTotalItemsGained()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalItemsGained.ToString("N0");
    }

    public string DataGetTotalLegendariesFound()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalLegendariesFound.ToString("N0");
    }

    public string DataGetTotalBossKills()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalBossKills.ToString("N0");
    }

    public string DataGetTotalEliteKills()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalEliteKills.ToString("N0");
    }

    public string DataGetTotalKills()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalKills.ToString("N0");
    }

    public string DataGetTotalDeaths()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDeaths.ToString("N0");
    }

    public string DataGetTotalRevives()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalRevives.ToString("N0");
    }

    public string DataGetTotalDamageDealt()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDamageDealt.ToString("N0");
    }

    public string DataGetTotalDamageTaken()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDamageTaken.ToString("N0");
    }

    public string DataGetTotalHealing()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalHealing.ToString("N0");
    }

    public string DataGetTotalCrits()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalCrits.ToString("N0");
    }

    public string DataGetTotalAbilityUses()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalAbilityUses.ToString("N0");
    }

    public string DataGetTotalBlocks()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalBlocks.ToString("N0");
    }

    public string DataGetTotalDodges()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalDodges.ToString("N0");
    }

    public string DataGetTotalMisses()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalMisses.ToString("N0");
    }

    public string DataGetTotalStatusesGained()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalStatusesGained.ToString("N0");
    }

    public string DataGetTotalSkillLevelUps()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalSkillLevelUps.ToString("N0");
    }

    public string DataGetTotalExpGained()
    {
        // Reads guildDataTotalSkillExpGained, the skill exp tick counter raised by
        // DataAddSkillExpGained.
        return Singleton<SaveFile>.Instance.guildDataTotalSkillExpGained.ToString("N0");
    }

    public string DataGetTotalCurrencyGained()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalCurrencyGained.ToString("N0");
    }

    public string DataGetTotalCurrencySpent()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalCurrencySpent.ToString("N0");
    }

    public string DataGetTotalEquipmentUpgrades()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalEquipmentUpgrades.ToString("N0");
    }

    public string DataGetTotalUtilityUses()
    {
        return Singleton<SaveFile>.Instance.guildDataTotalUtilityUses.ToString("N0");
    }
}
