using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J08UpgradeDismantleTests
{
    /// <summary>
    /// A new game to the home menu, the guild house built, the tutorials skipped, the starting
    /// sword taken off and the equipment upgrader built in the shopping district.
    /// </summary>
    static Character NewGameWithUpgrader()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.BuildLocation(0);
        GameRun.Run("call MenuManager GoToMenu EquipmentMenu", "seconds 1", "call EquipmentMenuEquipButton#0 UnequipEquip",
            "call MenuManager GoToMenu ShoppingDistrictMenu", "seconds 1");
        GameRun.BuildLocation(8, 1, "seconds 1");
        return Singleton<SaveFile>.Instance.characterRoster[0];
    }

    [Fact]
    public void DismantlingGivesOreAndUpgradingSpendsItToRaiseTheTier()
    {
        Character hero = NewGameWithUpgrader();
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        int currency = inventory.GetCurrencyAmount();
        // Pressed to look at it, and its tooltip, the sword shows what dismantling it may give.
        Assert.Contains("dismantlePossibleItems (0)/quantityText: \"100%\"",
            GameRun.Run("call HomeButton#5 ButtonPress", "seconds 1", "call InventoryButton#120 ButtonPress", "screen", "call DescriptionMenu ButtonCloseMenu"));
        Assert.Contains("TooltipMenu/descriptionPanel/dismantleDescriptionPanel/dismantlePossibleItems/dismantlePossibleItems (0)/quantityText: \"100%\"",
            GameRun.Run("call InventoryButton#120 OnButtonOver", "screen", "call TooltipMenu TurnOffTooltips"));
        string dismantled = GameRun.Run("call InventoryMenuManager SetInventoryClickMode BuySellEquip",
            "call InventoryButton#120 ButtonPress", "call DismantlingMenu ButtonMaterialsInventory", "screen");
        Assert.Equal(0, inventory.GetTotalAmountOfItems());
        Assert.Equal(1, inventory.GetTotalAmountOfMaterial("ore"));
        Assert.True(inventory.GetCurrencyAmount() < currency);
        Assert.Contains("materialInventoryPanel/inventoryButtons/inventoryButtons (0)/itemQuantityText: \"1\"", dismantled);

        // A bulk dismantle of the marked swords (the second press confirms) after the single one
        // shows only its own gains.
        DismantlingMenu dismantling = GameRun.Find<DismantlingMenu>();
        for (int i = 0; i < 3; i++)
        {
            inventory.AddItem(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo("sword1")), 1);
        }
        dismantling.sellItemsPanel.FilterPress(new List<SubItemType> { SubItemType.Sword }, true);
        inventory.ChangeCurrencyAmount(1000);
        GameRun.Run("call DismantlingMenu ButtonDismantleAll", "call DismantlingMenu ButtonDismantleAll");
        Assert.Equal(0, inventory.GetTotalAmountOfItems());
        Assert.Equal((inventory.GetTotalAmountOfMaterial("ore") - 1).ToString(), dismantling.itemsGained[0].quantityText.text);

        // The tier upgrade shows from upgrader level 3 and costs 5 ore and currency: refused short of either.
        Singleton<TownManager>.Instance.LevelUpLocation("equipupgrade");
        Singleton<TownManager>.Instance.LevelUpLocation("equipupgrade");
        GameRun.Run("call MenuManager GoToMenu UpgradeEquipmentMenu", "seconds 1", "call UpgradingEquipmentMenuEquipButton#3 ButtonPress", "call UpgradeEquipmentButton#0 ButtonPress");
        EquipItemObject body = hero.equippedEquipment[3];
        Assert.Equal(1, body.tier);
        while (inventory.GetTotalAmountOfMaterial("ore") < 5)
        {
            inventory.AddToMaterialInventory("ore");
        }
        currency = inventory.GetCurrencyAmount();
        inventory.ChangeCurrencyAmount(-currency);
        GameRun.Run("call UpgradeEquipmentButton#0 ButtonPress");
        Assert.Equal(1, body.tier);
        inventory.ChangeCurrencyAmount(currency);
        GameRun.Run("call UpgradeEquipmentButton#0 ButtonPress");
        Assert.Equal(2, body.tier);
        Assert.Equal("lightbody2", body.itemID);
        Assert.Equal(0, inventory.GetTotalAmountOfMaterial("ore"));
        Assert.True(inventory.GetCurrencyAmount() < currency);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
