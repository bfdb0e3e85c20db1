using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J07InventoryTests
{
    /// <summary>
    /// A new game to the home menu with the guild house and the storehouse built (room for 200
    /// items) and the tutorials skipped.
    /// </summary>
    static Inventory NewGameWithStorehouse()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.BuildLocation(0);
        GameRun.BuildLocation(1);
        return Singleton<SaveFile>.Instance.inventory;
    }

    static EquipItemObject Add(Inventory inventory, string itemID)
    {
        EquipItemObject item = Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID));
        inventory.AddItem(item, 1);
        return item;
    }

    [Fact]
    public void ViewSortsFiltersLocksAndShowsMaterials()
    {
        Inventory inventory = NewGameWithStorehouse();
        EquipItemObject shield = Add(inventory, "shield1");
        EquipItemObject sword = Add(inventory, "sword1");
        Add(inventory, "sword2");
        for (int i = 0; i < 3; i++)
        {
            inventory.AddToMaterialInventory("ore");
        }

        // The view sorts by item type: the swords come before the shield.
        string view = GameRun.Run("call MenuManager GoToMenu InventoryMenu", "seconds 1", "screen");
        Assert.Same(sword, inventory.itemInventory[0]);
        Assert.Same(shield, inventory.itemInventory[2]);
        Assert.Contains("bigInventoryMenu/inventoryButtons/inventoryButtons (2)/itemIcon", view);
        Assert.Contains("bigInventoryMenu/inventorySpaceText: \"3/200\"", view);

        // The view's filter: shields off by their type button, tier 2 off; only the tier 1 sword is left.
        ChangeLootFilterMenu filterMenu = GameRun.Find<MenuManager>().inventoryViewMenu.changeLootFilterMenu;
        GameRun.Run("call InventoryViewMenu ButtonOpenInventoryFilter");
        filterMenu.inventoryFilterButtons.Find(button => button.subItemTypes.Contains(SubItemType.Shield)).ButtonPress();
        filterMenu.ButtonPressToggleTier(2);
        filterMenu.TurnOffMenu();
        InventoryButton first = GameRun.Find<InventoryMenuManager>().bigInventoryMenu.inventoryButtons[0];
        Assert.Same(sword, first.GetItemOnButton());
        Assert.False(GameRun.Find<InventoryMenuManager>().bigInventoryMenu.inventoryButtons[1].IsThereAnItemOnButton());
        Assert.False(Singleton<SaveFile>.Instance.inventoryFilterOptions.IsOnDefaultSettings());

        // Two presses of the click mode button reach lock mode: pressing the sword locks it.
        string locked = GameRun.Run("call InventoryClickModeButton#2 ButtonPress", "call InventoryClickModeButton#2 ButtonPress",
            "call InventoryButton#60 ButtonPress", "call InventoryViewMenu ButtonMaterialsInventory", "screen");
        Assert.True(sword.isLocked);
        Assert.Contains("inventoryClickModeButton/buttonText: \"Click mode: Lock\"", locked);
        Assert.Contains("materialInventoryPanel/inventoryButtons/inventoryButtons (0)/itemQuantityText: \"3\"", locked);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void LootFilterSellsFilteredDropsAndGroupPressesFillOrClearTheWholeGroup()
    {
        NewGameWithStorehouse();
        LootFilterOptions filter = Singleton<SaveFile>.Instance.lootFilterOptions;
        Inventory dungeonInventory = Singleton<SaveFile>.Instance.dungeonInventory;
        Singleton<DungeonManager>.Instance.SetCurrentDungeon(Singleton<DungeonManager>.Instance.dungeonDatabase[0]);
        List<ItemInfo> drop = new List<ItemInfo> { Singleton<ItemDatabase>.Instance.GetEquipItemInfo("sword1") };

        // Tier 1 filtered in the dungeon view's loot filter: the dropped sword is sold at once.
        GameRun.Run("call DungeonViewMenu ButtonChangeLootFilter", "call ChangeLootFilterMenu#8 ButtonPressToggleTier 1");
        GameRun.Find<DungeoningMenu>().GainLoot(drop, 0f);
        Assert.Equal(0, dungeonInventory.GetTotalAmountOfItems());
        Assert.True(dungeonInventory.GetCurrencyAmount() > 0);

        // A group press on a partly filtered group clears it; the next press filters all of it.
        ChangeLootFilterMenu menu = GameRun.Find<MenuManager>().dungeonViewMenu.lootFilterMenu;
        menu.ButtonPressToggleTier(1);
        menu.FilterPress(new List<SubItemType> { SubItemType.Sword });
        Assert.Equal(GroupFilterStatus.PartiallyFiltered, filter.CheckIfItemTypeGroupIsFiltered(SubItemTypeGroup.Weapons));
        menu.GroupPress(SubItemTypeGroup.Weapons);
        Assert.True(filter.IsOnDefaultSettings());
        menu.GroupPress(SubItemTypeGroup.Weapons);
        Assert.True(filter.CheckEquipFilter(Make("shield1")));
        Assert.False(filter.CheckEquipFilter(Make("lightbody1")));

        // Reset: the next drop is kept.
        GameRun.Run("call ChangeLootFilterMenu#8 ButtonReset", "call ChangeLootFilterMenu#8 TurnOffMenu");
        GameRun.Find<DungeoningMenu>().GainLoot(drop, 0f);
        Assert.Equal(1, dungeonInventory.GetTotalAmountOfItems());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    static EquipItemObject Make(string itemID)
    {
        return Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID));
    }
}
