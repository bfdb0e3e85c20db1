/*
 * Drives the equipment screen for the current character: the slot buttons, a stats panel with four
 * sections, the shared left inventory pane, and an automatic "equip best" feature with per-slot
 * stat and equip-type settings. UpdateMenu is the central refresh, and most buttons change the
 * character or a setting and then call it or UpdateEquipBestPanel. UpdateMenu also stores the
 * inventory pane in inventoryMenu, which the EquipBest coroutine reads for candidates, so the menu
 * must have refreshed before an equip-best run. Equip best runs as a coroutine that spreads its
 * work over frames and blocks menu input until the screen is restored.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class EquipmentMenu : MainMenu {

    public CharacterDisplayPanel characterDisplayPanel;
    public List<EquipmentMenuEquipButton> equipButtons;
    public List<EquipmentMenuStat> stats;
    public List<Image> statsCategoryButtonImages;
    public TextMeshProUGUI statsUniqueEffectsText;
    public InventoryFilterSettingsMenu inventoryFilterSettingsMenu;
    public Image filterInventoryButtonImage;
    [Space]
    public Color lockedColor;
    public Color unlockedColor;
    public Sprite fistSprite;
    /// <summary>
    /// Always the save file's equipment filter, so this menu keeps no filter state of its own.
    /// </summary>
    protected LootFilterOptions viewItemFilter {
        get { return Singleton<SaveFile>.Instance.equipmentFilterOptions; }
    }

    public GameObject calculatingPanel;
    public TextMeshProUGUI calculatingPanelCharacterName;
    public CharacterFaceDisplay calculatingPanelCharacterFace;

    public Image equipBestButtonImage;
    public Image equipBestAllButtonImage;
    public GameObject equipBestButtonErrorMessage;

    public GameObject equipBestSettingStatPanel;
    public List<EquipBestSettingButton> equipBestSettingButtons;
    public TextMeshProUGUI currentEquipBestSettingText;
    public TextMeshProUGUI currentEquipBestSettingPageText;

    public GameObject equipBestPanel;
    public List<TextMeshProUGUI> equipBestStatButtonTexts;
    public List<int> equipBestEquipSlotOrder;
    public List<EquipBestEquipTypeSetting> equipBestEquipTypeSettingButtons;

    public GameObject equipBestAllPanel;

    public GameObject onExpeditionLabel;
    public List<GameObject> menuButtons;
    public ChangeLootFilterMenu changeLootFilterMenu;

    /// <summary>
    /// Set in UpdateMenu to the left inventory pane; EquipBest asks it for candidate items.
    /// </summary>
    private InventoryMenu inventoryMenu;
    /// <summary>
    /// Slot whose equip-best stat is being edited; a value above 7 means every slot at once, see
    /// ButtonSetEquipBestStat.
    /// </summary>
    private int currentEquipBestSlot;
    /// <summary>
    /// One-based page of the equip-best stat list, checked against totalEquipBestSettingsPages,
    /// which UpdateEquipBestPanel recomputes.
    /// </summary>
    private int currentEquipBestSettingsPage;
    private int totalEquipBestSettingsPages;

    /// <summary>
    /// 0 is main stats, 1 bonus stats, 2 skills and 3 unique effects; it also indexes
    /// statsCategoryButtonImages.
    /// </summary>
    private int currentStatsSection;
    private Character currentCharacter;
    /// <summary>
    /// Click mode remembered in OnDisable and reapplied on the next TurnOnMenu.
    /// </summary>
    private InventoryClickModeType menuInventoryClickMode;

    public override void TurnOnMenu() {
        // Restores the remembered click mode before the base menu logic runs.
        Singleton<InventoryMenuManager>.Instance.SetInventoryClickMode(menuInventoryClickMode);
        base.TurnOnMenu();
        this.gameObject.SetActive(true);
        ResetMenu();
    }

    public void ResetMenu() {
        currentEquipBestSettingsPage = 1;
        calculatingPanel.SetActive(false);
        Singleton<InventoryMenuManager>.Instance.ResetCurrentPages();
        UpdateMenu();
    }

    /// <summary>
    /// Skips when there is no InventoryMenuManager instance.
    /// </summary>
    public void OnDisable() {
        if (Singleton<InventoryMenuManager>.Instance == null) {
            return;
        }
        menuInventoryClickMode = Singleton<InventoryMenuManager>.Instance.GetInventoryClickMode();
    }

    public void TurnOffMenu() {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes only the topmost open panel, checking the stat list first since it sits above the
    /// others, and then always runs the base back step.
    /// </summary>
    public override void GoBackOneStep() {
        if (equipBestSettingStatPanel.activeInHierarchy) {
            ButtonCloseEquipBestSettingsPanel();
        } else if (equipBestPanel.activeInHierarchy) {
            ButtonTurnOffEquipBestPanel();
        } else if (equipBestAllPanel.activeInHierarchy) {
            ButtonTurnOffEquipBestAllPanel();
        }
        base.GoBackOneStep();
    }

    /// <summary>
    /// Layer 1 is the plain menu, 2 an equip-best panel and 3 the stat list; later checks override
    /// earlier ones, so the deepest open panel wins.
    /// </summary>
    public override void UpdateLayers() {
        currentMenuLayer = 1;
        if (equipBestPanel.activeInHierarchy) {
            currentMenuLayer = 2;
        }
        if (equipBestAllPanel.activeInHierarchy) {
            currentMenuLayer = 2;
        }
        if (equipBestSettingStatPanel.activeInHierarchy) {
            currentMenuLayer = 3;
        }
    }

    public void Update() {
        UpdateLayers();
    }

    /// <summary>
    /// Fetches the current character, rebuilds the inventory pane with the equipment filter, fills
    /// each slot button, redraws the chosen stats section, and refreshes the button states and the
    /// equip-best panel.
    /// </summary>
    public void UpdateMenu() {
        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        characterDisplayPanel.UpdatePanel(currentCharacter);

        Singleton<InventoryMenuManager>.Instance.SetUpLeftInventoryMenu(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("InventoryMenuTitle"), InventoryMode.Equipment, InventoryBottomNumberDisplayMode.EP, true, viewItemFilter, Singleton<SaveFile>.Instance.inventory);
        inventoryMenu = Singleton<InventoryMenuManager>.Instance.leftInventoryMenu;

        int equippedEquips = 0;
        // Slot buttons and equippedEquipment share indices, so the character needs at least as
        // many slots as there are buttons.
        for (int i = 0; i < equipButtons.Count; i++) {
            if (currentCharacter.equippedEquipment[i] != null) {
                equipButtons[i].UpdateButton(currentCharacter.equippedEquipment[i]);
                equippedEquips++;
            } else {
                equipButtons[i].SetButtonAsEmpty();
            }
        }

        // Counts filled slots among the buttons; eight or more completes the achievement.
        if (equippedEquips >= 8) {
            Singleton<AchievementManager>.Instance.CompleteAchievement("ReadyToDive");
        }

        // Redraws the last chosen section so that it shows the current character.
        switch (currentStatsSection) {
            case 0:
                ButtonShowMainStats();
                break;
            case 1:
                ButtonShowBonusStats();
                break;
            case 2:
                ButtonShowSkills();
                break;
            case 3:
                ButtonShowUniqueEffects();
                break;
        }

        // A character away on an expedition is still shown, but every menu button is hidden.
        if (Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(currentCharacter)) {
            onExpeditionLabel.SetActive(true);
            for (int i = 0; i < menuButtons.Count; i++) {
                menuButtons[i].SetActive(false);
            }
        } else {
            onExpeditionLabel.SetActive(false);
            for (int i = 0; i < menuButtons.Count; i++) {
                menuButtons[i].SetActive(true);
            }
        }

        // The equip-best buttons turn red and an error message shows when the inventory is too
        // large; the buttons also check CanUseEquipBest themselves and do nothing.
        if (CanUseEquipBest()) {
            equipBestButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
            equipBestAllButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
            equipBestButtonErrorMessage.SetActive(false);
        } else {
            equipBestButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
            equipBestAllButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
            equipBestButtonErrorMessage.SetActive(true);
        }

        filterInventoryButtonImage.color = viewItemFilter.IsOnDefaultSettings() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor;
        UpdateEquipBestPanel();
    }

    /// <summary>
    /// Builds the equip-best settings view: the type buttons, the chosen stat per slot and one page
    /// of selectable stats.
    /// </summary>
    public void UpdateEquipBestPanel() {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        for (int i = 0; i < equipBestEquipTypeSettingButtons.Count; i++) {
            equipBestEquipTypeSettingButtons[i].InitializeButton(currentCharacter);
        }

        for (int i = 0; i < equipBestStatButtonTexts.Count; i++) {
            // equipBestEquipSlotOrder maps each text position to a character slot index, so the
            // labels can be laid out in a different order from the slots.
            equipBestStatButtonTexts[i].text = currentCharacter.GetEquipBestStat(equipBestEquipSlotOrder[i]).GetName();
        }
        List<StatInfo> equipBestSettingStats = new List<StatInfo>();
        equipBestSettingStats = GetEquipBestSettingStats();

        int statsToDisplay = equipBestSettingStats.Count;
        totalEquipBestSettingsPages = 1;
        int statsPerPage = equipBestSettingButtons.Count;
        // Ceiling division by repeated subtraction: 25 stats with 10 buttons go 25 → 15 → 5 and
        // give three pages, and no stats still gives one page.
        while (statsToDisplay > statsPerPage) {
            statsToDisplay -= statsPerPage;
            totalEquipBestSettingsPages++;
        }


        int buttonToUse = 0;
        // Page 3 with 10 buttons starts at stat 20, so buttons 0–4 show stats 20–24 and the rest
        // stay hidden by the reset loop below.
        int firstStatToDisplay = (currentEquipBestSettingsPage - 1) * statsPerPage;

        for (int i = 0; i < equipBestSettingButtons.Count; i++) {
            equipBestSettingButtons[i].gameObject.SetActive(false);
        }
        for (int i = firstStatToDisplay; i < firstStatToDisplay + statsPerPage; i++) {
            if (i < equipBestSettingStats.Count) {
                equipBestSettingButtons[buttonToUse].gameObject.SetActive(true);
                equipBestSettingButtons[buttonToUse].UpdateButton(equipBestSettingStats[i]);
                buttonToUse++;
            }
        }
        currentEquipBestSettingPageText.text = currentEquipBestSettingsPage.ToString("0") + "/" + totalEquipBestSettingsPages.ToString("0");

        // The header names the stat chosen for currentEquipBestSlot.
        currentEquipBestSettingText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipmentMenuEquipGearWithHighest") + "\n<color=green>" + currentCharacter.GetEquipBestStat(currentEquipBestSlot).GetName();
    }

    public void EquipItemToSlot(EquipItemObject equipItem, int overrideSlot = 0) {
        // overrideSlot goes straight to the character; 0 is also the value every other call in
        // this menu uses.
        Singleton<MenuManager>.Instance.GetCurrentCharacter().EquipEquipment(equipItem, overrideSlot);
        UpdateMenu();
    }

    public void RemoveEquipFromSlot(int equipSlotToRemoveItemFrom) {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        // EP is read before the removal so the change panel can show the old and new totals.
        int epBeforeRemove = currentCharacter.GetTotalExpeditionPoints();
        EquipItemObject itemBeingRemoved = currentCharacter.equippedEquipment[equipSlotToRemoveItemFrom];
        currentCharacter.RemoveEquipment(equipSlotToRemoveItemFrom);
        // The removed item goes back into the saved inventory as one unit before the panes
        // refresh.
        Singleton<SaveFile>.Instance.inventory.AddItem(itemBeingRemoved, 1);
        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        Singleton<MenuManager>.Instance.epChangePanel.Display(epBeforeRemove, currentCharacter.GetTotalExpeditionPoints());

        UpdateMenu();
    }

    /// <summary>
    /// Walks the stat database in order and fills one row per stat of the given group, so the group
    /// must not hold more stats than there are rows.
    /// </summary>
    public void DisplayStats(StatInfo.StatGroup statGroup) {
        Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        ResetStatsDisplaySection();
        int displayNumber = 0;
        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++) {
            if (Singleton<StatDatabase>.Instance.statDatabaseList[i].statGroup == statGroup) {
                StatInfo statInfo = Singleton<StatDatabase>.Instance.statDatabaseList[i];
                string statString = "";
                bool isAtStatCap = false;
                float floatAmount = character.GetTotalStatFloat(statInfo.statID);
                // A stat is marked capped only when the database says to show caps, the cap is
                // nonzero and the total matches it within float tolerance.
                if (Singleton<StatDatabase>.Instance.ShouldShowCap(statInfo) && !Mathf.Approximately(statInfo.maxAmount, 0f) && Mathf.Approximately(floatAmount, statInfo.maxAmount)) {
                    isAtStatCap = true;
                }
                switch (statInfo.statDisplayType) {
                    case StatDisplayType.Normal:
                        statString = character.GetTotalStatInt(statInfo.statID).ToString("0");
                        break;
                    case StatDisplayType.Float:
                        statString = floatAmount.ToString("0.#"); //neatness
                        break;
                    case StatDisplayType.Percent:
                        // 0.125 becomes "12.5%", shown with at most one decimal.
                        statString = (floatAmount * 100f).ToString("0.#") + "%"; //adjusted to conserve space
                        break;
                }
                stats[displayNumber].UpdateStat(statInfo.GetName(), statString, 0f, isAtStatCap);
                displayNumber++;
            }
        }
    }

    /// <summary>
    /// Row i shows skill i of the skill database, so the rows must cover the whole list.
    /// </summary>
    public void DisplaySkills() {
        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        ResetStatsDisplaySection();
        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++) {
            SkillInfo skillInfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            // The "level" skill shows a bare number; every other skill shows "Lv " and its level.
            string skillLevel = skillInfo.skillID == "level" ? string.Format("{0}", currentCharacter.GetSkillLevel(skillInfo.skillID, false)) : string.Format("Lv {0}", currentCharacter.GetSkillLevel(skillInfo.skillID, false));
            // The bar fill is the fraction of experience toward the next level, so 30 of 120 gives
            // 0.25.
            float xpBarAmount = (float)currentCharacter.GetSkillExp(skillInfo.skillID) / (float)currentCharacter.GetSkillExpNeeded(skillInfo.skillID);
            stats[i].UpdateStat(skillInfo.GetName(), skillLevel, xpBarAmount, false);
        }
    }

    public void DisplayUniqueEffects() {
        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        ResetStatsDisplaySection();
        // The text was emptied by ResetStatsDisplaySection, so one line per effect is appended to
        // it.
        List<string> legendaryEffects = currentCharacter.GetAllUniqueLegendaryEffectsAsStrings();
        if (legendaryEffects.Count <= 0) {
            return;
        }
        for (int i = 0; i < legendaryEffects.Count; i++) {
            // Even and odd lines alternate between two shades.
            string colorTagToUse = i % 2 == 0 ? "<color=#8EF2FF>" : "<color=#00E2FF>";
            statsUniqueEffectsText.text = statsUniqueEffectsText.text + colorTagToUse + legendaryEffects[i] + "</color>" + "\n"; //rgba hard code!
        }
    }

    /// <summary>
    /// Clears every row and the unique-effects text so nothing from the previous section is left
    /// showing.
    /// </summary>
    private void ResetStatsDisplaySection() {
        foreach (EquipmentMenuStat equipmentMenuStat in stats) {
            equipmentMenuStat.SetAsEmpty();
        }
        statsUniqueEffectsText.text = "";
    }

    /// <summary>
    /// Expedition power always comes first, then each stat that can appear on equipment, in
    /// database order; this list drives the paging and the button order.
    /// </summary>
    private List<StatInfo> GetEquipBestSettingStats() {
        List<StatInfo> statsToReturn = new List<StatInfo>();

        statsToReturn.Add(Singleton<StatDatabase>.Instance.expeditionPowerStatInfo);

        foreach (StatInfo statInfo in Singleton<StatDatabase>.Instance.statDatabaseList) {
            if (!statInfo.cannotBeGeneratedOnEquips)
                statsToReturn.Add(statInfo);
        }

        return statsToReturn;
    }

    /// <summary>
    /// Each item is read before removal so it can be returned to inventory, and the EP change is
    /// shown once for the whole batch.
    /// </summary>
    public void ButtonRemoveAll() {
        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        int epBeforeRemove = currentCharacter.GetTotalExpeditionPoints();
        for (int i = 0; i < currentCharacter.equippedEquipment.Count; i++) {
            if (currentCharacter.equippedEquipment[i] != null) {
                Singleton<SaveFile>.Instance.inventory.AddItem(currentCharacter.equippedEquipment[i], 1);
                currentCharacter.RemoveEquipment(i);
            }
        }
        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        Singleton<MenuManager>.Instance.epChangePanel.Display(epBeforeRemove, currentCharacter.GetTotalExpeditionPoints());
        UpdateMenu();
    }

    /// <summary>
    /// Closes whichever equip-best panel is open, then processes the whole roster.
    /// </summary>
    public void ButtonEquipBestAll() {
        if (!CanUseEquipBest()) {
            return;
        }
        if (equipBestPanel.gameObject.activeInHierarchy) { //turns off settings panel for one character
            ButtonTurnOffEquipBestPanel();
        }
        if (equipBestAllPanel.gameObject.activeInHierarchy) {
            ButtonTurnOffEquipBestAllPanel();
        }
        StartCoroutine(EquipBestAll());
    }

    public void ButtonEquipBest() {
        if (!CanUseEquipBest()) {
            return;
        }
        if (equipBestPanel.gameObject.activeInHierarchy) { //turns off settings panel for one character
            ButtonTurnOffEquipBestPanel();
        }
        // A single run clears the name and face, because the calculating panel only appears if the
        // run takes long enough.
        calculatingPanelCharacterName.text = "";
        calculatingPanelCharacterFace.gameObject.SetActive(false);
        // false lets EquipBest decide whether to show the calculating panel; true makes it restore
        // the screen and input when done.
        StartCoroutine(EquipBest(Singleton<MenuManager>.Instance.GetCurrentCharacter(), false, true));
    }

    /// <summary>
    /// The calculating panel shows from the start with each character's name and face in turn. Only
    /// the last character's run restores the screen and input, so input stays disabled between
    /// characters, and one frame passes after each character.
    /// </summary>
    private IEnumerator EquipBestAll() {
        calculatingPanel.SetActive(true);
        calculatingPanelCharacterFace.gameObject.SetActive(true);
        List<Character> characters = Singleton<SaveFile>.Instance.characterRoster;
        for (int i = 0; i < characters.Count; i++) {
            Character character = characters[i];
            calculatingPanelCharacterName.text = character.GetName();
            calculatingPanelCharacterFace.GetCharactersFace(character);
            // Yielding the nested enumerator makes Unity finish this character's EquipBest before
            // the loop continues.
            yield return EquipBest(character, true, i == characters.Count - 1);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Makes up to ten passes over every slot, swapping in better items from the inventory. Later
    /// passes can find new upgrades, because expedition power depends on the whole loadout.
    /// </summary>
    private IEnumerator EquipBest(Character character, bool hasShownCalculatingScreen, bool restorescreenonfinish) {
        int startEP = character.GetTotalExpeditionPoints();
        int newEP = startEP;
        Character uiCharacter = Singleton<MenuManager>.Instance.GetUICharacter();
        int wearBestTries = 10;
        bool equippedSomethingBetter = false;
        // Input stays disabled until a run with restorescreenonfinish turns it back on.
        Singleton<MenuManager>.Instance.EnableMenuInput(false);
        System.DateTime timeOfLastYield = System.DateTime.Now;
        for (int t = 0; t < wearBestTries; t++) {
            // Once the calculating panel is up, the loop yields whenever more than 1/60 s has
            // passed since the last yield. Before that, the panel appears only after 1/6 s of
            // work, so short runs finish without showing it.
            if (hasShownCalculatingScreen) {
                if (System.DateTime.Now - timeOfLastYield > System.TimeSpan.FromSeconds(1.0 / 60.0)) {
                    yield return new WaitForEndOfFrame();
                    timeOfLastYield = System.DateTime.Now;
                }
            } else {
                if (System.DateTime.Now - timeOfLastYield > System.TimeSpan.FromSeconds(1.0 / 6.0)) {
                    hasShownCalculatingScreen = true;
                    calculatingPanel.SetActive(true);
                    yield return new WaitForEndOfFrame();
                    timeOfLastYield = System.DateTime.Now;
                }
            }
            newEP = character.GetTotalExpeditionPoints(); //update because equips will change EP
            for (int i = 0; i < character.equippedEquipment.Count; i++) {
                EquipItemObject bestEquip = null;
                float bestEquipStat = 0;

                // Slot index i maps to EquipSlot value i + 1.
                List<EquipItemObject> itemsOfSlot = inventoryMenu.GetEquippableItemsOfSlot(character, (EquipSlot)(i + 1), true);

                for (int j = 0; j < itemsOfSlot.Count; j++) {
                    // For expedition power, each candidate is tried on the UI character cloned
                    // from this one, and the largest EP gain over newEP wins. For example, with
                    // newEP at 500 and candidates reaching 520 and 510, the first is picked.
                    // Candidates that lower or keep the EP are never picked, since bestEquipStat
                    // starts at 0 and the test is strict.
                    if (character.GetEquipBestStat(i).statID == "expeditionpower") {
                        //needs to clone the character and check for each item what the difference in ep will be then equip the one that will make the lowest difference
                        uiCharacter.ApplyClone(character);
                        uiCharacter.EquipEquipment(itemsOfSlot[j], 0);
                        int newEPLoop = uiCharacter.GetTotalExpeditionPoints();
                        if (newEP <= newEPLoop) {
                            int differenceInEPLoop = newEPLoop - newEP;
                            if (differenceInEPLoop > bestEquipStat) {
                                bestEquip = itemsOfSlot[j];
                                bestEquipStat = differenceInEPLoop;
                            }
                        }
                    } else {
                        // With an item in the slot, each candidate is measured against that item's
                        // value of the chosen stat; with an empty slot, the bar starts at 0 and
                        // rises with each better candidate.
                        if (character.equippedEquipment[i] != null) {
                            bestEquipStat = character.equippedEquipment[i].GetTotalStat(character.GetEquipBestStat(i).statID);
                        }
                        float equipStat = itemsOfSlot[j].GetTotalStat(character.GetEquipBestStat(i).statID);
                        if (equipStat > bestEquipStat) {
                            bestEquip = itemsOfSlot[j];
                            bestEquipStat = equipStat;
                        }
                    }
                }
                // The previous item goes back to inventory before the new one is equipped and
                // taken out of the item list.
                if (bestEquip != null) {
                    if (character.equippedEquipment[i] != null) {
                        Singleton<SaveFile>.Instance.inventory.AddItem(character.equippedEquipment[i], 1);
                    }
                    character.EquipEquipment(bestEquip, 0);
                    equippedSomethingBetter = true;
                    Singleton<SaveFile>.Instance.inventory.itemInventory.Remove(bestEquip);
                }
            }
        }
        if (equippedSomethingBetter) {
            Singleton<AudioManager>.Instance.PlaySound("equip", 1f);
        }
        // The change is measured from startEP, so it covers all passes.
        Singleton<MenuManager>.Instance.epChangePanel.Display(startEP, character.GetTotalExpeditionPoints());
        if (restorescreenonfinish) {
            // The calculating panel is hidden and the button mapping restored only if the panel
            // was shown.
            if (hasShownCalculatingScreen) {
                calculatingPanel.SetActive(false);
                Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
            }
            Singleton<MenuManager>.Instance.EnableMenuInput(true);
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
            UpdateMenu();
        }
    }

    /// <summary>
    /// Each Show button stores its section for UpdateMenu's redraw, highlights its category button
    /// and draws the section.
    /// </summary>
    public void ButtonShowMainStats() {
        currentStatsSection = 0;
        UpdateStatCategoryButtons();
        DisplayStats(StatInfo.StatGroup.MainStat);
    }

    public void ButtonShowBonusStats() {
        currentStatsSection = 1;
        UpdateStatCategoryButtons();
        DisplayStats(StatInfo.StatGroup.BonusStat);
    }

    public void ButtonShowSkills() {
        currentStatsSection = 2;
        UpdateStatCategoryButtons();
        DisplaySkills();
    }

    public void ButtonShowUniqueEffects() {
        currentStatsSection = 3;
        UpdateStatCategoryButtons();
        DisplayUniqueEffects();
    }

    /// <summary>
    /// All category buttons go blue, then the one at currentStatsSection goes green.
    /// </summary>
    private void UpdateStatCategoryButtons() {
        for (int i = 0; i < statsCategoryButtonImages.Count; i++) {
            statsCategoryButtonImages[i].color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }
        statsCategoryButtonImages[currentStatsSection].color = Singleton<MenuManager>.Instance.buttonGreenColor;
    }

    public void ButtonChangeCharacter() {
        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
    }

    /// <summary>
    /// Finds the current character's roster index by ID and moves one forward, wrapping from the
    /// last to the first; if the ID is not found, the first character is selected.
    /// </summary>
    public void ButtonNextCharacter() {
        int characterNumber = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID) {
                characterNumber = i + 1;
            }
        }
        if (characterNumber >= Singleton<SaveFile>.Instance.characterRoster.Count) {
            characterNumber = 0;
        }
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[characterNumber]);
        ResetMenu();
    }

    /// <summary>
    /// Moves one back, wrapping from the first to the last; if the current character is not found,
    /// the first is selected.
    /// </summary>
    public void ButtonBackCharacter() {
        int characterNumber = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID) {
                characterNumber = i - 1;
            }
        }
        if (characterNumber < 0) {
            characterNumber = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
        }
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[characterNumber]);
        ResetMenu();
    }

    public void ButtonOpenInventoryFilter() {
        // UpdateMenu is handed to the filter menu as its callback.
        changeLootFilterMenu.TurnOnMenu(viewItemFilter, ChangeLootFilterMode.Equipment, true, UpdateMenu);
    }

    public void ButtonCloseInventoryFilter() {
        inventoryFilterSettingsMenu.TurnOff();
        UpdateMenu();
    }

    /// <summary>
    /// Equip best is allowed only below 1000 items in total: 999 passes, 1000 blocks it.
    /// </summary>
    public bool CanUseEquipBest() {
        return Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfItems() < 1000;
    }

    public void ButtonEquipBestSettingForSlot(int slot) {
        currentEquipBestSlot = slot;
        ButtonOpenEquipBestSettingsPanel();
    }

    public void ButtonOpenEquipBestSettingsPanel() {
        UpdateEquipBestPanel();
        equipBestSettingStatPanel.SetActive(true);
    }

    public void ButtonCloseEquipBestSettingsPanel() {
        equipBestSettingStatPanel.SetActive(false);
    }

    /// <summary>
    /// A slot above 7 applies the stat to every slot and then sets the selected slot back to 0;
    /// otherwise only that slot changes.
    /// </summary>
    public void ButtonSetEquipBestStat(StatInfo statInfo) {
        if (currentEquipBestSlot > 7) {
            for (int i = 0; i < currentCharacter.wearBestStats.Count; i++) {
                currentCharacter.wearBestStats[i] = statInfo.statID;
            }
            currentEquipBestSlot = 0;
        } else {
            currentCharacter.wearBestStats[currentEquipBestSlot] = statInfo.statID;
        }
        UpdateEquipBestPanel();
    }

    /// <summary>
    /// Pages wrap around in both directions.
    /// </summary>
    public void ButtonEquipBestSettingsPageNext() {
        currentEquipBestSettingsPage++;
        if (currentEquipBestSettingsPage > totalEquipBestSettingsPages) {
            currentEquipBestSettingsPage = 1;
        }
        UpdateEquipBestPanel();
    }

    public void ButtonEquipBestSettingsPageBack() {
        currentEquipBestSettingsPage--;
        if (currentEquipBestSettingsPage < 1) {
            currentEquipBestSettingsPage = totalEquipBestSettingsPages;
        }
        UpdateEquipBestPanel();
    }

    public void ButtonTurnOnEquipBestPanel() {
        UpdateEquipBestPanel();
        equipBestPanel.SetActive(true);
    }

    /// <summary>
    /// Hides the panel and restores the last button mapping.
    /// </summary>
    public void ButtonTurnOffEquipBestPanel() {
        equipBestPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonTurnOnEquipBestAllPanel() {
        equipBestAllPanel.SetActive(true);
    }

    public void ButtonTurnOffEquipBestAllPanel() {
        equipBestAllPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonEquipBestChangeEquipType(List<int> equipTypes, bool enable) {
        if (enable) {
            currentCharacter.AddEquipBestEquipTypes(equipTypes);
        } else {
            currentCharacter.RemoveEquipBestEquipTypes(equipTypes);
        }
        UpdateEquipBestPanel();
    }

    public void ButtonTurnOnAllEquipBestEquipTypes() {
        currentCharacter.ResetEquipBestEquipTypes();
        UpdateEquipBestPanel();
    }

    /// <summary>
    /// Gathers the sub item type of every equip type a character can wear and turns all of them off
    /// for equip best.
    /// </summary>
    public void ButtonTurnOffAllEquipBestEquipTypes() {
        List<int> equipTypes = new List<int>();
        for (int i = 0; i < Singleton<ItemDatabase>.Instance.equipTypeDatabaseList.Count; i++) {
            if (Singleton<ItemDatabase>.Instance.equipTypeDatabaseList[i].equippableOnCharacter) {
                equipTypes.Add((int)Singleton<ItemDatabase>.Instance.equipTypeDatabaseList[i].subItemType);
            }
        }
        currentCharacter.RemoveEquipBestEquipTypes(equipTypes);
        UpdateEquipBestPanel();
    }

    public void ButtonResetEquipBestStat() {
        currentCharacter.ResetEquipBestStats();
        UpdateEquipBestPanel();
    }

    /// <summary>
    /// Each reset refreshes the panel on its own.
    /// </summary>
    public void ButtonResetEquipBestSettings() {
        ButtonTurnOnAllEquipBestEquipTypes();
        ButtonResetEquipBestStat();
    }
}
