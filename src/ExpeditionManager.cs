/*
 * Drives timed expeditions and turns a finished one into dungeon results. Update advances every
 * expedition in the save file once per real second, and lookup helpers scan that list by character
 * ID. ConvertExpeditionToDungeonData simulates the whole run from party EP against the dungeon's
 * suggested EP. It rolls each run's fights and rewards, then grants experience, items, currency,
 * quest and guild progress. Finally it opens the results menu and ends the expedition.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionManager : Singleton<ExpeditionManager>
{
    [HideInInspector]
    public ExpeditionData dungeonExpeditionData;
    /// <summary>
    /// The number of expedition time units passed per real second. Start lowers this to 1 outside
    /// the editor.
    /// </summary>
    public int timePerSecond = 100000;

    float progressTimer = 0;

    private void Start()
    {
        if (!Application.isEditor)
        {
            timePerSecond = 1;
        }
    }


    void Update()
    {
        if (!Singleton<MenuManager>.Instance.IsInASaveFile())
        {
            return;
        }

        // Unscaled time keeps expeditions ticking while timeScale is changed. Resetting to 0 drops
        // any fraction, so frames totalling 1.02s give one tick and lose 0.02s.
        progressTimer += Time.unscaledDeltaTime;
        if (progressTimer >= 1)
        {
            Singleton<SaveFile>.Instance.ProgressExpeditions(timePerSecond);
            progressTimer = 0;
        }
    }

    public bool IsCharacterOnAnExpedition (Character character)
    {
        for (int i = 0; i < Singleton<SaveFile>.Instance.expeditions.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.expeditions[i].IsCharacterOnThisExpedition(character.characterID))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the first expedition containing the character, or null when there is none.
    /// </summary>
    public Expedition GetExpeditionCharacterIsIn (Character character)
    {
        for (int i = 0; i < Singleton<SaveFile>.Instance.expeditions.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.expeditions[i].IsCharacterOnThisExpedition(character.characterID))
            {
                return Singleton<SaveFile>.Instance.expeditions[i];
            }
        }

        return null;
    }

    public int GetAmountOfOngoingExpeditions ()
    {
        return Singleton<SaveFile>.Instance.expeditions.Count;
    }

    public int GetAmountOfCompletedExpeditions ()
    {
        int completedAmount = 0;

        for (int i = 0; i < Singleton<SaveFile>.Instance.expeditions.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.expeditions[i].finished)
            {
                completedAmount++;
            }
        }

        return completedAmount;
    }

    /// <summary>
    /// A character on no expedition returns 0, the same value as a finished expedition.
    /// </summary>
    public int TimeLeftInExpedition (Character character)
    {
        for (int i = 0; i < Singleton<SaveFile>.Instance.expeditions.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.expeditions[i].IsCharacterOnThisExpedition(character.characterID))
            {
                return Singleton<SaveFile>.Instance.expeditions[i].timeLeft;
                
            }
        }

        return 0;
    }

    /// <summary>
    /// Builds an hh:mm:ss rich-text string with grey zeros and colons. A positive overrideTime
    /// replaces the character's remaining time. For example, 3725 becomes 1 hour, 2 minutes and 5
    /// seconds, rendered as grey 0 then "1", then "02" and "05".
    /// </summary>
    public string FullTimeLeftInExpedition (Character character, int overrideTime)
    {
        int totalSeconds = character == null ? 0 : TimeLeftInExpedition(character);
        int seconds = overrideTime > 0 ? overrideTime : totalSeconds;
        int minutes = 0;
        int hours = 0;
        string greyZero = "<color=grey>0</color>";
        string secondString = "";
        string minuteString = "";
        string hourSring = "";

        while (seconds >= 60)
        {
            seconds -= 60;
            minutes++;
        }

        while (minutes >= 60)
        {
            minutes -= 60;
            hours++;
        }

        secondString = seconds.ToString("00");
        // The seconds' leading zero is greyed only when minutes and hours are both zero. Otherwise
        // it stays a plain "05".
        if (seconds < 10 && minutes <= 0 && hours <= 0)
        {
            if (seconds <= 0)
            {
                secondString = greyZero + greyZero;
            } else
            {
                secondString = greyZero + seconds.ToString("0");
            }
        }

        minuteString = minutes.ToString("00");
        if (minutes < 10 && hours <= 0 && hours <= 0)
        {
            if (minutes <= 0)
            {
                minuteString = greyZero + greyZero;
            } else
            {
                minuteString = greyZero + minutes.ToString("0");
            }
        }

        hourSring = hours.ToString("00");
        if (hours < 10)
        {
            if (hours <= 0)
            {
                hourSring = greyZero + greyZero;
            }
            else
            {
                hourSring = greyZero + hours.ToString("0");
            }
        }

        string colon = "<color=grey>:</color>";
        return hourSring + colon + minuteString + colon + secondString;
    } 

    /// <summary>
    /// For example, party 800 against dungeon 1000 gives 0.8 × 0.75 = 0.6. Reaching 1 needs party
    /// EP of 4/3 of the dungeon's.
    /// </summary>
    public float GetExpeditionChance (int partyEP, int dungeonEP)
    {
        float partyPercent = partyEP / (float)dungeonEP;
        
        return 0.75f * partyPercent;
    }

    public void ConvertExpeditionToDungeonData (Expedition expedition)
    {
        // This must run first so dungeonExpeditionData holds the party's pre-run snapshot that the
        // results screen compares against.
        StartNewDungeonExpeditionData(expedition.partyCharacterIDs, expedition.dungeonID);
        DungeonInfo dungeon = Singleton<DungeonManager>.Instance.GetDungeon(dungeonExpeditionData.dungeonID);
        Singleton<DungeonManager>.Instance.SetCurrentDungeon(dungeon);

        double currentPartyEP = 0;
        int requiredDungeonEP = dungeon.GetSuggestedEP();
        // One card is added per party slot, even for a missing character, so card indexes stay
        // aligned with partyData.
        List<CharacterCard> characterCards = new List<CharacterCard>();
        for (int i = 0; i < dungeonExpeditionData.partyData.Count; i++)
        {
            Character partyMember = Singleton<SaveFile>.Instance.GetCharacterInRoster(dungeonExpeditionData.partyData[i].characterID);
            characterCards.Add(new CharacterCard());
            characterCards[i].SetCharacterWithoutInitializing(partyMember);

            if (partyMember != null)
            {
                int epValue = partyMember.GetTotalExpeditionPoints();
                currentPartyEP += epValue;
            }
        }

        // With party 800 and dungeon 1000, the chance is 0.6.
        float successChance = Mathf.Clamp(GetExpeditionChance(currentPartyEP.ToCappedInt(), requiredDungeonEP), 0, 1);
        float encounterRate = 0.25f + Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat("encounterrate");
        // Required EP divided by party EP. For example, 1000 / 800 = 1.25, so a weaker party
        // fights longer.
        float difficultyScale = (float)requiredDungeonEP / (float)currentPartyEP;

        float expectedFightLength = 600;
        float floorLengthAmount = 3;
        float baseFightWinningSeconds = 20;
        // For example, 20 × 1.25 = 25 seconds per fight, never below 1.
        float fightWinningSecondsWithScaling = Mathf.Max(baseFightWinningSeconds * difficultyScale, 1);

        // The number of simulated runs is elapsed time over 600, rounded. For example, 3000 gives
        // 5, and under 300 gives 0, so nothing is fought or dropped.
        int pieceOfIntegration = Mathf.RoundToInt(expedition.GetTimeElapsed() / expectedFightLength);

        int armorLength = 10;
        float fightWinningSeconds = fightWinningSecondsWithScaling + fightWinningSecondsWithScaling;
        
        // With 25 seconds per fight doubled to 50, this gives ceil(600 / 50) = 12 events per run.
        int eventLength = Mathf.CeilToInt(expectedFightLength / fightWinningSeconds);

        int totalBattleSeconds = 0;
        int totalExploringSeconds = 0;
        List<int> monstersKilled = new List<int>();
        for (int m = 0; m < dungeon.monsters.Count; m++)
        {
            monstersKilled.Add(0);
        }

        int bossesKilled = 0;
        int totalRandomSeconds = 0;
        long dungeonMasteryGained = 0;
        int currencyDropped = 0;

        int successes = 0;
        int fails = 0;
        for (int floor = 0; floor < pieceOfIntegration; floor++)
        {
            int secondsSpentFighting = 0;
            int secondsSpentInExploring = 0;
            List<int> monstersFightedThisFloor = new List<int>();
            for (int m = 0; m < dungeon.monsters.Count; m++)
            {
                monstersFightedThisFloor.Add(0);
            }
            for (int m = 0; m < monstersFightedThisFloor.Count; m++)
            {
                // Integer division happens before CeilToInt, so 12 × 2 = 24 split across 5
                // monsters gives 4 each, not 5.
                monstersFightedThisFloor[m] = Mathf.CeilToInt(eventLength * 2 / monstersFightedThisFloor.Count);
            }

            // For example, 12 + 12 × 25 = 312 seconds of fighting per run.
            secondsSpentFighting = Mathf.CeilToInt(eventLength + eventLength * fightWinningSecondsWithScaling);
            // The integer Random.Range excludes its upper bound, so this picks 20 to 39 seconds.
            secondsSpentInExploring = Random.Range(2 * armorLength, 4 * armorLength);

            int randomSeconds = Random.Range(0, 2 * eventLength);
            // For 12 events this is 1200 to 2399 mastery before the world experience rate is
            // applied.
            int dropeRate = Random.Range(100 * eventLength, 200 * eventLength);
            dropeRate = Mathf.RoundToInt(dropeRate * Singleton<SaveFile>.Instance.worldExperienceRate);
            int currencyDrop = Mathf.RoundToInt(Random.Range(dungeon.currencyDropRange.x * 2 * eventLength, dungeon.currencyDropRange.y * 2 * eventLength));
            // A successful run counts as one boss kill. A failed run scales every reward for that
            // run by successChance and clamps it to 0..999999, so 312 seconds at 0.6 becomes 187.
            if (Random.value < successChance)
            {
                successes++;
                bossesKilled++;

            } else
            {
                int maxSecondsPerFloor = 999999;
                secondsSpentFighting = Mathf.RoundToInt(secondsSpentFighting * successChance);
                secondsSpentFighting = Mathf.Clamp(secondsSpentFighting, 0, maxSecondsPerFloor);
                secondsSpentInExploring = Mathf.RoundToInt(secondsSpentInExploring * successChance);
                secondsSpentInExploring = Mathf.Clamp(secondsSpentInExploring, 0, maxSecondsPerFloor);
                
                for (int m = 0; m < monstersFightedThisFloor.Count; m++)
                {
                    monstersFightedThisFloor[m] = Mathf.RoundToInt(monstersFightedThisFloor[m] * successChance);
                    monstersFightedThisFloor[m] = Mathf.Clamp(monstersFightedThisFloor[m], 0, maxSecondsPerFloor);
                }
                randomSeconds = Mathf.RoundToInt(randomSeconds * successChance);
                randomSeconds = Mathf.Clamp(randomSeconds, 0, maxSecondsPerFloor);
                dropeRate = Mathf.RoundToInt(dropeRate * successChance);
                dropeRate = Mathf.Clamp(dropeRate, 0, maxSecondsPerFloor);
                currencyDrop = Mathf.RoundToInt(currencyDrop * successChance);
                currencyDrop = Mathf.Clamp(currencyDrop, 0, maxSecondsPerFloor);

                fails++;
            }

            for (int m = 0; m < monstersKilled.Count; m++)
            {
                monstersKilled[m] = monstersKilled[m] + monstersFightedThisFloor[m];
            }
            totalBattleSeconds += secondsSpentFighting;
            totalExploringSeconds += secondsSpentInExploring;
            totalRandomSeconds += randomSeconds;
            dungeonMasteryGained += dropeRate;
            currencyDropped += currencyDrop;
        }

        // The highest level among living party members, at least 1, scales every survivor's
        // survival experience.
        int highestLevel = 1;
        foreach (CharacterCard card in characterCards)
        {
            if (card.ExistsAndIsAlive())
            {
                int partyLevel = card.GetCharacterOnCard().GetSkillLevel("level");
                if (partyLevel > highestLevel)
                {
                    highestLevel = partyLevel;
                }
            }
        }
        foreach (CharacterCard card in characterCards)
        {
            if (card.ExistsAndIsAlive())
            {
                card.GainSurvivalExp (Singleton<CharacterMaker>.Instance.GetSurvivalEXPScale(card, highestLevel), totalBattleSeconds);
            }
        }

        foreach (CharacterCard card in characterCards)
        {
            if (card.ExistsAndIsAlive())
            {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("sense", ExpGainAmountType.Little, card, 0, totalExploringSeconds, 1f, true);
            }
        }

        // Count Items Found
        int itemLimit = int.MaxValue;
        int itemsDropped = 0;
        // The common rarity filter is forced on before the drops are sorted.
        expedition.filter.SetRarityFilter("common", true);
        Singleton<MenuManager>.Instance.dungeonViewMenu.SetDungeonToView(dungeon);
        float dropRateTotal = Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat("droprate");
        // The drop amount is derived from the accumulated random seconds and the dungeon's
        // drop-rate upgrade.
        List<ItemInfo> unfilteredItemsDropped = dungeon.GetExactAmountOfItems(dropRateTotal, totalRandomSeconds);
        long itemsSold = 0;
        int totalItemsSold = 0;
        for (int i = 0; i < unfilteredItemsDropped.Count; i++)
        {
            if (unfilteredItemsDropped[i].itemType == ItemType.Equipment)
            {
                if (itemsDropped >= itemLimit)
                {
                    currencyDropped += totalItemsSold;
                    continue;
                }
                itemsDropped++;

                if (itemsDropped == itemLimit)
                {
                    totalItemsSold = (itemsSold / itemLimit).ToCappedInt();
                }

                EquipItemInfo equipInfo = (EquipItemInfo)unfilteredItemsDropped[i];
                EquipItemObject equip = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(equipInfo, dungeon.itemDropList.CanDropUniqueLegendaries());

                // When the filter check returns true, the equipment is converted to its sell value
                // in currency and not kept.
                if (expedition.filter.CheckEquipFilter(equip))
                {
                    currencyDropped += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(equip, InventoryMode.Sell);
                    continue;
                }

                itemsSold += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(equip, InventoryMode.Sell);
                Singleton<SaveFile>.Instance.inventory.AddItem(equip, 1);
                if (equip.IsUniqueLegendary())
                {
                    Singleton<GuildManager>.Instance.AddUniqueLegendaryToGuildCollection(equip.itemID);
                }
                dungeonExpeditionData.AddItemGainedData(equip);
            }
            else
            {
                // Non-equipment drops are rebuilt from their item ID alone and always kept.
                ItemObject item = new ItemObject();
                item.itemID = unfilteredItemsDropped[i].itemID;
                Singleton<SaveFile>.Instance.inventory.AddItem(item, 1);
                dungeonExpeditionData.AddItemGainedData(item);
            }
        }
        Singleton<SaveFile>.Instance.inventory.ConvertMaterialsInInventory();

        // Monster Quests
        for (int i = 0; i < dungeon.monsters.Count; i++)
        {
            MonsterInfo monster = dungeon.monsters[i];
            int monsterCount = monstersKilled[i];
            Singleton<QuestManager>.Instance.IncrementQuest(monster, monsterCount);
            dungeonExpeditionData.AddMonsterKilledData(monster.GetID(), monsterCount);
            Singleton<GuildManager>.Instance.ReportMonsterDefeat(monster.GetID(), monsterCount);
        }
        // Boss Quests
        if (bossesKilled > 0)
        {
            Singleton<QuestManager>.Instance.IncrementQuest(dungeon.bossMonsters[0], bossesKilled);
            dungeonExpeditionData.AddMonsterKilledData(dungeon.bossMonsters[0].GetID(), bossesKilled);
            Singleton<GuildManager>.Instance.ReportMonsterDefeat(dungeon.bossMonsters[0].GetID(), bossesKilled);

            Singleton<DungeonManager>.Instance.ClearDungeon(dungeon.dungeonID);
        }

        // Mastery accumulates as a long and is capped to int before being granted.
        int floorExp = dungeonMasteryGained.ToCappedInt();
        dungeonExpeditionData.AddDungeonMasteryGainedData(floorExp);
        Singleton<DungeonManager>.Instance.GainDungeonExp(dungeon.dungeonID, ExpGainAmountType.Little, floorExp);

        Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(currencyDropped);
        dungeonExpeditionData.AddCurrencyGainedData(currencyDropped);

        dungeonExpeditionData.totalSeconds = expedition.GetTimeElapsed();
        dungeonExpeditionData.expeditionDungeon = true;
        // For example, 5 runs through a dungeon of 3 floors records 15 floors.
        dungeonExpeditionData.AddFloors(pieceOfIntegration * dungeon.floors);
        dungeonExpeditionData.successes = successes;
        dungeonExpeditionData.fails = fails;
        dungeonExpeditionData.bossKills = bossesKilled;

        Singleton<GuildManager>.Instance.DataAddKills(dungeonExpeditionData.GetTotalMonstersKilled());

        Singleton<MenuManager>.Instance.GoToMenu("DungeonResultsMenu");
        Singleton<MenuManager>.Instance.transitionBackground.Flash();
        // The expedition is removed from the save only after the results menu has the finished
        // data.
        Singleton<SaveFile>.Instance.EndExpedition(expedition);
    }

    /// <summary>
    /// Only cards holding a character contribute. Their "magicfind" totals are summed and logged.
    /// </summary>
    public float GetPartyMagicFind (List<CharacterCard> partyCards)
    {
        float totalMagicFind = 0;
        foreach (CharacterCard card in partyCards)
        {
            if (card.GetCharacterOnCard() != null)
            {
                totalMagicFind += card.GetCharacterOnCard().GetTotalStatFloat("magicfind");
            }
        }
        Debug.Log("Total Expedition Magic Find: " + totalMagicFind.ToString("0.00"));

        return totalMagicFind;
    }

    /// <summary>
    /// The streak is the success count only while the dungeoning menu is showing and no failure has
    /// been recorded. Otherwise it is 0.
    /// </summary>
    public int GetTotalSuccessStreak ()
    {
        if (!Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy)
        {
            return 0;
        }
        
        if (dungeonExpeditionData.fails > 0)
        {
            return 0;
        }

        return dungeonExpeditionData.successes;
    }

    /// <summary>
    /// Takes level, life, barrier and EP snapshots before anything changes. Slots with no roster
    /// character keep zero defaults.
    /// </summary>
    public void StartNewDungeonExpeditionData (List<int> partyIDs, string dungeonID)
    {
        dungeonExpeditionData = new ExpeditionData(partyIDs, dungeonID);

        for (int i = 0; i < dungeonExpeditionData.partyData.Count; i++)
        {
            Character partyMember = Singleton<SaveFile>.Instance.GetCharacterInRoster(dungeonExpeditionData.partyData[i].characterID);

            if (partyMember != null)
            {
                dungeonExpeditionData.partyData[i].levelBeforeExpedition = partyMember.GetSkillLevel("level");
                dungeonExpeditionData.partyData[i].lifeBeforeExpedition = partyMember.GetTotalStatInt("maximumlife");
                dungeonExpeditionData.partyData[i].barrierBeforeExpedition = partyMember.GetTotalStatInt("maximumbarrier");
                dungeonExpeditionData.partyData[i].epBeforeExpedition = partyMember.GetTotalExpeditionPoints();
            }
        }

        dungeonExpeditionData.dungeonLevelBefore = Singleton<DungeonManager>.Instance.GetDungeonLevel(dungeonID);
    }

    public void EndDungeonExpeditionData ()
    {

    }
}
