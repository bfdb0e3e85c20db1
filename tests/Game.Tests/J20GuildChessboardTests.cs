using UnityEngine;
using Xunit;

public class J20GuildChessboardTests
{
    /// <summary>
    /// A new game with the given world settings to the home menu, tutorials skipped, the guild
    /// board built (700 currency left) and its board open. The board is 7 cells wide; cell 17
    /// (x 4, y 3) needs no neighbour and is selected first.
    /// </summary>
    static void NewGameAtTheBoard(params string[] worldSettings)
    {
        GameRun.StartGame();
        GameRun.NewGame(worldSettings: worldSettings);
        GameRun.BuildLocation(4, 0, "seconds 1");
        GameRun.Run("call HomeButton#0 ButtonPress", "seconds 1");
    }

    static string Buy(int cell)
    {
        return GameRun.Run("call GuildChessboardUpgradeButton#" + cell + " ButtonPress", "call GuildChessboardMenu ButtonUpgrade", "screen");
    }

    [Fact]
    public void GuildPointsBuyUpgradesNextToOwnedOnesAndRaiseQuestRewards()
    {
        NewGameAtTheBoard();
        GuildManager guild = Singleton<GuildManager>.Instance;
        QuestInfo quest = Singleton<QuestManager>.Instance.questDatabaseList[0];
        Assert.Contains("pointsLeftText: \"Guild points left: 5\"", GameRun.Run("screen"));
        Assert.Equal(100, quest.GetCurrencyReward());

        // A far cell is refused; the middle one, then the quest gold cell below it, are bought.
        string board = Buy(0);
        Assert.Contains("Put a point into an adjacent upgrade first", board);
        Assert.Equal(0, guild.GetSpentGuildUpgradePoints());
        Buy(17);
        board = Buy(24);
        Assert.Contains("pointsLeftText: \"Guild points left: 3\"", board);
        Assert.Contains("selectedUpgradeText: \"<color=green>Quest currency rewards</color>", board);

        // Each point of quest gold rewards adds 5% where quests pay out.
        Assert.Equal(0.05f, guild.GetBonusFromGuildUpgrade("questgoldrewards"), 3);
        Assert.Equal(105, quest.GetCurrencyReward());

        // A point of step heal (cell 30, by way of 31) heals a life a step in a dungeon: each step
        // of the walk with the camera bob on (none while the party stands, as in a fight), a step
        // a second with the bob off. No encounter comes between.
        Buy(31);
        Buy(30);
        Assert.Equal(1f, guild.GetBonusFromGuildUpgrade("stepshealindungeon"));
        GameRun.BuildLocation(1);
        GameRun.Find<GameplayManager>().noRandomEncounters = true;
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "seconds 1",
            "call DungeonSelectButton#0 ButtonPress", "seconds 1", "call DungeonViewMenu ButtonGoToDungeon", "seconds 1");
        // Five life short: too little for the regeneration potion, which waits for 40%.
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];
        hero.lifeCurrent -= 5;
        int life = hero.lifeCurrent;
        GameRun.Run("call DungeonRoamer StopRoamer", "seconds 2");
        Assert.Equal(life, hero.lifeCurrent);
        GameRun.Run("call DungeonRoamer ResumeRoamer", "seconds 2");
        Assert.True(hero.lifeCurrent > life);
        hero.lifeCurrent = life;
        GameRun.Run("call OptionsMenu ChangeOption \"cameraBobInDungeonOption\"", "seconds 3");
        Assert.True(hero.lifeCurrent > life);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void NeighboursAreOnTheGridAndPointsFollowTheWorldSettingUntilSpentOrReset()
    {
        NewGameAtTheBoard("call WorldSettingsMenu ButtonChangeGuildPoints 1", "call WorldSettingsMenu ButtonChangeGuildPoints 1");
        GuildManager guild = Singleton<GuildManager>.Instance;
        Assert.Equal(7, guild.GetUnspentGuildUpgradePoints());

        // Three points fill cell 17; a fourth is refused.
        for (int i = 0; i < 4; i++)
        {
            Buy(17);
        }
        Assert.Equal(3, guild.GetSpentGuildUpgradePoints());

        // Along its row to the right edge (x 7); cell 21 follows 20 in order but starts the next
        // row, so it is no neighbour; nor is 9, diagonal to 17.
        Buy(18);
        Buy(19);
        Buy(20);
        Buy(21);
        Buy(9);
        Assert.Equal(6, guild.GetSpentGuildUpgradePoints());
        Buy(10);
        Assert.Equal(0, guild.GetUnspentGuildUpgradePoints());
        Assert.Contains("No guild points left", Buy(11));
        Assert.Equal(7, guild.GetSpentGuildUpgradePoints());

        // A rank adds a rank's worth of points: (1 + 1) x 7 = 14.
        Singleton<SaveFile>.Instance.guildQuestLevel = 1;
        Assert.Equal(7, guild.GetUnspentGuildUpgradePoints());

        // Resetting costs 250 a spent point: refused with 700, then done with 1750 more.
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        GameRun.Run("call GuildChessboardMenu ButtonReset");
        Assert.Equal(7, guild.GetSpentGuildUpgradePoints());
        inventory.ChangeCurrencyAmount(1750);
        GameRun.Run("call GuildChessboardMenu ButtonReset");
        Assert.Equal(0, guild.GetSpentGuildUpgradePoints());
        Assert.Equal(700, inventory.GetCurrencyAmount());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
