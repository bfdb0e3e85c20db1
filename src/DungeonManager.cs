/*
 * Runs a dungeon expedition made of one or more visits, each a climb from a starting floor up to
 * the dungeon's floor count. SetDungeonVisits primes the counters, StartDungeon builds each
 * floor's map, and NextFloor and EndDungeon either advance the floor or close the visit,
 * restarting a new visit until the visit limit is reached. Events reach StartEvent and the
 * lockpick and trap methods, which share the current event object and a retry counter, while
 * encounters go through BattleManager and then FinishEncounter for loot. A per-visit copy of the
 * utility loadout is spent automatically from Update and by perks. It also keeps a capped,
 * colour-tagged dungeon log and stores per-dungeon experience, levels and upgrade points in the
 * save file.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.Audio;
using TMPro;

/// <summary>
/// One scene-wide instance reached through Singleton&lt;DungeonManager&gt;.Instance. Most methods
/// read the party from the dungeoning menu's partyCards, so that menu must hold the party's cards
/// while a run is active.
/// </summary>
public class DungeonManager : Singleton<DungeonManager>
{
    //Database
    public GameObject mainCamera;
    /// <summary>
    /// Started for every floor in StartDungeon, stopped by each event starter, resumed after some
    /// trap outcomes and ended in EndDungeon.
    /// </summary>
    public DungeonRoamer dungeonRoamer;
    public Transform dungeonPartyMover;
    /// <summary>
    /// Switched per floor from the style's enableBottomSky flag and turned off when a visit ends.
    /// </summary>
    public GameObject dungeonBottomSky;
    public GameObject dungeonEventObject;

    public DungeonEvent bossEvent;
    /// <summary>
    /// GetBossChestEvent hands out bossChest2 in boss dungeons and bossChest1 everywhere else.
    /// </summary>
    public DungeonEvent bossChest1;
    public DungeonEvent bossChest2;
    public MonsterInfo mimicMonster;
    public DungeonEvent abyssCheckpointEvent;
    /// <summary>
    /// GetDungeon searches these four lists in the order declared here and returns the first ID
    /// match, so an ID repeated across lists resolves to the earliest list.
    /// </summary>
    public List<DungeonInfo> dungeonDatabase;
    public List<DungeonInfo> bossDungeonDatabase;
    public List<DungeonInfo> postgameDungeonDatabase;
    public List<DungeonInfo> expeditionDungeonDatabase;
    public List<DungeonStyle> dungeonStyleDatabase;
    /// <summary>
    /// One prefab is picked at random for every floor; dungeons flagged bossOnlyDungeon draw from
    /// bossDungeonMapDatabase instead.
    /// </summary>
    public List<GameObject> dungeonMapDatabase;
    public List<GameObject> bossDungeonMapDatabase;
    /// <summary>
    /// Matched by upgradeID; the points a player has put into each upgrade live per dungeon in the
    /// save file, and these entries give the per-point effect, the cap and whether the upgrade
    /// applies in boss dungeons.
    /// </summary>
    public List<DungeonUpgradeInfo> dungeonUpgrades;

    /// <summary>
    /// Endless-dungeon pools are sampled with replacement, so the same monster, ability or perk can
    /// be drawn more than once in one pick.
    /// </summary>
    public List<MonsterInfo> endlessDungeonMonsters;
    public List<AbilityInfo> endlessDungeonMonsterAbilities;
    public List<PerkInfo> endlessDungeonMonsterPerks;
    public List<GameObject> endlessDungeonMiscObjects;
    /// <summary>
    /// Chosen at random on every floor of an endless dungeon and returned by GetCurrentDungeonStyle
    /// in place of the dungeon's own style.
    /// </summary>
    private DungeonStyle currentEndlessDungeonStyle;

    /// <summary>
    /// Display means no run is active; Update skips all timers in that state.
    /// </summary>
    private DungeonState currentDungeonState;
    private DungeonInfo currentDungeon;
    private DungeonMap currentDungeonMap;
    private int currentWaypointNumber;
    /// <summary>
    /// Kept so RestartDungeon can rebuild the next floor or the next visit with the same party.
    /// </summary>
    private List<int> currentPartyNumbers;

    /// <summary>
    /// Rebuilt only on the first floor of each visit, so item quantities refill once per visit and
    /// carry over between floors of the same visit.
    /// </summary>
    private DungeonUtilityLoadout dungeonUtilityLoadout;
    /// <summary>
    /// Set by CheckIfCanUseUtilityItem before it calls UseUtilityItem with a resurrection potion;
    /// the ResurrectionPotion branch reads it and then clears it.
    /// </summary>
    private CharacterCard deadCharacterCardToRevive;
    /// <summary>
    /// Set by every UseUtilityItem call and cleared by FinishEncounter, so it covers the stretch
    /// from the end of one encounter to the end of the next.
    /// </summary>
    private bool usedUtilityItemThisEncounter;

    /// <summary>
    /// startingDungeonFloor and currentDungeonFloor work as a pair: between visits the current
    /// floor sits one below the start and StartDungeon increments it, so currentDungeonFloor &lt;=
    /// startingDungeonFloor marks the first floor of a visit.
    /// </summary>
    private int startingDungeonFloor;
    private int currentDungeonFloor;
    private int currentDungeonFloorsMax;
    /// <summary>
    /// Incremented only on the first floor of a visit and compared with dungeonVisitsMax in
    /// EndDungeon to decide whether the run is over.
    /// </summary>
    private int currentDungeonVisitNumber;
    private int dungeonVisitsMax;
    /// <summary>
    /// Shared by the lockpick and trap methods, which all act on whichever object StartEvent or
    /// StartLockpickAttemptEvent stored last.
    /// </summary>
    private DungeonEventObject currentDungeonEventObject;
    /// <summary>
    /// Set by StartLockpickAttemptEvent and decremented on every lockpick or disarm attempt; while
    /// it is above zero after a failure the player is offered another try, and thieves' tools are
    /// drawn with spendUse off.
    /// </summary>
    private int lockpickFailedRetryAttempts = 0;
    /// <summary>
    /// Turned on by SetDungeonVisits and off when the run ends, so elapsed time spans every visit
    /// of a run.
    /// </summary>
    private bool canCountElapsedTime = false;
    /// <summary>
    /// Also read by RollForTreasureFloor as "the previous floor was a treasure floor" before it is
    /// overwritten with the new roll.
    /// </summary>
    private bool isTreasureFloor;
    /// <summary>
    /// Levels are clamped to this cap and GainDungeonExp grants nothing once a dungeon reaches it.
    /// </summary>
    public int maxDungeonLevel { get; private set; } = 200;
    private int maxDungeonExp = 9999999;
    /// <summary>
    /// Maximum number of lines kept in _log; AddToDungeonLogString drops the oldest line once this
    /// is exceeded.
    /// </summary>
    private int dungeonLogLineLimit = 400;

    /// <summary>
    /// Created in Start; objects added here are destroyed on every new floor and at the end of each
    /// visit.
    /// </summary>
    private List<GameObject> miscObjectsRegistry;
    /// <summary>
    /// StartEvent stores boosted reward values here when a mimic replaces a chest, and
    /// FinishEncounter uses them when called with fightHadMimic.
    /// </summary>
    private float mimicChestDropChance;
    private float mimicChestMagicFind;
    private float mimicChestCurrencyBonus;

    /// <summary>
    /// Accumulates scaled frame time so the automatic utility check runs roughly once per second of
    /// game time.
    /// </summary>
    private float nextUtilityCheckTimer;
    /// <summary>
    /// Both totals use unscaled time and are written to the expedition data as rounded seconds when
    /// the run ends.
    /// </summary>
    private float dungeonElapsedTime;
    private float totalBattleElapsedTime;

    /// <summary>
    /// One entry per log line, each ending in a newline; _sb is reused to join them without
    /// allocating a new builder each time.
    /// </summary>
    private List<string> _log = new List<string>();
    private StringBuilder _sb = new StringBuilder();

    /// <summary>
    /// Starts in Display so Update stays idle until a run begins; the misc registry is only created
    /// here, so adding to or clearing it before Start has run would hit a null list.
    /// </summary>
    private void Start()
    {
        SetDungeonState(DungeonState.Display);
        miscObjectsRegistry = new List<GameObject>();
    }

    private void Update()
    {
        // Outside a run nothing is counted, so timers and elapsed time freeze between runs.
        if (currentDungeonState != DungeonState.Display)
        {
            if (!Singleton<BattleManager>.Instance.IsBattlePaused())
            {
                // Uses scaled deltaTime and stops while the battle is paused, so paused time does
                // not bring the next automatic potion use closer.
                nextUtilityCheckTimer += Time.deltaTime;
                if (nextUtilityCheckTimer >= 1f)
                {
                    CheckIfCanUseUtilityItem();
                    // The timer resets to zero rather than subtracting one, so any fraction past
                    // the second is dropped.
                    nextUtilityCheckTimer = 0f;
                }
            }

            if (canCountElapsedTime)
            {
                // Unscaled time measures real time regardless of the game's time scale; battle
                // time is counted only while a battle is happening, so it is always a part of the
                // total.
                dungeonElapsedTime += Time.unscaledDeltaTime;
                if (Singleton<BattleManager>.Instance.IsBattleHappening())
                {
                    totalBattleElapsedTime += Time.unscaledDeltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Reuses the current dungeon and party. Because StartDungeon increments the floor, this moves
    /// to the next floor, or starts a new visit when EndDungeon has just reset the floor below the
    /// start.
    /// </summary>
    public void RestartDungeon()
    {
        StartDungeon(currentDungeon, currentPartyNumbers);
    }

    /// <summary>
    /// Notifies every occupied party card; null slots and cards without a character are skipped.
    /// Called at the end of every StartDungeon, so it runs once per floor, not once per run.
    /// </summary>
    private void OnDungeonStart()
    {
        foreach (CharacterCard character in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (character == null)
                continue;

            if (character.GetCharacterOnCard() == null)
                continue;

            character.OnDungeonStart();
        }
    }

    /// <summary>
    /// Only reached from the final branch of EndDungeon, when the whole run is over rather than a
    /// single visit.
    /// </summary>
    private void OnDungeonEndsForGood()
    {
        foreach (CharacterCard character in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (character == null)
                continue;

            if (character.GetCharacterOnCard() == null)
                continue;

            character.OnDungeonEndsForGood();
        }
    }

    /// <summary>
    /// Builds one floor. Trace: after SetDungeonVisits(3, 1) the floor is 0; the first call makes
    /// it 1, counts visit 1, rebuilds the utility loadout and logs the entry, and later calls from
    /// NextFloor raise it to 2, 3 and so on. Each call also picks a style, rolls for a treasure
    /// floor, replaces the map and restarts the roamer.
    /// </summary>
    public void StartDungeon(DungeonInfo dungeonToStart, List<int> currentPartyNumbers)
    {
        // A fight still in progress is ended so a new floor never starts mid-battle.
        if(Singleton<BattleManager>.Instance.IsBattleHappening())
            Singleton<BattleManager>.Instance.EndFight();

        this.currentPartyNumbers = currentPartyNumbers;
        currentDungeon = dungeonToStart;
        currentDungeonFloorsMax = dungeonToStart.floors;
        // Incremented before anything reads it, so the treasure roll, endless record and monster
        // levels all see the new floor number.
        currentDungeonFloor++;

        DungeonStyle dungeonStyle = dungeonToStart.dungeonStyle;
        // Endless dungeons record the deepest floor reached in the save and pick a random style
        // per floor; lighting and the bottom sky then follow that style rather than the dungeon's
        // own.
        if (currentDungeon.endlessDungeon)
        {
            if(Singleton<SaveFile>.Instance.highestEndlessDungeonFloor < currentDungeonFloor)
            {
                Singleton<SaveFile>.Instance.highestEndlessDungeonFloor = currentDungeonFloor;
            }

            dungeonStyle = dungeonStyleDatabase[Random.Range(0, dungeonStyleDatabase.Count)];
            currentEndlessDungeonStyle = dungeonStyle;
        }
        
        Singleton<GameplayManager>.Instance.ChangeEnvironmentLighting(dungeonStyle.lightingColor, dungeonStyle.fogColor, dungeonStyle.skyColor);

        // Only the first floor of a visit counts the visit, sets up a fresh utility loadout and
        // writes the entry line to the log.
        if (currentDungeonFloor <= startingDungeonFloor)
        {
            currentDungeonVisitNumber++;
            SetupDungeonUtilityLoadout(dungeonToStart.bossDungeon);
            DrawEnteredTheDungeonToDungeonLog();
        }

        // Must come after the floor increment, since RollForTreasureFloor excludes the first and
        // last floors by number.
        RollForTreasureFloor();

        dungeonBottomSky.SetActive(dungeonStyle.enableBottomSky);

        // Clears objects registered on the previous floor before the new map is built.
        ClearMiscObjectsRegistry();

        // The new map is instantiated before the old one is destroyed; boss-only dungeons use the
        // boss map list.
        GameObject instantiatedDun = dungeonToStart.bossOnlyDungeon ? Instantiate(bossDungeonMapDatabase[Random.Range(0, bossDungeonMapDatabase.Count)]) : Instantiate(dungeonMapDatabase[Random.Range(0, dungeonMapDatabase.Count)]);

        if (currentDungeonMap != null)
        {
            Destroy(currentDungeonMap.gameObject);
            currentDungeonMap = null;
        }

        currentDungeonMap = instantiatedDun.GetComponent<DungeonMap>();
        // The map is built before the roamer starts so the roamer has a finished map to move
        // through.
        currentDungeonMap.BuildMap();
        mainCamera.SetActive(false);
        dungeonRoamer.StartRoamer();
        SetDungeonState(DungeonState.Exploring);
        Singleton<MenuManager>.Instance.GoToMenu("DUNGEONING");
        ChangeToDungeonMusic();

        // Counts one floor per call, including the first floor of every visit.
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddFloors(1);

        // The helper returns a count, so this needs at least two living party members with sense5
        // equipped; one holder does not trigger the reveal pass.
        if (DoesSomeoneInThePartyHavePerk("sense5") > 1)
        {
            int revealCount = 0;
            int pairSenseCount = 0;
            // Each living member with sense2 equipped adds one extra reveal roll per hidden event.
            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    if (card.GetCharacterOnCard().HasPerkEquipped("sense2"))
                    {
                        pairSenseCount++;
                    }
                }
            }

            var invisibleEvents = currentDungeonMap.GetDungeonEventObjects();
            for (int i = 0; i < invisibleEvents.Count; i++)
            {
                if (invisibleEvents[i].IsAnInvisibleEvent())
                {
                    // Chance is the party's highest magic find plus the event's own
                    // invisibleRevealChance. Example: 0.1 + 0.2 = 0.3 with two sense2 holders
                    // gives three rolls, so the event is revealed with probability 1 - 0.7³ ≈
                    // 0.66.
                    float revealChance = GetPartyMagicFind() + invisibleEvents[i].GetDungeonEvent().invisibleRevealChance;

                    int maxRolls = 1 + pairSenseCount;
                    bool revealedEvent = false;
                    // The loop does not stop at the first success; a later failed roll never
                    // clears revealedEvent, so any single success reveals the event.
                    for (int r = 0; r < maxRolls; r++)
                    {
                        float roll = UnityEngine.Random.value;
                        if (roll <= revealChance)
                        {
                            revealedEvent = true;
                        }
                    }

                    if (revealedEvent)
                    {
                        revealCount++;

                        GainSenseSkillExp(ExpGainAmountType.High);
                        invisibleEvents[i].ForceRevealHiddenEvent();
                        DrawFoundInvisibleToDungeonLog();

                        Singleton<AchievementManager>.Instance.CompleteAchievement("ASecret");
                    }
                }
            }

            // The sound plays only when something was revealed, but the message panel below is
            // shown with the count even when it is zero.
            if (revealCount > 0)
            {
                Singleton<AudioManager>.Instance.PlaySound("secretfound", 1f);
            }

            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.RevealAllHiddenEventsOnFloor, revealCount);
        }

        OnDungeonStart();
    }

    /// <summary>
    /// Must be called before the first StartDungeon of a run. It sets the floor one below
    /// startingFloor so StartDungeon's increment lands on the start, resets the visit count and
    /// starts the elapsed-time clocks from zero.
    /// </summary>
    public void SetDungeonVisits(int dungeonVisits, int startingFloor)
    {
        dungeonVisitsMax = dungeonVisits;
        currentDungeonVisitNumber = 0;
        startingDungeonFloor = startingFloor;
        currentDungeonFloor = startingFloor - 1;
        canCountElapsedTime = true;
        dungeonElapsedTime = 0f;
        totalBattleElapsedTime = 0f;
    }

    /// <summary>
    /// On the last floor the visit ends as a win without early exit; otherwise the menu is notified
    /// and RestartDungeon raises the floor by one, with the log line written after the new floor is
    /// built.
    /// </summary>
    public void NextFloor()
    {
        if(currentDungeonFloor >= currentDungeonFloorsMax)
        {
            Singleton<DungeoningMenu>.Instance.OnNextFloor();

            EndDungeon(false, false);
            return;
        }
        Singleton<DungeoningMenu>.Instance.OnEndDungeon();
        RestartDungeon();
        DrawNextFloorToDungeonLog();
    }

    /// <summary>
    /// Closes one visit. It restores the whole roster, settles loot (halved on a loss), moves items
    /// into the main inventory, tears down the floor and then either finishes the run or
    /// immediately starts the next visit.
    /// </summary>
    public void EndDungeon(bool lost = false, bool endPrematurely = false)
    {
        mainCamera.SetActive(true);
        Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();
        Singleton<GodAbilityIcon>.Instance.FinishAnimation();
        Singleton<TotalDamageTitle>.Instance.StopDisplay();

        // Every roster character is healed and cleansed, not only those in the party.
        for(int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            Singleton<SaveFile>.Instance.characterRoster[i].SetLifeToFull();
            Singleton<SaveFile>.Instance.characterRoster[i].SetBarrierToFull();
            Singleton<SaveFile>.Instance.characterRoster[i].RemoveAllStatusEffects();
        }

        if (lost)
        {
            // Count / 2 is integer division before rounding, so 7 items give 3 removals; each pass
            // picks a random index from the list as it currently stands, which shrinks as items
            // are removed.
            for(int i = Mathf.RoundToInt(Singleton<SaveFile>.Instance.dungeonInventory.itemInventory.Count / 2); i > 0; i--)
            {
                Singleton<SaveFile>.Instance.dungeonInventory.RemoveItem(Random.Range(0, Singleton<SaveFile>.Instance.dungeonInventory.itemInventory.Count));
            }

            // On a loss half the carried currency is banked and recorded; the other half is
            // cleared further down with the rest of the dungeon inventory.
            int currencyGainedAmount = (int)Mathf.RoundToInt(Singleton<SaveFile>.Instance.dungeonInventory.GetCurrencyAmount() / 2);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddCurrencyGainedData(currencyGainedAmount);
            Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(currencyGainedAmount);

            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.fails++;
        }
        else
        {
            // On a win the full carried currency is banked and recorded, and the expedition
            // success count goes up.
            Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(Singleton<SaveFile>.Instance.dungeonInventory.GetCurrencyAmount());
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddCurrencyGainedData(Singleton<SaveFile>.Instance.dungeonInventory.GetCurrencyAmount());
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.successes++;
        }

        // Every item still in the dungeon inventory after any loss removals is moved one at a time
        // into the main inventory and recorded.
        foreach (ItemObject item in Singleton<SaveFile>.Instance.dungeonInventory.itemInventory)
        {
            Singleton<SaveFile>.Instance.inventory.AddItem(item, 1);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddItemGainedData(item);

            if(item.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject equipItem = item as EquipItemObject;
                // Items with the legendary rarity are toggled locked when the auto-lock option is
                // on; unique legendaries are also added to the guild collection.
                if(equipItem.rarityID == "legendary")
                {
                    //check if autolock legendaries is on
                    if (Singleton<SaveFile>.Instance.autoLockLegendariesOption)
                    {
                        equipItem.ToggleLockItem();
                    }
                }

                if (equipItem.IsUniqueLegendary())
                {
                    Singleton<GuildManager>.Instance.AddUniqueLegendaryToGuildCollection(equipItem.itemID);
                }
            }
        }

        // The log is appended to the expedition data on every visit, but only cleared when the
        // whole run ends, so later entries include earlier visits' lines.
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddDungeonLog(GetDungeonLogString());

        // Materials are converted after the items have been moved, then the dungeon inventory and
        // its currency are emptied so the next visit starts with nothing carried.
        Singleton<SaveFile>.Instance.inventory.ConvertMaterialsInInventory();
        Singleton<SaveFile>.Instance.dungeonInventory.ResetInventory();
        Singleton<SaveFile>.Instance.dungeonInventory.ClearCurrency();

        // With a visit limit of 999 or more the run would last very long, so a full main inventory
        // forces an early end instead.
        if (dungeonVisitsMax >= 999)
        {
            Debug.Log(string.Format("inventory slots: {0}", Singleton<SaveFile>.Instance.inventory.GetInventorySlotsTaken()));
            if (!Singleton<SaveFile>.Instance.inventory.CheckIfCanAddToInventory())
            {
                Debug.Log("TOO MANY ITEMS!");
                endPrematurely = true;
            }
        }

        // Called even when no battle is running, so leftover battle state is cleared before the
        // floor is torn down.
        Singleton<BattleManager>.Instance.EndFight();
        dungeonRoamer.EndRoamer();
        SetDungeonState(DungeonState.Display);

        // The map is destroyed and the reference nulled; StartDungeon checks for null before
        // destroying an old map.
        Destroy(currentDungeonMap.gameObject);
        currentDungeonMap = null;

        ClearMiscObjectsRegistry();

        // Puts the floor one below the start so the next StartDungeon counts a new visit.
        currentDungeonFloor = startingDungeonFloor - 1;

        dungeonBottomSky.SetActive(false);

        // Example: with three visits, the EndDungeon after the third visit sees 3 >= 3 and shows
        // results; after the first two it restarts instead.
        if (currentDungeonVisitNumber >= dungeonVisitsMax || endPrematurely)
        {
            // Times are stored as rounded seconds, then the clocks are stopped and zeroed.
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.totalSeconds = Mathf.RoundToInt(dungeonElapsedTime);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.totalBattleSeconds = Mathf.RoundToInt(totalBattleElapsedTime);
            canCountElapsedTime = false;
            dungeonElapsedTime = 0f;
            totalBattleElapsedTime = 0f;

            OnDungeonEndsForGood();

            Singleton<GameplayManager>.Instance.SetGameplaySpeed(1);
            Singleton<MenuManager>.Instance.GoToMenu("DungeonResultsMenu");
            Singleton<MenuManager>.Instance.transitionBackground.Flash();
            Singleton<ExpeditionManager>.Instance.EndDungeonExpeditionData();

            ClearDungeonLog();

            // Town restock and the visit-count achievement only happen when the run was not cut
            // short.
            if (!endPrematurely)
            {
                Singleton<TownManager>.Instance.RestockTown();

                //End of 'day'
                if (currentDungeonVisitNumber >= 50)
                {
                    Singleton<AchievementManager>.Instance.CompleteAchievement("GroundhogDungeon");
                }
            }
        }
        else
        {
            // Visits remain, so a new visit starts right away on the starting floor.
            RestartDungeon();
        }
    }

    /// <summary>
    /// Never rolls a treasure floor on boss-only dungeons, on the first floor of a visit or on the
    /// final floor; each of these exits also hides the treasure-floor title.
    /// </summary>
    private void RollForTreasureFloor()
    {
        if(currentDungeon.bossOnlyDungeon)
        {
            isTreasureFloor = false;
            Singleton<MenuManager>.Instance.dungeoningMenu.treasureFloorTitle.SetActive(isTreasureFloor);
            return;
        }

        if (currentDungeonFloor <= startingDungeonFloor)
        {
            isTreasureFloor = false;
            Singleton<MenuManager>.Instance.dungeoningMenu.treasureFloorTitle.SetActive(isTreasureFloor);
            return;
        }

        if(currentDungeonFloor >= currentDungeonFloorsMax)
        {
            isTreasureFloor = false;
            Singleton<MenuManager>.Instance.dungeoningMenu.treasureFloorTitle.SetActive(isTreasureFloor);
            return;
        }

        // Example: base 0.05 plus a "treasurefloorchance" upgrade of 0.03 gives 0.08; if the
        // previous floor was a treasure floor and the guild bonus is 0.1, the chance becomes 0.18.
        float baseChance = 0.05f;
        baseChance += GetDungeonUpgradeEffectStat("treasurefloorchance");
        float anotherTreasureBonus = 0f;

        // isTreasureFloor still holds the previous floor's result here, which is why it is read
        // before being overwritten below.
        if (isTreasureFloor)
        {
            anotherTreasureBonus = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("anothertreasurefloorchance");
        }

        isTreasureFloor = UnityEngine.Random.value <= (baseChance + anotherTreasureBonus);
        Singleton<MenuManager>.Instance.dungeoningMenu.treasureFloorTitle.SetActive(isTreasureFloor);

        // Only a successful roll is counted in the expedition data and grants the achievement.
        if (isTreasureFloor)
        {
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddTreasureFloors(1);
            Singleton<AchievementManager>.Instance.CompleteAchievement("Wonderland");
        }
    }

    /// <summary>
    /// Stops the roamer, stores the event object for later lockpick and trap calls, grants mastery
    /// experience and then applies the event's effect by type. eventEffectBonus is added to drop
    /// chance only where loot is rolled, and passed through for heals and shrines.
    /// </summary>
    public void StartEvent(DungeonEventObject dungeonEventObject, float eventEffectBonus)
    {
        dungeonRoamer.StopRoamer();
        DungeonEvent dungeonEvent = dungeonEventObject.GetDungeonEvent();
        currentDungeonEventObject = dungeonEventObject;
        GetMasteryExp(ExpGainAmountType.Normal);

        // Drop chance is the event's bonus plus the "droprate" upgrade; magic find is the event's
        // bonus plus the party's highest magic find.
        float dropChance = dungeonEvent.dropChanceBonus;
        dropChance += GetDungeonUpgradeEffectStat("droprate");
        float magicFind = dungeonEvent.magicFindBonus + GetPartyMagicFind();
        float currencyBonus = dungeonEvent.currencyBonus;

        if (!string.IsNullOrWhiteSpace(dungeonEvent.soundID))
        {
            Singleton<AudioManager>.Instance.PlaySound(dungeonEvent.soundID, 1f);
        }

        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddEvents(1);

        // Only events marked canHaveMimic roll for one: 10% base plus the "mimicspawnchance"
        // upgrade. A hit stores the boosted rewards and returns before the switch, so the chest's
        // normal loot is not given.
        if (dungeonEvent.canHaveMimic)
        {
            float mimicSpawnChance = 0.1f;
            mimicSpawnChance += GetDungeonUpgradeEffectStat("mimicspawnchance");

            if (UnityEngine.Random.value <= mimicSpawnChance)
            {
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddMimics(1);

                float mimicBonus = 1.25f;
                // Example: drop chance 0.4 plus upgrade 0.1 plus event bonus 0.1 is 0.6, and 0.6 *
                // 1.25 = 0.75 becomes the mimic's drop chance.
                mimicChestDropChance = (dropChance + eventEffectBonus) * mimicBonus;
                mimicChestMagicFind = (magicFind) * mimicBonus;
                mimicChestCurrencyBonus = (currencyBonus) * mimicBonus;

                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.MimicEncounter);
                return;
            }
        }

        switch (dungeonEvent.eventType)
        {
            case DungeonEventType.Chest:
                // Extra items stored on the object are added to the roll;
                // TriggerUnlockedCurrentDungeonEventObject adds two per security4 holder before
                // triggering.
                int extraItems = dungeonEventObject.GetExtraChestItems();
                Singleton<MenuManager>.Instance.dungeoningMenu.GainLoot(currentDungeon.GetDroppableItems(dropChance + eventEffectBonus, extraItems), magicFind, currentDungeon.GetCurrencyAmount(currencyBonus));
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddChestsOpened(1);
                break;
            case DungeonEventType.MaterialGatheringSpot:
                // Material spots use the event's own drop list and give no currency.
                Singleton<MenuManager>.Instance.dungeoningMenu.GainLoot(dungeonEvent.GetDroppableItems(dropChance + eventEffectBonus), magicFind);
                break;
            case DungeonEventType.HealingFountain:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.FountainHeal);
                // Restores half of life and barrier to the party, with eventEffectBonus passed
                // alongside.
                Singleton<MenuManager>.Instance.dungeoningMenu.RestoreLifeAndBarrierToEntirePartyByPercent(0.5f, eventEffectBonus);
                Singleton<MenuManager>.Instance.dungeoningMenu.screenEffectFlash.TurnOnFlash1(Color.green);
                break;
            case DungeonEventType.Shrine:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.Shrine);
                Singleton<MenuManager>.Instance.dungeoningMenu.GivePartyShrineBuff(dungeonEvent.statusEffectGiven, eventEffectBonus);
                break;
            case DungeonEventType.Trap:
                // With thieves' tools in the loadout only the disarm prompt is shown; without them
                // the trap springs at once and the event fades.
                if (HasUtilityEquipType(SubItemType.ThievesTools))
                {
                    Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapDisarming);
                }
                else
                {
                    Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapSprung);
                    RollTriggeredTrap();
                    FadeCurrentDungeonEventObject();
                }
                break;
            case DungeonEventType.BossBattle:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BossEncounter);
                // Boss music only plays when the encounter-music option is on; the final-boss
                // theme replaces the regular boss theme and breaks out of the case early.
                if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
                {
                    if (currentDungeon.playFinalBossTheme)
                    {
                        Singleton<AudioManager>.Instance.PlaySongNow("final boss battle");
                        break;
                    }

                    Singleton<AudioManager>.Instance.PlaySongNow("boss battle");
                }
                break;
            case DungeonEventType.Mimic:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.MimicEncounter);
                break;
            case DungeonEventType.GodShrine:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.Shrine);
                Singleton<MenuManager>.Instance.dungeoningMenu.GivePartyShrineBuff(dungeonEvent.statusEffectGiven, eventEffectBonus, Color.yellow);
                // specificType is used as an index into the gods list to pick which god gains
                // experience.
                Singleton<GodsManager>.Instance.GainGodExp(Singleton<GodsManager>.Instance.godDatabaseList[dungeonEvent.specificType].godID, ExpGainAmountType.High);
                break;
            case DungeonEventType.GodVein:
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.AbyssCheckpoint);
                break;
            case DungeonEventType.RestockUtilitiesFountain:
                break;
        }
    }

    /// <summary>
    /// The period is the floor divided by 50, rounded up, and the vein spawns when the floor is a
    /// multiple of it. Floors 1 to 50 give a period of 1, so every one qualifies; floor 120 gives 3
    /// and 120 % 3 == 0, while floor 121 also gives 3 and does not.
    /// </summary>
    public bool ShouldSpawnGodVein(int floor)
    {
        int firstVeinAppearFloor = Mathf.CeilToInt(floor / 50f);
        return floor % firstVeinAppearFloor == 0;
    }

    public void AddMiscObjectToRegistery(GameObject miscObject)
    {
        miscObjectsRegistry.Add(miscObject);
    }

    /// <summary>
    /// Destroys every registered object and then empties the list, so repeated calls are harmless.
    /// </summary>
    public void ClearMiscObjectsRegistry()
    {
        foreach (var item in miscObjectsRegistry)
        {
            Destroy(item);
        }

        miscObjectsRegistry.Clear();
    }

    /// <summary>
    /// Hidden events grant normal mastery experience and count as secret events, with the roamer
    /// stopped until the prompt is handled.
    /// </summary>
    public void StartInvisibleEvent()
    {
        dungeonRoamer.StopRoamer();
        GetMasteryExp(ExpGainAmountType.Normal);
        Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.InvisibleEvent);
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddSecretEvents(1);
    }

    /// <summary>
    /// Example: one living security5 holder gives 2 retries; none gives 0. The retry count feeds
    /// both AttemptLockpickChance and AttemptTrapDisarming.
    /// </summary>
    public void StartLockpickAttemptEvent(DungeonEventObject lockedEventObject)
    {
        dungeonRoamer.StopRoamer();
        currentDungeonEventObject = lockedEventObject;

        int securitySkillCount = DoesSomeoneInThePartyHavePerk("security5");
        lockpickFailedRetryAttempts = securitySkillCount > 0 ? (securitySkillCount + 1) : 0;
        Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.LockedEventHasTools);
    }

    /// <summary>
    /// Reaching a locked event without tools still grants a little mastery experience.
    /// </summary>
    public void StartHasNoLockpickEvent()
    {
        dungeonRoamer.StopRoamer();
        GetMasteryExp(ExpGainAmountType.Little);
        Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.LockedEventNoTools);
    }

    /// <summary>
    /// Each call is one attempt. Trace with one security5 holder: retries start at 2; attempt one
    /// draws tools with spendUse off, drops retries to 1 and on failure re-shows the prompt;
    /// attempt two drops them to 0 and a failure ends it. Without the perk retries start at 0, so
    /// the single attempt uses spendUse and a failure ends it.
    /// </summary>
    public void AttemptLockpickChance()
    {
        // spendUse is on only when no retries remain; the counter is decremented afterwards, so it
        // can go negative.
        float securityChance = UseThievesToolsUtilityItem(lockpickFailedRetryAttempts <= 0);
        lockpickFailedRetryAttempts--;

        float totalSecurityChance = securityChance + currentDungeonEventObject.GetDungeonEvent().baseSecurityChance;
        // Each dungeon tier takes off 5 points, then the total is clamped to 10%-90%. Example:
        // tools 0.36 plus event base 0.2 minus tier 3's 0.15 gives 0.41.
        totalSecurityChance -= (0.05f * currentDungeon.dungeonTier);
        totalSecurityChance = Mathf.Clamp(totalSecurityChance, 0.1f, 0.9f);

        Debug.Log("totalSecurityChance: " + totalSecurityChance + " thievesToolsSecurityChance: " + securityChance + " eventBaseSecurityChance: " + currentDungeonEventObject.GetDungeonEvent().baseSecurityChance);

        if (UnityEngine.Random.value <= totalSecurityChance)
        {
            //SUCCESS!
            GetMasteryExp(ExpGainAmountType.High);
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.LockedEventUnlockSuccess);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddChestsUnlocked(1);

            // Each living security1 holder adds 5% party life and barrier on success; two holders
            // give 10%.
            int bonusrestoremillpirec = DoesSomeoneInThePartyHavePerk("security1");
            if (bonusrestoremillpirec > 0)
            {
                Singleton<MenuManager>.Instance.dungeoningMenu.RestoreLifeAndBarrierToEntirePartyByPercent(bonusrestoremillpirec * 0.05f, 0);
            }

            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("security", ExpGainAmountType.High, card);
                }
            }

            Singleton<AchievementManager>.Instance.CompleteAchievement("WhatLock");
        }
        else
        {
            //FAIL!
            if (lockpickFailedRetryAttempts > 0)
            {
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.LockedEventHasTools);
            }
            else
            {
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.LockedEventUnlockFail);
                currentDungeonEventObject.FadeDungeonEvent(false);
            }

            GetMasteryExp(ExpGainAmountType.Little);
            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("security", ExpGainAmountType.Little, card);
                }
            }
        }
    }

    /// <summary>
    /// For chests, two extra items per living security4 holder are added before the event triggers,
    /// so they are included in the chest roll.
    /// </summary>
    public void TriggerUnlockedCurrentDungeonEventObject()
    {
        if(currentDungeonEventObject.GetDungeonEvent().eventType == DungeonEventType.Chest)
        {
            currentDungeonEventObject.AddExtraChestItems(DoesSomeoneInThePartyHavePerk("security4") * 2);
        }

        currentDungeonEventObject.TriggerEvent();
    }

    public void FadeCurrentDungeonEventObject(bool useTriggeredSprite = true)
    {
        currentDungeonEventObject.FadeDungeonEvent(useTriggeredSprite);
    }

    /// <summary>
    /// Uses the same retry counter and tool formula as lockpicking but without the tier penalty,
    /// clamped to 10%-90%.
    /// </summary>
    public void AttemptTrapDisarming()
    {
        DungeonEvent dungeonEvent = currentDungeonEventObject.GetDungeonEvent();

        float securityChance = UseThievesToolsUtilityItem(lockpickFailedRetryAttempts <= 0);
        lockpickFailedRetryAttempts--;

        float totalSecurityChance = securityChance + dungeonEvent.baseSecurityChance;
        totalSecurityChance = Mathf.Clamp(totalSecurityChance, 0.1f, 0.9f);

        Debug.Log("totalSecurityChance: " + totalSecurityChance + " thievesToolsSecurityChance: " + securityChance + " eventBaseSecurityChance: " + dungeonEvent.baseSecurityChance);

        if (UnityEngine.Random.value <= totalSecurityChance)
        {
            //SUCCESS!
            GetMasteryExp(ExpGainAmountType.High);
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapDisarmed);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddTrapsDisarmed(1);
            FadeCurrentDungeonEventObject(false);

            int bonusrestoremillpirec = DoesSomeoneInThePartyHavePerk("security1");
            if (bonusrestoremillpirec > 0)
            {
                Singleton<MenuManager>.Instance.dungeoningMenu.RestoreLifeAndBarrierToEntirePartyByPercent(bonusrestoremillpirec * 0.05f, 0);
            }

            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("security", ExpGainAmountType.High, card);
                }
            }
        }
        else
        {
            //FAIL!
            if (lockpickFailedRetryAttempts > 0)
            {
                Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapDisarming);
            }
            else
            {
                // Each security2 holder gives a 20% chance the trap fails to spring; two holders
                // give 40%, five or more make it certain.
                float didNotSpringChance = DoesSomeoneInThePartyHavePerk("security2") * 0.2f;
                
                if(UnityEngine.Random.value <= didNotSpringChance)
                {
                    Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapDidNotSpring);
                }
                else
                {
                    Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.TrapSprung);
                    Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddTrapsSprung(1);
                    RollTriggeredTrap();
                }
                // Faded with the triggered sprite whether the trap sprang or not; a successful
                // disarm above fades without it.
                FadeCurrentDungeonEventObject();
            }

            GetMasteryExp(ExpGainAmountType.Little);
            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("security", ExpGainAmountType.Little, card);
                }
            }
        }
    }

    /// <summary>
    /// With a security4 holder the disarmed trap drops loot, using the "droprate" upgrade for both
    /// drop chance and currency bonus, and the roamer is not resumed here; without one, exploration
    /// simply resumes.
    /// </summary>
    public void TrapDisarmed()
    {
        if (DoesSomeoneInThePartyHavePerk("security4") > 0)
        {
            GetMasteryExp(ExpGainAmountType.Normal);
            float dropChance = GetDungeonUpgradeEffectStat("droprate");
            Singleton<MenuManager>.Instance.dungeoningMenu.GainLoot(currentDungeon.GetDroppableItems(dropChance), GetPartyMagicFind(), currentDungeon.GetCurrencyAmount(dropChance));
        }
        else
        {
            dungeonRoamer.ResumeRoamer();
        }

        Singleton<AchievementManager>.Instance.CompleteAchievement("WhatTrap");
    }

    /// <summary>
    /// Every living party member rolls separately to dodge against the trap's agility difficulty;
    /// those who fail take the trap damage and gain armor-skill experience, then the party-wipe
    /// check runs once at the end.
    /// </summary>
    public void RollTriggeredTrap()
    {
        DungeonEvent dungeonEvent = currentDungeonEventObject.GetDungeonEvent();

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (!card.ExistsAndIsAlive())
            {
                continue;
            }

            int agility = card.GetCharacterOnCard().GetTotalStatInt("agility");
            // Unity's integer Random.Range excludes the upper bound: agility 40 rolls 0 to 39, so
            // against difficulty 30 the dodge chance is 10 in 40.
            int dodgeRoll = UnityEngine.Random.Range(0, agility);

            // purrkin1 rolls twice and keeps the higher result.
            if (card.GetCharacterOnCard().HasPerkEquipped("purrkin1"))
            {
                int dodgeRoll2 = UnityEngine.Random.Range(0, agility);
                if(dodgeRoll < dodgeRoll2)
                {
                    dodgeRoll = dodgeRoll2;
                }
            }

            Debug.Log("dodgeRoll: " + dodgeRoll + " trapDifficulty: " + dungeonEvent.trapAgilityDifficulty);

            if (card.GetCharacterOnCard().HasUniqueLegendaryEffectEquipped("NoTrapDamage"))
            {
                // This unique legendary effect forces a roll above any realistic difficulty, so
                // the trap always misses that member.
                dodgeRoll = 99999999;
            }

            if (dodgeRoll >= dungeonEvent.trapAgilityDifficulty)
            {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("dodge", ExpGainAmountType.High, card);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(0, card.transform, DisplayNumberType.Miss);
            }
            else
            {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("dodge", ExpGainAmountType.Little, card);
                Vector2 damageGive = card.GetCharacterOnCard().TakeDamage(dungeonEvent.trapDamage, dungeonEvent.trapDamageType, 1f);

                // Each equipped armor piece adds 3 experience to its weight class. Example: two
                // light pieces and one heavy piece give light 6 and heavy 3, and medium gets no
                // call.
                int armorXp = 3;
                int lightArmorXp = 0;
                int mediumArmorXp = 0;
                int heavyArmorXp = 0;

                for (int i = 0; i < card.GetCharacterOnCard().equippedEquipment.Count; i++)
                {
                    EquipItemObject equip = card.GetCharacterOnCard().equippedEquipment[i];

                    if (equip == null)
                        continue;

                    switch (equip.GetSubItemType())
                    {
                        case SubItemType.LightArmorBody:
                        case SubItemType.LightArmorHead:
                        case SubItemType.LightArmorHands:
                        case SubItemType.LightArmorFeet:
                            lightArmorXp += armorXp;
                            break;
                        case SubItemType.MediumArmorBody:
                        case SubItemType.MediumArmorHead:
                        case SubItemType.MediumArmorHands:
                        case SubItemType.MediumArmorFeet:
                            mediumArmorXp += armorXp;
                            break;
                        case SubItemType.HeavyArmorBody:
                        case SubItemType.HeavyArmorHead:
                        case SubItemType.HeavyArmorHands:
                        case SubItemType.HeavyArmorFeet:
                            heavyArmorXp += armorXp;
                            break;
                    }
                }

                if (lightArmorXp > 0)
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("lightarmor", ExpGainAmountType.Little, card, lightArmorXp);
                }
                if (mediumArmorXp > 0)
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("mediumarmor", ExpGainAmountType.Little, card, mediumArmorXp);
                }
                if (heavyArmorXp > 0)
                {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("heavyarmor", ExpGainAmountType.Little, card, heavyArmorXp);
                }

                // Taking trap damage gives utilities with "chancetogainusedamagetaken" a chance to
                // regain a use.
                RollToGainUseOnUtilitiesWithStat("chancetogainusedamagetaken");

                card.PlayAnimation(CharacterCardAnimationType.Hurt);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(Extensions.ToCappedInt(damageGive.x), card.transform, DisplayNumberType.Damage);
                card.UpdateCard();
            }
        }

        CheckPartyWipe();
    }

    /// <summary>
    /// Endless dungeons build random monsters; other dungeons use the dungeon's own encounter list.
    /// Ambush and advantage starts are counted separately in the expedition data.
    /// </summary>
    public void StartEncounter(BattleManager.BattleType battleType)
    {
        SetDungeonState(DungeonState.Combat);

        if (currentDungeon.endlessDungeon)
        {
            Singleton<BattleManager>.Instance.NewBattle(GetEndlessDungeonEncounter(), battleType);
        }
        else
        {
            Singleton<BattleManager>.Instance.NewBattle(currentDungeon.GetCombatEncounter(), battleType);
        }
        
        // Runs after NewBattle so the enemy card lists it reads from BattleManager belong to this
        // encounter.
        FillAbilitiesFromEncounterStart();
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddEncounter(1);
        switch (battleType)
        {
            case BattleManager.BattleType.Ambush:
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddAmbushes(1);
                break;
            case BattleManager.BattleType.Advantage:
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddAdvantages(1);
                break;
        }
    }

    /// <summary>
    /// A mimic starts as an ambush unless heightened-awareness abilities fire, which turns it into
    /// a normal battle; boss dungeons override either to BigBoss after the music has already been
    /// chosen.
    /// </summary>
    public void StartMimicEncounter()
    {
        SetDungeonState(DungeonState.Combat);

        BattleManager.BattleType battleType = BattleManager.BattleType.Ambush;

        // The check itself fires every ready ability of this kind, so calling it spends them.
        if (GetHeightenedAwarenessEffect())
        {
            battleType = BattleManager.BattleType.Normal;
            if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
            {
                Singleton<AudioManager>.Instance.PlaySongNow("battle");
            }
        }
        else
        {
            if (Singleton<SaveFile>.Instance.playEncounterMusicOption)
            {
                Singleton<AudioManager>.Instance.PlaySongNow("ambushbattle");
            }
        }

        if (currentDungeon.bossDungeon)
        {
            battleType = BattleManager.BattleType.BigBoss;
        }
        Singleton<BattleManager>.Instance.NewBattle(currentDungeon.GetMimicEncounter(), battleType);
        Singleton<AchievementManager>.Instance.CompleteAchievement("ABetrayal");
    }

    /// <summary>
    /// Boss dungeons upgrade the fight to BigBoss; otherwise it is a regular boss fight.
    /// </summary>
    public void StartBossEncounter()
    {
        SetDungeonState(DungeonState.Combat);

        BattleManager.BattleType battleType = BattleManager.BattleType.Boss;
        if(currentDungeon.bossDungeon)
        {
            battleType = BattleManager.BattleType.BigBoss;
        }

        Singleton<BattleManager>.Instance.NewBattle(currentDungeon.GetBossEncounter(), battleType);
    }

    /// <summary>
    /// Returns to exploring, resets the utility-used flag and rolls loot. Normal fights use drop
    /// 0.1 and currency 0.1; better rewards use drop 2 plus the guild bonus, magic find 1 and
    /// currency 0.5; a mimic fight replaces all three with the values stored by StartEvent.
    /// </summary>
    public void FinishEncounter(bool betterReward, bool fightHadMimic = false)
    {
        SetDungeonState(DungeonState.Exploring);
        usedUtilityItemThisEncounter = false;
        float dropChance = 0.1f;
        float magicFind = GetPartyMagicFind();
        float currencyBonus = 0.1f;

        if (betterReward)
        {
            dropChance = 2f;
            dropChance += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("droprateelitesandbosses");
            magicFind = 1f;
            currencyBonus = 0.5f;
        }

        if (fightHadMimic)
        {
            dropChance = mimicChestDropChance;
            magicFind = mimicChestMagicFind;
            currencyBonus = mimicChestCurrencyBonus;
        }

        Singleton<MenuManager>.Instance.dungeoningMenu.GainLoot(currentDungeon.GetDroppableItems(dropChance), magicFind, currentDungeon.GetCurrencyAmount(currencyBonus));
    }

    /// <summary>
    /// Side effect: every ready ability set to wait until encounters start is used on the spot, and
    /// the result is true if at least one fired.
    /// </summary>
    public bool GetHeightenedAwarenessEffect()
    {
        bool result = false;

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive())
            {
                foreach (var abilityCard in card.abilityCards)
                {
                    if (!abilityCard.IsAnEmptyCard() && abilityCard.GetAbility().whenReadyAction == WhenReadyAction.WaitUntilEncounterStarts)
                    {
                        if (abilityCard.IsAbilityReady())
                        {
                            abilityCard.UseAbility();
                            result = true;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Mastery experience always goes to the current dungeon; the gained amount is recorded and the
    /// mastery bar flashes and refreshes.
    /// </summary>
    public void GetMasteryExp(ExpGainAmountType expGainAmount)
    {
        DungeoningMenu dungeoningMenu = Singleton<MenuManager>.Instance.dungeoningMenu;
        int xpGained = GainDungeonExp(GetCurrentDungeon().GetID(), expGainAmount);
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddDungeonMasteryGainedData(xpGained);
        dungeoningMenu.nodeMasteryExpBarFlasher.FlashBar();
        dungeoningMenu.UpdateMastery();
    }

    /// <summary>
    /// Returns the first match across the lists in declaration order, or null when no list has the
    /// ID.
    /// </summary>
    public DungeonInfo GetDungeon(string dungeonID)
    {
        for (int i = 0; i < dungeonDatabase.Count; i++)
        {
            if (dungeonDatabase[i].dungeonID == dungeonID)
            {
                return dungeonDatabase[i];
            }
        }

        for (int i = 0; i < bossDungeonDatabase.Count; i++)
        {
            if (bossDungeonDatabase[i].dungeonID == dungeonID)
            {
                return bossDungeonDatabase[i];
            }
        }

        for (int i = 0; i < postgameDungeonDatabase.Count; i++)
        {
            if (postgameDungeonDatabase[i].dungeonID == dungeonID)
            {
                return postgameDungeonDatabase[i];
            }
        }

        for (int i = 0; i < expeditionDungeonDatabase.Count; i++)
        {
            if (expeditionDungeonDatabase[i].dungeonID == dungeonID)
            {
                return expeditionDungeonDatabase[i];
            }
        }

        return null;
    }

    public void SetCurrentDungeon(DungeonInfo newCurrentDungeon)
    {
        currentDungeon = newCurrentDungeon;
    }

    public DungeonInfo GetCurrentDungeon()
    {
        return currentDungeon;
    }

    public DungeonMap GetCurrentDungeonMap()
    {
        return currentDungeonMap;
    }

    public int GetCurrentDungeonFloor()
    {
        return currentDungeonFloor;
    }

    /// <summary>
    /// Endless dungeons report the random style picked for the current floor.
    /// </summary>
    public DungeonStyle GetCurrentDungeonStyle()
    {
        if (currentDungeon.endlessDungeon)
        {
            return currentEndlessDungeonStyle;
        }
        else
        {
            return currentDungeon.dungeonStyle;
        }
    }

    /// <summary>
    /// True on the last floor and beyond, which is the same test NextFloor uses to end a visit.
    /// </summary>
    public bool IsFinalDungeonFloor()
    {
        return currentDungeonFloor >= currentDungeonFloorsMax;
    }

    public DungeonState GetCurrentDungeonState()
    {
        return currentDungeonState;
    }

    /// <summary>
    /// Entering Exploring always restarts the dungeon music, which is how FinishEncounter switches
    /// back from battle music.
    /// </summary>
    public void SetDungeonState(DungeonState newDungeonState)
    {
        currentDungeonState = newDungeonState;

        switch (newDungeonState)
        {
            case DungeonState.Exploring:
                ChangeToDungeonMusic();
                break;
        }
    }

    /// <summary>
    /// Every waypoint refreshes the menu, flashes the progress bar and grants a little mastery
    /// experience.
    /// </summary>
    public void UpdateWaypointNumber(int newWaypointNumber)
    {
        currentWaypointNumber = newWaypointNumber;
        Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
        Singleton<MenuManager>.Instance.dungeoningMenu.FlashDungeonProgressBar();
        GetMasteryExp(ExpGainAmountType.Little);
    }

    public int GetCurrentWaypointNumber()
    {
        return currentWaypointNumber;
    }

    public List<int> GetCurrentPartyNumbers()
    {
        return currentPartyNumbers;
    }

    /// <summary>
    /// Counts slots with a character whether alive or dead.
    /// </summary>
    public int GetCurrentPartySize()
    {
        int count = 0;

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.DoesCharacterExist())
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Example: visit 2 of 3 on floor 4 of 10 gives the dive line, a newline and the floor line;
    /// with a single visit the first part is empty and the text starts with the newline. Boss
    /// endless dungeons show the floor without a maximum.
    /// </summary>
    public string GetCurrentDungeonDiveText()
    {
        string diveTextPart1 = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonManagerDungeonDiveNumber");
        diveTextPart1 = diveTextPart1.Replace("{x1}", currentDungeonVisitNumber.ToString("0"));
        diveTextPart1 = diveTextPart1.Replace("{x2}", dungeonVisitsMax.ToString("0"));

        string diveTextPart2 = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonManagerDungeonFloorNumber");
        diveTextPart2 = diveTextPart2.Replace("{x1}", currentDungeonFloor.ToString("0"));
        diveTextPart2 = diveTextPart2.Replace("{x2}", currentDungeonFloorsMax.ToString("0"));

        if (currentDungeon.bossDungeon && currentDungeon.endlessDungeon)
        {
            diveTextPart2 = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonManagerDungeonFloorNumberEndless");
            diveTextPart2 = diveTextPart2.Replace("{x1}", currentDungeonFloor.ToString("0"));
        }

        return ((dungeonVisitsMax > 1) ? diveTextPart1 : "") + "\n" + diveTextPart2;
    }

    /// <summary>
    /// Uses the single highest magic find among living members, not a sum; returns 0 when nobody is
    /// alive.
    /// </summary>
    public float GetPartyMagicFind()
    {
        float highestMagicFind = 0f;
        float checkingMagicFind = 0f;

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive())
            {
                checkingMagicFind = card.GetCharacterOnCard().GetTotalStatFloat("magicfind");
                if (highestMagicFind < checkingMagicFind)
                {
                    highestMagicFind = checkingMagicFind;
                }
            }
        }

        return highestMagicFind;
    }

    public void GainSenseSkillExp(ExpGainAmountType expGainAmount)
    {
        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive())
            {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("sense", expGainAmount, card);
            }
        }
    }

    /// <summary>
    /// Adds 0.25 times each waykin2 holder's racial perk bonus; two holders with bonus 1 give 0.5.
    /// </summary>
    public float GetWaykinPerkAdditionalItemEffect()
    {
        float additionalchance = 0;
        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive() && card.GetCharacterOnCard().HasPerkEquipped("waykin2"))
            {
                additionalchance += 0.25f * card.GetCharacterOnCard().GetRacialPerkBonus(true);
            }
        }
        return additionalchance;
    }

    /// <summary>
    /// Despite the name it returns how many living members have the perk equipped, which many
    /// callers multiply by.
    /// </summary>
    public int DoesSomeoneInThePartyHavePerk(string perkID)
    {
        int count = 0;

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive())
            {
                if (card.GetCharacterOnCard().HasPerkEquipped(perkID))
                {
                    count++;
                }
            }
        }

        return count;
    }

    public DungeonEvent GetBossChestEvent()
    {
        if (currentDungeon.bossDungeon)
        {
            return bossChest2;
        }
        else
        {
            return bossChest1;
        }
    }

    /// <summary>
    /// Searches regular, boss and postgame dungeons, checking normal monsters before boss monsters
    /// in each. Expedition dungeons are not searched, and with no match it falls back to the first
    /// regular dungeon rather than null.
    /// </summary>
    public DungeonInfo GetDungeonMonsterCanBeFoundAt(string raceID)
    {
        for (int i = 0; i < dungeonDatabase.Count; i++)
        {
            for (int j = 0; j < dungeonDatabase[i].monsters.Count; j++)
            {
                if (dungeonDatabase[i].monsters[j].GetID() == raceID)
                    return dungeonDatabase[i];
            }

            for (int k = 0; k < dungeonDatabase[i].bossMonsters.Count; k++)
            {
                if (dungeonDatabase[i].bossMonsters[k].GetID() == raceID)
                    return dungeonDatabase[i];
            }
        }

        for (int i = 0; i < bossDungeonDatabase.Count; i++)
        {
            for (int j = 0; j < bossDungeonDatabase[i].monsters.Count; j++)
            {
                if (bossDungeonDatabase[i].monsters[j].GetID() == raceID)
                    return bossDungeonDatabase[i];
            }

            for (int k = 0; k < bossDungeonDatabase[i].bossMonsters.Count; k++)
            {
                if (bossDungeonDatabase[i].bossMonsters[k].GetID() == raceID)
                    return bossDungeonDatabase[i];
            }
        }

        for (int i = 0; i < postgameDungeonDatabase.Count; i++)
        {
            for (int j = 0; j < postgameDungeonDatabase[i].monsters.Count; j++)
            {
                if (postgameDungeonDatabase[i].monsters[j].GetID() == raceID)
                    return postgameDungeonDatabase[i];
            }

            for (int k = 0; k < postgameDungeonDatabase[i].bossMonsters.Count; k++)
            {
                if (postgameDungeonDatabase[i].bossMonsters[k].GetID() == raceID)
                    return postgameDungeonDatabase[i];
            }
        }

        return dungeonDatabase[0];
    }

    public bool IsATreasureFloor()
    {
        return isTreasureFloor;
    }

    /// <summary>
    /// Relies on the dungeoning menu being active in the hierarchy rather than on the dungeon
    /// state.
    /// </summary>
    public bool IsInADungeon()
    {
        return Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy;
    }

    /// <summary>
    /// Picks one living card at random from the party or from both battle card lists, and does
    /// nothing when none is alive.
    /// </summary>
    public void AddStatusEffectOnRandomAlly(bool onPlayers, string statusEffectID, float bonus, int stacks, Character effectGiver)
    {
        FillTempCharacterList(onPlayers, true);

        if (_tempcharactercardlist.Count <= 0)
        {
            return;
        }

        StatusEffectInfo statusEffectToGive = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo(statusEffectID);
        
        CharacterCard cc = _tempcharactercardlist.GetRandomItem();
        cc.GetCharacterOnCard().AddStatusEffect(statusEffectToGive, bonus, 1, stacks, effectGiver);
    }

    /// <summary>
    /// The list is filled without the alive filter, so the loop checks each card instead.
    /// </summary>
    public void AddStatusEffectsOnAll(bool onPlayers, string statusEffectID, float bonus, int stacks, Character effectGiver)
    {
        FillTempCharacterList(onPlayers);

        if (_tempcharactercardlist.Count <= 0)
        {
            return;
        }

        StatusEffectInfo statusEffectToGive = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo(statusEffectID);

        for (int i = 0; i < _tempcharactercardlist.Count; i++)
        {
            if (_tempcharactercardlist[i].ExistsAndIsAlive())
            {
                _tempcharactercardlist[i].GetCharacterOnCard().AddStatusEffect(statusEffectToGive, bonus, 1, stacks, effectGiver);
            }
        }
    }

    /// <summary>
    /// Static shared buffer reused by both status-effect methods to avoid allocating a list on
    /// every call; each fill clears it first.
    /// </summary>
    private static List<CharacterCard> _tempcharactercardlist = new List<CharacterCard>();
    private void FillTempCharacterList(bool usePlayers, bool checkifalive = false)
    {
        _tempcharactercardlist.Clear();

        if (usePlayers)
        {
            _tempcharactercardlist.AddRange(Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
        }
        else
        {
            _tempcharactercardlist.AddRange(Singleton<BattleManager>.Instance.dungeoningCharacterCards);
            _tempcharactercardlist.AddRange(Singleton<BattleManager>.Instance.bossingCharacterCards);
        }

        if (checkifalive)
        {
            for (int i = 0; i < _tempcharactercardlist.Count; i++)
            {
                if (!_tempcharactercardlist[i].ExistsAndIsAlive())
                {
                    // Stepping i back after RemoveAt keeps the element that shifted into slot i
                    // from being skipped.
                    _tempcharactercardlist.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    /// <summary>
    /// Holders of the "AblitiesFillOnEncounters" effect have every ability card readied by the
    /// effect's percentage, read as a fraction: 25 becomes 0.25 per card.
    /// </summary>
    private void FillAbilitiesFromEncounterStart()
    {
        List<CharacterCard> characters = new List<CharacterCard>();
        characters.AddRange(Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
        characters.AddRange(Singleton<BattleManager>.Instance.dungeoningCharacterCards);
        characters.AddRange(Singleton<BattleManager>.Instance.bossingCharacterCards);

        if (characters.Count <= 0)
        {
            return;
        }

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].ExistsAndIsAlive() && characters[i].GetCharacterOnCard().HasUniqueLegendaryEffectEquipped("AblitiesFillOnEncounters"))
            {
                for (int k = 0; k < characters[i].abilityCards.Count; k++)
                {
                    float readyAmount = characters[i].GetCharacterOnCard().GetUniqueLegendaryEffectAmount("AblitiesFillOnEncounters") / 100f;
                    characters[i].abilityCards[k].ReadyAbilityByPercent(readyAmount);
                }
            }
        }
    }

    /// <summary>
    /// Sums "shed" stacks across the party and both battle card lists, counting only living
    /// characters.
    /// </summary>
    public int GetTotalShedStacksOnEverybody()
    {
        int totalStacks = 0;
        List<CharacterCard> characters = new List<CharacterCard>();
        characters.AddRange(Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
        characters.AddRange(Singleton<BattleManager>.Instance.dungeoningCharacterCards);
        characters.AddRange(Singleton<BattleManager>.Instance.bossingCharacterCards);

        if (characters.Count <= 0)
        {
            return 0;
        }

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].ExistsAndIsAlive() && characters[i].GetCharacterOnCard().HasStatusEffect("shed"))
            {
                totalStacks += characters[i].GetCharacterOnCard().GetCurrentStatusEffect("shed").currentStack;
            }
        }

        return totalStacks;
    }

    /// <summary>
    /// Counts holders of the effect, while the next method sums their effect amounts.
    /// </summary>
    public int GetTotalUniqueLegendaryAbilitiesInParty(string unityAbilityID)
    {
        int amount = 0;

        for (int i = 0; i < Singleton<MenuManager>.Instance.dungeoningMenu.partyCards.Count; i++)
        {
            if (Singleton<MenuManager>.Instance.dungeoningMenu.partyCards[i].ExistsAndIsAlive() && Singleton<MenuManager>.Instance.dungeoningMenu.partyCards[i].GetCharacterOnCard().HasUniqueLegendaryEffectEquipped(unityAbilityID))
            {
                amount++;
            }
        }

        return amount;
    }

    public float GetTotalUniqueLegendaryEffectsInParty(string unityAbilityID)
    {
        float amount = 0;

        for (int i = 0; i < Singleton<MenuManager>.Instance.dungeoningMenu.partyCards.Count; i++)
        {
            if (Singleton<MenuManager>.Instance.dungeoningMenu.partyCards[i].ExistsAndIsAlive() && Singleton<MenuManager>.Instance.dungeoningMenu.partyCards[i].GetCharacterOnCard().HasUniqueLegendaryEffectEquipped(unityAbilityID))
            {
                amount += Singleton<MenuManager>.Instance.dungeoningMenu.partyCards[i].GetCharacterOnCard().GetUniqueLegendaryEffectAmount(unityAbilityID);
            }
        }

        return amount;
    }

    /// <summary>
    /// Percentages from every living holder are added as fractions and capped at 0.9. Example: 50
    /// and 60 give 1.1, which is capped to 0.9.
    /// </summary>
    public float GetTotalNormalityBandEffect()
    {
        float totalEffect = 0f;
        List<CharacterCard> characters = new List<CharacterCard>();
        characters.AddRange(Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
        characters.AddRange(Singleton<BattleManager>.Instance.dungeoningCharacterCards);
        characters.AddRange(Singleton<BattleManager>.Instance.bossingCharacterCards);

        if (characters.Count <= 0)
        {
            return 0f;
        }

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].ExistsAndIsAlive() && characters[i].GetCharacterOnCard().HasUniqueLegendaryEffectEquipped("ChanceForMagicAbilitiesToFail"))
            {
                totalEffect += characters[i].GetCharacterOnCard().GetUniqueLegendaryEffectAmount("ChanceForMagicAbilitiesToFail") / 100f;
            }
        }

        totalEffect = Mathf.Clamp(totalEffect, 0f, 0.9f);
        return totalEffect;
    }
    
    private List<Character> GetEndlessDungeonEncounter()
    {
        List<Character> monsters = new List<Character>();
        // Integer Random.Range excludes the upper bound, so this yields 1 to 3 monsters.
        int monstersEncountered = Random.Range(1, 4);

        monstersEncountered = Mathf.Clamp(monstersEncountered, 1, 3);

        for (; monstersEncountered > 0; monstersEncountered--)
        {
            // Each monster is drawn independently from the endless pool and created with the
            // current floor number.
            Character monster = Singleton<CharacterMaker>.Instance.CreateMonster(endlessDungeonMonsters[Random.Range(0, endlessDungeonMonsters.Count)], currentDungeonFloor);
            if (currentDungeon.bossDungeon)
            {
                // In boss endless dungeons every spawned monster also receives the "abyssalaegis"
                // status effect.
                monster.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("abyssalaegis"), 0f, 1, 1);
            }
            monsters.Add(monster);
        }

        return monsters;
    }

    public List<AbilityInfo> GetRandomEndlessDungeonAbilities()
    {
        List<AbilityInfo> abilities = new List<AbilityInfo>();

        // Always five abilities, drawn with replacement.
        for (int i = 0; i < 5; i++)
        {
            abilities.Add(endlessDungeonMonsterAbilities[Random.Range(0, endlessDungeonMonsterAbilities.Count)]);
        }
        return abilities;
    }

    public List<PerkInfo> GetRandomEndlessDungeonPerks()
    {
        List<PerkInfo> perks = new List<PerkInfo>();

        // Between one and five perks, since the upper bound is excluded.
        int totalPerks = UnityEngine.Random.Range(1, 6);

        for (int i = 0; i < totalPerks; i++)
        {
            perks.Add(endlessDungeonMonsterPerks[Random.Range(0, endlessDungeonMonsterPerks.Count)]);
        }
        return perks;
    }

    /// <summary>
    /// Reads the dungeon's own style, so in endless dungeons the random per-floor style changes
    /// lighting but not the song; an empty song ID stops the music.
    /// </summary>
    public void ChangeToDungeonMusic()
    {
        if(string.IsNullOrEmpty(currentDungeon.dungeonStyle.songID))
        {
            Singleton<AudioManager>.Instance.StopSong();
        }
        else
        {
            Singleton<AudioManager>.Instance.PlaySong(currentDungeon.dungeonStyle.songID);
        }
    }

    /// <summary>
    /// Hit, Miss, Blocked and Heal are formatted by DrawUseAbilityToDungeonLog; Thorns and Reflect
    /// by DrawThornsReflectToDungeonLog.
    /// </summary>
    public enum DungeonLogAbilityHitEffect
    {
        Hit,
        Miss,
        Blocked,
        Heal,
        Thorns,
        Reflect
    }

    /// <summary>
    /// Produces "* user &gt; ability @ target = effect". Values outside the four handled kinds
    /// leave the effect text empty, and lines from monsters are coloured red.
    /// </summary>
    public void DrawUseAbilityToDungeonLog(Character user, Character target, AbilityInfo abilityInfo, int effectAmount, DungeonLogAbilityHitEffect hitEffect)
    {
        string drawMessage = "";
        string hitEffectMessage = "";

        switch (hitEffect)
        {
            case DungeonLogAbilityHitEffect.Hit:
                hitEffectMessage = string.Format("<color=white>{0}</color>", effectAmount);
                break;
            case DungeonLogAbilityHitEffect.Miss:
                hitEffectMessage = "<color=grey>" + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogMissedMessage") + "</color>";
                break;
            case DungeonLogAbilityHitEffect.Blocked:
                hitEffectMessage = string.Format("<color=#9A4900>({0}) {1}</color>", effectAmount, Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogBlockedMessage"));
                break;
            case DungeonLogAbilityHitEffect.Heal:
                hitEffectMessage = string.Format("<color=green>{0}</color>", effectAmount);
                break;
        }

        drawMessage += "* " + user.GetNameAndPartyPosition() + " > " + abilityInfo.GetName() + " @ " + target.GetNameAndPartyPosition() + " = " + hitEffectMessage;
        DrawToDungeonLog(drawMessage, user.IsMonster() ? MessageColor.Red : MessageColor.White);
    }

    /// <summary>
    /// Same layout as ability lines but prefixed "&gt;*&gt;" with the localized stat name in place
    /// of the ability.
    /// </summary>
    public void DrawThornsReflectToDungeonLog(Character user, Character target, int effectAmount, DungeonLogAbilityHitEffect hitEffect)
    {
        string drawMessage = "";
        string hitEffectMessage = "";
        string statName = "";

        switch (hitEffect)
        {
            case DungeonLogAbilityHitEffect.Thorns:
                hitEffectMessage = string.Format("<color=white>{0}</color>", effectAmount);
                statName = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("StatThornsName");
                break;
            case DungeonLogAbilityHitEffect.Reflect:
                hitEffectMessage = string.Format("<color=white>{0}</color>", effectAmount);
                statName = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("StatReflectName");
                break;
        }

        drawMessage += ">*> " + user.GetNameAndPartyPosition() + " > " + statName + " @ " + target.GetNameAndPartyPosition() + " = " + hitEffectMessage;
        DrawToDungeonLog(drawMessage, user.IsMonster() ? MessageColor.Red : MessageColor.White);
    }

    public void DrawGainStatusEffectToDungeonLog(Character character, StatusEffectInfo statusEffect, float effect, float duration)
    {
        string drawMessage = "";
        // Effect is a fraction shown as a percent with one decimal: 0.15 becomes "(+15.0%)"; zero
        // effect or zero duration drop their parts.
        string effectAmount = effect > 0 ? "(+" + (effect * 100f).ToString("N1") + "%)" : "";
        string durationString = duration > 0 ? "(" + duration.ToString("N1") + " " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogSeconds") + ")" : "";

        drawMessage += "% " + character.GetNameAndPartyPosition() + " + " + statusEffect.GetName() + " " + effectAmount + " " + durationString;
        // Written after a short delay, unlike most other log lines.
        StartCoroutine(DelayDrawToDungeonLog(drawMessage, MessageColor.Purple));
    }

    /// <summary>
    /// Picks a localized message from which counts are positive, then replaces the {i} and {c}
    /// placeholders with the white-coloured numbers.
    /// </summary>
    public void DrawGainItemsToDungeonLog(int itemsGained, int currencyGained)
    {
        string drawMessage = "$ ";

        if (itemsGained > 0 && currencyGained > 0)
        {
            drawMessage += Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyGainedItemsAndCurrency");
        }
        else if (itemsGained > 0 && currencyGained <= 0)
        {
            drawMessage += Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyGainedItems");
        }
        else if (itemsGained <= 0 && currencyGained >= 0)
        {
            drawMessage += Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyGainedCurrency");
        }
        else if (itemsGained <= 0 && currencyGained <= 0)
        {
            return;
        }

        drawMessage = drawMessage.Replace("{i}", "<color=white>" + itemsGained.ToString("0") + "</color>");
        drawMessage = drawMessage.Replace("{c}", "<color=white>" + currencyGained.ToString("0") + "</color>");
        DrawToDungeonLog(drawMessage, MessageColor.Yellow);
    }

    public void DrawSensedInvisibleToDungeonLog()
    {
        string drawMessage = "? " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartySensedInvisible");
        DrawToDungeonLog(drawMessage, MessageColor.White);
    }
    
    public void DrawFoundInvisibleToDungeonLog()
    {
        string drawMessage = "! " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyRevealedInvisible");
        DrawToDungeonLog(drawMessage, MessageColor.Yellow);
    }

    public void DrawNextFloorToDungeonLog()
    {
        string drawMessage = "> " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyNextFloor");
        DrawToDungeonLog(drawMessage, MessageColor.Grey);
    }

    public void DrawEnteredTheDungeonToDungeonLog()
    {
        string drawMessage = "> " + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DungeonLogPartyEnteredTheDungeon");
        DrawToDungeonLog(drawMessage, MessageColor.Grey);
    }

    IEnumerator DelayDrawToDungeonLog(string newMessage, MessageColor messageColor)
    {
        // WaitForSeconds uses scaled time, so the delay stretches or shrinks with the time scale.
        yield return new WaitForSeconds(0.1f);
        DrawToDungeonLog(newMessage, messageColor);
    }

    /// <summary>
    /// Maps the colour to a rich-text tag, then prefixes a grey local-time timestamp; unknown
    /// colours stay white.
    /// </summary>
    private void DrawToDungeonLog(string newMessage, MessageColor messageColor)
    {
        string colorOpen = "<color=white>";
        switch (messageColor)
        {
            case MessageColor.White:
                colorOpen = "<color=white>";
                break;
            case MessageColor.Grey:
                colorOpen = "<color=#BCBCBC>";
                break;
            case MessageColor.Yellow:
                colorOpen = "<color=yellow>";
                break;
            case MessageColor.Red:
                colorOpen = "<color=red>";
                break;
            case MessageColor.Purple:
                colorOpen = "<color=#C979FF>";
                break;
        }

        AddToDungeonLogString("<color=grey>[" + System.DateTime.Now.ToLongTimeString() + "]</color> " + colorOpen + newMessage + "</color>\n");
    }

    /// <summary>
    /// Example: adding the 401st line removes the oldest one, so the log keeps the latest 400.
    /// </summary>
    public void AddToDungeonLogString(string text)
    {
        _log.Add(text);
        if (_log.Count > dungeonLogLineLimit)
        {
            _log.RemoveAt(0);
        }
    }

    public void ClearDungeonLog()
    {
        _log.Clear();
    }

    /// <summary>
    /// Joins all lines in order; each already ends in a newline.
    /// </summary>
    public string GetDungeonLogString()
    {
        _sb.Clear();
        for (int i = 0; i < _log.Count; i++)
        {
            _sb.Append(_log[i]);
        }

        return _sb.ToString();
    }

    //Dungeon utility items
    private void SetupDungeonUtilityLoadout(bool bossMode)
    {
        // Builds four parallel lists where index i in each refers to the same slot, so every list
        // gets exactly one entry per item, including empty slots.
        dungeonUtilityLoadout = new DungeonUtilityLoadout();

        dungeonUtilityLoadout.utilityItems = new List<EquipItemObject>();
        dungeonUtilityLoadout.utilityItems.Clear();
        dungeonUtilityLoadout.utilityItemQuantities = new List<int>();
        dungeonUtilityLoadout.utilityItemQuantities.Clear();
        dungeonUtilityLoadout.cooldownTimes = new List<float>();
        dungeonUtilityLoadout.cooldownTimes.Clear();
        dungeonUtilityLoadout.cooldownMaxTimes = new List<float>();
        dungeonUtilityLoadout.cooldownMaxTimes.Clear();

        foreach (var item in Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems)
        {
            dungeonUtilityLoadout.utilityItems.Add(item);
        }

        // Boss dungeons append the second loadout after the first, so its slots follow the first
        // loadout's indices.
        if (bossMode)
        {
            foreach (var item in Singleton<MenuManager>.Instance.GetSecondUtilityLoadout().utilityItems)
            {
                dungeonUtilityLoadout.utilityItems.Add(item);
            }
        }

        for (int i = 0; i < dungeonUtilityLoadout.utilityItems.Count; i++)
        {
            dungeonUtilityLoadout.utilityItemQuantities.Add(0);
            dungeonUtilityLoadout.cooldownTimes.Add(0f);
            dungeonUtilityLoadout.cooldownMaxTimes.Add(0f);

            // Empty slots stay in the list with zero uses and zero cooldown so indices remain
            // aligned.
            if (dungeonUtilityLoadout.utilityItems[i] != null)
            {
                dungeonUtilityLoadout.utilityItemQuantities[i] = dungeonUtilityLoadout.utilityItems[i].GetUtilityItemUses();
                dungeonUtilityLoadout.cooldownMaxTimes[i] = dungeonUtilityLoadout.utilityItems[i].GetUtilityCooldown();
            }
        }
    }

    public DungeonUtilityLoadout GetDungeonUtilityLoadout()
    {
        return dungeonUtilityLoadout;
    }

    /// <summary>
    /// Runs about once per second from Update. In order it tries a resurrection, then a life
    /// potion, then a barrier potion, then a cleanse, using at most one item per category per
    /// check.
    /// </summary>
    public void CheckIfCanUseUtilityItem()
    {
        CharacterCard aliveCharacterCard = null;

        // A resurrection needs both a dead member and a living one; the first dead card found is
        // stored in the field that UseUtilityItem reads.
        if (dungeonUtilityLoadout.HasEquipType(SubItemType.ResurrectionPotion))
        {
            foreach (var partyCard in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (partyCard.GetCharacterOnCard() == null) continue;
                if (partyCard.GetCharacterOnCard().IsDead())
                {
                    deadCharacterCardToRevive = partyCard;
                    break;
                }
            }

            if (deadCharacterCardToRevive != null)
            {
                //find alive character card for item usage
                foreach (var partyCard in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                {
                    if (partyCard.GetCharacterOnCard() == null) continue;
                    if (!partyCard.GetCharacterOnCard().IsDead())
                    {
                        if (aliveCharacterCard == null)
                        {
                            aliveCharacterCard = partyCard;
                            break;
                        }
                    }
                }
            }

            if (aliveCharacterCard != null)
            {
                // The dead card is passed as the user, so its item mastery scales the potion's
                // power.
                UseUtilityItem(dungeonUtilityLoadout.GetFirstItemOfEquipType(SubItemType.ResurrectionPotion), deadCharacterCardToRevive);
                Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
            }
        }

        if (dungeonUtilityLoadout.HasEquipType(SubItemType.RegenerationPotion) || dungeonUtilityLoadout.HasEquipType(SubItemType.RejuvinationPotion))
        {
            foreach (var partyCard in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                // Triggers at 40% life or below; 30 of 100 life is 0.3 and qualifies. Only the
                // first qualifying member is treated per check.
                if (partyCard.ExistsAndIsAlive() && partyCard.GetCharacterOnCard().GetLifeToMaxLifeRatio() <= 0.4f)
                {
                    UseUtilityItem(dungeonUtilityLoadout.GetLifeRestoringItem(), partyCard);
                    Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
                    break;
                }
            }
        }

        if (dungeonUtilityLoadout.HasEquipType(SubItemType.RestorationPotion) || dungeonUtilityLoadout.HasEquipType(SubItemType.RejuvinationPotion))
        {
            foreach (var partyCard in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (partyCard.ExistsAndIsAlive() && partyCard.GetCharacterOnCard().GetBarrierToMaxBarrierRatio() <= 0.4f)
                {
                    UseUtilityItem(dungeonUtilityLoadout.GetBarrierRestoringItem(), partyCard);
                    Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
                    break;
                }
            }
        }

        if (dungeonUtilityLoadout.HasEquipType(SubItemType.RevitalizationPotion))
        {
            foreach (var partyCard in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (partyCard.ExistsAndIsAlive() && partyCard.GetCharacterOnCard().GetNumberOfNegativeStatusEffects() > 0)
                {
                    // The item lookup can come back null, in which case nothing is used but the
                    // menu still refreshes.
                    EquipItemObject item = dungeonUtilityLoadout.GetStatusEffectRestoringItem();
                    if (item != null)
                    {
                        UseUtilityItem(item, partyCard);
                    }
                    Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for a dead or empty card or when the loadout has no offensive item.
    /// </summary>
    public void UseOffensiveUtilityItem(CharacterCard character)
    {
        if (!character.ExistsAndIsAlive())
        {
            return;
        }

        EquipItemObject itemToUse = dungeonUtilityLoadout.GetOffensiveItem();

        if (itemToUse == null)
        {
            return;
        }

        UseOffensiveUtilityItemNow(character, itemToUse);
        Singleton<MenuManager>.Instance.dungeoningMenu.UpdateMenu(false);
    }

    private void UseOffensiveUtilityItemNow(CharacterCard character, EquipItemObject item)
    {
        AbilityInfo mainAbilityInItem = item.GetAbility();
        float additionalDamageAmount = 0;
        // Effectiveness is divided by 1000 as extra damage: 250 becomes 0.25, applied to every
        // living opponent with the item's ability.
        float itemEffectiveness = item.GetUtilityItemEffectiveness() / 1000f;

        additionalDamageAmount += itemEffectiveness;
        List<CharacterCard> opponents = Singleton<BattleManager>.Instance.GetEnemyCharacterCards();

        for (int i = 0, l = opponents.Count; i < l; i++)
        {
            if (opponents[i].ExistsAndIsAlive())
            {
                Singleton<AbilityDatabase>.Instance.UseAbility(mainAbilityInItem, additionalDamageAmount, character, opponents[i]);
            }
        }

        // Then runs through UseUtilityItem without sound, which counts the use, grants item-lore
        // experience and applies the item's on-use effects.
        UseUtilityItem(item, character, false);
    }
    
    /// <summary>
    /// Offensive items hit opponents directly; all others go through UseUtilityItem with the given
    /// character as user.
    /// </summary>
    public void UseRandomItemForFree(CharacterCard characterUsingItem)
    {
        EquipItemObject itemToUse = dungeonUtilityLoadout.GetRandomItemForFree();

        if (itemToUse == null)
        {
            return;
        }

        if (characterUsingItem == null)
        {
            Debug.LogError("Character using item for free was null.");
            return;
        }

        if (DungeonUtilityLoadout.IsOffensiveItem(itemToUse))
        {
            UseOffensiveUtilityItemNow(characterUsingItem, itemToUse);
            return;
        }
        else
        {
            UseUtilityItem(itemToUse, characterUsingItem);
        }
    }

    /// <summary>
    /// Applies one utility item. Power scales with the user's item mastery, the itemlore5 perk
    /// spreads the effect to the whole party, and on-use bonuses plus a chance to defeat an
    /// opponent follow.
    /// </summary>
    public void UseUtilityItem(EquipItemObject utilityItem, CharacterCard characterCardUsingItem, bool playsound = true)
    {
        if (utilityItem == null)
        {
            Debug.LogError("Tried to use a null utility item.");
            return;
        }

        // Example: effectiveness 200 with item mastery 0.15 gives round(200 * 1.15) = 230.
        int itemPowerAmount = Extensions.ToRoundedCappedInt(utilityItem.GetUtilityItemEffectiveness() * (1 + characterCardUsingItem.GetCharacterOnCard().GetTotalStatFloat("itemmastery")));
        usedUtilityItemThisEncounter = true;

        StatusEffectInfo statusEffectInfo = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("regenlife");
        StatusEffectInfo statusEffectInfo2 = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("regenbarrier");
        // itemlore2 is checked on the user only and makes life and barrier regeneration potions
        // also grant the other regeneration effect.
        bool concoctorperk = characterCardUsingItem.GetCharacterOnCard().HasPerkEquipped("itemlore2");

        if (playsound)
        {
            Singleton<AudioManager>.Instance.PlaySound("usepotion", 1f);
        }

        bool affectPartyPerkActive = false;

        foreach(CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (!card.ExistsAndIsAlive())
            {
                continue;
            }

            // One living itemlore5 holder anywhere in the party is enough to make the potion
            // affect everyone.
            if (card.GetCharacterOnCard().HasPerkEquipped("itemlore5"))
            {
                affectPartyPerkActive = true;
                break;
            }
        }

        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddUtilityUses(1);

        switch (utilityItem.GetSubItemType())
        {
            case SubItemType.ResurrectionPotion:
                // The party-wide version sets life and barrier on every existing card, living ones
                // included.
                if (affectPartyPerkActive)
                {
                    foreach (var card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                    {
                        if (card.DoesCharacterExist())
                        {
                            card.GetCharacterOnCard().ResurrectAndSetLifeAndBarrierTo(itemPowerAmount);
                            card.SetUpCharacterFaceDisplay();

                            Singleton<AbilityDatabase>.Instance.GainSkillExp("itemlore", ExpGainAmountType.High, card);
                            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddRevives(1);
                        }
                    }
                }
                else
                {
                    // Relies on deadCharacterCardToRevive having been set by
                    // CheckIfCanUseUtilityItem.
                    deadCharacterCardToRevive.GetCharacterOnCard().ResurrectAndSetLifeAndBarrierTo(itemPowerAmount);
                    deadCharacterCardToRevive.SetUpCharacterFaceDisplay();

                    Singleton<AbilityDatabase>.Instance.GainSkillExp("itemlore", ExpGainAmountType.High, deadCharacterCardToRevive);
                    Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddRevives(1);
                }

                deadCharacterCardToRevive = null;
                break;
            case SubItemType.RegenerationPotion:
                if (affectPartyPerkActive)
                {
                    foreach (var card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                    {
                        if (card.ExistsAndIsAlive())
                        {
                            // Regeneration effects receive the item power and half the raw
                            // effectiveness as their numbers.
                            card.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                            if(concoctorperk)
                            {
                                card.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo2, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                            }
                        }
                    }
                }
                else
                {
                    characterCardUsingItem.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                    if (concoctorperk)
                    {
                        characterCardUsingItem.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo2, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                    }
                }
                break;
            case SubItemType.RestorationPotion:
                if (affectPartyPerkActive)
                {
                    foreach (var card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                    {
                        if (card.ExistsAndIsAlive())
                        {
                            card.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo2, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                            if (concoctorperk)
                            {
                                card.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                            }
                        }
                    }
                }
                else
                {
                    characterCardUsingItem.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo2, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                    if (concoctorperk)
                    {
                        characterCardUsingItem.GetCharacterOnCard().AddStatusEffectWithSpecificNumbers(statusEffectInfo, itemPowerAmount, utilityItem.GetUtilityItemEffectiveness() / 2);
                    }
                }
                break;
            case SubItemType.RejuvinationPotion:
                if (affectPartyPerkActive)
                {
                    foreach (var card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                    {
                        if (card.ExistsAndIsAlive())
                        {
                            Singleton<BattleManager>.Instance.CreateNumberDisplay(itemPowerAmount, card.transform, DisplayNumberType.RestoreLife);
                            Singleton<BattleManager>.Instance.CreateNumberDisplay(itemPowerAmount, card.transform, DisplayNumberType.RestoreBarrier);
                            card.GetCharacterOnCard().RestoreLife(itemPowerAmount);
                            card.GetCharacterOnCard().RestoreBarrier(itemPowerAmount);
                        }
                    }
                }
                else
                {
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(itemPowerAmount, characterCardUsingItem.transform, DisplayNumberType.RestoreLife);
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(itemPowerAmount, characterCardUsingItem.transform, DisplayNumberType.RestoreBarrier);
                    characterCardUsingItem.GetCharacterOnCard().RestoreLife(itemPowerAmount);
                    characterCardUsingItem.GetCharacterOnCard().RestoreBarrier(itemPowerAmount);
                }
                break;
            case SubItemType.RevitalizationPotion:
                if (affectPartyPerkActive)
                {
                    foreach (var card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
                    {
                        if (card.ExistsAndIsAlive())
                        {
                            // Removes one random negative effect per point of power, so a power of
                            // 3 clears up to three effects per member.
                            for (int i = 0; i < itemPowerAmount; i++)
                            {
                                card.GetCharacterOnCard().RemoveRandomNegativeStatusEffect();
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < itemPowerAmount; i++)
                    {
                        characterCardUsingItem.GetCharacterOnCard().RemoveRandomNegativeStatusEffect();
                    }
                }
                break;
        }

        // The user gains item-lore experience on every use, on top of any per-target experience
        // above.
        Singleton<AbilityDatabase>.Instance.GainSkillExp("itemlore", ExpGainAmountType.High, characterCardUsingItem);

        UtilityItemLifeRestoredOnUse(utilityItem, characterCardUsingItem);
        UtilityItemBarrierRestoredOnUse(utilityItem, characterCardUsingItem);
        UtilityItemLifeRestoredToPartyMemberOnUse(utilityItem);
        UtilityItemBarrierRestoredToPartyMemberOnUse(utilityItem);
        UtilityItemGiveStatusEffectToPartyMemberOnUse(utilityItem);

        // During battle, each living holder of "UtilityItemUseToDefeat" adds their percent as a
        // fraction; holders at 5 and 10 give a 15% chance to instantly kill a random non-boss
        // opponent.
        if (Singleton<BattleManager>.Instance.IsBattleHappening())
        {
            //Check for Rankore's Heirloom effect!
            float additionalChance = 0f;
            foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive() && card.GetCharacterOnCard().HasUniqueLegendaryEffectEquipped("UtilityItemUseToDefeat"))
                {
                    additionalChance += card.GetCharacterOnCard().GetUniqueLegendaryEffectAmount("UtilityItemUseToDefeat") / 100f;
                }
            }

            if (UnityEngine.Random.value < additionalChance)
            {
                CharacterCard randomTarget = Singleton<BattleManager>.Instance.GetRandomOpponentTarget();
                if (randomTarget != null && !randomTarget.GetCharacterOnCard().isBoss)
                {
                    Singleton<AudioManager>.Instance.PlaySound("uniquekillchance", 1f);

                    Singleton<BattleManager>.Instance.CreateNumberDisplay(0, randomTarget.transform, DisplayNumberType.Kill);
                    randomTarget.GetCharacterOnCard().KillCharacter();
                    randomTarget.UpdateCard();
                }
            }
        }
    }

    public void RestoreRandomItemUse()
    {
        dungeonUtilityLoadout.GainQuantityForRandomUtilityItem();
    }

    public bool HasUsedUtilityItemThisEncounter()
    {
        return usedUtilityItemThisEncounter;
    }

    /// <summary>
    /// Returns the tool bonus used by lockpicking and disarming: the tools' effectiveness divided
    /// by 100, scaled by one plus the party's summed item mastery, plus the party's summed security
    /// chance. Every living member gains item-lore experience on each attempt, and the tools'
    /// on-use effects fire too.
    /// </summary>
    public float UseThievesToolsUtilityItem(bool spendUse)
    {
        // spendUse is passed straight to the loadout lookup, so retries granted by security5 draw
        // the tools with it off.
        EquipItemObject thievesToolsItem = dungeonUtilityLoadout.GetFirstItemOfEquipType(SubItemType.ThievesTools, spendUse);
        float totalitemmasteries = 0;
        float totalsecuritychances = 0;
        
        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (card.ExistsAndIsAlive())
            {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("itemlore", ExpGainAmountType.Normal, card);
                totalitemmasteries += card.GetCharacterOnCard().GetTotalStatFloat("itemmastery");
                totalsecuritychances += card.GetCharacterOnCard().GetTotalStatFloat("securitychance");
            }
        }

        float totalItemPower = thievesToolsItem.GetUtilityItemEffectiveness() / 100 * (1 + totalitemmasteries) + totalsecuritychances;

        UtilityItemLifeRestoredToPartyMemberOnUse(thievesToolsItem);
        UtilityItemBarrierRestoredToPartyMemberOnUse(thievesToolsItem);
        UtilityItemGiveStatusEffectToPartyMemberOnUse(thievesToolsItem);

        return totalItemPower;
    }

    //Item On-Use Effects
    private void UtilityItemLifeRestoredOnUse(EquipItemObject utilityItem, CharacterCard characterCardUsingItem)
    {
        // Heals the user by the item's "liferestoredonuse" bonus stat, rounded; zero or less does
        // nothing.
        int liferestoredonuse = Extensions.ToRoundedCappedInt(utilityItem.GetBonusStat("liferestoredonuse"));

        if (liferestoredonuse > 0)
        {
            Singleton<BattleManager>.Instance.CreateNumberDisplay(liferestoredonuse, characterCardUsingItem.transform, DisplayNumberType.RestoreLife);
            characterCardUsingItem.GetCharacterOnCard().RestoreLife(liferestoredonuse);
        }
    }

    private void UtilityItemBarrierRestoredOnUse(EquipItemObject utilityItem, CharacterCard characterCardUsingItem)
    {
        // Same as the life version but for the "barrierrestoredonuse" stat.
        int barrierrestoredonuse = Extensions.ToRoundedCappedInt(utilityItem.GetBonusStat("barrierrestoredonuse"));

        if (barrierrestoredonuse > 0)
        {
            Singleton<BattleManager>.Instance.CreateNumberDisplay(barrierrestoredonuse, characterCardUsingItem.transform, DisplayNumberType.RestoreBarrier);
            characterCardUsingItem.GetCharacterOnCard().RestoreBarrier(barrierrestoredonuse);
        }
    }

    private void UtilityItemLifeRestoredToPartyMemberOnUse(EquipItemObject utilityItem)
    {
        int liferestoredonpartymemberonuse = Extensions.ToRoundedCappedInt(utilityItem.GetBonusStat("liferestoredonpartymemberonuse"));

        if (liferestoredonpartymemberonuse > 0)
        {
            List<CharacterCard> aliveCharacters = new List<CharacterCard>();
            foreach (CharacterCard chara in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (chara.ExistsAndIsAlive())
                {
                    aliveCharacters.Add(chara);
                }
            }
            // Picks one random living party member to heal.
            CharacterCard characterToHeal = aliveCharacters[Random.Range(0, aliveCharacters.Count)];

            Singleton<BattleManager>.Instance.CreateNumberDisplay(liferestoredonpartymemberonuse, characterToHeal.transform, DisplayNumberType.RestoreLife);
            characterToHeal.GetCharacterOnCard().RestoreLife(liferestoredonpartymemberonuse);
        }
    }

    private void UtilityItemBarrierRestoredToPartyMemberOnUse(EquipItemObject utilityItem)
    {
        // Restores barrier to one random living member by the item's bonus stat, read under the
        // key exactly as spelled here.
        int barrerrestoredonpartymemberonuse = Extensions.ToRoundedCappedInt(utilityItem.GetBonusStat("barrerrestoredonpartymemberonuse"));

        if (barrerrestoredonpartymemberonuse > 0)
        {
            List<CharacterCard> aliveCharacters = new List<CharacterCard>();
            foreach (CharacterCard chara in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
            {
                if (chara.ExistsAndIsAlive())
                {
                    aliveCharacters.Add(chara);
                }
            }
            CharacterCard characterToHeal = aliveCharacters[Random.Range(0, aliveCharacters.Count)];

            Singleton<BattleManager>.Instance.CreateNumberDisplay(barrerrestoredonpartymemberonuse, characterToHeal.transform, DisplayNumberType.RestoreBarrier);
            characterToHeal.GetCharacterOnCard().RestoreBarrier(barrerrestoredonpartymemberonuse);
        }
    }

    private void UtilityItemGiveStatusEffectToPartyMemberOnUse(EquipItemObject utilityItem)
    {
        List<StatusEffectInfo> statusEffectsGiven = utilityItem.GetUtilityStatusEffects();

        if (statusEffectsGiven.Count <= 0)
        {
            return;
        }

        List<CharacterCard> aliveCharacters = new List<CharacterCard>();
        foreach (CharacterCard chara in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (chara.ExistsAndIsAlive())
            {
                aliveCharacters.Add(chara);
            }
        }

        // Each status effect picks its own random living member, so one member can receive
        // several.
        for (int i = 0; i < statusEffectsGiven.Count; i++)
        {
            aliveCharacters[Random.Range(0, aliveCharacters.Count)].GetCharacterOnCard().AddStatusEffect(statusEffectsGiven[i], utilityItem.GetUtilityItemEffectiveness(), 1, 1);
        }
    }

    public bool HasUtilityEquipType(SubItemType utilityEquipType)
    {
        return dungeonUtilityLoadout.HasEquipType(utilityEquipType);
    }

    /// <summary>
    /// Each slot rolls against its own bonus stat; a value of 0.2 gives a 20% chance to regain one
    /// use, capped at the item's maximum uses.
    /// </summary>
    public void RollToGainUseOnUtilitiesWithStat(string statID)
    {
        for (int i = 0; i < dungeonUtilityLoadout.utilityItems.Count; i++)
        {
            if(dungeonUtilityLoadout.utilityItems[i] == null)
            {
                continue;
            }

            float upItemChance = dungeonUtilityLoadout.utilityItems[i].GetBonusStat(statID);
            if(UnityEngine.Random.value <= upItemChance)
            {
                dungeonUtilityLoadout.utilityItemQuantities[i]++;
                dungeonUtilityLoadout.utilityItemQuantities[i] = System.Math.Clamp(dungeonUtilityLoadout.utilityItemQuantities[i], 0, dungeonUtilityLoadout.utilityItems[i].GetUtilityItemUses());
            }
        }
    }

    /// <summary>
    /// Each living itemlore4 holder adds 15%: two holders give a 30% chance to restore a use to a
    /// random utility item.
    /// </summary>
    public void CheckGainUtilityUseOnKillPerk()
    {
        int pairItemLoreSkill = DoesSomeoneInThePartyHavePerk("itemlore4");

        if (pairItemLoreSkill <= 0)
        {
            return;
        }
        
        float chance = (pairItemLoreSkill * 0.15f);

        if (UnityEngine.Random.value <= chance)
        {
            dungeonUtilityLoadout.GainQuantityForRandomUtilityItem();
        }
    }

    /// <summary>
    /// Counts party slots that are empty or dead. Regular dungeons use a width of 3 and boss
    /// dungeons 9; example: in a boss dungeon, 9 or more such slots show the wipe message.
    /// </summary>
    public void CheckPartyWipe()
    {
        int deadAllies = 0;
        int partyWidth = 3;
        if (currentDungeon.bossDungeon)
        {
            partyWidth = 9;
        }

        foreach (CharacterCard card in Singleton<MenuManager>.Instance.dungeoningMenu.partyCards)
        {
            if (!card.ExistsAndIsAlive())
            {
                deadAllies++;
            }
        }

        if (deadAllies >= partyWidth)
        {
            Singleton<MenuManager>.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.PartyWipedOut);
        }
    }

    //Dungeon Upgrades
    private void MakeDungeonDataIfNoneExist(string dungeonID)
    {
        // Creates an empty save entry for a dungeon the first time any upgrade or experience
        // method touches it.
        if (!Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            DungeonSaveData dungeonSaveData = new DungeonSaveData();
            Singleton<SaveFile>.Instance.dungeonSaveDatas.Add(dungeonID, dungeonSaveData);
        }
    }

    /// <summary>
    /// Creates the entry first, so a dungeon ID always gets data back.
    /// </summary>
    public DungeonSaveData GetDungeonSaveData(string dungeonID)
    {
        MakeDungeonDataIfNoneExist(dungeonID);
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            return Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID];
        }
        return null;
    }

    public int GetDungeonPointsSpentOnUpgrade(string upgradeID)
    {
        string currentDungeonID = GetCurrentDungeon().dungeonID;

        MakeDungeonDataIfNoneExist(currentDungeonID);
        return GetDungeonSaveData(currentDungeonID).GetPointsSpentInUpgrade(upgradeID);
    }

    /// <summary>
    /// Unknown upgrade IDs default to 100 points.
    /// </summary>
    public int GetMaxDungeonPointsForUpgrade(string upgradeID)
    {
        for (int i = 0; i < dungeonUpgrades.Count; i++)
        {
            if (dungeonUpgrades[i].upgradeID == upgradeID)
            {
                return dungeonUpgrades[i].maxPoints;
            }
        }
        return 100;
    }

    /// <summary>
    /// Effect equals amount per point times points spent in the current dungeon. Example: 0.01 per
    /// point with 5 points gives 0.05; if several entries share the ID, the last one wins.
    /// </summary>
    public float GetDungeonUpgradeEffectStat(string upgradeID)
    {
        float totalEffect = 0;
        foreach (DungeonUpgradeInfo upgrade in dungeonUpgrades)
        {
            if (upgrade.upgradeID == upgradeID)
            {
                totalEffect = upgrade.amountPerPoint * GetDungeonPointsSpentOnUpgrade(upgradeID);
            }
        }
        return totalEffect;
    }

    /// <summary>
    /// Unknown upgrade IDs are treated as not available in boss dungeons.
    /// </summary>
    public bool CanDungeonUpgradeAppearInBossDungeon(string upgradeID)
    {
        foreach (DungeonUpgradeInfo upgrade in dungeonUpgrades)
        {
            if (upgrade.upgradeID == upgradeID)
            {
                return upgrade.appearInBossDungeons;
            }
        }
        return false;
    }

    /// <summary>
    /// Spends points on the dungeon selected in the dungeon view menu, not on the dungeon currently
    /// being run.
    /// </summary>
    public void UpgradeDungeonEffect(string upgradeID, int amount)
    {
        string currentDungeonID = Singleton<MenuManager>.Instance.dungeonViewMenu.GetCurrentDungeonSelected().dungeonID;
        MakeDungeonDataIfNoneExist(currentDungeonID);
        GetDungeonSaveData(currentDungeonID).SpendUpgradePoint(upgradeID, amount);
    }

    /// <summary>
    /// Available points are the dungeon level minus points already spent: level 12 with 9 spent
    /// leaves 3.
    /// </summary>
    public int GetUpgradePointsOfDungeon(string dungeonID)
    {
        MakeDungeonDataIfNoneExist(dungeonID);

        int totalPointsAllocated = GetDungeonLevel(dungeonID);
        int pointsSpent = GetDungeonSaveData(dungeonID).GetTotalPointsSpentOnUpgrades();
        return (totalPointsAllocated - pointsSpent);
    }

    //Dungeon XP and Levels
    public int GainDungeonExp(string dungeonID, ExpGainAmountType expAmountType, int expAmountOverride = 0)
    {
        // Returns 0 at the level cap. Otherwise the base amount (2, 10 or 15, or an override) is
        // scaled by the guild bonus and the world rate, rounded at each step and clamped to at
        // least 1. Example: Normal 10 with a guild bonus of 0.2 gives 12, and a world rate of 1.5
        // gives 18.
        if (GetDungeonLevel(dungeonID) >= maxDungeonLevel)
        {
            return 0;
        }

        int expGiven = 10;
        switch (expAmountType)
        {
            case ExpGainAmountType.Little:
                expGiven = 2;
                break;
            case ExpGainAmountType.Normal:
                expGiven = 10;
                break;
            case ExpGainAmountType.High:
                expGiven = 15;
                break;
        }

        if (expAmountOverride > 0)
        {
            expGiven = expAmountOverride;
        }

        expGiven = Mathf.RoundToInt(expGiven * (1 + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("dungeonexp")));
        expGiven = Mathf.RoundToInt(expGiven * Singleton<SaveFile>.Instance.worldExperienceRate);
        expGiven = Mathf.Clamp(expGiven, 1, maxDungeonExp);

        // The threshold comes from the level before any experience is added, and the loop below
        // subtracts it once per level gained.
        int expAreaNeeded = GetDungeonExpNeeded(dungeonID);

        //first add the exp perhaps putting it over the edge for the next level up, then call the level upper and take it off the bit
        AddDungeonExp(dungeonID, expGiven);

        // Experience is added first and then spent on levels while it covers the threshold.
        // Example at level 4: the threshold is 250, so 260 experience becomes level 5 with 10
        // left; leveling stops at the cap.
        while (GetDungeonExp(dungeonID) >= expAreaNeeded && GetDungeonLevel(dungeonID) < maxDungeonLevel)
        {
            RemoveDungeonExp(dungeonID, expAreaNeeded);
            AddDungeonLevel(dungeonID, 1);
        }

        return expGiven;
    }

    private void AddDungeonExp(string dungeonID, int expAmount)
    {
        MakeDungeonDataIfNoneExist(dungeonID);
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            DungeonSaveData dungeonToUse = Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID];

            dungeonToUse.dungeonExp += expAmount;
            // Stored experience is clamped between 0 and the experience cap.
            dungeonToUse.dungeonExp = Mathf.Clamp(dungeonToUse.dungeonExp, 0, maxDungeonExp);
        }
    }

    private void RemoveDungeonExp(string dungeonID, int expAmount)
    {
        MakeDungeonDataIfNoneExist(dungeonID);
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            DungeonSaveData dungeonToUse = Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID];

            dungeonToUse.dungeonExp -= expAmount;
            dungeonToUse.dungeonExp = Mathf.Clamp(dungeonToUse.dungeonExp, 0, maxDungeonExp);
        }
    }

    private void AddDungeonLevel(string dungeonID, int levelAmount)
    {
        MakeDungeonDataIfNoneExist(dungeonID);
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            DungeonSaveData dungeonToUse = Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID];

            dungeonToUse.dungeonLevel += levelAmount;
            // Levels are clamped between 0 and maxDungeonLevel.
            dungeonToUse.dungeonLevel = Mathf.Clamp(dungeonToUse.dungeonLevel, 0, maxDungeonLevel);
        }
    }

    /// <summary>
    /// Speed is saved per dungeon, always for the current one.
    /// </summary>
    public void SetDungeonSpeed(int speedAmount)
    {
        string currentDungeonID = GetCurrentDungeon().dungeonID;
       
        MakeDungeonDataIfNoneExist(currentDungeonID);
       
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(currentDungeonID))
        {
            Singleton<SaveFile>.Instance.dungeonSaveDatas[currentDungeonID].dungeonSpeed = speedAmount;
        }
    }

    public void ClearCurrentDungeon()
    {
        ClearDungeon(currentDungeon.dungeonID);
    }

    /// <summary>
    /// Marks the dungeon cleared in its save data, creating it if needed, and advances quests tied
    /// to that dungeon.
    /// </summary>
    public void ClearDungeon(string dungeonID)
    {
        MakeDungeonDataIfNoneExist(dungeonID);
        Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID].ClearDungeon();
        Singleton<QuestManager>.Instance.IncrementQuest(GetDungeon(dungeonID));
    }

    /// <summary>
    /// Defaults to 1 when the current dungeon has no save entry yet, without creating one.
    /// </summary>
    public int GetDungeonSpeed()
    {
        string currentDungeonID = GetCurrentDungeon().dungeonID;
        
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(currentDungeonID))
        {
            return Singleton<SaveFile>.Instance.dungeonSaveDatas[currentDungeonID].dungeonSpeed;
        }

        return 1;
    }

    /// <summary>
    /// Side effect: reading a level of 100 or more grants the "SecondHome" achievement, so merely
    /// displaying such a level completes it.
    /// </summary>
    public int GetDungeonLevel(string dungeonID)
    {
        int returnAmount = 0;
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            returnAmount = Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID].dungeonLevel;
        }

        if (returnAmount >= 100)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("SecondHome");
        }

        return returnAmount;
    }

    /// <summary>
    /// Reads the level directly and so avoids GetDungeonLevel's achievement side effect.
    /// </summary>
    public bool IsDungeonMaxedOut(string dungeonID)
    {
        int returnAmount = 0;
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            returnAmount = Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID].dungeonLevel;
        }

        return returnAmount >= maxDungeonLevel;
    }

    public int GetDungeonExp(string dungeonID)
    {
        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            return Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID].dungeonExp;
        }
        return 0;
    }

    /// <summary>
    /// Needs 50 times the next level: level 4 needs 250 and level 100 needs 5050. Above 100 the
    /// amount doubles, so level 101 needs 50 * 102 * 2 = 10200.
    /// </summary>
    public int GetDungeonExpNeeded(string dungeonID)
    {
        int currentLevel = GetDungeonLevel(dungeonID);
        int levelAmount = Mathf.RoundToInt(((50) * (currentLevel + 1)));

        if (currentLevel > 100)
        {
            levelAmount *= 2;
        }

        return levelAmount;
    }

    /// <summary>
    /// The global unlock flag makes every dungeon count as cleared; otherwise a dungeon with no
    /// save entry has not been cleared.
    /// </summary>
    public bool HasDungeonBeenCleared(string dungeonID)
    {
        if (Singleton<GameplayManager>.Instance.allDungeonsUnlocked)
        {
            return true;
        }

        if (Singleton<SaveFile>.Instance.dungeonSaveDatas.ContainsKey(dungeonID))
        {
            return Singleton<SaveFile>.Instance.dungeonSaveDatas[dungeonID].HasDungeonBeenCleared();
        }

        return false;
    }
}
