/*
 * Checks the beastiary after kills are reported to the guild manager. Each test starts a new game
 * and runs GameRun command strings that call named objects' methods and wait frames. It then reads
 * the returned screen text or stat values and requires that no exception was logged.
 */
using Xunit;

public class J18BeastiaryTests
{
    [Fact]
    public void DefeatedMonsterPagesRevealMoreWithKills()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        // Twenty-five hedgehog kills are reported before the menu opens, so the index total reads
        // 25; two frames pass before the screen is read.
        string index = GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 25", "call MenuManager GoToMenu \"BEASTIARY\"", "frames 2", "screen");
        Assert.Contains("totalMonstersKilledText: \"Monsters defeated\\n25\"", index);

        string page = GameRun.Run("call MonsterViewButton#0 ButtonPress", "screen");
        Assert.Contains("monsterNameText: \"HEDGEHOG\"", page);
        // The page counts kills against 100, so 25 kills show as 25/100.
        Assert.Contains("monstersDefeatedText: \"Defeated 25/100\"", page);
        Assert.Contains("monsterLocationInfoText: \"Mossy cave\\nFloors 1 To 3\"", page);
        Assert.Contains("monsterExtraInfoStatsText: \"Mammal\\nCarnivore\\n????????", GameRun.Run("call BeastiaryMenu ButtonChangeMonsterInfoPage", "screen"));

        // The next monster has not been seen.
        Assert.Contains("monsterNameText: \"??????????\"", GameRun.Run("call BeastiaryMenu ButtonNextPageRight", "screen"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void TheDungeonViewOpensAMonsterPageThatTurns()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.BuildLocation(1);
        GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 25", "call OverviewPanel ButtonLocation 10", "frames 2",
            "call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonOpenMonstersPanel");
        // In the dungeon's monster panel the hedgehog sits behind button 8, not button 0 as in the
        // beastiary index.
        Assert.Contains("monsterNameText: \"HEDGEHOG\"", GameRun.Run("call MonsterViewButton#8 ButtonPress", "screen"));
        Assert.Contains("monsterStatNameTexts (2): \"Maximum life\\n\"", GameRun.Run("call DescriptionMenu ButtonSwitchMonsterInfoState", "screen"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void DefeatBonusGrowsByThresholdUpToTheMax()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        Character hero = SaveFile.Instance.characterRoster[0];
        int life = hero.GetTotalStatInt("maximumlife");

        // Every monster gives maximum life here: 57 kills are 5 steps, 250 stop at the 10 of the max.
        GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 57", "call GuildManager ReportMonsterDefeat \"slime\" 250", "call GuildManager UpdateStatsOfAllGuildMembers");
        // The two capped totals add up: 5 from the hedgehogs plus 10 from the slimes gives 15.
        Assert.Equal(15f, GuildManager.Instance.GetStatUpgradeFromDefeatedMonsters("maximumlife"));
        // The bonus reaches the hero once UpdateStatsOfAllGuildMembers has run in the script
        // above, so total life is the baseline read earlier plus 15.
        Assert.Equal(life + 15, hero.GetTotalStatInt("maximumlife"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
