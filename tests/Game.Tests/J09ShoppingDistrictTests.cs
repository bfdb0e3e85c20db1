using Xunit;

public class J09ShoppingDistrictTests
{
    /// <summary>
    /// A new game with the storehouse built (room for items) and the shop of the given market
    /// location (5..9 in the overview) built and opened.
    /// </summary>
    static MenuManager NewGameInShop(int location)
    {
        J02NewGameTests.NewGame();
        GameRun.Run("call TutorialMenu ButtonSkipTutorials", "call MapLocationButton#1 ButtonPress", "call LocationWindowMenu#0 ButtonUpgradeLocation",
            "call TutorialMenu ButtonSkipTutorials", "call OverviewPanel ButtonMainButton", "call OverviewPanel AnimationTurnOnMenuPanel",
            "call OverviewPanel ButtonLocation " + location, "call LocationWindowMenu#1 ButtonUpgradeLocation", "call HomeButton#4 ButtonPress", "seconds 1");
        return GameRun.Find<MenuManager>();
    }

    [Fact]
    public void BarteringBuysWithTheQuantityMenuSellsThroughTheSellPanelAndRefusesWhatCannotBePaid()
    {
        MenuManager menus = NewGameInShop(7);
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        Assert.Equal(600, inventory.GetCurrencyAmount());
        // The bottom numbers step from the price to EP, the price, none, and round to EP again.
        string modes = GameRun.Run("call BarteringMenu ButtonChangeDisplayMode", "call BarteringMenu ButtonChangeDisplayMode", "call BarteringMenu ButtonChangeDisplayMode",
            "call BarteringMenu ButtonChangeDisplayMode", "screen");
        Assert.Contains("rightInventoryMenu/inventoryButtons/inventoryButtons (0)/valueText: \"+", modes);

        // Three of five ore, picked with the quantity menu, at 10 each.
        string quantity = GameRun.Run("call InventoryButton#31 ButtonPress", "call DescriptionMenu ButtonOneQuantity",
            "call DescriptionMenu ButtonIncreaseQuantity", "frames 20", "call DescriptionMenu ButtonChangeQuantityUp", "screen");
        Assert.Contains("quantityText: \"3 / 5\"", quantity);
        Assert.Contains("bottomButtonText: \"Buy\\n30 Dr\"", quantity);
        Assert.DoesNotContain("Buy and equip", quantity);
        GameRun.Run("call DescriptionMenu ButtonBottom");
        Assert.Equal(570, inventory.GetCurrencyAmount());
        Assert.Equal(3, inventory.GetTotalAmountOfMaterial("ore"));

        // The sword, then sold again through the sell panel (two presses: confirm, sell).
        GameRun.Run("call InventoryButton#30 ButtonPress", "call DescriptionMenu ButtonBottom");
        int afterBuying = inventory.GetCurrencyAmount();
        Assert.True(afterBuying < 570);
        Assert.Single(inventory.itemInventory);
        menus.barteringMenu.sellItemsPanel.inventoryFilterButtons[0].ButtonPress();
        Assert.Contains("sellItemsPanel/itemCountText: \"1\"", GameRun.Run("call BarteringMenu ButtonSellAll", "screen"));
        GameRun.Run("call BarteringMenu ButtonSellAll");
        Assert.Empty(inventory.itemInventory);
        Assert.True(inventory.GetCurrencyAmount() > afterBuying);

        // Without enough currency the last two ore stay in the shop.
        inventory.ClearCurrency();
        inventory.ChangeCurrencyAmount(19);
        GameRun.Run("call InventoryButton#30 ButtonPress", "call DescriptionMenu ButtonBottom");
        Assert.Equal(19, inventory.GetCurrencyAmount());
        Assert.Equal(3, inventory.GetTotalAmountOfMaterial("ore"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void ItemValuesFollowModeRarityTierPlusLevelAndTheWorldCurrencyRate()
    {
        GameRun.StartGame();
        InventoryMenuManager values = GameRun.Find<InventoryMenuManager>();
        ItemObject ore = new ItemObject { itemID = "ore" };
        Assert.Equal(10, values.GetValueOfItem(ore, InventoryMode.Buy));
        Assert.Equal(1, values.GetValueOfItem(ore, InventoryMode.Sell));
        Assert.Equal(0, values.GetValueOfItem(ore, InventoryMode.UpgradeEquip));

        // Common gear resells by tier and plus level (at least 1), other rarities for a tenth.
        EquipItemObject common = new EquipItemObject { itemID = "sword2", rarityID = "common", tier = 2, plusModifier = 1 };
        Assert.Equal(48, values.GetValueOfItem(common, InventoryMode.Buy));
        Assert.Equal(36, values.GetValueOfItem(common, InventoryMode.Sell));
        Assert.Equal(1, values.GetValueOfItem(new EquipItemObject { itemID = "sword1", rarityID = "common", tier = 1 }, InventoryMode.Sell));
        EquipItemObject uncommon = new EquipItemObject { itemID = "sword2", rarityID = "uncommon", tier = 2 };
        Assert.Equal(8, values.GetValueOfItem(uncommon, InventoryMode.Dismantle));
        Assert.Equal(100, values.GetValueOfItem(uncommon, InventoryMode.Gamble));
        Singleton<SaveFile>.Instance.worldCurrencyRate = 0.5f;
        Assert.Equal(4, values.GetValueOfItem(uncommon, InventoryMode.Sell));
        Assert.Equal(80, values.GetValueOfItem(uncommon, InventoryMode.Buy));
    }
}
