/*
 * Lets the player choose an equipment item for the current character and upgrade it in place:
 * raise its tier, advance its rarity, add plus levels, reroll all bonus numbers, reroll one bonus
 * stat, or replace one bonus stat with a chosen stat. The town level of "equipupgrade" decides
 * which upgrade buttons appear and sets the perfect-roll chance. currentEquipObject is the shared
 * state: it is null until SetNewEquip is called from an equip button, each upgrade handler changes
 * it, and UpdateMenu then redraws every button, cost and text from it. Replacing a stat takes two
 * calls to ButtonSpecificModUpgrade: the first picks the slot and opens the choice panel, and the
 * second applies the chosen stat and charges material and currency. Back navigation and the menu
 * layer both depend on which sub-panels are active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sirenix.Utilities;
using TMPro;

public class UpgradingEquipmentMenu : MainMenu
{
    /// <summary>
    /// UpdateMenu reads this list by index: 0 gets the tier check, 1 the next-rarity check, 2 the
    /// plus limit and 3 the reroll-all check, then 4–8 reroll bonus slots 1–5 and 9–13 open the
    /// specific-mod choice for slots 1–5, so at least 14 entries are needed once the menu level
    /// reaches 5.
    /// </summary>
    public List<UpgradeEquipmentButton> upgradeButtons;
    /// <summary>
    /// One page of the specific-mod choice list; its Count is the page size used for paging and for
    /// turning an on-page index into a list index.
    /// </summary>
    public List<UpgradeEquipmentButton> specificModUpgradeButtons;

    public InventoryMenu inventoryMenu;
    public GameObject inventoryPanel;

    public ItemDisplay itemDisplay;
    public Animator itemDisplayAnimator;

    public TextMeshProUGUI equipmentInfoText;
    public TextMeshProUGUI equipmentInfoUpgradeText;
    public Animator equipmentInfoUpgradeAnimator;

    /// <summary>
    /// Only entries 0 (material stock) and 2 (currency cost) are filled in; entry 1 is only hidden.
    /// </summary>
    public List<TextMeshProUGUI> rerollModsUpgradeCostsTexts;
    public List<Image> rerollModsUpgradeCostsIcons;
    public GameObject rerollModsStatsTitle;
    public GameObject specificModsTitle;
    public List<TextMeshProUGUI> specificModsUpgradeCostsTexts;
    public List<Image> specificModsUpgradeCostsIcons;

    public CharacterDisplayPanel characterDisplayPanel;
    public List<UpgradingEquipmentMenuEquipButton> equipButtons;
    public List<UpgradingEquipmentMenuEquipButton> utilityButtons;

    [Space]
    public GameObject chooseSpecificModPanel;
    public TextMeshProUGUI currentModOnSlotText;
    public TextMeshProUGUI currentSpecificModListPageText;
    /// <summary>
    /// Cost row inside the choice panel; it gets the same strings as specificModsUpgradeCostsTexts.
    /// </summary>
    public List<TextMeshProUGUI> specificModCostsTexts;
    public List<Image> specificModCostsIcons;

    [Space]
    public PerfectRollPopup perfectRollPopup;
    public TextMeshProUGUI perfectRollChanceText;
    
    [Space]
    public InventoryFilterSettingsMenu InventoryFilterSettingsMenu;
    public Image filterInventoryButtonImage;
    public ChangeLootFilterMenu changeLootFilterMenu;


    // RUNTIME FIELDS
    private EquipItemObject currentEquipObject;
    /// <summary>
    /// Index into bonusStatsOnEquip of the stat that will be replaced, set by the first
    /// ButtonSpecificModUpgrade call.
    /// </summary>
    private int specificModSlotChosen;
    /// <summary>
    /// One-based page of the specific-mod list; paging wraps between 1 and
    /// totalSpecificModListPages.
    /// </summary>
    private int specificModListPage;
    private int totalSpecificModListPages;

    /// <summary>
    /// Currency charged per stat replacement, and also the cap on the single-stat reroll cost.
    /// </summary>
    private int specificModsCost = 1000000;
    /// <summary>
    /// Set in TurnOnMenu from the town level and compared against Random.value in ButtonUpgrade
    /// case 3.
    /// </summary>
    private float rollPerfectChance;
    /// <summary>
    /// Filled in by UpdateMenu once an item is chosen, so ButtonSpecificModUpgrade can remove one
    /// of it from the inventory.
    /// </summary>
    private ItemInfo specificModUpgradeMaterial;

    // Helper expression for accessing the item filter in the save file
    protected LootFilterOptions viewItemFilter { get { return Singleton<SaveFile>.Instance.upgradingFilterOptions; } }

    /// <summary>
    /// Clears any chosen item and resets the choice state, so switching characters also returns to
    /// the "select an item" view.
    /// </summary>
    public override void TurnOnMenu()
    {
        base.TurnOnMenu();
        this.gameObject.SetActive(true);
        this.currentEquipObject = null;
        this.specificModSlotChosen = 0;
        this.specificModListPage = 1;

        Singleton<SaveFile>.Instance.inventory.SortInventory();
        // Two percent per town level; for example, level 5 gives 0.1, shown as "10" in
        // perfectRollChanceText.
        this.rollPerfectChance = 0.02f * Singleton<TownManager>.Instance.GetLevelOfLocation("equipupgrade");
        this.UpdateMenu();
    }
    public void TurnOffMenu()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Closes only the topmost open sub-panel, checked in this order, then always runs the base
    /// step.
    /// </summary>
    public override void GoBackOneStep()
    {
        if(this.chooseSpecificModPanel.activeInHierarchy == true)
        {
            this.ButtonCloseChooseSpecificModPanel();
        }
        else if (this.InventoryFilterSettingsMenu.gameObject.activeInHierarchy == true)
        {
            // Closing the filter reopens the inventory panel, so going back from the filter lands
            // on the inventory list.
            this.ButtonCloseInventoryFilter();
        }
        else if (this.inventoryPanel.activeInHierarchy == true)
        {
            this.ButtonCloseInventoryPanel();
        }
        base.GoBackOneStep();
    }


    /// <summary>
    /// Later checks override earlier ones, so an open filter menu gives layer 3 even while the
    /// inventory panel is open.
    /// </summary>
    public override void UpdateLayers()
    {
        this.currentMenuLayer = 1;
        if (this.chooseSpecificModPanel.activeInHierarchy == true)
        {
            this.currentMenuLayer = 2;
        }
        if (this.inventoryPanel.activeInHierarchy  == true)
        {
            this.currentMenuLayer = 2;
        }
        if (this.InventoryFilterSettingsMenu.gameObject.activeInHierarchy == true)
        {
            this.currentMenuLayer = 3;
        }
    }
    public void Update()
    {
        this.UpdateLayers();
    }
    /// <summary>
    /// Rebuilds the whole menu from the current character and currentEquipObject; every action that
    /// changes the item calls it afterwards.
    /// </summary>
    public void UpdateMenu()
    {
        Character characterInfo = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        this.characterDisplayPanel.UpdatePanel(characterInfo);
        
        // Assumes equippedEquipment has at least as many entries as there are equip buttons; a
        // null entry blanks its button.
        for(int i = 0; i<this.equipButtons.Count; i++)
        {
            this.equipButtons[i].UpdateButton(characterInfo.equippedEquipment[i]);
        }

        // CHANGES UTILITY BUTTON ICONS TO LOADOUT
        UtilityLoadout loadout = Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout();
        // Empty loadout slots are shown as empty buttons instead of being passed on.
        for (int i = 0; i < this.utilityButtons.Count; i++)
        {
            if(loadout.utilityItems[i] == null)
            {
                this.utilityButtons[i].SetButtonAsEmpty();
                continue;
            }
            this.utilityButtons[i].UpdateButton(loadout.utilityItems[i]);
        }

        // IF EQUIP OBJECT IS NULL THEN YOU ARE LOOKING AT MENU FOR FIRST TIME
        if (this.currentEquipObject == null)
        {
            this.itemDisplay.gameObject.SetActive(false);
            this.equipmentInfoText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuSelectEquipInstruction");
            for (int i = 0; i<this.upgradeButtons.Count; i++)
            {
                this.upgradeButtons[i].gameObject.SetActive(false);
            }

            this.rerollModsStatsTitle.SetActive(false);
            this.specificModsTitle.SetActive(false);

            this.rerollModsUpgradeCostsIcons[0].gameObject.SetActive(false);
            this.rerollModsUpgradeCostsIcons[1].gameObject.SetActive(false);
            this.rerollModsUpgradeCostsIcons[2].gameObject.SetActive(false);

            this.specificModsUpgradeCostsIcons[0].gameObject.SetActive(false);
            this.specificModsUpgradeCostsIcons[1].gameObject.SetActive(false);
            this.specificModsUpgradeCostsIcons[2].gameObject.SetActive(false);

            return;
        }
        this.itemDisplay.gameObject.SetActive(true);
        this.itemDisplay.DisplayItem(this.currentEquipObject);
        this.equipmentInfoText.text = Singleton<MenuManager>.Instance.descriptionMenu.GetEquipDescription(this.currentEquipObject, InventoryMode.Sell);

        // Each upgrade unlocks at its own level: index 3 at 1, 1 at 2, 0 at 3 and 2 at 4; at level
        // 2, for example, only buttons 1 and 3 show.
        int equipUpgradeMenuLevel = Singleton<TownManager>.Instance.GetLevelOfLocation("equipupgrade");
        //LEVEL 3 FOR UPGRADE UI
        this.upgradeButtons[0].gameObject.SetActive((equipUpgradeMenuLevel >= 3));
        this.upgradeButtons[1].gameObject.SetActive((equipUpgradeMenuLevel >= 2));
        this.upgradeButtons[2].gameObject.SetActive((equipUpgradeMenuLevel >= 4));
        this.upgradeButtons[3].gameObject.SetActive((equipUpgradeMenuLevel >= 1));

        // GET VARIOUS VARIABLES FOR UPGRADE COSTS
        ItemInfo tierUpgradeMaterial = this.currentEquipObject.GetEquipItemInfo().GetUpgradeMaterial();
        ItemInfo plusUpgradeMaterial = Singleton<ItemDatabase>.Instance.GetItemInfo("chromaticdust");
        this.specificModUpgradeMaterial = Singleton<ItemDatabase>.Instance.GetItemInfo("goldenacorn");
        EquipRarity upgradeRarity = Singleton<EquipMaker>.Instance.GetRarity(this.currentEquipObject.rarityID);
        int currentRarityNumber = Singleton<EquipMaker>.Instance.GetRarityNumber(upgradeRarity.rarityID);
        
        // Each base cost of 1000 is scaled by the item's modifier and truncated by the int cast;
        // for example, a modifier of 2.55 gives 2550. Reroll-all uses the modifier that leaves out
        // plus levels and perfect rolls.
        int tierCost = 1000;
        int raritycost = 1000;
        int plusCost = 1000;
        int modCost = 1000;
        float modCostMultiplier = this.currentEquipObject.GetUpgradeCostModifier();
        float modCostMultiplierWithoutPlus = this.currentEquipObject.GetUpgradeCostModifierWithoutPlusAndPerfects();
        this.upgradeButtons[0].UpdateButton(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuUpgradeName1"), tierUpgradeMaterial, 5, null, 0, (int)(tierCost* modCostMultiplier), this.canUpgradeTier());
        // Material amount is twice the rarity number (rarity number 3 needs 6); the button is
        // enabled only while a next rarity exists.
        this.upgradeButtons[1].UpdateButton(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuUpgradeName2"), tierUpgradeMaterial, currentRarityNumber * 2, null, 0, (int)(raritycost * modCostMultiplier), !upgradeRarity.nextRarityID.IsNullOrWhitespace());
        // Needs one more dust than the current plus level (+4 needs 5) and is disabled from +10
        // on.
        this.upgradeButtons[2].UpdateButton(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuUpgradeName3"), plusUpgradeMaterial, this.currentEquipObject.plusModifier + 1, null, 0, (int)(plusCost * modCostMultiplier), this.currentEquipObject.plusModifier < 10);
        // Disabled when the item has no bonus stats or all of them already have perfect rolls.
        this.upgradeButtons[3].UpdateButton(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuUpgradeName4"), null, 0, null, 0, (int)(modCost * modCostMultiplierWithoutPlus), this.currentEquipObject.bonusStatsOnEquip.Count > 0 && !this.currentEquipObject.AreBonusStatRollsPerfect());
        this.perfectRollChanceText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuPerfectRollChance").Replace("{x}", (this.rollPerfectChance * 100).ToString("0"));

        // LEVEL 5 FOR REROLL MODS.
        if (equipUpgradeMenuLevel >= 5)
        {
            for(int i = 4; i<upgradeButtons.Count; i++)
            {
                this.upgradeButtons[i].gameObject.SetActive(true);
            }

            // Cost rises 1000 per earlier reroll (two earlier rerolls give 3000) but never exceeds
            // specificModsCost.
            int cost = Mathf.Min(1000 * (this.currentEquipObject.timesModsRerolled + 1), specificModsCost);
            // A slot button is enabled only when the item has that many bonus stats; three stats
            // enable slots 1–3.
            this.upgradeButtons[4].UpdateButton("1", tierUpgradeMaterial, 1, null, 0, cost, this.currentEquipObject.bonusStatsOnEquip.Count > 0);
            this.upgradeButtons[5].UpdateButton("2", tierUpgradeMaterial, 1, null, 0, cost, this.currentEquipObject.bonusStatsOnEquip.Count > 1);
            this.upgradeButtons[6].UpdateButton("3", tierUpgradeMaterial, 1, null, 0, cost, this.currentEquipObject.bonusStatsOnEquip.Count > 2);
            this.upgradeButtons[7].UpdateButton("4", tierUpgradeMaterial, 1, null, 0, cost, this.currentEquipObject.bonusStatsOnEquip.Count > 3);
            this.upgradeButtons[8].UpdateButton("5", tierUpgradeMaterial, 1, null, 0, cost, this.currentEquipObject.bonusStatsOnEquip.Count > 4);

            this.upgradeButtons[9].UpdateButton("1", specificModUpgradeMaterial, 1, null, 0, specificModsCost, this.currentEquipObject.bonusStatsOnEquip.Count > 0);
            this.upgradeButtons[10].UpdateButton("2", specificModUpgradeMaterial, 1, null, 0, specificModsCost, this.currentEquipObject.bonusStatsOnEquip.Count > 1);
            this.upgradeButtons[11].UpdateButton("3", specificModUpgradeMaterial, 1, null, 0, specificModsCost, this.currentEquipObject.bonusStatsOnEquip.Count > 2);
            this.upgradeButtons[12].UpdateButton("4", specificModUpgradeMaterial, 1, null, 0, specificModsCost, this.currentEquipObject.bonusStatsOnEquip.Count > 3);
            this.upgradeButtons[13].UpdateButton("5", specificModUpgradeMaterial, 1, null, 0, specificModsCost, this.currentEquipObject.bonusStatsOnEquip.Count > 4);

            this.rerollModsStatsTitle.SetActive(true);
            this.specificModsTitle.SetActive(true);

            this.rerollModsUpgradeCostsIcons[0].gameObject.SetActive(true);
            this.rerollModsUpgradeCostsIcons[0].sprite = tierUpgradeMaterial.itemIcon;

            // The "+" is decided before clamping, so a stock of 1500 shows as "999+/ 1".
            int playerAmountMaterial = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(tierUpgradeMaterial.itemID);
            string mark = "";
            if (playerAmountMaterial > 999)
            {
                mark = "+";
            }
            playerAmountMaterial = Mathf.Clamp(playerAmountMaterial, 0, 999);
            this.rerollModsUpgradeCostsTexts[0].text = string.Format("{0}{1}/ 1", playerAmountMaterial, mark);

            this.rerollModsUpgradeCostsIcons[2].gameObject.SetActive(true);
            this.rerollModsUpgradeCostsTexts[2].text = cost.ToString("0");

            this.specificModCostsIcons[0].gameObject.SetActive(true);
            this.specificModCostsIcons[0].sprite = this.specificModUpgradeMaterial.itemIcon;
            playerAmountMaterial = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(this.specificModUpgradeMaterial.itemID);
            mark = "";
            if (playerAmountMaterial > 999)
            {
                mark = "+";
            }
            playerAmountMaterial = Mathf.Clamp(playerAmountMaterial, 0, 999);
            string startColorTag;
            // Red when the player has none of the material; the same tag is reused for the
            // main-menu cost row below.
            if (playerAmountMaterial >= 1)
            {
                startColorTag = "";
            }
            else
            {
                startColorTag = "<color=red>";
            }
            this.specificModCostsTexts[0].text = string.Format("{0}{1}{2}/1", startColorTag, playerAmountMaterial, mark);

            string currencyColorTag;
            // Red when the player cannot pay specificModsCost.
            if (Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(specificModsCost))
            {
                currencyColorTag = "";
            }
            else
            {
                currencyColorTag = "<color=red>";
            }
            this.specificModCostsTexts[2].text = string.Format("{0}{1}", currencyColorTag, specificModsCost);

            this.specificModsUpgradeCostsIcons[0].gameObject.SetActive(true);
            this.specificModsUpgradeCostsIcons[0].sprite = this.specificModUpgradeMaterial.itemIcon;
            this.specificModsUpgradeCostsTexts[0].text = string.Format("{0}{1}{2}/1", startColorTag, playerAmountMaterial, mark);
            this.specificModsUpgradeCostsIcons[2].gameObject.SetActive(true);
            this.specificModsUpgradeCostsTexts[2].text = string.Format("{0}{1}", currencyColorTag, specificModsCost);
        }

        // FILTER COLOR
        this.filterInventoryButtonImage.color = this.viewItemFilter.IsOnDefaultSettings() == true ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor;
    }

    /// <summary>
    /// Builds the text shown by equipmentInfoUpgradeText after a reroll or replacement. The header
    /// lines are wrapped in "&lt;alpha=#00&gt;" … "&lt;alpha=#FF&gt;", so they keep their line
    /// space but are invisible. Only the bonus stat at index bonus is written out, or all of them
    /// when allbonuses is true; other bonus lines become empty lines so that line positions stay
    /// the same.
    /// </summary>
    private string GetEquipDescriptionBonus(EquipItemObject equip, int bonus, bool allbonuses)
    {
        string returnText = "<alpha=#00>";

        EquipRarity rarity = equip.IsUniqueLegendary() == true ? Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity() : Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
        // An empty type name drops the trailing comma, so the line becomes only the slot name.
        string typeName = equip.GetEquipTypeName() == "" ? "" : equip.GetEquipTypeName() + ", ";
        returnText += "\n" + typeName + equip.GetEquipSlotName();
        returnText += "\n" + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DescriptionMenuItemInfoTier") + " " + equip.GetTier();
        returnText += "\n" + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DescriptionMenuItemInfoRarity") + " " + rarity.GetName();

        // ADD IN USE CONDITION
        if (equip.GetEquipSlot() == EquipSlot.Utility)
        {
            returnText += "\n<color=grey>" + equip.GetUseCondition() + "</color>";
            int amount = equip.GetUtilityItemEffectiveness(); // NO ADDITIONALS.
            // The effectiveness value is assigned to an int, so the division by 2 is integer
            // division before rounding; 7 gives 3.
            int increaseAmount = Mathf.RoundToInt(equip.GetUtilityItemEffectiveness() / 2);

            returnText += "\n<color=green>" + equip.GetSpecialEffectDescription(amount, increaseAmount) + "</color>";
        }

        // UNIQUE LEGENDARY EFFECTS
        if (equip.IsUniqueLegendary() == true)
        {
            foreach (UniqueLegendaryEffect g in equip.GetUniqueLegendaryEffects())
            {
                returnText += "\n" + g.GetDisplay(equip.tier);
            }
        }

        //BASE STATS
        foreach (EquipBaseStat h in equip.GetEquipBaseStats())
        {
            if (h.stat.displayInItemDescriptions == true)
            {
                string statNumber = "";
                // Normal shows a whole number, Float one decimal, and Percent multiplies by 100
                // with one decimal, so 0.125 shows as "12.5%".
                switch (h.stat.statDisplayType)
                {
                    case StatDisplayType.Normal:
                        statNumber = equip.GetBaseStat(h.stat.statID).ToString("0");
                        break;
                    case StatDisplayType.Float:
                        statNumber = equip.GetBaseStat(h.stat.statID).ToString("0.0");
                        break;
                    case StatDisplayType.Percent:
                        statNumber = (equip.GetBaseStat(h.stat.statID) * 100f).ToString("0.0") + "%";
                        break;
                }

                // For the "uses" stat, the utility item's uses are shown instead of the base value
                // when they are larger.
                if (h.stat.statID == "uses")
                {
                    int damagedUses = equip.GetUtilityItemUses();
                    if (damagedUses > (int)equip.GetBaseStat(h.stat.statID))
                    {
                        statNumber = string.Format("{0}", damagedUses);
                    }
                }
                returnText += "\n" + h.stat.GetName() + ": " + statNumber;
            }
        }
        // Adding in the level requirement to equip info.
        if (equip.CheckIfHasSkillRequirements())
        {
            returnText += "\n" + Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DescriptionMenuItemInfoRequires") + " " + equip.GetRequiredSkillsForEquipInfo(false);
        }
        returnText += "<alpha=#FF>";


        // BONUS STATS
        if (equip.bonusStatsOnEquip.Count > 0)
        {
            List<StatBonusOnItem> equipStatBonusList = equip.GetStatBonuses();
            // Loops over bonusStatsOnEquip but indexes the list from GetStatBonuses, so that list
            // needs at least as many entries.
            for(int i = 0; i < equip.bonusStatsOnEquip.Count; i++)
            {
                StatInfo upgradedStat = Singleton<StatDatabase>.Instance.GetStat(equipStatBonusList[i].statID);
                string percentSign = "";
                float bonusAmount = equipStatBonusList[i].GetStatAmount(equip);
                string statAmount = bonusAmount.ToString("0");
                // Percent stats are scaled by 100 with one decimal (0.05 becomes "5.0%"); others
                // are rounded to a whole number.
                if (upgradedStat.statDisplayType == StatDisplayType.Percent)
                {
                    percentSign = "%";
                    bonusAmount *= 100;
                    statAmount = bonusAmount.ToString("0.0");
                }
                string plus = upgradedStat.showPlus == true ? "+" : "";
                // Stats that hide their number also skip the optional range text, because that
                // check also requires showNumber.
                if(upgradedStat.showNumber == false)
                {
                    statAmount = "";
                }

                // Optional View Bonus Range
                string statRangeString = "";
                if (Singleton<SaveFile>.Instance.seeBonusStatRangesOption == true && upgradedStat.showNumber == true)
                {
                    statRangeString = equipStatBonusList[i].GetStatRange(equip);
                }

                // Lines for other bonus slots stay as empty lines, which keeps the changed stat on
                // its own row.
                if (i == bonus || allbonuses)
                {
                    returnText += "\n" + plus + statAmount + statRangeString + percentSign + " " + upgradedStat.GetName();
                }
                else
                {
                    returnText += "\n";
                }
            }
        }
        return returnText;
    }

    /// <summary>
    /// Called by UpgradingEquipmentMenuEquipButton.ButtonPress; it makes the item the upgrade
    /// target, closes the inventory panel and redraws.
    /// </summary>
    public void SetNewEquip(EquipItemObject newEquip)
    {
        this.currentEquipObject = newEquip;
        Singleton<AudioManager>.Instance.PlaySound("equip");
        this.ButtonCloseInventoryPanel();
        this.UpdateMenu();
    }


    /// <summary>
    /// upgradeFunction 0–3 applies the change that matches upgradeButtons 0–3. Every call,
    /// including values outside 0–3, adds one to the guild's upgrade count, recalculates guild
    /// member stats and redraws the menu.
    /// </summary>
    public void ButtonUpgrade(int upgradeFunction)
    {
        switch (upgradeFunction)
        {
            case 0:
                // The item ID is switched to the next-tier item first, which relies on
                // canUpgradeTier having confirmed that GetNextTierEquip is not null; the tier
                // number only rises while it is below the maximum.
                this.currentEquipObject.itemID = this.currentEquipObject.GetNextTierEquip().itemID;
                if(this.currentEquipObject.tier < Singleton<ItemDatabase>.Instance.GetMaximumEquipTier())
                {
                    this.currentEquipObject.tier = this.currentEquipObject.tier + 1;
                }
                this.itemDisplayAnimator.Play("activate", 0, 0f);
                Singleton<AudioManager>.Instance.PlaySound("equipupgrade2");
                break;
            case 1:
                // Moving to the next rarity also adds one new bonus stat through StatDatabase.
                this.currentEquipObject.rarityID = Singleton<EquipMaker>.Instance.GetRarity(this.currentEquipObject.rarityID).nextRarityID;
                Singleton<StatDatabase>.Instance.AddBonusStatToEquip(this.currentEquipObject);
                this.itemDisplayAnimator.Play("activate", 0, 0f);
                Singleton<AudioManager>.Instance.PlaySound("equipupgrade2");
                break;
            case 2:
                this.currentEquipObject.plusModifier++;
                this.itemDisplayAnimator.Play("activate", 0, 0f);
                Singleton<AudioManager>.Instance.PlaySound("equipupgrade2");
                // The achievement call repeats on every plus upgrade from +5 upward.
                if (this.currentEquipObject.plusModifier >= 5)
                {
                    Singleton<AchievementManager>.Instance.CompleteAchievement("MasterworksAll");
                }
                break;
            case 3:
                // With rollPerfectChance 0.1, roughly one roll in ten is perfect; a perfect roll
                // shows the popup before the numbers are rerolled.
                bool rollPerfect = Random.value <= rollPerfectChance;
                if (rollPerfect == true)
                {
                    this.perfectRollPopup.TurnOn();
                    Singleton<AudioManager>.Instance.PlaySound("abilityactivatedwhack");
                }
                this.currentEquipObject.RerollAllBonusStatNumbers(rollPerfect);
                // allbonuses is true, so every bonus line is shown and the bonus index passed here
                // has no effect.
                this.equipmentInfoUpgradeText.text = this.GetEquipDescriptionBonus(this.currentEquipObject, upgradeFunction, true);
                this.equipmentInfoUpgradeAnimator.Play("upgrade", 0, 0f);
                Singleton<AudioManager>.Instance.PlaySound("equipupgrade1");
                break;
        }
        Singleton<GuildManager>.Instance.DataAddEquipmentUpgrades(1);
        Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();
        this.UpdateMenu();
    }
    /// <summary>
    /// upgradeFunction is the bonus slot index; it picks the stat to reroll and the single line
    /// shown in the result text.
    /// </summary>
    public void ButtonRerollStatUpgrade(int upgradeFunction)
    {
        Debug.Log(upgradeFunction);
        Singleton<StatDatabase>.Instance.RerollBonusStatOnEquip(this.currentEquipObject, upgradeFunction);
        
        this.equipmentInfoUpgradeText.text = this.GetEquipDescriptionBonus(this.currentEquipObject, upgradeFunction, false);
        this.equipmentInfoUpgradeAnimator.Play("upgrade", 0, 0f);
        Singleton<AudioManager>.Instance.PlaySound("equipupgrade1");
        Singleton<GuildManager>.Instance.DataAddEquipmentUpgrades(1);
        this.UpdateMenu();
    }
    /// <summary>
    /// Works in two phases keyed on whether the choice panel is open. While it is closed, the
    /// argument is the bonus slot to replace and the panel opens on page 1. While it is open, the
    /// argument is the button index on the current page.
    /// </summary>
    public void ButtonSpecificModUpgrade(int upgradeFunction)
    {
        Debug.Log(upgradeFunction);
        if(this.chooseSpecificModPanel.activeInHierarchy == true)
        {
            // Turns the on-page index into a list index; with 8 buttons per page, button 3 on page
            // 2 is entry 3 + 8 × 1 = 11.
            int actualUpgradeFunction = upgradeFunction + this.specificModUpgradeButtons.Count * (this.specificModListPage - 1);
            // The list is rebuilt here, so its order must match the one UpdateSpecificModsPanel
            // displayed; only the statID of the chosen slot is replaced.
            this.currentEquipObject.bonusStatsOnEquip[this.specificModSlotChosen].statID = this.GetPossibleSpecificModBonuses()[actualUpgradeFunction].statID;
            this.equipmentInfoUpgradeText.text = this.GetEquipDescriptionBonus(this.currentEquipObject, specificModSlotChosen, false);
            this.equipmentInfoUpgradeAnimator.Play("upgrade", 0, 0f);
            Singleton<AudioManager>.Instance.PlaySound("equipupgrade1");
            Singleton<GuildManager>.Instance.DataAddEquipmentUpgrades(1);
            this.chooseSpecificModPanel.SetActive(false);
            // Remove materials
            Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(this.specificModUpgradeMaterial.itemID,1);
            Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-this.specificModsCost);
            Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
            this.UpdateMenu();
            return;
        }

        this.specificModSlotChosen = upgradeFunction;
        this.specificModListPage = 1;
        this.UpdateSpecificModsPanel();
        this.chooseSpecificModPanel.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the current page of replacement stats: all buttons are hidden, the page count is
    /// recomputed, and one button is shown for each entry on the page.
    /// </summary>
    private void UpdateSpecificModsPanel()
    {
        List<StatInfo> possibleEffects = new List<StatInfo>(); 
        possibleEffects = this.GetPossibleSpecificModBonuses();
        // The 1000 shown on each stat button is separate from specificModsCost, which is what
        // ButtonSpecificModUpgrade charges.
        int cost = 1000;

        // DISABLE ALL BUTTONS
        foreach (UpgradeEquipmentButton a in this.specificModUpgradeButtons)
        {
            a.gameObject.SetActive(false);
        }

        // GET NUMBER OF LIST PAGES
        int numberOfButtons = possibleEffects.Count;
        this.totalSpecificModListPages = 1;
        int numberOfButtonsPerPage = this.specificModUpgradeButtons.Count;
        // Page count is the ceiling of entries divided by the page size, with at least 1; 20
        // entries at 8 per page give 3 pages, and an empty list still gives 1.
        while (numberOfButtons > numberOfButtonsPerPage)
        {
            numberOfButtons -= numberOfButtonsPerPage;
            this.totalSpecificModListPages++;
        }

        // UPDATE BUTTONS
        int loopingArrayValue = 0;
        // Index of the first entry on the current page; page 3 at 8 per page starts at 16.
        int oddPageNumber = (this.specificModListPage - 1) * numberOfButtonsPerPage;
        for (int i = oddPageNumber; i < oddPageNumber + numberOfButtonsPerPage; i++)
        {
            if(i >= possibleEffects.Count)
            {
                break;
            }
            this.specificModUpgradeButtons[loopingArrayValue].gameObject.SetActive(true);
            // A stat the item already has is shown but disabled.
            this.specificModUpgradeButtons[loopingArrayValue].UpdateButton(possibleEffects[i].GetName(), null, 0, null, 0, cost, !this.currentEquipObject.HasBonusStat(possibleEffects[i].statID));
            loopingArrayValue++;
        }

        // UPDATE TEXTS
        this.UpdatePageNumber();


        string title = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuChooseModToReplaceTitle");
        title = title.Replace("{number}", this.specificModSlotChosen.ToString("0"));
        // The second line shows the name of the stat currently in the chosen slot.
        this.currentModOnSlotText.text = title + "\n" + Singleton<StatDatabase>.Instance.GetStat(this.currentEquipObject.bonusStatsOnEquip[this.specificModSlotChosen].statID).GetName();
    }

    private void UpdatePageNumber()
    {
        this.currentSpecificModListPageText.text = this.specificModListPage.ToString("0") + "/" + this.totalSpecificModListPages.ToString("0");
    }

    /// <summary>
    /// True only below the maximum tier and when a next-tier item exists.
    /// </summary>
    private bool canUpgradeTier()
    {
        // CANNOT UPGRADE IF AT MAXIMUM TIER
        if(this.currentEquipObject.GetTier() >= Singleton<ItemDatabase>.Instance.GetMaximumEquipTier())
        {
            return false;
        }
        // CAN UPGRADE IF NEXT EQUIP EXISTS
        if(this.currentEquipObject.GetNextTierEquip() != null)
        {
            return true;
        }
        // ELSE RETURN FALSE
        return false;
    }


    /// <summary>
    /// Returns every stat that may appear on this item's sub type, in database order, which is the
    /// order used for paging and selection. Utility items draw from the potion stat list instead.
    /// </summary>
    private List<StatInfo> GetPossibleSpecificModBonuses()
    {
        List<StatInfo> returnList = new List<StatInfo>();
        List<StatInfo> possibleDatabase = Singleton<StatDatabase>.Instance.statDatabaseList;
        EquipItemInfo equipInfo = Singleton<ItemDatabase>.Instance.GetEquipItemInfo(this.currentEquipObject.itemID);
        if(equipInfo.equipSlot == EquipSlot.Utility)
        {
            possibleDatabase = Singleton<StatDatabase>.Instance.potionStatDatabaseList;
            Debug.Log("UTILITY " + possibleDatabase.Count);
        }

        foreach (StatInfo a in possibleDatabase)
        {
            if (a.cannotBeGeneratedOnEquips == false && a.CanGenerateOnEquipType(equipInfo.subItemType) == true)
            {
                returnList.Add(a);
            }
        }
        return returnList;
    }
    /// <summary>
    /// Refreshes the filter button color, then shows the inventory in upgrade mode using the saved
    /// upgrading filter.
    /// </summary>
    public void ButtonOpenInventoryPanel()
    {
        this.filterInventoryButtonImage.color = this.viewItemFilter.IsOnDefaultSettings() == true ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor;
        this.inventoryPanel.SetActive(true);
        this.inventoryMenu.SetUpSoloInventoryMenuWithFilter(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("EquipUpgradeMenuChooseItemToUpgradeTitle"), 
            InventoryMode.UpgradeEquip, InventoryBottomNumberDisplayMode.Value, false, 
            this.viewItemFilter, Singleton<SaveFile>.Instance.inventory);
    }
    public void ButtonCloseInventoryPanel()
    {
        this.inventoryPanel.SetActive(false);
    }
    public void ButtonOpenChooseSpecificModPanel()
    {
        this.chooseSpecificModPanel.SetActive(true);
    }
    public void ButtonCloseChooseSpecificModPanel()
    {
        this.chooseSpecificModPanel.SetActive(false);
    }

    /// <summary>
    /// Moving past the last page wraps to page 1.
    /// </summary>
    public void ButtonSpecificModPageNext()
    {
        this.specificModListPage++;
        if(this.specificModListPage > this.totalSpecificModListPages)
        {
            this.specificModListPage = 1;
        }
        this.UpdateSpecificModsPanel();
    }
    /// <summary>
    /// Moving before page 1 wraps to the last page.
    /// </summary>
    public void ButtonSpecificModPageBack()
    {
        this.specificModListPage--;
        if (this.specificModListPage < 1)
        {
            this.specificModListPage = this.totalSpecificModListPages;
        }
        this.UpdateSpecificModsPanel();
    }
    public void ButtonOpenInventoryFilter()
    {
        // ButtonCloseInventoryFilter is passed as the callback for when the filter menu closes.
        this.changeLootFilterMenu.TurnOnMenu(this.viewItemFilter, ChangeLootFilterMode.ViewInventory, true, this.ButtonCloseInventoryFilter);
    }
    public void ButtonCloseInventoryFilter()
    {
        this.ButtonOpenInventoryPanel();
        this.UpdateMenu();
    }
    public void ButtonChangeUtilityLoadout()
    {
        Singleton<MenuManager>.Instance.changeUtilityPackMenu.TurnOnMenu();
    }
    public void ButtonChangeCharacter()
    {
        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
    }
    /// <summary>
    /// Finds the current character in the roster and moves to the next one, wrapping past the end
    /// (current at index 2 of 3 gives 3, which wraps to 0). If it is not found, the index stays 0.
    /// TurnOnMenu then clears the chosen item.
    /// </summary>
    public void ButtonNextCharacter()
    {
        int characterarrayplace = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
            {
                characterarrayplace = i + 1;
            }
        }
        if (characterarrayplace >= Singleton<SaveFile>.Instance.characterRoster.Count)
        {
            characterarrayplace = 0;
        }
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[characterarrayplace]);
        this.TurnOnMenu();
    }
    /// <summary>
    /// Steps back and wraps from index 0 to the last character. If the current character is not
    /// found, the index stays 0 and the first character is chosen.
    /// </summary>
    public void ButtonBackCharacter()
    {
        int characterarrayplace = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
            {
                characterarrayplace = i - 1;
            }
        }
        if (characterarrayplace < 0)
        {
            characterarrayplace = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
        }
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[characterarrayplace]);
        this.TurnOnMenu();
    }
}
