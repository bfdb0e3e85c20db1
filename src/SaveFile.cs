/*
 * Holds one player's whole persistent game state (roster, loadouts, inventories, expeditions,
 * quests, town and guild progress, statistics and options) as a singleton that other systems read
 * and change directly. The constructor only allocates empty collections, and Initialize then fills
 * them with a new game's starting content. Expeditions are created from party loadouts, advanced
 * by a number of seconds, and caught up after a load using the gap between the stored timeSaved
 * text and the current clock. PartyLoadout and UtilityLoadout are small fixed-size slot lists that
 * write themselves to and read themselves from XML elements.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Linq;
using System;

public class SaveFile : Singleton<SaveFile>
{
    /// <summary>
    /// Both floor records start at 1 and are set back to 1 by Initialize; SetHighestAbyssCheckpoint
    /// only ever raises highestAbyssFloor.
    /// </summary>
    public int highestEndlessDungeonFloor = 1;
    public int highestAbyssFloor = 1;

    public Inventory inventory;

    /// <summary>
    /// A second Inventory, separate from inventory; the constructor gives each its own instance.
    /// </summary>
    public Inventory dungeonInventory;
    public List<Character> characterRoster;
    public List<PartyLoadout> partyLoadouts;
    public List<UtilityLoadout> utilityLoadouts;

    public Dictionary<string, DungeonSaveData> dungeonSaveDatas;

    public List<Expedition> expeditions;

    /// <summary>
    /// Three entries, set to [1,0,0] by InitializeCurrentPartyIndices; Initialize does not reset
    /// it.
    /// </summary>
    public List<int> currentPartyIndices;

    /// <summary>
    /// The text "none" marks that no god ability is equipped, and Initialize restores it.
    /// </summary>
    public string godAbilityEquipped = "none";
    /// <summary>
    /// Written by Initialize with DateTime.Now.ToString() and read back by
    /// UpdateExpeditionsAfterLoad through DateTime.Parse, so it must stay in a form that
    /// DateTime.Parse accepts.
    /// </summary>
    public string timeSaved;

    public List<string> tutorialsSeen;
    public bool skipTutorials;
    public bool sawEndCredits;
    public bool clearedTheMists;

    public Dictionary<string, int> questProgress;
    public List<string> questsAccepted;
    public List<string> questsCompleted;

    public List<string> achievementsCompleted;
    public List<string> achievementsRewardsClaimed;

    public Dictionary<string, int> townLocationLevels;
    public Dictionary<string, int> guildUpgradePoints;

    /// <summary>
    /// World modifiers default to 1.0 and 5 guild points; Initialize writes these same values back.
    /// </summary>
    public float worldExperienceRate = 1.0f;
    public float worldMonsterStrength = 1.0f;
    public float worldCurrencyRate = 1.0f;
    public float worldDropRate = 1.0f;
    public int worldGuildPoints = 5;

    public string guildName;
    public int guildQuestLevel;
    public int guildQuestExp;

    public int guildEmblemSymbolA;
    public int guildEmblemSymbolB;
    public int guildEmblemSymbolC;

    public bool guildEmblemFlip;

    public Color guildEmblemColorA;
    public Color guildEmblemColorB;
    public Color guildEmblemColorC;

    public string guildEmblemCustomID;

    public Dictionary<string, int> totalMonsterKills;
    public List<string> uniqueLegendaryCollection;

    public Dictionary<string, GodSaveData> godSaveDatas;
    public int godAbilityPower;

    /// <summary>
    /// Option fields get their defaults only from these initializers; Initialize leaves them, the
    /// guild name and the emblem fields as they are.
    /// </summary>
    public bool pauseInLootBagOption = true;
    public bool cameraBobInDungeonOption = true;
    public bool flashingEffectsOption = true;
    public bool autoLockLegendariesOption = true;
    public bool playEncounterMusicOption = true;
    public bool seeDamageNumbersOption = true;
    public int totalEffectsOption = 3;
    public bool soundEffectAudioOption = true;
    public int soundEffectVolumeOption = 100;
    public bool musicAudioOption = true;
    public int musicVolumeOption = 50;
    public int textTypeSpeedOption = 2;
    public bool fullscreenModeOption = true;
    public int fpsLimitOption = 120;
    public int partyTargetAiOption = 1;
    public bool autosaveOption = true;
    public bool showTooltipsOption = true;
    public bool characterDungeonAnimationsOption = true;

    public float controllerCursorSpeedOption = 1.0f;

    /// <summary>
    /// Lifetime guild counters kept as long; Initialize sets every one of them back to 0.
    /// </summary>
    public long guildDataTotalDungeonTime;
    public long guildDataTotalDungeonRuns;
    public long guildDataTotalDungeonFloors;
    public long guildDataTotalDungeonSuccesses;
    public long guildDataTotalDungeonFailures;
    public long guildDataTotalDungeonLevelUps;
    public long guildDataTotalDungeonExp;
    public long guildDataTotalDungeonEvents;
    public long guildDataTotalSecretEvents;
    public long guildDataTotalEncounters;
    public long guildDataTotalAmbushes;
    public long guildDataTotalAdvantages;
    public long guildDataTotalChestsOpened;
    public long guildDataTotalChestsUnlocked;
    public long guildDataTotalMimicsFound;
    public long guildDataTotalTrapsDisarmed;
    public long guildDataTotalTrapsSprung;
    public long guildDataTotalTreasureFloors;
    public long guildDataTotalItemsGained;
    public long guildDataTotalLegendariesFound;
    public long guildDataTotalBossKills;
    public long guildDataTotalEliteKills;
    public long guildDataTotalKills;
    public long guildDataTotalDeaths;
    public long guildDataTotalRevives;
    public long guildDataTotalDamageDealt;
    public long guildDataTotalDamageTaken;
    public long guildDataTotalHealing;
    public long guildDataTotalCrits;
    public long guildDataTotalAbilityUses;
    public long guildDataTotalBlocks;
    public long guildDataTotalDodges;
    public long guildDataTotalMisses;
    public long guildDataTotalStatusesGained;
    public long guildDataTotalSkillLevelUps;
    public long guildDataTotalSkillExpGained;
    public long guildDataTotalCurrencyGained;
    public long guildDataTotalCurrencySpent;
    public long guildDataTotalEquipmentUpgrades;
    public long guildDataTotalUtilityUses;

    public int internalOptionsVersionNumber;
    public bool seeBonusStatRangesOption;
    public bool showFPSOption;
    public bool reduceFPSUnfocusedOption;
    public bool muteWhileUnfocusedOption;
    public int resolutionWidthOption;
    public int resolutionHeightOption;
    public int cursorChoiceOption;
    public bool cursorTrailOption;
    public bool instantWorldCameraOption;
    public bool flipScreenOption;
    public bool autoLoseStalematesOption;
    public int uiScaleOption;

    /// <summary>
    /// Eight separate filter sets; lootFilterOptions is the one cloned for expeditions and
    /// consulted by CheckEquipFilter.
    /// </summary>
    public LootFilterOptions lootFilterOptions;
    public LootFilterOptions barteringFilterOptions;
    public LootFilterOptions dismantlingFilterOptions;
    public LootFilterOptions equipmentFilterOptions;
    public LootFilterOptions inventoryFilterOptions;
    public LootFilterOptions sellItemsFilterOptions;
    public LootFilterOptions bulkDismantleFilterOptions;
    public LootFilterOptions upgradingFilterOptions;

    /// <summary>
    /// Play time is split into hours, whole minutes and a seconds value that TotalPlayTime moves
    /// forward.
    /// </summary>
    public int totalPlayTimeHours;
    public int totalPlayTimeMinutes;
    public float totalPlayTimeSeconds;

    /// <summary>
    /// Allocates every collection and filter, so other code can add to them before Initialize or a
    /// load runs; no starting content is created here.
    /// </summary>
    public SaveFile()
    {
        characterRoster = new List<Character>();
        partyLoadouts = new List<PartyLoadout>();
        utilityLoadouts = new List<UtilityLoadout>();
        inventory = new Inventory();
        dungeonInventory = new Inventory();
        dungeonSaveDatas = new Dictionary<string, DungeonSaveData>();
        godSaveDatas = new Dictionary<string, GodSaveData>();
        questProgress = new Dictionary<string, int>();
        questsAccepted = new List<string>();
        questsCompleted = new List<string>();
        uniqueLegendaryCollection = new List<string>();
        achievementsCompleted = new List<string>();
        achievementsRewardsClaimed = new List<string>();
        townLocationLevels = new Dictionary<string, int>();
        guildUpgradePoints = new Dictionary<string, int>();
        totalMonsterKills = new Dictionary<string, int>();
        expeditions = new List<Expedition>();
        tutorialsSeen = new List<string>();

        lootFilterOptions = new LootFilterOptions();
        barteringFilterOptions = new LootFilterOptions();
        dismantlingFilterOptions = new LootFilterOptions();
        equipmentFilterOptions = new LootFilterOptions();
        inventoryFilterOptions = new LootFilterOptions();
        sellItemsFilterOptions = new LootFilterOptions();
        bulkDismantleFilterOptions = new LootFilterOptions();
        upgradingFilterOptions = new LootFilterOptions();

        InitializeCurrentPartyIndices();
    }

    /// <summary>
    /// Replaces the list with a new one rather than clearing it, so any earlier reference to the
    /// old list stops tracking this field.
    /// </summary>
    public void InitializeCurrentPartyIndices()
    {
        currentPartyIndices = new List<int>();
        currentPartyIndices.Add(1);
        currentPartyIndices.Add(0);
        currentPartyIndices.Add(0);
    }

    /// <summary>
    /// Resets this object to a fresh game: one main character, starting currency, eleven party
    /// loadouts, ten utility loadouts, and cleared quests, achievements, tutorials, town levels,
    /// kills and statistics.
    /// </summary>
    public void Initialize()
    {
        characterRoster.Clear();
        // The main character is made through CharacterMaker with the name "Hero" and the race
        // "waykin", then given an ID from AssignCharacterID.
        Character mainCharacter = Singleton<CharacterMaker>.Instance.CreateCharacter("Hero", Singleton<CharacterMaker>.Instance.GetRace("waykin"), 1);
        mainCharacter.characterType = CharacterType.MainCharacter;
        mainCharacter.characterID = Singleton<CharacterMaker>.Instance.AssignCharacterID();
        characterRoster.Add(mainCharacter);

        // The inventory is reset before currency is added, so the amount below is the full
        // starting balance: 9999999 when GameplayManager.startWithMaxGold is set, otherwise 800.
        inventory.ResetInventory();

        if (Singleton<GameplayManager>.Instance.startWithMaxGold)
        {
            inventory.ChangeCurrencyAmount(9999999);
        }
        else
        {
            inventory.ChangeCurrencyAmount(800);
        }

        partyLoadouts.Clear();
        // Loadout 0 is built with Setup(true), giving [0,0,0]; loadouts 1 to 10 get Setup(false),
        // giving [1,0,0].
        for (int p = 0; p < 11; p++)
        {
            PartyLoadout newLoadout = new PartyLoadout();
            newLoadout.Setup(p == 0);
            partyLoadouts.Add(newLoadout);
        }

        utilityLoadouts.Clear();
        for (int p = 0; p < 10; p++)
        {
            UtilityLoadout newLoadout = new UtilityLoadout();
            newLoadout.Setup();
            utilityLoadouts.Add(newLoadout);
        }
        // Fills the five slots of utility loadout 0 from the first five entries of
        // ItemDatabase.startingUtilities, which therefore needs at least five entries; the other
        // nine loadouts stay as five nulls.
        for (int u = 0; u < 5; u++)
        {
            utilityLoadouts[0].utilityItems[u] = Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.startingUtilities[u]);
        }

        expeditions.Clear();
        // Stamps the current time so that UpdateExpeditionsAfterLoad has a baseline to measure
        // elapsed time from.
        timeSaved = DateTime.Now.ToString();

        dungeonSaveDatas.Clear();
        godSaveDatas.Clear();

        questProgress.Clear();
        questsAccepted.Clear();
        questsCompleted.Clear();

        godAbilityEquipped = "none";

        uniqueLegendaryCollection.Clear();

        achievementsCompleted.Clear();
        achievementsRewardsClaimed.Clear();

        tutorialsSeen.Clear();
        skipTutorials = false;
        sawEndCredits = false;
        clearedTheMists = false;
        highestEndlessDungeonFloor = 1;
        highestAbyssFloor = 1;

        // The dictionary is cleared first, and the tavern and adventurerguild are then levelled up
        // through TownManager.
        townLocationLevels.Clear();
        Singleton<TownManager>.Instance.LevelUpLocation("tavern");
        Singleton<TownManager>.Instance.LevelUpLocation("adventurerguild");
        guildQuestLevel = 0;
        guildQuestExp = 0;

        guildUpgradePoints.Clear();
        totalMonsterKills.Clear();

        totalPlayTimeHours = 0;
        totalPlayTimeMinutes = 0;
        totalPlayTimeSeconds = 0;

        lootFilterOptions.Initialize();
        barteringFilterOptions.Initialize();
        dismantlingFilterOptions.Initialize();
        equipmentFilterOptions.Initialize();
        inventoryFilterOptions.Initialize();
        sellItemsFilterOptions.Initialize();
        bulkDismantleFilterOptions.Initialize();
        upgradingFilterOptions.Initialize();

        worldExperienceRate = 1.0f;
        worldMonsterStrength = 1.0f;
        worldCurrencyRate = 1.0f;
        worldDropRate = 1.0f;
        worldGuildPoints = 5;

        guildDataTotalDungeonTime = 0;
        guildDataTotalDungeonRuns = 0;
        guildDataTotalDungeonFloors = 0;
        guildDataTotalDungeonSuccesses = 0;
        guildDataTotalDungeonFailures = 0;
        guildDataTotalDungeonLevelUps = 0;
        guildDataTotalDungeonExp = 0;
        guildDataTotalDungeonEvents = 0;
        guildDataTotalSecretEvents = 0;
        guildDataTotalEncounters = 0;
        guildDataTotalAmbushes = 0;
        guildDataTotalAdvantages = 0;
        guildDataTotalChestsOpened = 0;
        guildDataTotalChestsUnlocked = 0;
        guildDataTotalMimicsFound = 0;
        guildDataTotalTrapsDisarmed = 0;
        guildDataTotalTrapsSprung = 0;
        guildDataTotalTreasureFloors = 0;
        guildDataTotalItemsGained = 0;
        guildDataTotalLegendariesFound = 0;
        guildDataTotalBossKills = 0;
        guildDataTotalEliteKills = 0;
        guildDataTotalKills = 0;
        guildDataTotalDeaths = 0;
        guildDataTotalRevives = 0;
        guildDataTotalDamageDealt = 0;
        guildDataTotalDamageTaken = 0;
        guildDataTotalHealing = 0;
        guildDataTotalCrits = 0;
        guildDataTotalAbilityUses = 0;
        guildDataTotalBlocks = 0;
        guildDataTotalDodges = 0;
        guildDataTotalMisses = 0;
        guildDataTotalStatusesGained = 0;
        guildDataTotalSkillLevelUps = 0;
        guildDataTotalSkillExpGained = 0;
        guildDataTotalCurrencyGained = 0;
        guildDataTotalCurrencySpent = 0;
        guildDataTotalEquipmentUpgrades = 0;
        guildDataTotalUtilityUses = 0;
    }

    /// <summary>
    /// Hands each call on to TotalPlayTime.
    /// </summary>
    void Update()
    {
        TotalPlayTime();
    }

    /// <summary>
    /// Adds Time.unscaledDeltaTime, so play time counts real seconds whatever Time.timeScale is.
    /// Once seconds passes 59 (for example 59.01), seconds is set to 0 and minutes goes up by one;
    /// minutes rolls into hours the same way when it passes 59.
    /// </summary>
    private void TotalPlayTime()
    {
        totalPlayTimeSeconds += Time.unscaledDeltaTime;
        if (totalPlayTimeSeconds > 59)
        {
            totalPlayTimeSeconds = 0;
            totalPlayTimeMinutes++;
            if (totalPlayTimeMinutes > 59)
            {
                totalPlayTimeMinutes = 0;
                totalPlayTimeHours++;
            }
        }
    }

    /// <summary>
    /// Linear search that returns the first roster entry with a matching characterID, or null when
    /// none matches.
    /// </summary>
    public Character GetCharacterInRoster(int id)
    {
        foreach (Character c in characterRoster)
        {
            if (c.characterID == id) return c;
        }
        return null;
    }

    /// <summary>
    /// Recomputes stats for every roster character first, then runs the ID pass below over the same
    /// roster.
    /// </summary>
    public void UpdateAllCharacters()
    {
        for (int i = 0; i < characterRoster.Count; i++)
        {
            characterRoster[i].UpdateStats();
        }

        //Because there's a bug with the ID's I made.
        foreach (Character character in characterRoster)
        {
            // When CharacterMaker reports another character with this ID, that other character is
            // given a new ID from AssignCharacterID, and the change is logged before and after.
            if (Singleton<CharacterMaker>.Instance.AnotherCharacterSharesID(character.characterID))
            {
                Character dupChar = Singleton<CharacterMaker>.Instance.GetCharacterThatSharesID(character.characterID);
                Debug.Log(string.Format("{0} was {1}", dupChar.GetName(), dupChar.characterID));
                dupChar.characterID = Singleton<CharacterMaker>.Instance.AssignCharacterID();
                Debug.Log(string.Format("{0} now {1}", dupChar.GetName(), dupChar.characterID));
            }
        }
    }

    /// <summary>
    /// Stores the current dungeon floor plus one only when that is higher than the stored value: on
    /// floor 7 with 5 stored it becomes 8, but 10 stored stays 10.
    /// </summary>
    public void SetHighestAbyssCheckpoint()
    {
        highestAbyssFloor = Mathf.Max(highestAbyssFloor, Singleton<DungeonManager>.Instance.GetCurrentDungeonFloor() + 1);
    }

    /// <summary>
    /// Builds an expedition for one party: three ID slots start at 0 and are overwritten by the
    /// loadout's IDs in order. The loadout must hold no more than three IDs, and partyNumber must
    /// be a valid index into partyLoadouts.
    /// </summary>
    public void StartExpedition(int partyNumber, string dungeonID, int timeAmount = 600)
    {
        Expedition newExpedition = new Expedition();

        newExpedition.partyCharacterIDs = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            newExpedition.partyCharacterIDs.Add(0);
        }

        PartyLoadout srcPartyLoadout = partyLoadouts[partyNumber];
        for (int i = 0; i < srcPartyLoadout.characterIDs.Count; i++)
        {
            newExpedition.partyCharacterIDs[i] = srcPartyLoadout.characterIDs[i];
        }

        newExpedition.dungeonID = dungeonID;
        newExpedition.fullTime = timeAmount;
        newExpedition.timeLeft = timeAmount;
        // The common rarity flag is set on the object returned by CreateClone, not on
        // lootFilterOptions itself.
        newExpedition.filter = Singleton<SaveFile>.Instance.lootFilterOptions.CreateClone();
        newExpedition.filter.SetRarityFilter("common", true);

        expeditions.Add(newExpedition);
    }

    /// <summary>
    /// Combines three loadouts into nine ID slots: party 1 fills 0–2, party 2 fills 3–5 and party 3
    /// fills 6–8. Each loadout needs at least three IDs, which Setup always gives.
    /// </summary>
    public void StartBigExpedition(int partyNumber1, int partyNumber2, int partyNumber3, string dungeonID, int timeAmount = 600)
    {
        Expedition newExpedition = new Expedition();

        newExpedition.partyCharacterIDs = new List<int>();
        for (int i = 0; i < 9; i++)
        {
            newExpedition.partyCharacterIDs.Add(0);
        }

        PartyLoadout srcPartyLoadout1 = partyLoadouts[partyNumber1];
        PartyLoadout srcPartyLoadout2 = partyLoadouts[partyNumber2];
        PartyLoadout srcPartyLoadout3 = partyLoadouts[partyNumber3];

        newExpedition.partyCharacterIDs[0] = srcPartyLoadout1.characterIDs[0];
        newExpedition.partyCharacterIDs[1] = srcPartyLoadout1.characterIDs[1];
        newExpedition.partyCharacterIDs[2] = srcPartyLoadout1.characterIDs[2];
        newExpedition.partyCharacterIDs[3] = srcPartyLoadout2.characterIDs[0];
        newExpedition.partyCharacterIDs[4] = srcPartyLoadout2.characterIDs[1];
        newExpedition.partyCharacterIDs[5] = srcPartyLoadout2.characterIDs[2];
        newExpedition.partyCharacterIDs[6] = srcPartyLoadout3.characterIDs[0];
        newExpedition.partyCharacterIDs[7] = srcPartyLoadout3.characterIDs[1];
        newExpedition.partyCharacterIDs[8] = srcPartyLoadout3.characterIDs[2];

        newExpedition.dungeonID = dungeonID;
        newExpedition.fullTime = timeAmount;
        newExpedition.timeLeft = timeAmount;
        newExpedition.filter = Singleton<SaveFile>.Instance.lootFilterOptions.CreateClone();
        newExpedition.filter.SetRarityFilter("common", true);

        expeditions.Add(newExpedition);
    }

    /// <summary>
    /// Removes the first matching entry from expeditions; when the expedition is not in the list,
    /// nothing changes.
    /// </summary>
    public void EndExpedition(Expedition expeditionToEnd)
    {
        expeditions.Remove(expeditionToEnd);
    }

    /// <summary>
    /// Advances every active expedition by the same number of seconds, 1 when no value is given.
    /// </summary>
    public void ProgressExpeditions(int timePassed = 1)
    {
        for (int i = 0; i < expeditions.Count; i++)
        {
            expeditions[i].Progress(timePassed);
        }
    }

    /// <summary>
    /// Catches expeditions up for the time spent away. A save made two hours ago gives 7200
    /// seconds; a clock earlier than timeSaved gives a negative gap, which is clamped to 0, and
    /// gaps above 999999 are cut to 999999.
    /// </summary>
    public void UpdateExpeditionsAfterLoad()
    {
        DateTime lastTime = DateTime.Parse(timeSaved);
        DateTime now = DateTime.Now;
        int diffInSeconds = (int)now.Subtract(lastTime).TotalSeconds;
        diffInSeconds = Mathf.Clamp(diffInSeconds, 0, 999999);
        ProgressExpeditions(diffInSeconds);
    }

    /// <summary>
    /// Passes the item to lootFilterOptions, so only the main loot filter decides the result.
    /// </summary>
    public bool CheckEquipFilter(EquipItemObject equipItem)
    {
        return lootFilterOptions.CheckEquipFilter(equipItem);
    }
}

/// <summary>
/// Three character IDs for one party, with 0 marking an empty slot.
/// </summary>
public class PartyLoadout : IXml
{
    public List<int> characterIDs;

    /// <summary>
    /// Starts as [0 placeholder replaced by 1, 0, 0] through Setup(false); Initialize calls Setup
    /// again to choose blank or not.
    /// </summary>
    public PartyLoadout()
    {
        characterIDs = new List<int>();
        Setup(false);
    }

    /// <summary>
    /// Clears the list and always leaves exactly three entries: [0,0,0] when blankParty is true,
    /// [1,0,0] when it is false.
    /// </summary>
    public void Setup(bool blankParty)
    {
        characterIDs.Clear();
        characterIDs.Add(blankParty ? 0 : 1);
        characterIDs.Add(0);
        characterIDs.Add(0);
    }

    /// <summary>
    /// Sets to 0 every one of the three slots that holds the ID, so an ID placed twice is removed
    /// from both slots; the list needs at least three entries.
    /// </summary>
    public void RemoveIDFromParty(int idToRemove)
    {
        if (characterIDs[0] == idToRemove) characterIDs[0] = 0;
        if (characterIDs[1] == idToRemove) characterIDs[1] = 0;
        if (characterIDs[2] == idToRemove) characterIDs[2] = 0;
    }

    /// <summary>
    /// A null element leaves the loadout unchanged; an element not named "partyloadout" throws, so
    /// a save must pass the element SaveToXml produced.
    /// </summary>
    public void LoadFromXml(XElement element)
    {
        if (element == null)
            return;
        if (!element.NameEquals("partyloadout"))
            throw new Exception("Node is not a correct node.");

        element.LoadIntList(characterIDs, "characterids");
    }

    /// <summary>
    /// Writes the IDs under "characterids" inside a "partyloadout" element, the same names
    /// LoadFromXml reads.
    /// </summary>
    public XElement SaveToXml()
    {
        XElement element = new XElement("partyloadout");
        element.AddBuiltInList(characterIDs, "characterids");

        return element;
    }
}

/// <summary>
/// Five utility item slots in which null marks an empty slot.
/// </summary>
public class UtilityLoadout : IXml
{
    public List<EquipItemObject> utilityItems;

    public UtilityLoadout()
    {
        utilityItems = new List<EquipItemObject>();
        Setup();
    }

    public void Setup()
    {
        utilityItems.Clear();
        for (int u = 0; u < 5; u++)
        {
            utilityItems.Add(null);
        }
    }

    /// <summary>
    /// Expects the root name "utilityloadouts", the same name SaveToXml writes; a null element
    /// leaves the items unchanged.
    /// </summary>
    public void LoadFromXml(XElement element)
    {
        if (element == null)
            return;
        if (!element.NameEquals("utilityloadouts"))
            throw new Exception("Node is not a correct node.");

        LoadUtilityItems(element);
    }

    /// <summary>
    /// Without a "utilityitems" child the current items are kept. Otherwise Setup first resets all
    /// five slots to null, and each child is placed by its itemindex attribute, which must be 0–4;
    /// a missing index defaults to 0 and a missing isnull to false.
    /// </summary>
    void LoadUtilityItems(XElement parentelement)
    {
        XElement element = parentelement.Element("utilityitems");
        if (element == null)
            return;

        Setup();
        foreach (XElement itemElement in element.Elements())
        {
            bool isNull = itemElement.LoadBoolAttribute("isnull", false);
            int itemIndex = itemElement.LoadIntAttribute("itemindex", 0);
            if (isNull)
            {
                utilityItems[itemIndex] = null;
            }
            else
            {
                EquipItemObject item = new EquipItemObject();
                item.LoadFromXml(itemElement);
                utilityItems[itemIndex] = item;
            }
        }
    }

    public XElement SaveToXml()
    {
        XElement element = new XElement("utilityloadouts");

        SaveUtilityItems(element);

        return element;
    }

    /// <summary>
    /// Writes one child for every slot, including empty ones as a "null" element, each carrying
    /// isnull and its slot index, so loading puts every item back in the same position.
    /// </summary>
    void SaveUtilityItems(XElement parentelement)
    {
        XElement element = new XElement("utilityitems");
        parentelement.Add(element);
        for (int i = 0; i < utilityItems.Count; i++)
        {
            XElement itemElement = null;
            if (utilityItems[i] == null)
            {
                itemElement = new XElement("null");
                itemElement.AddNewAttribute(true, "isnull");
            }
            else
            {
                itemElement = utilityItems[i].SaveToXml();
                itemElement.AddNewAttribute(false, "isnull");
            }
            itemElement.AddNewAttribute(i, "itemindex");
            element.Add(itemElement);
        }
    }
}


/// <summary>
/// Singleton that only holds references to the world settings, character creation and guild
/// creation menus.
/// </summary>
public class SaveInitializationLinkHelper : Singleton<SaveInitializationLinkHelper>
{
    public WorldSettingsMenu WorldSettingsMenu;
    public CharacterCreationMenu CharacterCreationMenu;
    public GuildCreationMenu GuildCreationMenu;
}
