/*
 * Builds the game's two scenes in code and registers them by index: a splash that hands on to
 * scene 1, and the main scene. BuildMainScene works in a fixed order. It resets the static
 * SceneLinker and loads it with the data's assets and the list lengths, creates every manager, and
 * links them all. It then hands the GameData lists to the databases and managers, fills the
 * remaining lists, and rewires a few animators. Next the Town, Character, Inventory and Dungeon
 * helpers run, followed by PlaceParts and Hide. Last, the managers are activated with
 * GameplayManager at the end. Each later step reads objects or lists that an earlier step made, so
 * reordering the steps breaks references.
 */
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
        { "AbilityMenu.abilityEquipButtons", 5 },
        { "AbilityMenu.abilityButtons", 12 },
        { "AbilityMenu.abilityCategoryButtonIcons", 15 },
        { "AbilityMenu.stats", 23 },
        { "BeastiaryMenu.monsterStatNameTexts", 21 },
        { "BeastiaryMenu.monsterStatNumberTexts", 21 },
        { "ChangeLootFilterMenu.filterButtonSymbols", 8 },
        { "ChangeLootFilterMenu.filterButtonImages", 8 },
        { "CharacterCreationMenu.categoryButtons", 4 },
        { "CharacterCreationMenu.colorButtonImages", 3 },
        { "CharacterCreationMenu.raceInfoAbilityIcons", 3 },
        { "CharacterCreationMenu.raceInfoAbilityDescriptions", 3 },
        { "CharacterCreationMenu.skills", 22 },
        { "CharacterCreationMenu.stats", 41 },
        { "CharacterCreationMenu.customizationColorButtons", 3 },
        { "CharacterStatsMenu.raceInfoAbilityIcons", 3 },
        { "CharacterStatsMenu.raceInfoAbilityDescriptions", 3 },
        { "CharacterStatsMenu.dataAmounts", 22 },
        { "CharacterStatsMenu.statSections", 6 },
        { "CharacterStatsMenu.categoryButtons", 6 },
        { "DescriptionMenu.characterDescriptionPerkIcons", 3 },
        { "DescriptionMenu.characterDescriptionPerkDescriptions", 3 },
        { "DescriptionMenu.characterDescriptionSkills", 23 },
        { "DescriptionMenu.monsterStatNameTexts", 21 },
        { "DescriptionMenu.monsterStatNumberTexts", 21 },
        { "DescriptionMenu.monsterAbilityButtons", 5 },
        { "DescriptionMenu.dismantlePossibleItems", 3 },
        { "DisplayPopupNumber.numberParents", 6 },
        { "DisplayPopupNumber.numberTexts", 6 },
        { "DungeonResultsMenu.partyPageArrows", 2 },
        { "DungeonResultsMenu.sectionButtonImages", 3 },
        { "DungeonResultsMenu.sectionPanels", 3 },
        { "DungeonSelectMenu.topButtonImages", 5 },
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
        { "DungeoningMenu.dungeoningPartyCards", 3 },
        { "DungeoningMenu.bossingPartyCards", 9 },
        { "DungeoningMenu.itemLootGainedIcons", 12 },
        { "DungeoningMenu.questLogObjectives", 4 },
        { "DungeoningMenu.dungeoningUtilityBeltItem", 5 },
        { "DungeoningMenu.bossingUtilityBeltItem", 10 },
        { "DungeoningMenu.godExpStatuses", 5 },
        { "DungeonSelectMenu.dungeonSelectButtons", 4 },
        { "DungeonSelectMenu.bossDungeonSelectButtons", 2 },
        { "DungeonSelectMenu.postgameDungeonSelectButtons", 2 },
        { "DungeonViewMenu.dungeoningPartyCards", 3 },
        { "DungeonViewMenu.dungeoningPartyCardsOverview", 3 },
        { "DungeonViewMenu.bossingPartyCards", 9 },
        { "DungeonViewMenu.bossingPartyCardsOverview", 9 },
        { "DungeonViewMenu.bossingPartyTexts", 3 },
        { "DungeonViewMenu.utilityLoadoutDisplays", 5 },
        { "DungeonViewMenu.utilityLoadoutDisplaysBoss", 5 },
        { "DungeonViewMenu.utilityLoadoutDisplaysOverview", 5 },
        { "DungeonViewMenu.utilityLoadoutDisplaysBossOverview", 5 },
        { "DungeonViewMenu.dungeonViewItemButtons", 8 },
        { "DungeonViewMenu.monsterViewButtons", 8 },
        { "DungeonViewMenu.endlessDungeonFloorButtonGroups", 1 },
        { "CharacterCard.abilityCards", 5 },
        { "StatusEffectSymbol.statusEffectSymbolIcons", 6 },
        { "DungeonResultsMenu.characterCards", 9 },
        { "DungeonResultsMenu.dpsFaces", 9 },
        { "DungeonResultsMenu.dpsTexts", 9 },
        { "DungeonResultsMenu.partyPages", 3 },
        { "DungeonResultsMenu.monsterViewButtons", 8 },
        { "EliteEnemyEffect.effectImages", 2 },
        { "EquipmentMenu.statsCategoryButtonImages", 4 },
        { "EquipmentMenu.equipButtons", 8 },
        { "EquipmentMenu.stats", 41 },
        { "EquipmentMenu.equipBestSettingButtons", 10 },
        { "EquipmentMenu.equipBestStatButtonTexts", 8 },
        { "ItemUtilityEquipMenu.equipButtons", 5 },
        { "ChangeUtilityPackMenu.utilityLoadoutButtons", 10 },
        { "ChangeUtilityPackButton.utilityItemDisplays", 5 },
        { "InventoryMenu.inventoryButtons", 30 },
        { "MaterialsInventoryPanel.inventoryButtons", 20 },
        { "UpgradingEquipmentMenu.equipButtons", 8 },
        { "UpgradingEquipmentMenu.utilityButtons", 5 },
        { "DismantlingMenu.itemsGained", 3 },
        { "GodsShrineMenu.favorButtons", 3 },
        { "GodsShrineMenu.godShrineButtons", 5 },
        { "GodsShrineMenu.godShrineWorldObjects", 5 },
        { "GodsShrineMenu.upgradeBars", 2 },
        { "GodShrineWorldObject.statuePedestalStates", 3 },
        { "GuildChessboardMenu.upgradeButtons", 34 },
        { "GuildCreationMenu.guildEmblemImages", 3 },
        { "GuildCreationMenu.colorButtonImages", 3 },
        { "GuildCreationMenu.customizationColorButtons", 3 },
        { "GuildCreationMenu.customizationGuildEmblemButtons", 12 },
        { "InventoryClickModeButton.buttonIcons", 3 },
        { "LocationWindowMenu.upgradeCostsTexts", 3 },
        { "OptionsMenu.categoryButtonImages", 4 },
        { "OptionsMenu.categoryPanels", 4 },
        { "LocationWindowMenu.upgradeCostsIcons", 3 },
        { "LocationWindowMenu.materialCostIconButtons", 2 },
        { "MenuManager.godShrineLookatTargets", 5 },
        { "PerksMenuButton.availablePips", 5 },
        { "PerksMenu.equippedPerkButtons", 6 },
        { "PerksMenu.categoryPerkButtons", 23 },
        { "PerksMenu.perksPerkButtons", 5 },
        { "RosterMenu.partyButtons", 3 },
        { "RosterMenu.rosterMenuButtons", 20 },
        { "RosterMenuButton.bestSkillIcons", 6 },
        { "CharacterStatsMenu.characterStatsSkills", 22 },
        { "CharacterStatsMenu.stats", 41 },
        { "PipsSelectionIndicator.pipImages", 8 },
        { "QuestMenu.questMenuButtonNotifications", 4 },
        { "QuestMenu.rankLetterDisplays", 13 },
        { "AchievementMenu.achievementButtons", 12 },
        { "BeastiaryMenu.monsterViewButtons", 8 },
        { "BeastiaryMenu.monsterDefeatThresholdPips", 10 },
        { "BeastiaryMenu.monsterAbilityButtons", 5 },
        { "ExpeditionMenu.expeditionSelectButtons", 4 },
        { "ExtraInfoMenu.extraInfoButtons", 20 },
        { "ExtraInfoMenu.categoryButtonImages", 3 },
        { "ExpeditionMenu.partyPanels", 8 },
        { "ExpeditionMenu.cancelExpeditionFaceDisplays", 9 },
        { "ExpeditionPartyPanel.faceDisplays", 3 },
        { "ExpeditionPartyPanel.characterInfoTexts", 3 },
        { "ExpeditionPartyPanel.faceDisplaysBoss", 9 },
        { "ExpeditionPartyPanel.characterInfoTextsBoss", 9 },
        { "ExpeditionSelectButton.featuredItemImages", 4 },
        { "SkillTrainingUpgradeButton.costs", 3 },
        { "TooltipMenu.adventurerStats", 17 },
        { "TooltipMenu.adventurerSkills", 23 },
        { "TooltipMenu.dismantlePossibleItems", 3 },
        { "TooltipMenu.monsterStatNameTexts", 21 },
        { "TooltipMenu.monsterStatNumberTexts", 21 },
        { "TutorialMenu.tutorialScreenImages", 3 },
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

    /// <summary>
    /// The parts that sit on an object the code shows and hides, as the game's layout has them:
    /// "Class.object" -> the fields of the same class that are its children (see
    /// SceneLinker.PlaceParts: a list object takes a list part element by element).
    /// </summary>
    static readonly Dictionary<string, string> Parts = new Dictionary<string, string>
    {
        { "AbilityMenu.sortAbilitiesPanel", "sortButtonImages" },
        { "AchievementButton.claimBackground", "claimText" },
        { "AchievementButton.currencyRewardIcon", "rewardText" },
        { "AchievementMenu.totalStatsPanel", "dataStatsNumberTexts" },
        { "BarteringMenu.buyAllButtonObject", "buyAllButtonImage buyAllCostText" },
        { "BeastiaryMenu.beastiaryIndexPanel", "monsterViewButtons totalMonstersKilledText totalCompletionText noMonstersDefeatedMessage" },
        { "BeastiaryMenu.beastiaryMonsterPanel", "monsterImageIcon monsterDefeatedAmountBar monsterPageButtonText monsterNameText monstersDefeatedText monsterDefeatedUpgradeText beastiaryMonsterDefaultInfo beastiaryMonsterExtraInfo" },
        { "BeastiaryMenu.beastiaryMonsterDefaultInfo", "monsterDefeatThresholdPips monsterLocationIconImage monsterLocationInfoText monsterStatNameTexts monsterStatNumberTexts monsterAbilityButtons" },
        { "BeastiaryMenu.beastiaryMonsterExtraInfo", "monsterExtraInfoNamesText monsterExtraInfoStatsText monsterExtraInfoMonsterSizeImage monsterExtraInfoPartySizeImage" },
        { "CharacterCard.onExpeditionPanel", "onExpeditionText onExpeditionWelcomeBackButton" },
        { "CharacterCreationMenu.raceSection", "raceInfoIcon raceInfoDescription raceInfoBonusStatsText raceInfoAbilityIcons raceInfoAbilityDescriptions raceInfoAbilitySkillIcon" },
        { "CharacterCreationMenu.skillsSection", "skills" },
        { "CharacterCreationMenu.statsSection", "stats" },
        { "CharacterCreationMenu.raceButtons", "pipsSelectionIndicatorRaces" },
        { "CharacterCreationMenu.colorPanel", "colorCharacterFaceDisplay customizationColorButtons" },
        { "CharacterCreationMenu.customFacePanel", "customCharacterFaceDisplay currentCustomFacePageText" },
        { "CharacterCreationMenu.confirmationPanel", "confirmationInfoText confirmationCharacterFaceDisplay" },
        { "CharacterStatsMenu.statSections[0]", "raceInfoDescription raceInfoBonusStatsText raceInfoAbilityIcons raceInfoAbilityDescriptions raceInfoAbilitySkillIcon" },
        { "CharacterStatsMenu.statSections[1]", "overallLevelSkillInfo characterStatsSkills ascendancyButton ascendAllButton skillsChangeDisplayButton" },
        { "CharacterStatsMenu.statSections[2]", "stats" },
        { "CharacterStatsMenu.statSections[4]", "dataAmounts" },
        { "CharacterStatsMenu.statSections[5]", "notesInputField" },
        { "CharacterStatsMenu.ascendancyButton", "ascendancyButtonText" },
        { "CharacterStatsMenu.deleteCharacterPanel", "deleteCharacterMessageText deleteCharacterFace" },
        { "CurrencyPanel.playerPanel", "playerCurrencyAmountText" },
        { "CurrencyPanel.dungeonPanel", "dungeonCurrencyAmountText" },
        { "DescriptionMenu.dismantleDescriptionPanel", "dismantleCurrencyCostText dismantlePossibleItems" },
        { "DescriptionMenu.equippedDescriptionPanel", "descriptionText2 itemIcon2 rarityBackground2 highQualityIcon2 lockedIcon2" },
        { "DescriptionMenu.characterDescriptionPanel", "characterDescriptionFaceDisplay characterRaceIcon characterDescriptionText characterDescriptionBonusStatsText characterDescriptionSkills characterDescriptionPerkIcons characterDescriptionPerkDescriptions raceInfoAbilitySkillIcon" },
        { "DescriptionMenu.monsterDescriptionPanel", "monsterImageIcon monsterNameText monsterPageButtonText beastiaryMonsterDefaultInfo beastiaryMonsterExtraInfo" },
        { "DescriptionMenu.beastiaryMonsterDefaultInfo", "monsterDefeatedAmountBar monstersDefeatedText monsterDefeatedUpgradeText monsterDefeatThresholdPips monsterLocationIconImage monsterLocationInfoText" },
        { "DescriptionMenu.beastiaryMonsterExtraInfo", "monsterStatNameTexts monsterStatNumberTexts monsterAbilityButtons" },
        { "DescriptionMenu.statusEffectPanel", "statusEffectPanelIcon statusEffectPanelTitleText statusEffectPanelDescriptionText statusEffectPanelPageText statusEffectPanelButtonRight statusEffectPanelButtonLeft" },
        { "DescriptionMenu.utilityLoadoutButtons", "equippedUtilityItemButtonSelected equippedUtilityItemDisplays" },
        { "DescriptionMenu.bottomButton", "bottomButtonImage bottomButtonIconImage bottomButtonText bottomCurrencyBackground" },
        { "DescriptionMenu.bottomBuyAndEquipButton", "bottomBuyAndEquipButtonImage bottomBuyAndEquipButtonText bottomBuyAndEquipCurrencyBackground" },
        { "DescriptionMenu.bottomAscendSkillButton", "bottomAscendSkillButtonImage ascendSkillButtonText" },
        { "DescriptionMenu.lockButton", "lockButtonImage lockButtonText" },
        { "DescriptionMenu.quantityMenuPanel", "quantityText quantityBar" },
        { "DisplayPopupNumber.numberParents", "numberTexts" },
        { "DisplayPopupNumber.extraCharacterFrontParent", "extraCharacterFrontText" },
        { "DungeoningMenu.inventoryMenu", "dungeonInventory" },
        { "DungeoningMenu.quitPanel", "quitPanelMessageText" },
        { "DungeoningMenu.lootAquiredPanel", "itemLootGainedIcons" },
        { "DungeoningMenu.questLogPanel", "questLogObjectives" },
        { "DungeoningMenu.dungeonLogPanel", "dungeonLogText dungeonLogToBottomButtonImage" },
        { "DungeoningMenu.godExpStats", "godExpStatuses" },
        { "DungeonResultsMenu.sectionPanels[0]", "partyPages partyNumberText partyPageArrows statsPanelRoot dpsPanelRoot" },
        { "DungeonResultsMenu.sectionPanels[1]", "statsInventory monsterViewButtons" },
        { "DungeonResultsMenu.sectionPanels[2]", "dungeonLogText dungeonLogPageText dungeonLogLeftArrow dungeonLogRightArrow" },
        { "DungeonResultsMenu.partyPages[0]", "characterCards[0] characterCards[1] characterCards[2]" },
        { "DungeonResultsMenu.partyPages[1]", "characterCards[3] characterCards[4] characterCards[5]" },
        { "DungeonResultsMenu.partyPages[2]", "characterCards[6] characterCards[7] characterCards[8]" },
        { "DungeonResultsMenu.statsPanelRoot", "statsText" },
        { "DungeonResultsMenu.dpsPanelRoot", "dpsText dpsFaces dpsTexts" },
        { "DungeonSelectMenu.mistPanel", "clearMistsButton mistPanelBigCrystals mistPanelGodIcons mistPanelGodPlusTexts mistPanelTopTinyCrystals mistPanelBottomTinyCrystals" },
        { "DungeonSelectMenu.mistButton", "mistButtonImage mistButtonCrystals" },
        { "DungeonViewMenu.dungeonOverviewPanel", "dungeonSuccessChanceDisplay dungeoningPartyCardsOverview bossingPartyCardsOverview utilityLoadoutDisplaysOverview utilityLoadoutDisplaysBossOverview dungeonOverviewGodAbilityChosenPanel" },
        { "DungeonViewMenu.partySetupPanel", "dungeoningPartyText bossingPartyTexts dungeoningPartyCards bossingPartyCards currentUtilityLoadoutText currentUtilityLoadoutText2 utilityLoadoutDisplays utilityLoadoutDisplaysBoss" },
        { "DungeonViewMenu.godAbilitySelectPanel", "godAbilitySelectButtons godAbilitySelectGodAbilityChosenPanel godAbilityNameText godAbilityDescriptionText godAbilityDelayText godAbilityEquipButtonImage" },
        { "DungeonViewMenu.dungeonUpgradesPanel", "dungeonUpgradeButtons resetPointsButtonCostText dungeonUpgradePointsText2" },
        { "DungeonViewMenu.itemDropsPanel", "dungeonViewItemButtons currentItemDropsPageText" },
        { "DungeonViewMenu.monstersPanel", "monsterViewButtons" },
        { "DungeonViewMenu.expeditionPanel", "expeditionSentText" },
        { "DungeonViewMenu.endlessDungeonFloorPanel", "endlessDungeonFloorButtonGroups endlessDungeonFloorPageText" },
        { "DungeonViewMenu.endlessDungeonFloorButtonGroups[0]", "endlessDungeonFloorButtons" },
        { "DungeonViewMenu.enterDungeonButtonSmall", "enterDungeonButtonText" },
        { "DungeonViewMenu.enterDungeonButtonLarge", "enterDungeonButtonText2" },
        { "DungeonViewMenu.sendOnExpeditionButtonSmall", "sendOnExpeditionButtonText" },
        { "DungeonViewMenu.sendOnExpeditionButtonLarge", "sendOnExpeditionButtonText2" },
        { "DungeonViewMenu.abyssFloorButton", "abyssFloorButtonImage abyssFloorButtonText" },
        { "EquipmentMenu.calculatingPanel", "calculatingPanelCharacterName calculatingPanelCharacterFace" },
        { "EquipmentMenu.equipBestSettingStatPanel", "equipBestSettingButtons currentEquipBestSettingText currentEquipBestSettingPageText" },
        { "EquipmentMenu.equipBestPanel", "equipBestStatButtonTexts equipBestEquipTypeSettingButtons" },
        { "ExpeditionMenu.cancelExpeditionPanel", "cancelExpeditionDungeonIconImage cancelExpeditionDungeonNameText cancelExpeditionReturnsInText cancelExpeditionFaceDisplays" },
        { "ExpeditionMenu.expeditionDungeonsSection", "expeditionSelectButtons displayFeaturedItemsButtonImage" },
        { "ExpeditionMenu.ongoingExpeditionsSection", "expeditionsPanelsPage1 expeditionsPanelsPage2" },
        { "ExpeditionMenu.expeditionsPanelsPage1", "partyPanels[0] partyPanels[1] partyPanels[2] partyPanels[3]" },
        { "ExpeditionMenu.expeditionsPanelsPage2", "partyPanels[4] partyPanels[5] partyPanels[6] partyPanels[7]" },
        { "ExpeditionPartyPanel.buttonObject", "buttonImage buttonText cancelButtonObject" },
        { "ExpeditionSelectButton.featuredItemsPanel", "featuredItemImages" },
        { "ExpeditionPointsChangePanel.parentMenu", "currentEPText differenceEPText positiveArrow negativeArrow" },
        { "GodsShrineMenu.godUpgradeScreen", "godUpgradeInfoScreen godAbilityInfoScreen pointsLeftText resetPointsButton resetPointsCostText plusUpgradeButton" },
        { "GodsShrineMenu.godUpgradeInfoScreen", "upgradeBars ascendancyStatBonusesText bonusesMultiplierText" },
        { "GodsShrineMenu.godAbilityInfoScreen", "godAbilityIconImage godAbilityNameText godAbilityDescriptionText godAbilityDelayText godAbilityBonusText" },
        { "GodsShrineMenu.plusUpgradeButton", "plusUpgradeButtonText plusUpgradeButtonImage plusUpgradeMaterialIcon plusUpgradeMaterialCostIconButton plusUpgradeMaterialCostText plusUpgradeCurrencyCostText" },
        { "GodsShrineMenu.godFavorScreen", "favorButtons characterDisplayPanel" },
        { "GuildCreationMenu.iconPanel", "iconGuildEmblemDisplay customizationGuildEmblemButtons chooseIconPageText" },
        { "GuildCreationMenu.colorPanel", "colorInstructionText colorGuildEmblemDisplay customizationColorButtons" },
        { "GuildCreationMenu.customGuildPanel", "customGuildEmblemDisplay currentCustomEmblemPageText" },
        { "GuildCreationMenu.confirmationPanel", "confirmationInfoText confirmationGuildEmblemDisplay" },
        { "ItemLootGainedIcon.currencyIcon", "currencyAmountText" },
        { "LocationWindowMenu.upgradeBackground", "upgradeCostsIcons" },
        { "LocationWindowMenu.upgradeCostsIcons", "upgradeCostsTexts" },
        { "LocationWindowMenu.upgradeButton", "upgradeButtonImage upgradeButtonText" },
        { "ModLoaderPane.panel", "loadingText" },
        { "OptionsMenu.categoryPanels[1]", "musicVolumeText soundVolumeText" },
        { "OptionsMenu.categoryPanels[2]", "cursorChooserPanel cursorChooserImage resolutionButtonText resolutionPanel currentUIScaleText" },
        { "OptionsMenu.categoryPanels[3]", "controlMapper" },
        { "OverviewPanel.expeditionsCompleteButton", "expeditionsCompleteText expeditionsCompleteIcon" },
        { "OverviewPanel.questsToCompleteButton", "questsToCompleteText questsToCompleteIcon" },
        { "OverviewPanel.questsToAcceptButton", "questsToAcceptText questsToAcceptIcon" },
        { "OverviewPanel.achievementsToClaimButton", "achievementsToClaimText achievementsToClaimIcon" },
        { "PerksMenu.equipPerkButton", "equipPerkButtonImage equipPerkButtonText" },
        { "QuestMenuQuestTicketButton.objectivePanel", "objectiveText" },
        { "TitleMenu.menuPanel", "deleteButtonImage deleteModeOnTextObject" },
        { "TitleMenu.saveFileSettingsPanel", "saveFileSettingsExportButton importSaveButtonText importSaveDescriptionText exportSaveDescriptionText saveFileSettingsSaveInfoText saveFilSettingsWorldSettingsText" },
        { "TitleMenu.deleteConfirmationPanel", "deleteFileInfoText" },
        { "TooltipMenu.descriptionPanel", "descriptionText bottomDescriptionText itemIcon rarityBackground lockedIcon dismantleDescriptionPanel" },
        { "TooltipMenu.dismantleDescriptionPanel", "dismantleCurrencyCostText dismantlePossibleItems" },
        { "TooltipMenu.adventurerDescriptionPanel", "adventurerNameText adventurerRaceIcon adventurerStats adventurerSkills" },
        { "TooltipMenu.monsterDescriptionPanel", "monsterNameText monsterImageIcon monsterDefeatedAmountBar monstersDefeatedText monsterDefeatedUpgradeText monsterDefeatThresholdPips monsterStatNameTexts monsterStatNumberTexts" },
        { "UpgradeEquipmentButton.upgradeCostsIcons", "upgradeCostsTexts" },
        { "UpgradingEquipmentMenu.inventoryPanel", "inventoryMenu" },
        { "UpgradingEquipmentMenu.chooseSpecificModPanel", "specificModUpgradeButtons currentModOnSlotText currentSpecificModListPageText specificModCostsIcons" },
        { "UpgradingEquipmentMenu.specificModCostsIcons", "specificModCostsTexts" },
        { "UpgradingEquipmentMenu.rerollModsUpgradeCostsIcons", "rerollModsUpgradeCostsTexts" },
        { "UpgradingEquipmentMenu.specificModsUpgradeCostsIcons", "specificModsUpgradeCostsTexts" },
    };

    /// <summary>
    /// The objects that only a button opens, the code never closing them when their menu opens:
    /// hidden in the scene until then.
    /// </summary>
    static readonly string[] StartHidden =
    {
        "AbilityMenu.sortAbilitiesPanel", "DungeoningMenu.questLogPanel", "DungeonViewMenu.monstersPanel",
        "EquipmentMenu.equipBestSettingStatPanel", "EquipmentMenu.equipBestPanel", "EquipmentMenu.equipBestAllPanel",
        "ExpeditionPointsChangePanel.parentMenu",
        "MenuManager.fpsCounter", "OverviewPanel.menuPanel", "TitleMenu.saveFileSettingsPanel",
        "UpgradingEquipmentMenu.inventoryPanel", "UpgradingEquipmentMenu.chooseSpecificModPanel",
    };

    /// <summary>
    /// The options menu's buttons, an option ID that OptionsMenu.GetOption reads each, by category
    /// panel: game, audio, graphics (the fourth is the controls).
    /// </summary>
    static readonly string[][] OptionIDs =
    {
        new[] { "pauseInLootBagOption", "textTypeSpeedOption1", "textTypeSpeedOption2", "textTypeSpeedOption3", "textTypeSpeedOption4",
            "partyTargetAiOption1", "partyTargetAiOption2", "partyTargetAiOption3", "autosaveOption", "cameraBobInDungeonOption",
            "autoLockLegendariesOption", "seeBonusStatRangesOption", "seeDamageNumbersOption", "instantWorldCameraOption",
            "showTooltipsOption", "autoLoseStalematesOption", "characterDungeonAnimationsOption", "flipScreenOption" },
        new[] { "musicEnabledOption", "soundEffectsEnabledOption", "muteAudioUnfocusedOption", "playEncounterMusicOption" },
        new[] { "fpsOption", "reduceFPSUnfocusedOption", "fullscreenModeOption", "fpsLimitOption1", "fpsLimitOption5", "fpsLimitOption2",
            "fpsLimitOption3", "fpsLimitOption4", "flashingEffectsOption", "totalEffectsOption1", "totalEffectsOption2",
            "totalEffectsOption3", "totalEffectsOption4", "cursorTrailOption" },
    };

    /// <summary>
    /// The builders are passed as callbacks and do not run here. Scene 0 is the splash and scene 1
    /// the main scene; index 1 is the value BuildSplash gives as its next scene.
    /// </summary>
    public static void RegisterScenes()
    {
        // Resources are registered ahead of both scene registrations.
        GameData.RegisterResources();
        // Index 0 is the splash builder below.
        UnityEngine.SceneManagement.SceneManager.RegisterScene(0, "BeforeMainMenu", BuildSplash);
        // Index 1 is the main-scene builder, the one BuildSplash's nextSceneToLoad names.
        UnityEngine.SceneManagement.SceneManager.RegisterScene(1, "Main", BuildMainScene);
    }

    /// <summary>
    /// The splash is a single object carrying BeforeMainMenuScreen; nothing from GameData or
    /// SceneLinker is used here.
    /// </summary>
    public static void BuildSplash()
    {
        BeforeMainMenuScreen splash = new GameObject("BeforeMainMenuScreen").AddComponent<BeforeMainMenuScreen>();
        // This must match the index under which RegisterScenes registers BuildMainScene.
        splash.nextSceneToLoad = 1;
        // The splash's timer is set to 2.
        splash.nextScreenTimer = 2f;
    }

    /// <summary>
    /// Everything the main scene needs is made here in one pass. Every later step depends on
    /// objects or lists an earlier step made: LinkAll needs all the Create calls, the scene helpers
    /// need the linked menus, and PlaceParts needs every list filled.
    /// </summary>
    public static void BuildMainScene()
    {
        // A fresh GameData per build. This one instance feeds every assignment below, as well as
        // Prefabs and the Town, Character, Inventory and Dungeon helpers.
        GameData data = GameData.Create();
        // SceneLinker's Assets, Lengths and Shared are static members reached through the type.
        // Clear runs before any asset, length or component is added to them for this build.
        SceneLinker.Clear();
        // The data's assets go to the linker before any Create or LinkAll call, so they are
        // available to every call that follows.
        SceneLinker.Assets.AddRange(data.assets);
        // Each entry is keyed "Class.field" and says how long that list must be. For example,
        // "InventoryMenu.inventoryButtons" maps to 30. The entries are copied before the first
        // Create, so they are in place for all creating and linking below.
        foreach (KeyValuePair<string, int> length in ListLengths)
        {
            // The indexer is used, not Add, so a key already present is overwritten instead of
            // throwing.
            SceneLinker.Lengths[length.Key] = length.Value;
        }

        // MenuManager first: linking it makes its menus, which the other managers then point at.
        MenuManager menuManager = SceneLinker.Create<MenuManager>();
        // SaveFile and SaveManager are kept in locals but not used again in this method.
        SaveFile saveFile = SceneLinker.Create<SaveFile>();
        SaveManager saveManager = SceneLinker.Create<SaveManager>();
        SceneLinker.Create<SaveInitializationLinkHelper>();
        // Create returns the component, so .gameObject reaches its object; InputSettingsDataStore
        // is added beside ButtonMappingManager on that same object.
        SceneLinker.Create<ButtonMappingManager>().gameObject.AddComponent<InputSettingsDataStore>();
        SceneLinker.Create<LocaleManager>();
        // The database and maker locals kept from here down are the targets of the data
        // assignments after LinkAll.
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
        // Create's result is discarded here; ModdingUIManager is found again later with
        // FindObjectOfType when its buttons are filled.
        SceneLinker.Create<ModdingManager>();
        SceneLinker.Create<ModdingUIManager>();
        SceneLinker.Create<ModLoader>();
        AudioManager audioManager = SceneLinker.Create<AudioManager>();
        // The camera is added to the same object as CameraController.
        SceneLinker.Create<CameraController>().gameObject.AddComponent<Camera>();
        DungeonManager dungeonManager = SceneLinker.Create<DungeonManager>();
        BattleManager battleManager = SceneLinker.Create<BattleManager>();
        SceneLinker.Create<EffectsParentManager>();
        SceneLinker.Create<TooltipMenu>();
        SelectionCursor selectionCursor = SceneLinker.Create<SelectionCursor>();
        SceneLinker.Create<EventSystem>();
        // InventoryMenuManager is not kept; InventoryScene.Add finds it again by type.
        SceneLinker.Create<InventoryMenuManager>();
        SceneLinker.Create<CheatManager>();
        SceneLinker.Create<FocusFrameCapper>();
        // GameplayManager is created last. It is also held back and activated after all other root
        // managers at the end of this method.
        GameplayManager gameplayManager = SceneLinker.Create<GameplayManager>();
        // Linking runs once, after every manager exists. Only after this point are menu references
        // such as menuManager.questMenu or optionsMenu read below.
        SceneLinker.LinkAll();
        // Prefabs gets the data and the three managers that play a dungeon, once they are linked.
        Prefabs.Add(data, gameplayManager, battleManager, dungeonManager);
        // One quest board per quest. The count of rank displays is passed along with the quests.
        Prefabs.AddQuestBoards(menuManager.questMenu, data.quests, data.questRankDisplays.Count);

        // The data assets the inspector holds.
        menuManager.menusDatabaseList = data.menus;
        // Item, equipment and equipment type lists are handed over as the same list objects
        // GameData built, not copies.
        itemDatabase.itemDatabaseList = data.items;
        itemDatabase.equipItemDatabaseList = data.equipment;
        itemDatabase.equipTypeDatabaseList = data.equipTypes;
        itemDatabase.startingUtilities = data.startingUtilities;
        // Both value tables are the same list, so a change to one shows in the other. ItemData
        // adds 15 entries, 10·(t+1)² for t = 0..14, giving 10, 40, 90 up to 2250.
        itemDatabase.baseItemValuesPerTier = data.valuesPerTier;
        itemDatabase.baseEquipmentValuesPerTier = data.valuesPerTier;
        skillDatabase.skillDatabaseList = data.skills;
        skillDatabase.perkDatabaseList = data.perks;
        statDatabase.statDatabaseList = data.stats;
        // Potion stats are the list that ItemData searches for "uses", "cooldowntime" and
        // "itemeffectiveness".
        statDatabase.potionStatDatabaseList = data.potionStats;
        statDatabase.expeditionPowerStatInfo = data.expeditionPowerStat;
        abilityDatabase.abilityDatabaseList = data.abilities;
        statusEffectDatabase.statusEffectDatabaseList = data.statusEffects;
        characterMaker.characterStartingTitlesDatabase = data.titles;
        characterMaker.characterRaceDatabase = data.races;
        // Monsters are held here and also, further down, as the endless dungeon's monster pool and
        // the mimic's source.
        characterMaker.monsterRaceDatabase = data.monsters;
        characterMaker.customizationColorDatabase = data.colors;
        // The two keys are (0, 1) and (10, 2). A Keyframe built from time and value alone has flat
        // tangents, so the curve rises smoothly and gives 1.5 at 5.
        characterMaker.powerLevelingScale = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(10f, 2f));
        gameplayManager.playTextCutscenes = true;
        gameplayManager.playTutorials = true;
        // A build with its postgame: the endless dungeon and the abyss open after the last boss.
        gameplayManager.enablePostgameContent = true;
        // ItemData adds six rolled rarities with chances of 60/(i+1): 60, 30, 20, 15, 12 and 10.
        // The unique legendary is added as a seventh entry. The seven lootFilterRarityImages in
        // ListLengths match that count.
        equipMaker.equipRarities = data.rarities;
        // This is the same object as the last entry of equipRarities.
        equipMaker.uniqueLegendaryRarity = data.uniqueLegendaryRarity;
        // ItemData adds two plus modifiers: +1 with a chance of 20 and +2 with a chance of 5.
        equipMaker.equipPlusModifiers = data.plusModifiers;
        // Common gear resells for half its value a tier above the first, a quarter a plus level.
        equipMaker.CommonTierScale = 0.5f;
        equipMaker.CommonPlusScale = 0.25f;
        guildManager.guildUpgradeDatabaseList = data.guildUpgrades;
        // One sprite list serves all three emblem layers, and also the cursor sprites and cursor
        // buttons further down.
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
        // The list is indexed at 2, so data.cutscenes must hold at least three entries or the
        // index throws.
        menuManager.characterStatsMenu.LeavingDragaeaEnd = data.cutscenes[2];
        masteryManager.masteryColors = data.colors;
        dungeonManager.dungeonDatabase = data.dungeons;
        dungeonManager.bossDungeonDatabase = data.bossDungeons;
        dungeonManager.postgameDungeonDatabase = data.postgameDungeons;
        // Expeditions draw from the same dungeon list as regular dungeoning.
        dungeonManager.expeditionDungeonDatabase = data.dungeons;
        dungeonManager.dungeonStyleDatabase = data.dungeonStyles;
        dungeonManager.dungeonUpgrades = data.dungeonUpgrades;
        dungeonManager.bossEvent = data.bossEvent;
        // Both boss chests are the same asset.
        dungeonManager.bossChest1 = data.bossChest;
        dungeonManager.bossChest2 = data.bossChest;
        dungeonManager.abyssCheckpointEvent = data.abyssCheckpoint;
        // The mimic is whichever monster sits at index 4, so data.monsters needs at least five
        // entries.
        dungeonManager.mimicMonster = data.monsters[4];
        // The endless dungeon's pools are the full monster, ability and perk lists, the same lists
        // the databases hold.
        dungeonManager.endlessDungeonMonsters = data.monsters;
        dungeonManager.endlessDungeonMonsterAbilities = data.abilities;
        dungeonManager.endlessDungeonMonsterPerks = data.perks;
        // Four visit-count choices, in ascending order.
        menuManager.dungeonViewMenu.dungeonVisitChoices = new List<int> { 1, 3, 10, 999 };
        // Four expedition-time choices, in ascending order.
        menuManager.dungeonViewMenu.dungeonExpeditionTimeChoices = new List<int> { 600, 1800, 3600, 36000 };
        // The speeds unlock with the dungeon's mastery level, as ChangeSpeed checks them.
        menuManager.dungeoningMenu.speedButtonLevelUnlocks = new List<int> { 0, 5, 10, 20, 40 };
        // Five blank sprites, one per speed button icon.
        menuManager.dungeoningMenu.speedButtonIconSprites = new List<Sprite> { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        menuManager.dungeonResultsMenu.levelUpColors = data.colors;
        // The cursor sprites and the option menu's cursor buttons share data.sprites, so cursor
        // button i matches sprite i.
        selectionCursor.cursorSprites = data.sprites;
        // Sounds builds one child object with an AudioSource per sound ID under the AudioManager.
        audioManager.soundList = Sounds(audioManager.transform, data.soundIDs);
        audioManager.songList = data.songs;
        // Songs and ambience share one list.
        audioManager.ambienceList = data.songs;

        // The name input menu types into the name field of the creation menu it was opened from.
        menuManager.nameInputMenu.characterCreationNameInputText = menuManager.characterCreationMenu.inputNameInput;
        menuManager.nameInputMenu.characterGuildNameInputText = menuManager.guildCreationMenu.nameInput;
        // Only the guild creation menu's color buttons get the flag; the character creation menu's
        // buttons keep their default.
        foreach (CustomizationColorButton colorButton in menuManager.guildCreationMenu.customizationColorButtons)
        {
            colorButton.guildCreationColorButton = true;
        }
        // The cutscene's fade-out animation ends on its background, which hands closing back.
        menuManager.textCutsceneMenu.backgroundAnimator.gameObject.AddComponent<TextCutsceneBackground>();
        // So does the credits' scroll, on the credits text.
        menuManager.creditsMenu.creditsTextAnimator.gameObject.AddComponent<CreditsMenuAnimListener>().creditsMenu = menuManager.creditsMenu;

        // The lists that the code indexes, as long as it indexes them.
        SceneLinker.FillList(audioManager, "soundEffectAudioSources", 100);
        // The fourth argument is the parent the new buttons are placed under; five save-file
        // buttons go on the title menu's panel.
        SceneLinker.FillList(menuManager.titleMenu, "loadFileButtons", 5, menuManager.titleMenu.menuPanel.transform);

        // The language menu on the options' game panel, a button a language of the table.
        LanguageMenu languageMenu = SceneLinker.Create<LanguageMenu>(menuManager.optionsMenu.categoryPanels[0].transform);
        // Two language buttons are made, and their IDs are set by index right after, so the count
        // and the IDs must change together.
        SceneLinker.FillList(languageMenu, "languageButtons", 2);
        languageMenu.languageButtons[0].languageID = "English";
        languageMenu.languageButtons[1].languageID = "Spanish";
        // The options' choosers: a cursor button a cursor sprite, resolution buttons on their panel.
        SceneLinker.FillList(menuManager.optionsMenu, "cursorChooseButtons", data.sprites.Count, menuManager.optionsMenu.cursorChooserPanel.transform);
        // Four resolution buttons are made on the resolution panel.
        SceneLinker.FillList(menuManager.optionsMenu, "resolutionChooseButtons", 4, menuManager.optionsMenu.resolutionPanel.transform);
        // Both chooser panels are hidden once filled. Parts also lists them among the graphics
        // panel's children for PlaceParts later.
        menuManager.optionsMenu.cursorChooserPanel.SetActive(false);
        menuManager.optionsMenu.resolutionPanel.SetActive(false);
        // The on/off options, each button on its category's panel; flipping the screen is a phone's.
        for (int category = 0; category < OptionIDs.Length; category++)
        {
            foreach (string optionID in OptionIDs[category])
            {
                // Each name carries its ID, for example "OptionsButton (autosaveOption)".
                GameObject button = new GameObject("OptionsButton (" + optionID + ")");
                button.transform.SetParent(menuManager.optionsMenu.categoryPanels[category].transform);
                OptionsButton optionsButton = button.AddComponent<OptionsButton>();
                optionsButton.optionID = optionID;
                // Of all 36 options, only flipScreenOption is marked mobile-only.
                optionsButton.mobileOnly = optionID == "flipScreenOption";
                // Buttons are appended in OptionIDs order, category by category, after whatever
                // LinkAll left in the list.
                menuManager.optionsMenu.optionButtons.Add(optionsButton);
            }
        }
        // The FPS counter that the FPS option shows.
        menuManager.fpsCounter.AddComponent<FPSCounter>();
        // The popups end themselves by their clip's last event, and the overview's panel opens and
        // closes on its clips' events.
        foreach (AchievementNotification notification in achievementManager.achievementNotifications)
        {
            // The listener sits on the animator's object and is pointed back at its own
            // notification.
            notification.animator.gameObject.AddComponent<AchievementNotificationAnimListener>().achievementNotification = notification;
            // There is one clip, "start", of length 3, with its "EndAnimation" event at 3 so that
            // it fires as the clip ends. The clip is named as the default state.
            notification.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { Prefabs.NewClip("start", 3f, "EndAnimation", 3f) }, defaultState = "start" };
        }
        // The EP panel's own animator object is replaced by an animator on its parentMenu, which
        // StartHidden keeps hidden until shown.
        ExpeditionPointsChangePanel epChangePanel = menuManager.epChangePanel;
        // DestroyImmediate removes the object at once, before the new animator is added, rather
        // than at the end of the frame.
        Object.DestroyImmediate(epChangePanel.animator.gameObject);
        epChangePanel.parentMenu.AddComponent<GenericAnimationListener>();
        epChangePanel.animator = epChangePanel.parentMenu.AddComponent<Animator>();
        // The clip "start" runs for 2 and calls "DeactivateThis" at 2, which the
        // GenericAnimationListener on the same object receives.
        epChangePanel.animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { Prefabs.NewClip("start", 2f, "DeactivateThis", 2f) } };
        OverviewPanel overviewPanel = menuManager.overviewPanel;
        // As with the EP panel, the old animator object is destroyed, and a new animator goes on
        // the overview panel's own object.
        Object.DestroyImmediate(overviewPanel.menuAnimator.gameObject);
        overviewPanel.menuAnimator = overviewPanel.gameObject.AddComponent<Animator>();
        overviewPanel.menuAnimator.runtimeAnimatorController = new RuntimeAnimatorController
        {
            animationClips = new[] { Prefabs.NewClip("turnon", 0.25f, "AnimationTurnOnMenuPanel", 0.25f), Prefabs.NewClip("turnoff", 0.25f, "AnimationTurnOffMenuPanel", 0.25f) },
        };
        // The scene helpers run after linking because they read linked menus. InventoryScene also
        // finds its objects by type and reads EquipMaker's singleton.
        TownScene.Add(data, menuManager, townManager);
        CharacterScene.Add(data, menuManager);
        // InventoryScene fills equipBestEquipTypeSettingButtons, one of the parts of
        // equipBestPanel, before PlaceParts moves it below.
        InventoryScene.Add(data, menuManager);
        // The custom face and emblem buttons sit on the creation menus' custom panels.
        ModdingUIManager moddingUIManager = Object.FindObjectOfType<ModdingUIManager>(true);
        // Four custom face buttons and four custom emblem buttons, each set on its creation menu's
        // custom panel.
        SceneLinker.FillList(moddingUIManager, "customFaceButtons", 4, menuManager.characterCreationMenu.customFacePanel.transform);
        SceneLinker.FillList(moddingUIManager, "customGuildButtons", 4, menuManager.guildCreationMenu.customGuildPanel.transform);
        // This needs nine results character cards, the count ListLengths gives
        // DungeonResultsMenu.characterCards.
        ResultsSkillIncreaseLists(menuManager.dungeonResultsMenu);
        // The opponents' cards sit on their panels, hidden until a battle opens them, each in a
        // slot of its own that the card shows and hides.
        SceneLinker.FillList(battleManager, "dungeoningCharacterCards", 3, battleManager.dungeoningOpponentCardsPanel.transform);
        SceneLinker.FillList(battleManager, "bossingCharacterCards", 5, battleManager.bossingOpponentCardsPanel.transform);
        // Both card lists are joined so that one loop gives every card its slot.
        List<CharacterCard> opponentCards = new List<CharacterCard>(battleManager.dungeoningCharacterCards);
        opponentCards.AddRange(battleManager.bossingCharacterCards);
        foreach (CharacterCard card in opponentCards)
        {
            // A new slot object is placed between the panel and the card: the slot takes the
            // card's parent, then the card moves into the slot.
            GameObject slot = new GameObject("cardSlot");
            slot.transform.SetParent(card.transform.parent);
            card.transform.SetParent(slot.transform);
        }
        // The panels are hidden only after the cards and slots are in place.
        battleManager.dungeoningOpponentCardsPanel.SetActive(false);
        battleManager.bossingOpponentCardsPanel.SetActive(false);
        // DungeonScene runs once the opponent cards and their slots exist.
        DungeonScene.Add(menuManager, battleManager, dungeonManager);

        // Each shrine bar shows its own stat upgrade; the board opens on its middle cell, the one
        // that needs no neighbour.
        for (int i = 0; i < menuManager.godsShrineMenu.upgradeBars.Count; i++)
        {
            menuManager.godsShrineMenu.upgradeBars[i].upgradeNumber = i;
        }
        // The original first button is destroyed, and the field is pointed at an entry of
        // upgradeButtons. Index 17 needs at least 18 entries, and ListLengths gives 34.
        Object.DestroyImmediate(menuManager.guildChessboardMenu.firstUpgradeButton.gameObject);
        menuManager.guildChessboardMenu.firstUpgradeButton = menuManager.guildChessboardMenu.upgradeButtons[17];
        // Only this button is marked as having no requirements.
        menuManager.guildChessboardMenu.firstUpgradeButton.noRequirements = true;

        // What the code shows and hides holds its parts; what only a button opens starts hidden.
        SceneLinker.PlaceParts(Parts);
        // Hide runs after PlaceParts, so each hidden object already holds the parts placed under
        // it.
        SceneLinker.Hide(StartHidden);

        // Menus and popups start closed; MenuManager opens them. Managers wake in scene order,
        // GameplayManager last so that its Start opens the title menu.
        List<GameObject> managers = new List<GameObject>();
        foreach (Component component in SceneLinker.Shared)
        {
            // Every MainMenu among the shared components is closed.
            if (component is MainMenu)
            {
                component.gameObject.SetActive(false);
            }
            // Only components whose object has no parent count as managers. GameplayManager is
            // left out here so that it can be added at the end.
            if (component.transform.parent == null && component != gameplayManager)
            {
                managers.Add(component.gameObject);
            }
        }
        // These menus and popups are not MainMenus but also start closed, among them the overview
        // panel whose animator was replaced above.
        foreach (MonoBehaviour closed in new MonoBehaviour[] { menuManager.descriptionMenu, menuManager.textCutsceneMenu, menuManager.nameInputMenu,
            menuManager.changeCharacterMenu, menuManager.changeUtilityPackMenu, menuManager.tutorialMenu, menuManager.optionsMenu,
            menuManager.quitMenu, menuManager.currencyPanel, menuManager.overviewPanel })
        {
            closed.gameObject.SetActive(false);
        }
        // GameplayManager is appended after the loop, so it is always activated last.
        managers.Add(gameplayManager.gameObject);
        // Activation follows list order: the shared root objects first, then GameplayManager.
        foreach (GameObject manager in managers)
        {
            manager.SetActive(true);
        }
    }

    /// <summary>
    /// The results menu's skill rows: one list a party member (three parties of three), six rows
    /// each.
    /// </summary>
    static void ResultsSkillIncreaseLists(DungeonResultsMenu resultsMenu)
    {
        // Nine lists, one per party member across three parties of three. List i goes with
        // characterCards[i], which is why nine cards are needed.
        for (int i = 0; i < 9; i++)
        {
            // Each list starts with its own empty row list.
            ResultsMenuSkillIncreaseList list = new ResultsMenuSkillIncreaseList { skillIncreases = new List<ResultsMenuSkillIncrease>() };
            // Six rows per member.
            for (int j = 0; j < 6; j++)
            {
                // Names carry both indices; for example, member 4's third row is "skillIncrease
                // (4, 2)".
                GameObject row = new GameObject("skillIncrease (" + i + ", " + j + ")");
                // Rows are parented to their member's card, so PlaceParts moves them together with
                // the card into a party page.
                row.transform.SetParent(resultsMenu.characterCards[i].transform);
                ResultsMenuSkillIncrease skillIncrease = row.AddComponent<ResultsMenuSkillIncrease>();
                // Each row is linked as soon as it is made, since LinkAll ran before these rows
                // existed.
                SceneLinker.Link(skillIncrease);
                list.skillIncreases.Add(skillIncrease);
            }
            // Lists are appended in member order after whatever the menu's list already held.
            resultsMenu.skillIncreaseLists.Add(list);
        }
    }

    /// <summary>
    /// One sound a sound ID, each with its own source, as the AudioManager's inspector lists them.
    /// </summary>
    static List<AudioManager.Sound> Sounds(Transform parent, List<string> soundIDs)
    {
        // An empty ID list gives an empty sound list. Duplicate IDs give two entries, each with
        // its own source.
        List<AudioManager.Sound> sounds = new List<AudioManager.Sound>();
        foreach (string soundID in soundIDs)
        {
            // The object is named after its sound ID and made a child of the given parent, here
            // the AudioManager's transform.
            GameObject source = new GameObject(soundID);
            source.transform.SetParent(parent);
            // Each sound gets a new AudioSource of its own, so no two sounds share a source.
            sounds.Add(new AudioManager.Sound { soundID = soundID, audioSource = source.AddComponent<AudioSource>() });
        }
        return sounds;
    }
}
