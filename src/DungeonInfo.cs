/*
 * Describes one dungeon as a Unity asset and rolls what happens inside it. Rolls draw on shared
 * game state through singletons: the dungeon manager supplies the current dungeon and floor and
 * the boss chest and mimic monster, the guild manager supplies upgrade bonuses, and the save file
 * supplies world drop and currency rates. Event, encounter, loot and currency methods roll afresh
 * on each call, so two calls may differ. GetSuggestedEP creates monsters only to read their
 * expedition points, and FinishedRequiredDungeon gates access on another dungeon having been
 * cleared.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonInfo", menuName = "ScriptableObjects/DungeonInfo")]
public class DungeonInfo : ScriptableObject
{
    public string displayName;
    public string dungeonID;
    public Sprite dungeonIcon;
    public Sprite dungeonMenuBackground;
    public Color dungeonMenuBackgroundColor = Color.white;
    public int dungeonTier;
    public int floors;
    public bool expeditionOnlyDungeon;
    public bool bossDungeon;
    public bool bossOnlyDungeon;
    public bool endlessDungeon;
    public bool playFinalBossTheme = false;
    /// <summary>
    /// Another dungeon that must be cleared first; null means no prerequisite in
    /// FinishedRequiredDungeon.
    /// </summary>
    public DungeonInfo requiredDungeon;

    [Space(20)]
    public ItemDropListInfo itemDropList;
    public List<DungeonEvent> events;
    public List<DungeonEvent> treasureFloorEvents;
    public List<MonsterInfo> monsters;
    public List<MonsterInfo> bossMonsters;
    public bool overrideMonsterLevels;
    /// <summary>
    /// In GetSuggestedEP, x is the base level for regular monsters, raised by one per list index,
    /// and y is the level given to every boss.
    /// </summary>
    public Vector2 overrideMonsterLevelRange;
    /// <summary>
    /// x and y bound a normal currency roll; boss payouts use y alone.
    /// </summary>
    public Vector2 currencyDropRange;
    public float expBonus = 0.0f;

    [Space(20)]

    public DungeonStyle dungeonStyle;

    public bool fullGameOnly;


    public string GetName()
    {
        return LocalizationManager.Localize(displayName);
    }

    public string GetID()
    {
        return dungeonID;
    }

    /// <summary>
    /// Before any weighted pick, a roll against the additionalbosschest guild bonus can return the
    /// boss chest outright; a bonus of 0.1 does so about one call in ten.
    /// </summary>
    public DungeonEvent GetRandomEvent()
    {
        //boss chest
        if (UnityEngine.Random.value <= Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("additionalbosschest"))
        {
            return Singleton<DungeonManager>.Instance.bossChest1;
        }

        bool treasureFloor = Singleton<DungeonManager>.Instance.IsATreasureFloor();
        List<DungeonEvent> allPossibleEvents = new List<DungeonEvent>();
        // Treasure floors draw from treasureFloorEvents instead of events.
        foreach (DungeonEvent dungeonEvent in treasureFloor ? treasureFloorEvents : events)
        {
            // Each event enters the pool once per point of appearChance, so an event with 3 is
            // three times as likely as one with 1 before guild adjustments.
            for (int j = 0; j < dungeonEvent.appearChance; j++)
            {
                if (dungeonEvent.eventType == DungeonEventType.Trap) {
                    // Each trap copy stays only if a roll beats the negativeeventchance bonus, so
                    // a bonus of 0.25 removes about a quarter of trap copies.
                    if (UnityEngine.Random.value > Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("negativeeventchance"))
                        allPossibleEvents.Add(dungeonEvent);
                }
                else
                {
                    allPossibleEvents.Add(dungeonEvent);

                    // Each non-trap copy may gain one extra copy, with probability equal to the
                    // positiveeventchance bonus.
                    if (UnityEngine.Random.value <= Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("positiveeventchance"))
                        allPossibleEvents.Add(dungeonEvent);
                }
            }
        }

        // Integer Random.Range excludes the upper bound, so every copy is equally likely; the pool
        // must hold at least one copy, since an empty list cannot be indexed.
        return allPossibleEvents[UnityEngine.Random.Range(0, allPossibleEvents.Count)];
    }

    public List<Character> GetCombatEncounter()
    {
        List<Character> allEnemies = new List<Character>();
        // Integer Random.Range excludes 4, giving one to three enemies.
        int numberOfEnemies = Random.Range(1, 4);
        numberOfEnemies = Mathf.Clamp(numberOfEnemies, 1, 3);

        for (; numberOfEnemies > 0; numberOfEnemies--)
        {
            // Monsters come from indices below the current floor, so floor 1 spawns only the first
            // entry and floor 3 any of the first three; the list needs at least as many entries as
            // the deepest floor.
            Character newEnemy = Singleton<CharacterMaker>.Instance.CreateMonster(monsters[Random.Range(0, Singleton<DungeonManager>.Instance.GetCurrentDungeonFloor())], 0);
            allEnemies.Add(newEnemy);
        }

        return allEnemies;
    }

    public List<Character> GetMimicEncounter()
    {
        List<Character> allEnemies = new List<Character>();

        // Mimic level is the current dungeon's tier plus floor, read from the dungeon manager
        // rather than this asset; tier 3 on floor 4 gives 7, and a boss dungeon doubles it to 14.
        int mimicLevel = Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonTier + Singleton<DungeonManager>.Instance.GetCurrentDungeonFloor();

        DungeonInfo curDungeonInfo = Singleton<DungeonManager>.Instance.GetCurrentDungeon();

        if (curDungeonInfo.bossDungeon)
        {
            mimicLevel *= 2;
        }

        Character newEnemy = Singleton<CharacterMaker>.Instance.CreateMonster(Singleton<DungeonManager>.Instance.mimicMonster, mimicLevel);


        if (curDungeonInfo.bossDungeon)
        {
            newEnemy.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("abyssalaegis"), 0.0f);
        }

        allEnemies.Add(newEnemy);

        return allEnemies;
    }

    public List<Character> GetBossEncounter()
    {
        List<Character> allEnemies = new List<Character>();
        DungeonInfo curDungeonInfo = Singleton<DungeonManager>.Instance.GetCurrentDungeon();

        // One boss is created per bossMonsters entry, so a list of two yields a two-boss fight.
        foreach (MonsterInfo monster in bossMonsters)
        {
            Character newEnemy = null;



            //Alternate dungeon boss
            if (endlessDungeon && bossDungeon)
            {
                // Endless boss dungeons scale bosses with the current floor; other dungeons pass
                // 0.
                newEnemy = Singleton<CharacterMaker>.Instance.CreateMonster(monster, Singleton<DungeonManager>.Instance.GetCurrentDungeonFloor());
            }
            else
            {
                newEnemy = Singleton<CharacterMaker>.Instance.CreateMonster(monster, 0);
            }

            if (curDungeonInfo.endlessDungeon && curDungeonInfo.bossDungeon)
            {
                newEnemy.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("abyssalaegis"), 0.0f);
            }

            newEnemy.isBoss = true;
            allEnemies.Add(newEnemy);
        }

        return allEnemies;
    }

    /// <summary>
    /// Rolls loot from the drop list: extraItems are guaranteed uniform picks, then each entry gets
    /// one independent roll while fewer than 11 items have been gained.
    /// </summary>
    public List<ItemInfo> GetDroppableItems(float bonusChance, int extraItems = 0)
    {
        // Base chance is 2.5% scaled by the world drop rate; adding 1 to bonusChance makes a bonus
        // of 0 mean the plain rate. With rate 1 and bonus 0.5, an item with no type bonus drops at
        // 0.025 × 1.5 = 0.0375.
        float normalChance = 0.025f;
        normalChance *= Singleton<SaveFile>.Instance.worldDropRate;
        bonusChance += 1.0f;

        int itemsGained = 0;
        List<ItemInfo> allItems = new List<ItemInfo>();

        // A copy is shuffled so the asset's own droppableItems order is left unchanged.
        List<DroppableItem> possilbeDroppableItemsCopy = new List<DroppableItem>();

        for (int i = 0; i < itemDropList.droppableItems.Count; i++)
        {
            possilbeDroppableItemsCopy.Add(itemDropList.droppableItems[i]);
        }

        // Guaranteed picks may repeat and count toward the cap of 11, so 11 or more extras leave
        // no room for rolled drops.
        for (int i = 0; i < extraItems; i++)
        {
            allItems.Add(possilbeDroppableItemsCopy[Random.Range(0, itemDropList.droppableItems.Count)].itemInfo);
            itemsGained++;
        }

        // Shuffling before the capped pass makes the cap cut off random entries rather than always
        // the last ones in the list.
        Utilities.Shuffle(possilbeDroppableItemsCopy);

        foreach (DroppableItem droppable in possilbeDroppableItemsCopy)
        {
            if (itemsGained < 11)
            {
                ItemInfo item = droppable.itemInfo;

                //Specific item drops
                float dropChance = normalChance* (bonusChance + item.GetSpecificTypeDropChance());

                if (droppable.reducedDropChance)
                {
                    // Reduced entries drop at a quarter of the chance, so 0.0375 becomes 0.009375.
                    dropChance /= 4;
                }

                if (UnityEngine.Random.value <= dropChance)
                {
                    allItems.Add(item);
                    itemsGained++;
                }
            }
        }

        return allItems;
    }

    /// <summary>
    /// Returns exactly amount items by drawing entries with replacement and rolling each until that
    /// many succeed, so one item can appear several times. An amount of 0 or less returns an empty
    /// list; at least one entry needs a positive chance for the loop to end, and at a 0.0375 chance
    /// each item takes about 27 draws.
    /// </summary>
    public List<ItemInfo> GetExactAmountOfItems(float bonusChance, int amount)
    {
        float normalChance = 0.025f;
        normalChance *= Singleton<SaveFile>.Instance.worldDropRate;
        bonusChance += 1.0f;

        int itemsGained = 0;
        List<ItemInfo> allItems = new List<ItemInfo>();

        while (itemsGained < amount)
        {
            DroppableItem droppable = itemDropList.droppableItems[Random.Range(0, itemDropList.droppableItems.Count)];
            ItemInfo item = droppable.itemInfo;

                //Specific item drops
                float dropChance = normalChance * (bonusChance + item.GetSpecificTypeDropChance());

                if (droppable.reducedDropChance)
                {
                    dropChance /= 4;
                }

                if (UnityEngine.Random.value <= dropChance)
                {
                    allItems.Add(item);
                    itemsGained++;
                }
            
        }

        return allItems;
    }

    /// <summary>
    /// Estimates a power figure by creating each regular and boss monster, optionally forcing its
    /// level, and summing their expedition points.
    /// </summary>
    public int GetSuggestedEP()
    {
        float epCount = 0;

        if (monsters.Count > 0)
        {
            for (int i = 0; i < monsters.Count; i++)
            {
                Character monster = Singleton<CharacterMaker>.Instance.CreateMonster(monsters[i], 0);
                if (overrideMonsterLevels)
                {
                    // Regular monsters get ascending levels: with x of 10, the first is level 10,
                    // the second 11, and so on.
                    monster.SetSkillLevel("level", Mathf.RoundToInt(overrideMonsterLevelRange.x) + i);
                    monster.UpdateStats();
                }
                int monsterEP = monster.GetTotalExpeditionPoints();
                epCount += monsterEP;
            }
        }
        
        if (bossMonsters.Count > 0)
        {
            for (int i = 0; i < bossMonsters.Count; i++)
            {
                Character monster = Singleton<CharacterMaker>.Instance.CreateMonster(bossMonsters[i], 0);

                if (overrideMonsterLevels)
                {
                    monster.SetSkillLevel("level", Mathf.RoundToInt(overrideMonsterLevelRange.y));
                    monster.UpdateStats();
                }

                int monsterEP = monster.GetTotalExpeditionPoints();
                epCount += monsterEP;
            }
        }

        // Boss dungeons count double.
        if (bossDungeon)
        {
            epCount *= 2.0f;
        }



        // Dividing by 1000, rounding and multiplying back rounds to the nearest thousand: 12,700
        // becomes 13,000, and anything under 500 becomes 0.
        float divideNumber = 1000.0f;

        epCount = epCount / divideNumber;
        epCount = Mathf.RoundToInt(epCount);
        epCount = epCount * divideNumber;

        return Mathf.RoundToInt(epCount);
    }

    /// <summary>
    /// Adds the goldfind guild bonus to the caller's bonus, scales a random amount between the
    /// range bounds, rounds, then applies the world currency rate and rounds again: a roll of 15
    /// with total bonus 0.2 gives 18, and a rate of 1.5 makes it 27.
    /// </summary>
    public int GetCurrencyAmount(float bonusAmount)
    {
        bonusAmount += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("goldfind");

        return Mathf.RoundToInt(Mathf.RoundToInt(Random.Range(currencyDropRange.x, currencyDropRange.y) * (1 + bonusAmount)) * Singleton<SaveFile>.Instance.worldCurrencyRate);
    }

    /// <summary>
    /// Same steps as GetCurrencyAmount but starting from the range's upper bound instead of a roll,
    /// so the payout is fixed for given bonuses.
    /// </summary>
    public int GetBossCurrencyAmount(float bonusAmount)
    {
        bonusAmount += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("goldfind");

        return Mathf.RoundToInt(Mathf.RoundToInt(currencyDropRange.y * (1 + bonusAmount)) * Singleton<SaveFile>.Instance.worldCurrencyRate);
    }

    public bool FinishedRequiredDungeon()
    {
        // A global unlock overrides the prerequisite check.
        if (Singleton<GameplayManager>.Instance.allDungeonsUnlocked)
            return true;

        if (requiredDungeon == null)
            return true;
        return Singleton<DungeonManager>.Instance.HasDungeonBeenCleared(requiredDungeon.dungeonID);
    }
}
