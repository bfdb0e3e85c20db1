/*
 * Edits a LootFilterOptions through buttons for rarity, tier, item type, item-type group and
 * equippable-only. TurnOnMenu must run first: it stores the filter, the mode and an optional close
 * callback, and sets the title text for that mode. Each button handler changes currentFilter and
 * then calls UpdateMenu, which redraws every button from the filter's state instead of patching
 * single buttons. TurnOffMenu runs the callback before it restores the previous button mapping.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChangeLootFilterMenu : MonoBehaviour
{
    public LootFilterOptions currentFilter { get; private set; }
    public ChangeLootFilterMode mode { get; private set; }

    public TextMeshProUGUI titleText;
    public TextMeshProUGUI descriptionText;

    public List<Image> filterButtonImages;
    public List<Image> filterButtonSymbols;
    public Sprite filterButtonSymbolCheckmark;
    public Sprite filterButtonSymbolX;
    public List<Image> tierButtonImages;
    public List<InventoryFilterButton> inventoryFilterButtons;
    public List<InventoryFilterButton> groupFilterButtons;

    public GameObject showOnlyEquippableButton;
    public Image showOnlyEquippableBorder;

    UnityAction _actionOnClose;
    /// <summary>
    /// Built on first use from EquipMaker's rarities, in the same order, and then cached. Index i
    /// here drives filterButtonImages[i] and filterButtonSymbols[i]. Rarities added later are not
    /// picked up.
    /// </summary>
    protected List<string> RarityIDs {
        get {
            if (_backingrarityids == null) {
                _backingrarityids = new List<string>();
                foreach (EquipRarity rarity in Singleton<EquipMaker>.Instance.equipRarities)
                    _backingrarityids.Add(rarity.rarityID);
            }
            return _backingrarityids;
        }
    }

    bool hasInitialized;
    List <string> _backingrarityids;

	
	public void TurnOnMenu(LootFilterOptions filter, ChangeLootFilterMode mode, bool useshowonlyequippable, UnityAction actiononclose)
	{
        currentFilter = filter;
        this.mode = mode;
		_actionOnClose = actiononclose;

        gameObject.SetActive(true);

        // This sets whether the equippable-only button is shown, and UpdateMenu colors its border
        // only when the button is active.
        showOnlyEquippableButton.SetActive(useshowonlyequippable);

        ChangeTitle();

        InitializeMenu();

        UpdateMenu();
	}

    void ChangeTitle()
    {
        string title = "";
        string description = "";
        switch (mode)
        {
            default:
                // An unknown mode logs an error and leaves the title and description blank.
                Debug.LogError($"Mode \"{mode}\" has no title.");
                break;
            case ChangeLootFilterMode.LootFilter:
                title = LocalizationManager.Localize("OptionsMenuLootFilterLootTitle");
                description = LocalizationManager.Localize("OptionsMenuLootFilterInstructions");
                break;
            case ChangeLootFilterMode.SellItems:
                title = LocalizationManager.Localize("SellItemsPanelOptionsTitle");
                description = LocalizationManager.Localize("SellItemsPanelOptionsInstructions");
                break;
            case ChangeLootFilterMode.ViewInventory:
                title = LocalizationManager.Localize("OptionsMenuLootFilterItemTitle");
                description = LocalizationManager.Localize("OptionsMenuItemFilterInstructions");
                break;
            case ChangeLootFilterMode.Barter:
                title = LocalizationManager.Localize("OptionsMenuLootFilterItemTitle");
                description = LocalizationManager.Localize("OptionsMenuItemFilterInstructions");
                break;
            case ChangeLootFilterMode.Dismantling:
                title = LocalizationManager.Localize("OptionsMenuLootFilterItemTitle");
                description = LocalizationManager.Localize("OptionsMenuItemFilterInstructions");
                break;
            case ChangeLootFilterMode.Upgrading:
                title = LocalizationManager.Localize("OptionsMenuLootFilterItemTitle");
                description = LocalizationManager.Localize("OptionsMenuItemFilterInstructions");
                break;
            case ChangeLootFilterMode.Equipment:
                title = LocalizationManager.Localize("OptionsMenuLootFilterItemTitle");
                description = LocalizationManager.Localize("OptionsMenuItemFilterInstructions");
                break;
        }

        titleText.text = title;
        descriptionText.text = description;
    }

    /// <summary>
    /// Apart from setting hasInitialized once, this does no other work.
    /// </summary>
    void InitializeMenu()
    {
        if (hasInitialized)
            return;

        hasInitialized = true;
    }
	
	public void TurnOffMenu()
	{
		gameObject.SetActive(false);

        // The close callback runs before the button mapping is restored.
        if (_actionOnClose != null)
            _actionOnClose();

        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

    /// <summary>
    /// Returns false, so the inversion branches in UpdateMenu and the flag passed to
    /// ToggleItemTypeGroupFilter are not taken in the current code.
    /// </summary>
    bool CheckIfShouldInverse()
    {
        return false;
    }

    void UpdateMenu()
    {
        bool shouldInverse = CheckIfShouldInverse();

        for (int i = 0; i < RarityIDs.Count; i++)
        {
            UpdateRarityButton(i, shouldInverse);
        }

        // After the rarity loop, symbol slot 7 copies slot 6's checkmark or X. This needs at least
        // eight symbol images.
        filterButtonSymbols[7].sprite = filterButtonSymbols[6].sprite;
        for (int i = 0; i < tierButtonImages.Count; i++)
        {
            UpdateTierButton(i, shouldInverse);
        }

        for (int i = 0; i < inventoryFilterButtons.Count; i++)
        {
            // Each button is reset first and then lit if at least one of its subtypes passes the
            // filter. For example, a button with two subtypes where only one is filtered still
            // shows as active.
            inventoryFilterButtons[i].InitializeButton(this, false);
            foreach (SubItemType type in inventoryFilterButtons[i].subItemTypes)
            {
                bool isFiltered = currentFilter.CheckIfItemTypeIsFiltered(type);
                if (shouldInverse) 
                {
                    isFiltered = !isFiltered;
                }
                if (!isFiltered)
                {
                    inventoryFilterButtons[i].SetAsActive(true);
                }
            }
        }

        for (int i = 0; i < groupFilterButtons.Count; i++)
        {
            groupFilterButtons[i].InitializeButton(this, false);

            // Group status has three values. Inversion maps Unknown to Filtered and Filtered to
            // Unfiltered, and leaves Unfiltered as it is.
            var filterStatus = currentFilter.CheckIfItemTypeGroupIsFiltered(groupFilterButtons[i].group);
            if (shouldInverse) 
            {
                 if (filterStatus == GroupFilterStatus.Unknown) 
                 {
                        filterStatus = GroupFilterStatus.Filtered;
                 }
                 else if (filterStatus == GroupFilterStatus.Filtered) 
                 {
                        filterStatus = GroupFilterStatus.Unfiltered;
                 }
            }

            groupFilterButtons[i].SetAsActive(filterStatus);
        }

        if (showOnlyEquippableButton.activeInHierarchy)
        {
            showOnlyEquippableBorder.color = currentFilter.seeEquippableOnly ? Singleton<MenuManager>.Instance.buttonYellowColor : Singleton<MenuManager>.Instance.buttonBlueColor;
        }

        // While the dungeon view is open, it is refreshed so its display follows the loot filter
        // as it is edited.
        if (mode == ChangeLootFilterMode.LootFilter && Singleton<MenuManager>.Instance.dungeonViewMenu.gameObject.activeInHierarchy)
        {
            Singleton<MenuManager>.Instance.dungeonViewMenu.UpdateMenu();
        }
    }
    void UpdateRarityButton(int index, bool shouldinverse)
    {
        bool isFiltered = currentFilter.CheckIfRarityIsFiltered(RarityIDs[index]);
        if (shouldinverse)
        {
            isFiltered = !isFiltered;
        }

        // Red with an X means the rarity is filtered out. Green with a checkmark means it passes.
        filterButtonImages[index].color = isFiltered ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonGreenColor;
        filterButtonSymbols[index].sprite = isFiltered ? filterButtonSymbolX : filterButtonSymbolCheckmark;
    }
    void UpdateTierButton(int index, bool shouldinverse)
    {
        // Button indices start at 0 and tiers at 1: button 0 shows tier 1, button 1 shows tier 2,
        // and so on.
        bool isFiltered = currentFilter.CheckIfTierIsFiltered(index + 1);
        if (shouldinverse)
        {
            isFiltered = !isFiltered;
        }

        tierButtonImages[index].color = isFiltered ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonGreenColor;
    }

    public void ButtonPressLootFilter(int number)
    {
        // Button numbers map to fixed rarity IDs, so the order of equipRarities has to match this
        // order for the press and the display to agree. Other numbers change nothing but still
        // redraw.
        switch (number)
        {
            case 0:
                currentFilter.ToggleRarityFilter("common");
                break;
            case 1:
                currentFilter.ToggleRarityFilter("uncommon");
                break;
            case 2:
                currentFilter.ToggleRarityFilter("rare");
                break;
            case 3:
                currentFilter.ToggleRarityFilter("extraordinary");
                break;
            case 4:
                currentFilter.ToggleRarityFilter("epic");
                break;
            case 5:
                currentFilter.ToggleRarityFilter("legendary");
                break;
            case 6:
                currentFilter.ToggleRarityFilter("uniquelegendary");
                break;
        }

        UpdateMenu();
    }

    public void ButtonPressToggleTier(int number)
    {
        // The number is passed through unchanged, unlike UpdateTierButton, which adds 1. So tier
        // buttons must send the 1-based tier.
        currentFilter.ToggleTierFilter(number);

        UpdateMenu();
    }

    public void ButtonPressToggleSeeOnlyEquippable()
    {
        currentFilter.ToggleSeeEquippableOnly();

        UpdateMenu();
    }

    public void FilterPress(List<SubItemType> subItemsToActivate)
    {
        for (int i = 0; i < subItemsToActivate.Count; i++)
        {
            // Each subtype is toggled on its own, so subtypes that start in different states stay
            // different after the press.
            currentFilter.ToggleItemTypeFilter(subItemsToActivate[i]);
        }

        UpdateMenu();
    }

    public void GroupPress(SubItemTypeGroup group)
    {
        currentFilter.ToggleItemTypeGroupFilter(group, CheckIfShouldInverse());
        
        UpdateMenu();
    }

    public void ButtonTierChangeLeft()
    {

    }
    public void ButtonTierChangeRight()
    {

    }

    public void ButtonReset()
    {
        // Initialize puts the filter back to its defaults, and the redraw then shows them.
        currentFilter.Initialize();

        UpdateMenu();
    }

	public void ButtonFilterAll()
	{
        foreach (EquipRarity rarity in Singleton<EquipMaker>.Instance.equipRarities)
        {
            currentFilter.SetRarityFilter(rarity.rarityID, true);
        }

        // The loop includes both ends: with maxTier 5 it calls SetTierFilter for tiers 0 through
        // 5, six calls.
        for (int i = 0; i <= Singleton<EquipMaker>.Instance.maxTier; i++)
        {
            currentFilter.SetTierFilter(i, true);
        }

        // Every value of the SubItemTypeGroup enum is set to filtered.
        foreach (SubItemTypeGroup group in Enum.GetValues(typeof(SubItemTypeGroup)))
        {
            currentFilter.SetItemTypeGroupFilter(group, true);
        }

        UpdateMenu();
	}
}
