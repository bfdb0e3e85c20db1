using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bulk selling beside an inventory: the player marks item types (and, through the options,
/// rarities and tiers), and one button sells every unlocked piece of equipment that matches. Under
/// the dismantling menu the same panel dismantles them instead, for their dismantling cost. The
/// button asks once for confirmation before it acts.
/// </summary>
public class SellItemsPanel : MonoBehaviour
{
    public List<InventoryFilterButton> inventoryFilterButtons;
    public Image sellAllButtonImage;
    public TextMeshProUGUI sellAllButtonText;
    public TextMeshProUGUI itemCountText;
    public TextMeshProUGUI currencyAmountText;
    public ChangeLootFilterMenu changeLootFilterMenu;

    private InventoryMenu inventoryMenu;
    private bool confirmingSellAll;
    private int matchingItemCount;
    private int currencyAmount;

    /// <summary>
    /// Selling and dismantling keep separate choices in the save file.
    /// </summary>
    LootFilterOptions SellFilter
    {
        get
        {
            return IsDismantling() ? Singleton<SaveFile>.Instance.bulkDismantleFilterOptions : Singleton<SaveFile>.Instance.sellItemsFilterOptions;
        }
    }

    bool IsDismantling()
    {
        return inventoryMenu != null && inventoryMenu.GetInventoryMode() == InventoryMode.Dismantle;
    }

    /// <summary>
    /// Called when the owning menu opens: any pending confirmation is dropped.
    /// </summary>
    public void Restart()
    {
        confirmingSellAll = false;
    }

    /// <summary>
    /// Takes the inventory the owning menu shows and redraws the filter buttons, the number of
    /// matching items and what selling them earns (or dismantling them costs).
    /// </summary>
    public void UpdateMenu(InventoryMenu inventoryMenu)
    {
        this.inventoryMenu = inventoryMenu;
        LootFilterOptions filter = SellFilter;

        foreach (InventoryFilterButton filterButton in inventoryFilterButtons)
        {
            bool anyMarked = false;
            foreach (SubItemType subItemType in filterButton.subItemTypes)
            {
                if (filter.CheckIfItemTypeIsFiltered(subItemType))
                {
                    anyMarked = true;
                }
            }
            filterButton.InitializeButton(this, anyMarked);
        }

        bool canAfford = true;
        if (IsDismantling())
        {
            List<EquipItemObject> itemsToDismantle = inventoryMenu.GetEquipItemsWithFiltersUnsorted(filter);
            matchingItemCount = itemsToDismantle.Count;
            currencyAmount = Singleton<MenuManager>.Instance.dismantlingMenu.TotalCostOfSelectedItems(itemsToDismantle);
            canAfford = Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(currencyAmount);
            sellAllButtonText.text = LocalizationManager.Localize("MenuNameDismantle");
        }
        else
        {
            Vector2 valueAndCount = inventoryMenu.GetValueOfAllSellableItemsUnsorted(filter);
            currencyAmount = Mathf.RoundToInt(valueAndCount.x);
            matchingItemCount = Mathf.RoundToInt(valueAndCount.y);
            sellAllButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsSell");
        }

        if (confirmingSellAll)
        {
            sellAllButtonText.text += "?";
        }

        itemCountText.text = matchingItemCount.ToString("0");
        currencyAmountText.text = (IsDismantling() ? "-" : "+") + currencyAmount.ToString("0");
        currencyAmountText.color = canAfford ? Singleton<MenuManager>.Instance.currencyColor : Color.red;

        if (matchingItemCount <= 0)
        {
            sellAllButtonImage.color = Singleton<MenuManager>.Instance.buttonGreyColor;
        }
        else if (!canAfford)
        {
            sellAllButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
        }
        else if (confirmingSellAll)
        {
            sellAllButtonImage.color = Singleton<MenuManager>.Instance.buttonYellowColor;
        }
        else
        {
            sellAllButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }
    }

    /// <summary>
    /// The first press only asks for confirmation; the second sells (or dismantles) every
    /// matching unlocked item. Nothing happens with no match, or when dismantling costs more
    /// currency than the player has. The owning menu redraws afterwards.
    /// </summary>
    public void ButtonSellAll()
    {
        if (inventoryMenu == null)
        {
            return;
        }

        UpdateMenu(inventoryMenu);
        if (matchingItemCount <= 0)
        {
            confirmingSellAll = false;
            return;
        }

        if (!confirmingSellAll)
        {
            confirmingSellAll = true;
            Singleton<AudioManager>.Instance.PlaySound("menupress");
            return;
        }

        confirmingSellAll = false;

        if (IsDismantling())
        {
            if (!Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(currencyAmount))
            {
                return;
            }

            // Charges the total and gives the materials through the dismantling menu.
            inventoryMenu.DismantleAllUnsorted(SellFilter);
        }
        else
        {
            if (inventoryMenu.SellAllUnsorted(SellFilter))
            {
                Singleton<AudioManager>.Instance.PlaySound("buy");
            }
        }

        Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
    }

    /// <summary>
    /// From a filter button: marks (or unmarks) its item types for selling.
    /// </summary>
    public void FilterPress(List<SubItemType> subItemTypes, bool activate)
    {
        foreach (SubItemType subItemType in subItemTypes)
        {
            SellFilter.SetItemTypeFilter(subItemType, activate);
        }

        confirmingSellAll = false;
        UpdateMenu(inventoryMenu);
    }

    /// <summary>
    /// Opens the loot filter menu on this panel's choices, for rarities and tiers.
    /// </summary>
    public void ButtonOpenSellOptions()
    {
        confirmingSellAll = false;
        changeLootFilterMenu.TurnOnMenu(SellFilter, ChangeLootFilterMode.SellItems, false, delegate
        {
            UpdateMenu(inventoryMenu);
        });
    }
}
