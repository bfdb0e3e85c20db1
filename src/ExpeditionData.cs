/*
 * Collects the results of one dungeon run for the results screen: per-character skill experience,
 * monster kills keyed by ID, items gained, a rolling log and counters for floors, chests, traps
 * and other events. The constructor builds one ExpeditionPartyCharacterData per party ID and looks
 * the dungeon up once. The Add methods then accumulate into these fields without checking amounts,
 * and the Get methods summarise them.
 */
using System.Collections.Generic;
using System;

public class ExpeditionData
{
    public List<ExpeditionPartyCharacterData> partyData;
    /// <summary>
    /// Keys are whatever callers pass. ExpeditionManager passes monster IDs from GetID().
    /// </summary>
    public Dictionary<string, int> monstersKilled;
    public List<ItemObject> itemsGained;
    public List<string> dungeonLogs;
    public string dungeonID;
    public DungeonInfo dungeonInfo;

    public int dungeonLevelBefore;
    public int dungeonMasteryGained;
    public long currencyGained;

    public string startTime;
    public int totalSeconds;
    public int totalBattleSeconds;
    public int floors;
    public int successes;
    public int fails;
    public int bossKills;
    public int eliteKills;
    public int events;
    public int secretEvents;
    public int encounters;
    public int ambushes;
    public int advantages;
    public int chestsOpened;
    public int chestsUnlocked;
    public int trapsDisarmed;
    public int trapsSprung;
    public int revives;
    public int mimics;
    public int treasurefloors;
    public int utilityUses;

    /// <summary>
    /// Set to true by ExpeditionManager when the data comes from a simulated expedition rather than
    /// a played run.
    /// </summary>
    public bool expeditionDungeon;

    /// <summary>
    /// Placeholder IDs such as 0 still get their own party entry. startTime is the local time
    /// formatted in the current culture.
    /// </summary>
    public ExpeditionData(List<int> partyIDs, string dungeonID)
    {
        partyData = new List<ExpeditionPartyCharacterData>();
        for (int i = 0; i < partyIDs.Count; i++)
        {
            partyData.Add(new ExpeditionPartyCharacterData(partyIDs[i]));    
        }
        monstersKilled = new Dictionary<string, int>();
        itemsGained = new List<ItemObject>();
        dungeonLogs = new List<string>();

        startTime = DateTime.Now.ToString();
        this.dungeonID = dungeonID;
        dungeonInfo = Singleton<DungeonManager>.Instance.GetDungeon(dungeonID);
    }

    /// <summary>
    /// Every entry with a matching ID is credited, so duplicate IDs in the party each receive the
    /// experience.
    /// </summary>
    public void AddSkillExpGainedData(int characterID, string skillName, int expGained)
    {
        foreach (ExpeditionPartyCharacterData d in partyData)
        {
            if (d.characterID == characterID)
            {
                d.AddSkillExpData(skillName, expGained);
            }
        }
    }

    public void AddMonsterKilledData(string monsterName, int amount = 1)
    {
        // The first report creates the key with its amount, and later ones add to it. For example,
        // 2 and then 3 for the same ID gives 5.
        if (monstersKilled.ContainsKey(monsterName)) 
        {
            monstersKilled[monsterName] += amount;
        } else
        {
            monstersKilled.Add(monsterName, amount);
        }
    }

    public void AddBossKill (int amount = 1)
    {
        bossKills += amount;
    }

    public void AddEliteKill (int amount = 1)
    {
        eliteKills += amount;
    }

    public void AddItemGainedData(ItemObject itemGained)
    {
        itemsGained.Add(itemGained);
    }

    public void AddDungeonMasteryGainedData(int gainedAmount)
    {
        dungeonMasteryGained += gainedAmount;
    }

    public void AddCurrencyGainedData(long gainedAmount)
    {
        currencyGained += gainedAmount;
    }

    public void AddFloors(int amount)
    {
        floors += amount;
    }

    public void AddEvents(int amount)
    {
        events += amount;
    }

    public void AddSecretEvents(int amount)
    {
        secretEvents += amount;
    }

    public void AddEncounter(int amount = 1)
    {
        encounters += amount;
    }

    public void AddAmbushes(int amount = 1)
    {
        ambushes += amount;
    }

    public void AddAdvantages(int amount = 1)
    {
        advantages += amount;
    }

    public void AddChestsOpened(int amount = 1)
    {
        chestsOpened += amount;
    }

    public void AddChestsUnlocked(int amount = 1)
    {
        chestsUnlocked += amount;
    }

    public void AddTrapsDisarmed(int amount = 1)
    {
        trapsDisarmed += amount;
    }

    public void AddTrapsSprung(int amount = 1)
    {
        trapsSprung += amount;
    }

    public void AddRevives(int amount = 1)
    {
        revives += amount;
    }

    public void AddUtilityUses(int amount = 1)
    {
        utilityUses += amount;
    }

    public void AddMimics(int amount = 1)
    {
        mimics += amount;
    }

    public void AddTreasureFloors(int amount = 1)
    {
        treasurefloors += amount;
    }

    public void AddDungeonLog(string log)
    {
        dungeonLogs.Add(log);
        // Only the newest 10 lines are kept. The 11th add drops the oldest entry at index 0.
        if (dungeonLogs.Count > 10)
        {
            dungeonLogs.RemoveAt(0);
        }
    }

    /// <summary>
    /// Bosses are included, since ExpeditionManager records them through AddMonsterKilledData as
    /// well.
    /// </summary>
    public int GetTotalMonstersKilled()
    {
        int totalKilled = 0;

        foreach (var pair in monstersKilled)
        {
            totalKilled += monstersKilled[pair.Key];
        }

        return totalKilled;
    }

    /// <summary>
    /// Only Equipment items are cast and checked with IsLegendary. Materials and other item types
    /// are skipped.
    /// </summary>
    public int GetLegendariesFound ()
    {
        int legendariesFound = 0;

        foreach (var item in itemsGained)
        {
            if (item.GetItemType() == ItemType.Equipment)
            {
                if (((EquipItemObject)item).IsLegendary())
                {
                    legendariesFound++;
                }
            }
        }

        return legendariesFound;
    }

    public int GetDungeonLogAmount ()
    {
        return dungeonLogs.Count;
    }

    /// <summary>
    /// Index 0 is the oldest retained log. An out-of-range index throws ArgumentOutOfRangeException
    /// from the list.
    /// </summary>
    public string GetDungeonLog (int logNumber)
    {
        return dungeonLogs[logNumber];
    }
}
