using UnityEngine;
using Xunit;

public class J19GodsShrineTests
{
    /// <summary>
    /// A new game to the home menu with the tutorials skipped and the storehouse built (a dungeon
    /// needs room for loot).
    /// </summary>
    static void NewGame()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.BuildLocation(1);
    }

    [Fact]
    public void DungeonFavorLevelsAGodWhoseShrineSpendsPointsAndLendsItsAbility()
    {
        NewGame();
        GodsManager gods = Singleton<GodsManager>.Instance;
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];

        // Healing in a dungeon pleases the goddess of life, once the second dungeon is cleared.
        hero.RestoreLife(1);
        Assert.Equal(0, gods.GetCurrentGodExp("godlife"));
        Singleton<DungeonManager>.Instance.GetDungeonSaveData("dungeon2").ClearDungeon();
        hero.RestoreLife(1);
        Assert.Equal(1, gods.GetCurrentGodExp("godlife"));

        // Her ability is chosen in the dungeon view from level 50; death's (level 0) is refused.
        gods.AddGodLevel("godlife", 50);
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "seconds 1", "call DungeonSelectButton#0 ButtonPress", "seconds 1",
            "call DungeonViewMenu ButtonGoToMenu 2", "call GodAbilitySelectButton#2 ButtonPress", "call DungeonViewMenu ButtonEquipGodAbility");
        Assert.Equal("none", Singleton<SaveFile>.Instance.godAbilityEquipped);
        GameRun.Run("call GodAbilitySelectButton#1 ButtonPress", "call DungeonViewMenu ButtonEquipGodAbility");
        Assert.Equal("godabilitylife", Singleton<SaveFile>.Instance.godAbilityEquipped);

        // At her shrine: ten points into life, then a plus upgrade once its material is there.
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1", "call MenuManager GoToMenu GodsShrineMenu", "seconds 1",
            "call GodShrineUpgradeBar#0 ButtonUpgrade 10", "call GodsShrineMenu ButtonPlusUpgrade");
        Assert.Equal(0, gods.GetGodPlusUpgrade("godlife"));
        Singleton<SaveFile>.Instance.inventory.AddToMaterialInventory("chromaticdust");
        string shrine = GameRun.Run("call GodsShrineMenu ButtonPlusUpgrade", "screen");
        Assert.Equal(1, gods.GetGodPlusUpgrade("godlife"));
        Assert.Contains("godShrineButtons (0)/levelText: \"Lv 50\"", shrine);
        Assert.Contains("godShrineButtons (0)/plusUpgradeText: \"+1\"", shrine);
        Assert.Contains("pointsLeftText: \"Shrine points left: <size=30>40</size>\"", shrine);
        // 10 points at 5 life, raised 10% by the points and 20% by the plus upgrade: 66.
        Assert.Contains("upgradeBars (0)/statUpgradeText: \"<size=24>+66</size>", shrine);

        // Back in the first dungeon, the hero's attacks please warfare or knowledge. On this seed
        // the rolls for a random encounter (one each 3 s, 1 in 4, none next to an event) all miss
        // on the first floor, so the first fight comes about a minute in. Her ability, charged
        // but one point, fires in that fight: its animation heals the party and ends.
        Singleton<SaveFile>.Instance.godAbilityPower = gods.GetGodAbilityMaxPower("godlife") - 1;
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "seconds 1", "call DungeonSelectButton#0 ButtonPress", "seconds 1",
            "call DungeonViewMenu ButtonGoToDungeon", "seconds 70");
        Assert.True(gods.GetCurrentGodExp("godwarfare") + gods.GetCurrentGodExp("godknowledge") > 0);
        Assert.Contains("Gift of life", Singleton<DungeonManager>.Instance.GetDungeonLogString());
        Assert.Null(Object.FindObjectOfType<GodAbilityAnimation>());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void TheTownLeadsIntoTheShrineOnceItOpens()
    {
        NewGame();
        GameObject shrineButton = GameRun.Find<MenuManager>().godShrineTownButtons[0];
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1");
        Assert.False(shrineButton.activeInHierarchy);
        GameRun.Run("call DungeonManager ClearDungeon \"dungeon2\"", "call MenuManager GoToMenu HomeMenu", "seconds 1");
        Assert.True(shrineButton.activeInHierarchy);
        GameRun.Run("call HomeButton#8 ButtonPress", "seconds 1");
        Assert.True(GameRun.Find<GodsShrineMenu>().gameObject.activeInHierarchy);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void GodLevelsFollowTheExperienceNeededAndStopAtTheCaps()
    {
        NewGame();
        GodsManager gods = Singleton<GodsManager>.Instance;
        Singleton<DungeonManager>.Instance.GetDungeonSaveData("dungeon2").ClearDungeon();

        // Level 0 needs 125 experience; the world rate scales each gain, at least 1.
        Assert.Equal(125, gods.GetGodExpNeeded("goddeath"));
        Singleton<SaveFile>.Instance.worldExperienceRate = 0.5f;
        Assert.Equal(1, gods.GainGodExp("goddeath", ExpGainAmountType.Little));
        Assert.Equal(2, gods.GainGodExp("goddeath", ExpGainAmountType.High));
        Assert.Equal(125, gods.GainGodExp("goddeath", ExpGainAmountType.High, 250));
        Assert.Equal(1, gods.GetGodLevel("goddeath"));
        Assert.Equal(3, gods.GetCurrentGodExp("goddeath"));
        Assert.Equal(250, gods.GetGodExpNeeded("goddeath"));

        // A level earns a point; the stat bar takes ten only with ten spare.
        GameRun.Run("call MenuManager GoToMenu GodsShrineMenu", "seconds 1", "call GodShrineButton#1 ButtonPress",
            "call GodShrineUpgradeBar#0 ButtonUpgrade 10", "call GodShrineUpgradeBar#0 ButtonUpgrade 1", "call GodShrineUpgradeBar#0 ButtonUpgrade 1");
        Assert.Equal(1, gods.GetPointsSpentOnUpgrade("goddeath", "maximumlife"));
        Assert.Equal(0, gods.GetUnusedUpgradePointsOfGod("goddeath"));

        // Level 500 is the top: no more experience, and the plus upgrades stop at 13.
        gods.AddGodLevel("goddeath", 1000);
        Assert.Equal(500, gods.GetGodLevel("goddeath"));
        Assert.Equal(0, gods.GainGodExp("goddeath", ExpGainAmountType.High));
        for (int i = 0; i < 20; i++)
        {
            gods.AddGodPlusUpgrade("goddeath");
        }
        Assert.Equal(13, gods.GetGodPlusUpgrade("goddeath"));
        Assert.Equal(3.6f, gods.GetGodBonusesMultiplier("goddeath"), 3);
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1", "call MenuManager GoToMenu GodsShrineMenu", "seconds 1");
        Assert.False(GameRun.Find<GodsShrineMenu>().plusUpgradeButton.activeSelf);
        // Death's second upgrade takes life from the monsters.
        MonsterInfo bat = Singleton<CharacterMaker>.Instance.GetMonsterRace("bat");
        int batLife = Singleton<CharacterMaker>.Instance.CreateMonster(bat, 0).GetTotalStatInt("maximumlife");
        GameRun.Run("call GodShrineButton#1 ButtonPress", "call GodShrineUpgradeBar#1 ButtonUpgrade 10");
        Assert.Equal(10, gods.GetPointsSpentOnUpgrade("goddeath", "lessmonsterlifebarrier"));
        Assert.True(Singleton<CharacterMaker>.Instance.CreateMonster(bat, 0).GetTotalStatInt("maximumlife") < batLife);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void FavorsNeedLevel100AndTheirPriceAndStepMonsterStrengthUpToTheTop()
    {
        NewGame();
        SaveFile save = Singleton<SaveFile>.Instance;
        GameRun.Run("call MenuManager GoToMenu GodsShrineMenu", "seconds 1", "call GodsShrineMenu ButtonFavors");

        // Refused below warfare level 100, then one short of the 1,000,000 it costs.
        Inventory inventory = save.inventory;
        inventory.ChangeCurrencyAmount(1_000_000 - inventory.GetCurrencyAmount());
        GameRun.Run("call GodShrinesFavorButton#0 ButtonPress");
        Assert.Equal(1f, save.worldMonsterStrength);
        Singleton<GodsManager>.Instance.AddGodLevel("godwarfare", 100);
        inventory.ChangeCurrencyAmount(-1);
        GameRun.Run("call GodsShrineMenu ButtonFavors", "call GodShrinesFavorButton#0 ButtonPress");
        Assert.Equal(1f, save.worldMonsterStrength);

        // Each paid favor moves one step up the world setting's list: 1 -> 1.5 -> 2 -> 3, then
        // the button is gone.
        inventory.ChangeCurrencyAmount(2_000_001);
        GameRun.Run("call GodShrinesFavorButton#0 ButtonPress");
        Assert.Equal(1.5f, save.worldMonsterStrength);
        Assert.Equal(2_000_000, inventory.GetCurrencyAmount());
        GameRun.Run("call GodShrinesFavorButton#0 ButtonPress", "call GodShrinesFavorButton#0 ButtonPress");
        Assert.Equal(3f, save.worldMonsterStrength);
        Assert.Equal(0, inventory.GetCurrencyAmount());
        Assert.False(GameRun.Find<GodShrinesFavorButton>().gameObject.activeSelf);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
