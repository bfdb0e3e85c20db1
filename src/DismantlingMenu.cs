/*
 * Runs the dismantling screen. It points the shared inventory view at dismantle mode, using a
 * filter kept in the save file, then charges currency to break equipment down and rolls material
 * rewards for it. A single dismantle needs SelectItemForDismantle first, because that call clears
 * the reward tally and stores the cost that Dismantle later charges; DismantleBulk works out both
 * itself. Both dismantle paths pass each successful roll through GainItem, which adds the material
 * to the saved inventory and counts it. They then lay the counts out over the itemsGained slots
 * and refresh through UpdateMenu. The inventory click mode is saved in OnDisable and restored in
 * TurnOnMenu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DismantlingMenu : MainMenu
{
    public InventoryMenu inventoryMenu;
    public InventoryFilterSettingsMenu InventoryFilterSettingsMenu;

    /// <summary>
    /// Result slots, filled in order with one slot per distinct item gained; every slot is hidden
    /// again before new results are shown.
    /// </summary>
    public List<DismantlingMenuItemGained> itemsGained;

    public Image viewMaterialsButtonImage;
    public MaterialsInventoryPanel materialInventoryPanel;

    public Image filterInventoryButtonImage;

    public SellItemsPanel sellItemsPanel;

    public ChangeLootFilterMenu changeLootFilterMenu;

    public ItemInfo chromaticDustItem, goldenAcornItem;

    /// <summary>
    /// Running tally of item to count for the current result display; GainItem fills it, and
    /// TurnOnMenu, SelectItemForDismantle and DismantleBulk reset it.
    /// </summary>
    private Dictionary<ItemInfo, int> itemsGainedAfterDismantle = new Dictionary<ItemInfo, int>();

    /// <summary>
    /// Cost charged by Dismantle; set by SelectItemForDismantle, or rebuilt as a sum by
    /// DismantleBulk.
    /// </summary>
    private int totalDismantlingCost;
    /// <summary>
    /// Rates for GetCostOfItemDismantle: each tier adds 200 and each rarity step adds 100, before
    /// any doubling.
    /// </summary>
    private int costPerTier = 200, costPerRarity = 100;

    /// <summary>
    /// Click mode saved the last time the menu was disabled and reapplied on the next TurnOnMenu;
    /// until a first disable it holds the enum's default value.
    /// </summary>
    private InventoryClickModeType menuInventoryClickMode;

    /// <summary>
    /// Read from the SaveFile singleton on every access, so this screen and the filter menu work on
    /// the same stored options object.
    /// </summary>
    protected LootFilterOptions viewItemFilter
    {
        get
        {
            return Singleton<SaveFile>.Instance.dismantlingFilterOptions;
        }
    }

    /// <summary>
    /// On enable the menu sets the inventory to allow for using materials and dismantling items
    /// </summary>
    public override void TurnOnMenu()
    {
        // Reapplies the click mode saved by OnDisable before the base menu opens.
        Singleton<InventoryMenuManager>.Instance.SetInventoryClickMode(menuInventoryClickMode);
        base.TurnOnMenu();
        gameObject.SetActive(true);
        Singleton<SaveFile>.Instance.inventory.SortInventory();

        // Starts with an empty tally and hidden result slots, so gains from an earlier visit are
        // not shown again.
        itemsGainedAfterDismantle = new Dictionary<ItemInfo, int>();
        materialInventoryPanel.TurnOffMenu();

        sellItemsPanel.Restart();

        for (int i = 0; i < itemsGained.Count; i++)
        {
            itemsGained[i].SetAsEmpty();
        }

        UpdateMenu();
    }

    /// <summary>
    /// This method exists to save the members equipment screen click mode for dismantling for the OnEnable screen
    /// </summary>
    public void OnDisable()
    {
        // Skipped when the manager instance is null, which leaves the previously stored mode in
        // place.
        if(Singleton<InventoryMenuManager>.Instance != null)
            menuInventoryClickMode = Singleton<InventoryMenuManager>.Instance.GetInventoryClickMode();
    }

    /// <summary>
    /// Hides the dismantling menu
    /// </summary>
    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }
    public override void GoBackOneStep()
    {
        // An open filter settings panel is closed, and the menu refreshed, before the base class
        // steps back a layer.
        if (InventoryFilterSettingsMenu.gameObject.activeInHierarchy)
        {
            ButtonCloseInventoryFilter();
        }

        base.GoBackOneStep();
    }
    public override void UpdateLayers()
    {
        // Layer 1 is the menu itself; layer 2 means the filter settings panel is open on top of
        // it.
        currentMenuLayer = 1;

        if (InventoryFilterSettingsMenu.gameObject.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
    }

    public void Update()
    {
        // Recomputes the layer every frame, so it follows the filter panel whichever way it was
        // opened or closed.
        UpdateLayers();
    }
    public void UpdateMenu()
    {
        // Blue shows the filter is on its defaults; yellow shows it has been changed.
        filterInventoryButtonImage.color = viewItemFilter.IsOnDefaultSettings() ? MenuManager.Instance.buttonBlueColor : MenuManager.Instance.buttonYellowColor;

        inventoryMenu.SetUpSoloInventoryMenuWithFilter(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("DismantlingMenuChooseItemToDismantle"), InventoryMode.Dismantle, InventoryBottomNumberDisplayMode.Value, false, viewItemFilter, Singleton<SaveFile>.Instance.inventory);
        // Green marks the materials panel as open.
        viewMaterialsButtonImage.color = materialInventoryPanel.gameObject.activeInHierarchy ? Color.green : Color.white;
        materialInventoryPanel.UpdateMenu();

        sellItemsPanel.UpdateMenu(inventoryMenu);

        MenuManager.Instance.currencyPanel.UpdatePanel();
    }
    public void SelectItemForDismantle(EquipItemObject itemToDismantle, bool clearGains = true)
    {
        // Clears the previous result tally and stores this item's cost for the next Dismantle
        // call.
        itemsGainedAfterDismantle.Clear();

        totalDismantlingCost = GetCostOfItemDismantle(itemToDismantle);
    }
    public Dictionary<ItemInfo, float> GetPossibleItemGainsFromItem(EquipItemObject itemToDismantle)
    {
        Dictionary<ItemInfo, float> retrunGains = new Dictionary<ItemInfo, float>();
        // The upgrade material gets chance 1, which always passes the Random.value <= chance check
        // because Random.value never exceeds 1.
        ItemInfo upgradeMaterial = ItemDatabase.Instance.GetEquipItemInfo(itemToDismantle.itemID).GetUpgradeMaterial();
        retrunGains.Add(upgradeMaterial, 1);

        if (!itemToDismantle.IsUniqueLegendary())
        {
            // Chromatic dust chance is one percent per tier plus one percent per rarity number;
            // for example, tier 5 with rarity number 3 gives 0.08.
            float chromaticDustChance = itemToDismantle.tier * 0.01f;
            chromaticDustChance += EquipMaker.Instance.GetRarityNumber(itemToDismantle.rarityID) * 0.01f;

            retrunGains.Add(chromaticDustItem, chromaticDustChance);
        }

        // Unique legendaries get three percent per tier (0.15 at tier 5). Other items whose rarity
        // id is legendary get one percent per tier (0.05 at tier 5). Every other item has no
        // golden acorn entry.
        if (itemToDismantle.IsUniqueLegendary())
        {
            retrunGains.Add(goldenAcornItem, 0.03f * itemToDismantle.tier);
        }
        else if(EquipMaker.Instance.GetRarity(itemToDismantle.rarityID).rarityID == "legendary")
        {
            retrunGains.Add(goldenAcornItem, 0.01f * itemToDismantle.tier);
        }

        return retrunGains;
    }

    private int GetCostOfItemDismantle(EquipItemObject itemToDismantle)
    {
        // For example, tier 5 with rarity number 3 costs 5*200 + 3*100 = 1300, which doubles to
        // 2600 for a unique legendary.
        var cost = itemToDismantle.GetTier() * costPerTier + EquipMaker.Instance.GetRarityNumber(itemToDismantle.rarityID) * costPerRarity;
        
        if (itemToDismantle.IsUniqueLegendary())
        {
            cost *= 2;
        }

        return cost;
    }

    /// <summary>
    /// Sum of the per-item costs for a list; an empty list costs 0.
    /// </summary>
    public int TotalCostOfSelectedItems(List<EquipItemObject> equipList)
    {
        var cost = 0;
        for (int i = 0; i < equipList.Count; i++)
        {
            cost += GetCostOfItemDismantle(equipList[i]);
        }

        return cost;
    }

    public void DismantleBulk(List<EquipItemObject> itemsToDismantle)
    {
        totalDismantlingCost = 0;
        itemsGainedAfterDismantle.Clear();

        // Each item rolls each of its possible gains independently, so one item can yield several
        // materials at once.
        for (int j = 0; j < itemsToDismantle.Count; j++)
        {
            totalDismantlingCost += GetCostOfItemDismantle(itemsToDismantle[j]);
            foreach (KeyValuePair<ItemInfo, float> item in GetPossibleItemGainsFromItem(itemsToDismantle[j]))
            {
                if(Random.value <= item.Value)
                {
                    GainItem(item.Key);
                }
            }
        }

        for (int i = 0; i < itemsGained.Count; i++)
        {
            itemsGained[i].SetAsEmpty();
        }
        // Each distinct gained item takes the next slot, in dictionary order, showing its total
        // count.
        var listIndex = 0;
        if (itemsGainedAfterDismantle.Count > 0)
        {
            foreach (KeyValuePair<ItemInfo, int> item in itemsGainedAfterDismantle)
            {
                itemsGained[listIndex].DisplayItem(item.Key, item.Value);
                itemsGained[listIndex].PlayGainAnimation();
                listIndex++;
            }
        }

        //currency spent
        Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-totalDismantlingCost);
        GuildManager.Instance.DataAddCurrencySpent(totalDismantlingCost);

        AudioManager.Instance.PlaySound("abilityiceblade");

        UpdateMenu();
    }

    /// <summary>
    /// Dismantle the item. Spend the dismantling cost and gain materials by chance
    /// </summary>
    public void Dismantle(EquipItemObject itemToDismantle)
    {
        // Charges the cost stored by the last SelectItemForDismantle, not a cost worked out from
        // the item passed here.
        AudioManager.Instance.PlaySound("abilityiceblade");
        Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-totalDismantlingCost);
        GuildManager.Instance.DataAddCurrencySpent(totalDismantlingCost);

        Dictionary<ItemInfo, float> possibleItemGains = GetPossibleItemGainsFromItem(itemToDismantle);
        if (possibleItemGains.Count > 0)
        {
            foreach (KeyValuePair<ItemInfo, float> item in possibleItemGains)
            {
                if (Random.value <= item.Value)
                {
                    GainItem(item.Key);
                }
            }
        }

        for (int i = 0; i < itemsGained.Count; i++)
        {
            itemsGained[i].SetAsEmpty();
        }
        // The tally is not cleared in this method, so the slots show totals since the last
        // SelectItemForDismantle.
        var listIndex = 0;
        if (itemsGainedAfterDismantle.Count > 0)
        {
            foreach(KeyValuePair<ItemInfo, int> item in itemsGainedAfterDismantle)
            {
                itemsGained[listIndex].DisplayItem(item.Key, item.Value);
                itemsGained[listIndex].PlayGainAnimation();
                listIndex++;
            }
        }
        UpdateMenu();
    }
    public int GetDismantleCost()
    {
        return totalDismantlingCost;
    }
    /// <summary>
    /// When an item is gained, add it to the material inventory and increment the amount by one. If the item has not been gained set the amount to 1
    /// </summary>
    /// <param name="item"></param>
    private void GainItem(ItemInfo item)
    {
        Singleton<SaveFile>.Instance.inventory.AddToMaterialInventory(item.itemID);
        if (itemsGainedAfterDismantle.ContainsKey(item))
        {
            itemsGainedAfterDismantle[item]++;
        }
        else
        {
            itemsGainedAfterDismantle.Add(item, 1);
        }
    }

    public void ButtonDismantleAll()
    {
        // Dismantling everything is handed to the sell panel's sell-all routine; this menu only
        // refreshes afterwards.
        sellItemsPanel.ButtonSellAll();
        UpdateMenu();
    }

    public void ButtonOpenInventoryFilter()
    {
        // Hands UpdateMenu to the filter menu as its callback, together with the saved options and
        // the dismantling mode.
        changeLootFilterMenu.TurnOnMenu(viewItemFilter, ChangeLootFilterMode.Dismantling, false, UpdateMenu);
    }
    public void ButtonCloseInventoryFilter()
    {
        InventoryFilterSettingsMenu.TurnOff();
        UpdateMenu();
    }

    public void ButtonMaterialsInventory()
    {
        // Toggles the materials panel; the refresh then recolours its button.
        materialInventoryPanel.SwitchActiveState();
        UpdateMenu();
    }
}
