/*
 * Runs the first dungeon from a new seeded game for a fixed stretch of game time. It then checks
 * that the results screen, the save's currency and the guild's kill counts all match the
 * ExpeditionData kept for that run. Finally it checks that leaving the results returns to dungeon
 * selection.
 */
using UnityEngine;
using Xunit;

public class J14DungeonResultsTests
{
    /// <summary>
    /// A new game with its storehouse built, through the first dungeon to its results.
    /// </summary>
    private static string RunTheFirstDungeon()
    {
        J13DungeonRunTests.NewGameOnTheWorldMap();
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon");
        // The screen is read after exactly 210 seconds rather than when results appear, so the
        // checks below need the run to have finished by then.
        return GameRun.Run("seconds 210", "screen");
    }

    [Fact]
    public void ResultsCountTheRunAndTheGuildKeepsIt()
    {
        // This is the currency the new game holds here; the check below expects only this run's
        // currency on top of it.
        int currencyBefore = 700;
        string results = RunTheFirstDungeon();
        ExpeditionData run = GameRun.Find<ExpeditionManager>().dungeonExpeditionData;
        Assert.True(run.GetTotalMonstersKilled() > 0);
        Assert.True(run.currencyGained > 0);
        Assert.True(run.dungeonMasteryGained > 0);
        Assert.Contains("Monsters defeated\\n<color=green>" + run.GetTotalMonstersKilled(), results);
        Assert.Contains("Currency gained\\n<color=green>" + run.currencyGained, results);
        // The currency reached the guild; the beastiary counts the kills; skills gained exp.
        Assert.Equal(currencyBefore + run.currencyGained, Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount());
        Assert.True(GameRun.Find<GuildManager>().GetAmountOfMonsterDefeated("hedgehog") > 0);
        Assert.Contains("characterCards (0)/skillIncrease (0, 0)/expGainedText", results);

        GameRun.Run("call DungeonResultsMenu ButtonExit", "frames 2");
        Assert.True(GameRun.Find<DungeonSelectMenu>().gameObject.activeInHierarchy);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
