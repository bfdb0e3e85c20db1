/*
 * Two tests drive the town through scripted menu calls and then check both the rendered screen
 * text and the save data. The first builds the guild house from the home menu and follows the
 * location window, the overview panel, the shopping district, the tavern, the extra info menu and
 * the weather effect. The second upgrades the storehouse from nothing up to level 5, paying in
 * currency and then also in materials. It then checks that a restock brings back market stock that
 * was removed. Both tests end by requiring that no exception was logged.
 */
using UnityEngine;
using Xunit;

public class J12TownTests
{
    /// <summary>
    /// A new game at the home menu, the tutorials skipped.
    /// </summary>
    static MenuManager NewGameAtHome()
    {
        // Both tests share this setup; the MenuManager it returns gives access to the menus that
        // the scripted calls open.
        J02NewGameTests.NewGame();
        GameRun.Run("call TutorialMenu ButtonSkipTutorials");
        return GameRun.Find<MenuManager>();
    }

    [Fact]
    public void HomeBuildsLocationsWhoseWindowsAndOverviewOpenTheirMenusUnderTheWeather()
    {
        MenuManager menus = NewGameAtHome();
        string plot = GameRun.Run("call MapLocationButton#0 ButtonPress", "screen");
        Assert.Contains("locationTitleText: \"Empty plot\\n\\n\\nGuild house\"", plot);
        Assert.Contains("upgradeCostsTexts (2): \"100\"", plot);

        string built = GameRun.Run("call LocationWindowMenu#0 ButtonUpgradeLocation", "seconds 1", "screen");
        Assert.Contains("locationTitleText: \"Guild house Lv 1\"", built);
        Assert.Contains("HomeButton (0)/homeButtonText: \"Roster\"", built);
        Assert.Contains("playerCurrencyAmountText: \"700\"", built);
        Assert.Contains("upgradeCostsTexts (0): \"0/2\"", built);

        // The overview's button opens its panel by its clip, and its map buttons lead to the
        // shopping district and its tavern's window.
        GameRun.Run("call OverviewPanel ButtonMainButton", "seconds 0.5");
        Assert.True(menus.overviewPanel.menuPanel.activeSelf);
        GameRun.Run("call OverviewPanel ButtonLocation 5");
        Assert.True(menus.shoppingDistrictMenu.gameObject.activeSelf);
        Assert.Contains("locationTitleText: \"Tavern Lv 1\"", GameRun.Run("screen"));
        GameRun.Run("call HomeButton#4 ButtonPress", "seconds 1");
        Assert.True(menus.tavernMenu.gameObject.activeSelf);

        // The extra info menu describes the status effects, their figures filled in.
        Assert.Contains("descriptionText: \"HASTE\\n\\nAbilities charge 10% faster, at most 50%, for 5 seconds.\"",
            GameRun.Run("call OverviewPanel ButtonExtraInfoMenu", "frames 1", "call ExtraInfoMenu ButtonCategory 1", "call ExtraInfoButton#0 ButtonPress", "frames 1", "screen"));

        // Outdoors the rain falls when it rains.
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1");
        TownManager town = GameRun.Find<TownManager>();
        // Comparing the two booleans makes the check pass in either weather: the first effect
        // object must be active exactly when the current weather is entry 1 of the town's weather
        // database.
        Assert.Equal(town.GetCurrentWeather() == town.townWeatherDatabase[1], town.weatherEffectObjects[0].activeSelf);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void UpgradesCostTheirLevelsMaterialsAndCurrencyUpToTheLastAndRestockFollowsLevels()
    {
        NewGameAtHome();
        TownManager town = GameRun.Find<TownManager>();
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        LocationInfo storehouse = town.GetLocation("storehouse");
        // Before the storehouse is built, the inventory has no room at all.
        Assert.Equal(0, inventory.GetMaxInventorySize());

        // Building costs currency only; without it nothing happens.
        inventory.ChangeCurrencyAmount(-750);
        GameRun.Run("call MapLocationButton#1 ButtonPress", "call LocationWindowMenu#0 ButtonUpgradeLocation");
        Assert.Equal(0, town.GetLevelOfLocation(storehouse));
        // After the build is refused, this top-up less the build cost leaves exactly the 9900
        // asserted below.
        inventory.ChangeCurrencyAmount(9950);
        GameRun.Run("call LocationWindowMenu#0 ButtonUpgradeLocation");
        Assert.Equal(1, town.GetLevelOfLocation(storehouse));
        Assert.Equal(9900, inventory.GetCurrencyAmount());
        Assert.Equal(200, inventory.GetMaxInventorySize());

        // Level 2 also takes 2 ore and 2 hide: refused without them, paid with them, up to the
        // town's highest level, 5, which completes Architect.
        GameRun.Run("call LocationWindowMenu#0 ButtonUpgradeLocation");
        Assert.Equal(1, town.GetLevelOfLocation(storehouse));
        // Fourteen of each material is set directly. The assertion of zero ore afterwards shows
        // that the four upgrades use all of it.
        inventory.materialsInventory["ore"] = 14;
        inventory.materialsInventory["hide"] = 14;
        GameRun.Run("call LocationWindowMenu#0 ButtonUpgradeLocation", "call LocationWindowMenu#0 ButtonUpgradeLocation",
            "call LocationWindowMenu#0 ButtonUpgradeLocation", "call LocationWindowMenu#0 ButtonUpgradeLocation");
        Assert.Equal(5, town.GetLevelOfLocation(storehouse));
        // Levels 2 to 5 cost 100 times their level in currency: 9900 − 1400 = 8500.
        Assert.Equal(9900 - 200 - 300 - 400 - 500, inventory.GetCurrencyAmount());
        Assert.Equal(0, inventory.GetTotalAmountOfMaterial("ore"));
        Assert.Equal(1000, inventory.GetMaxInventorySize());
        Assert.True(Singleton<AchievementManager>.Instance.HasCompletedAchievement("Architect"));
        // Level 5 is the cap, so this press changes nothing; the level and the 8500 balance both
        // stay the same.
        GameRun.Run("call LocationWindowMenu#0 ButtonUpgradeLocation");
        Assert.Equal(5, town.GetLevelOfLocation(storehouse));
        Assert.Equal(8500, inventory.GetCurrencyAmount());

        // A restock refills the shops for their level: what was bought comes back.
        Assert.Empty(town.GetInventoryOfLocation("market").itemInventory);
        // The market is levelled first so that a restock has stock to refill; then all five ore
        // are removed from it.
        town.LevelUpLocation("market");
        town.GetInventoryOfLocation("market").RemoveMaterials("ore", 5);
        Assert.Empty(town.GetInventoryOfLocation("market").itemInventory.FindAll(item => item.itemID == "ore"));
        town.RestockTown();
        // Each ore is a separate entry in the item inventory, so counting the matches gives the
        // five that the restock brought back.
        Assert.Equal(5, town.GetInventoryOfLocation("market").itemInventory.FindAll(item => item.itemID == "ore").Count);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
