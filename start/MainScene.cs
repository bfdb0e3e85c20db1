using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The game's two scenes built in code: the splash (scene 0) and the main scene (scene 1), the
/// way the Unity scenes hold them: one object a manager, MenuManager with its menus as children,
/// the links between them, the lists as long as the code indexes them, the data assets.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The lists of the scene's parts that the code indexes past what it fills itself, with the
    /// length it needs (the highest index read, or the number of tabs, pages or categories).
    /// </summary>
    static readonly Dictionary<string, int> ListLengths = new Dictionary<string, int>
    {
        { "AchievementManager.achievementNotifications", 3 },
        { "AchievementMenu.achievementCategoryNotifications", 5 },
        { "AchievementMenu.categoryButtonImages", 6 },
        { "AchievementMenu.dataStatsNumberTexts", 40 },
        { "AbilityMenu.sortButtonImages", 4 },
        { "BeastiaryMenu.monsterStatNameTexts", 21 },
        { "BeastiaryMenu.monsterStatNumberTexts", 21 },
        { "ChangeLootFilterMenu.filterButtonSymbols", 8 },
        { "ChangeLootFilterMenu.filterButtonImages", 8 },
        { "CharacterCreationMenu.categoryButtons", 4 },
        { "CharacterCreationMenu.colorButtonImages", 3 },
        { "CharacterCreationMenu.raceInfoAbilityIcons", 3 },
        { "CharacterCreationMenu.raceInfoAbilityDescriptions", 3 },
        { "CharacterStatsMenu.raceInfoAbilityIcons", 3 },
        { "CharacterStatsMenu.raceInfoAbilityDescriptions", 3 },
        { "CharacterStatsMenu.dataAmounts", 22 },
        { "CharacterStatsMenu.statSections", 2 },
        { "CharacterStatsMenu.categoryButtons", 2 },
        { "DescriptionMenu.characterDescriptionPerkIcons", 3 },
        { "DescriptionMenu.characterDescriptionPerkDescriptions", 3 },
        { "DescriptionMenu.monsterStatNameTexts", 21 },
        { "DescriptionMenu.monsterStatNumberTexts", 21 },
        { "DisplayPopupNumber.numberParents", 6 },
        { "DisplayPopupNumber.numberTexts", 6 },
        { "DungeonResultsMenu.partyPageArrows", 2 },
        { "DungeonResultsMenu.sectionButtonImages", 3 },
        { "DungeonResultsMenu.sectionPanels", 3 },
        { "DungeonSelectMenu.topButtonImages", 3 },
        { "DungeonSelectMenu.mistButtonCrystals", 5 },
        { "DungeonSelectMenu.mistPanelBigCrystals", 5 },
        { "DungeonSelectMenu.mistPanelGodIcons", 5 },
        { "DungeonSelectMenu.mistPanelGodPlusTexts", 5 },
        { "DungeonSelectMenu.mistPanelTopTinyCrystals", 7 },
        { "DungeonSelectMenu.mistPanelBottomTinyCrystals", 6 },
        { "DungeonViewMenu.mainButtonImages", 6 },
        { "DungeonViewMenu.dungeonUpgradeButtons", 12 },
        { "DungeonViewMenu.lootFilterRarityImages", 7 },
        { "DungeonViewMenu.godAbilitySelectButtons", 6 },
        { "DungeonViewMenu.endlessDungeonFloorButtons", 10 },
        { "DungeoningMenu.speedButtonIcons", 5 },
        { "DungeoningMenu.speedButtonImages", 5 },
        { "DungeoningMenu.speedButtonLevelRequirementIcons", 5 },
        { "EquipmentMenu.statsCategoryButtonImages", 4 },
        { "GodsShrineMenu.favorButtons", 3 },
        { "GuildCreationMenu.guildEmblemImages", 3 },
        { "GuildCreationMenu.colorButtonImages", 3 },
        { "InventoryClickModeButton.buttonIcons", 3 },
        { "LocationWindowMenu.upgradeCostsTexts", 3 },
        { "LocationWindowMenu.upgradeCostsIcons", 3 },
        { "LocationWindowMenu.materialCostIconButtons", 2 },
        { "PerksMenuButton.availablePips", 5 },
        { "PipsSelectionIndicator.pipImages", 8 },
        { "QuestMenu.questMenuButtonNotifications", 4 },
        { "SkillTrainingUpgradeButton.costs", 3 },
        { "TooltipMenu.adventurerStats", 12 },
        { "TooltipMenu.monsterStatNameTexts", 21 },
        { "TooltipMenu.monsterStatNumberTexts", 21 },
        { "UpgradeEquipmentButton.upgradeCostsTexts", 3 },
        { "UpgradeEquipmentButton.upgradeCostsIcons", 3 },
        { "UpgradingEquipmentMenu.upgradeButtons", 14 },
        { "UpgradingEquipmentMenu.rerollModsUpgradeCostsTexts", 3 },
        { "UpgradingEquipmentMenu.rerollModsUpgradeCostsIcons", 3 },
        { "UpgradingEquipmentMenu.specificModsUpgradeCostsTexts", 3 },
        { "UpgradingEquipmentMenu.specificModsUpgradeCostsIcons", 3 },
        { "UpgradingEquipmentMenu.specificModCostsTexts", 3 },
        { "UpgradingEquipmentMenu.specificModCostsIcons", 3 },
    };

    public static void RegisterScenes()
    {
        GameData.RegisterResources();
        UnityEngine.SceneManagement.SceneManager.RegisterScene(0, "BeforeMainMenu", BuildSplash);
        UnityEngine.SceneManagement.SceneManager.RegisterScene(1, "Main", BuildMainScene);
    }

    public static void BuildSplash()
    {
        BeforeMainMenuScreen splash = new GameObject("BeforeMainMenuScreen").AddComponent<BeforeMainMenuScreen>();
        splash.nextSceneToLoad = 1;
        splash.nextScreenTimer = 2f;
    }

    public static void BuildMainScene()
    {
        GameData data = GameData.Create();
        SceneLinker.Clear();
        SceneLinker.Assets.AddRange(data.assets);
        foreach (KeyValuePair<string, int> length in ListLengths)
        {
            SceneLinker.Lengths[length.Key] = length.Value;
        }

        // MenuManager first: linking it makes its menus, which the other managers then point at.
        MenuManager menuManager = SceneLinker.Create<MenuManager>();
        SaveFile saveFile = SceneLinker.Create<SaveFile>();
        SaveManager saveManager = SceneLinker.Create<SaveManager>();
        SceneLinker.Create<SaveInitializationLinkHelper>();
        SceneLinker.Create<ButtonMappingManager>();
        SceneLinker.Create<LocaleManager>();
        ItemDatabase itemDatabase = SceneLinker.Create<ItemDatabase>();
        SkillDatabase skillDatabase = SceneLinker.Create<SkillDatabase>();
        StatDatabase statDatabase = SceneLinker.Create<StatDatabase>();
        AbilityDatabase abilityDatabase = SceneLinker.Create<AbilityDatabase>();
        StatusEffectDatabase statusEffectDatabase = SceneLinker.Create<StatusEffectDatabase>();
        CharacterMaker characterMaker = SceneLinker.Create<CharacterMaker>();
        EquipMaker equipMaker = SceneLinker.Create<EquipMaker>();
        GuildManager guildManager = SceneLinker.Create<GuildManager>();
        TownManager townManager = SceneLinker.Create<TownManager>();
        GodsManager godsManager = SceneLinker.Create<GodsManager>();
        QuestManager questManager = SceneLinker.Create<QuestManager>();
        AchievementManager achievementManager = SceneLinker.Create<AchievementManager>();
        TutorialManager tutorialManager = SceneLinker.Create<TutorialManager>();
        ExpeditionManager expeditionManager = SceneLinker.Create<ExpeditionManager>();
        MasteryManager masteryManager = SceneLinker.Create<MasteryManager>();
        SceneLinker.Create<ModdingManager>();
        SceneLinker.Create<ModdingUIManager>();
        ModLoader modLoader = SceneLinker.Create<ModLoader>();
        AudioManager audioManager = SceneLinker.Create<AudioManager>();
        SceneLinker.Create<CameraController>().gameObject.AddComponent<Camera>();
        DungeonManager dungeonManager = SceneLinker.Create<DungeonManager>();
        BattleManager battleManager = SceneLinker.Create<BattleManager>();
        SceneLinker.Create<EffectsParentManager>();
        SceneLinker.Create<TooltipMenu>();
        SelectionCursor selectionCursor = SceneLinker.Create<SelectionCursor>();
        SceneLinker.Create<EventSystem>();
        SceneLinker.Create<InventoryMenuManager>();
        SceneLinker.Create<CheatManager>();
        SceneLinker.Create<FocusFrameCapper>();
        GameplayManager gameplayManager = SceneLinker.Create<GameplayManager>();
        SceneLinker.LinkAll();
        Prefabs.Add(data, gameplayManager, battleManager, dungeonManager);

        // The data assets the inspector holds.
        menuManager.menusDatabaseList = data.menus;
        itemDatabase.itemDatabaseList = data.items;
        itemDatabase.equipItemDatabaseList = data.equipment;
        itemDatabase.equipTypeDatabaseList = data.equipTypes;
        itemDatabase.startingUtilities = data.startingUtilities;
        itemDatabase.baseItemValuesPerTier = data.valuesPerTier;
        itemDatabase.baseEquipmentValuesPerTier = data.valuesPerTier;
        skillDatabase.skillDatabaseList = data.skills;
        skillDatabase.perkDatabaseList = data.perks;
        statDatabase.statDatabaseList = data.stats;
        statDatabase.potionStatDatabaseList = data.potionStats;
        statDatabase.expeditionPowerStatInfo = data.expeditionPowerStat;
        abilityDatabase.abilityDatabaseList = data.abilities;
        statusEffectDatabase.statusEffectDatabaseList = data.statusEffects;
        characterMaker.characterStartingTitlesDatabase = data.titles;
        characterMaker.characterRaceDatabase = data.races;
        characterMaker.monsterRaceDatabase = data.monsters;
        characterMaker.customizationColorDatabase = data.colors;
        characterMaker.powerLevelingScale = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(10f, 2f));
        gameplayManager.playTextCutscenes = true;
        gameplayManager.playTutorials = true;
        equipMaker.equipRarities = data.rarities;
        equipMaker.uniqueLegendaryRarity = data.uniqueLegendaryRarity;
        equipMaker.equipPlusModifiers = data.plusModifiers;
        guildManager.guildUpgradeDatabaseList = data.guildUpgrades;
        guildManager.guildEmblemLayerA = data.sprites;
        guildManager.guildEmblemLayerB = data.sprites;
        guildManager.guildEmblemLayerC = data.sprites;
        townManager.locationsList = data.locations;
        townManager.townWeatherDatabase = data.weathers;
        godsManager.godDatabaseList = data.gods;
        godsManager.godAbilityDatabaseList = data.godAbilities;
        questManager.questDatabaseList = data.quests;
        questManager.questRankDisplays = data.questRankDisplays;
        achievementManager.achievementDatabase = data.achievements;
        tutorialManager.tutorialDatabase = data.tutorials;
        masteryManager.masteryColors = data.colors;
        dungeonManager.dungeonDatabase = data.dungeons;
        dungeonManager.bossDungeonDatabase = data.bossDungeons;
        dungeonManager.postgameDungeonDatabase = new List<DungeonInfo>();
        dungeonManager.expeditionDungeonDatabase = data.dungeons;
        dungeonManager.dungeonStyleDatabase = data.dungeonStyles;
        dungeonManager.dungeonUpgrades = data.dungeonUpgrades;
        dungeonManager.bossEvent = data.bossEvent;
        dungeonManager.bossChest1 = data.bossChest;
        dungeonManager.bossChest2 = data.bossChest;
        dungeonManager.abyssCheckpointEvent = data.bossChest;
        dungeonManager.mimicMonster = data.monsters[0];
        dungeonManager.endlessDungeonMonsters = data.monsters;
        dungeonManager.endlessDungeonMonsterAbilities = data.abilities;
        dungeonManager.endlessDungeonMonsterPerks = data.perks;
        selectionCursor.cursorSprites = data.sprites;
        audioManager.soundList = Sounds(audioManager.transform, data.soundIDs);
        audioManager.songList = data.songs;
        audioManager.ambienceList = data.songs;

        // The loading text shows on the mod loader's panel, hidden with it.
        modLoader.Pane.loadingText.transform.SetParent(modLoader.Pane.panel.transform);

        // The lists that the code indexes, as long as it indexes them.
        SceneLinker.FillList(audioManager, "soundEffectAudioSources", 100);
        SceneLinker.FillList(menuManager.titleMenu, "loadFileButtons", 5, menuManager.titleMenu.menuPanel.transform);

        // Menus and popups start closed; MenuManager opens them. Managers wake in scene order,
        // GameplayManager last so that its Start opens the title menu.
        List<GameObject> managers = new List<GameObject>();
        foreach (Component component in SceneLinker.Shared)
        {
            if (component is MainMenu)
            {
                component.gameObject.SetActive(false);
            }
            if (component.transform.parent == null && component != gameplayManager)
            {
                managers.Add(component.gameObject);
            }
        }
        foreach (MonoBehaviour closed in new MonoBehaviour[] { menuManager.descriptionMenu, menuManager.textCutsceneMenu, menuManager.nameInputMenu,
            menuManager.changeCharacterMenu, menuManager.changeUtilityPackMenu, menuManager.tutorialMenu, menuManager.optionsMenu,
            menuManager.quitMenu, menuManager.currencyPanel, menuManager.overviewPanel })
        {
            closed.gameObject.SetActive(false);
        }
        managers.Add(gameplayManager.gameObject);
        foreach (GameObject manager in managers)
        {
            manager.SetActive(true);
        }
    }

    /// <summary>
    /// One sound a sound ID, each with its own source, as the AudioManager's inspector lists them.
    /// </summary>
    static List<AudioManager.Sound> Sounds(Transform parent, List<string> soundIDs)
    {
        List<AudioManager.Sound> sounds = new List<AudioManager.Sound>();
        foreach (string soundID in soundIDs)
        {
            GameObject source = new GameObject(soundID);
            source.transform.SetParent(parent);
            sounds.Add(new AudioManager.Sound { soundID = soundID, audioSource = source.AddComponent<AudioSource>() });
        }
        return sounds;
    }
}
