/*
 * Tests expeditions in three ways. One party is sent from the menu, stays listed while its timer
 * runs, and is welcomed home after the timer ends. A saved game has its timestamp moved back, so
 * the expedition comes back finished when the game loads. The last test calls Expedition.Progress,
 * SaveFile.UpdateExpeditionsAfterLoad and ExpeditionManager's chance and time formatting directly.
 * Each test first raises the guildhouse twice and builds the storehouse.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class J15ExpeditionTests
{
    /// <summary>
    /// A new game to the home menu, with the guildhouse at level 2 (expeditions) and a storehouse
    /// (room for loot).
    /// </summary>
    private static void NewGameWithExpeditions()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.Run("call TownManager LevelUpLocation \"guildhouse\"", "call TownManager LevelUpLocation \"guildhouse\"", "call TownManager LevelUpLocation \"storehouse\"");
    }

    [Fact]
    public void PartySentOnExpeditionComesHomeWithLootAndExperience()
    {
        NewGameWithExpeditions();
        GameRun.Run("call MenuManager GoToMenu \"ExpeditionsMenu\"", "frames 2", "call ExpeditionSelectButton#0 ButtonPress", "seconds 2",
            "call TutorialMenu CloseMenu", "call DungeonViewMenu ButtonSendOnExpedition",
            "call MenuManager GoToMenu \"ExpeditionsMenu\"", "frames 2", "call ExpeditionMenu ButtonMenuState 1");
        // Assert.Single both checks that there is one expedition and returns it, so the later
        // timeLeft checks read the same object the save holds.
        Expedition expedition = Assert.Single(SaveFile.Instance.expeditions);

        // Welcoming the party home does nothing while it is away.
        Assert.Contains("Returns in", GameRun.Run("seconds 60", "call ExpeditionPartyPanel#0 ButtonPress", "screen"));
        // Pressing the panel while time is left keeps the expedition in the save; the range allows
        // for game time not matching the requested seconds exactly.
        Assert.InRange(expedition.timeLeft, 530, 545);
        Assert.Single(SaveFile.Instance.expeditions);

        // The extra 560 seconds take the total past the timer, so the panel now offers to welcome
        // the party.
        Assert.Contains("Welcome them home", GameRun.Run("seconds 560", "screen"));
        GameRun.Run("call ExpeditionPartyPanel#0 ButtonPress", "frames 5");
        Assert.Empty(SaveFile.Instance.expeditions);
        Assert.True(GameRun.Find<DungeonResultsMenu>().gameObject.activeInHierarchy);
        ExpeditionData results = ExpeditionManager.Instance.dungeonExpeditionData;
        Assert.True(results.expeditionDungeon);
        Assert.NotEmpty(results.itemsGained);
        Assert.True(results.GetTotalMonstersKilled() > 0);
        Assert.Contains(results.partyData[0].skillExpTotals.Values, exp => exp > 0);
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// A game saved with a party away is loaded after the expedition's time has passed: the
    /// time away counts, and the party is back.
    /// </summary>
    [Fact]
    public void ExpeditionLoadedAfterItsTimeHasPassedHasReturned()
    {
        NewGameWithExpeditions();
        GameRun.Run("call MenuManager GoToMenu \"ExpeditionsMenu\"", "frames 2", "call ExpeditionSelectButton#0 ButtonPress", "seconds 2",
            "call TutorialMenu CloseMenu", "call DungeonViewMenu ButtonSendOnExpedition", "call OverviewPanel ButtonSaveGame");
        // The save was made 15 minutes ago.
        string path = Path.Combine(GameRun.DataDir, "SaveFile1.es3");
        string fifteenMinutesAgo = DateTime.Now.AddMinutes(-15).ToString(CultureInfo.GetCultureInfo("en-US"));
        // The pattern matches the escaped quotes around each timesaved value, keeps them as groups
        // 1 and 2, and replaces only the lazily matched text between them with a date formatted
        // for en-US.
        File.WriteAllText(path, Regex.Replace(File.ReadAllText(path), @"(timesaved=\\"").*?(\\"")", "${1}" + fifteenMinutesAgo + "${2}"));

        // After a restart the save is loaded from the title menu; the 15 minutes away are more
        // than the expedition has left, so it loads as finished.
        GameRun.Restart();
        GameRun.Run("call TitleMenu ButtonPressToStart", "call TitleLoadFileButton#0 PressButton", "seconds 1");
        Assert.True(Assert.Single(SaveFile.Instance.expeditions).finished);
        Assert.Contains("Welcome them home", GameRun.Run("call MenuManager GoToMenu \"ExpeditionsMenu\"", "frames 2", "call ExpeditionMenu ButtonMenuState 1", "screen"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void ExpeditionTimerEndsOnceCatchesUpAfterLoadAndChanceScalesWithEP()
    {
        NewGameWithExpeditions();
        Expedition expedition = new Expedition { fullTime = 600, timeLeft = 600 };
        // 600 - 590 leaves 10 seconds, so the expedition is not finished. Progress(30) then
        // overshoots, but timeLeft stops at 0 rather than -20, and the elapsed time equals the
        // full 600.
        expedition.Progress(590);
        Assert.False(expedition.finished);
        expedition.Progress(30);
        Assert.True(expedition.finished);
        Assert.Equal(0, expedition.timeLeft);
        Assert.Equal(600, expedition.GetTimeElapsed());

        // Time away from the game counts; a clock set back counts as none.
        SaveFile.Instance.expeditions.Add(new Expedition { fullTime = 600, timeLeft = 600 });
        // 90 seconds away gives 600 - 90 = 510; the range down to 505 allows for time passing
        // while the test runs.
        SaveFile.Instance.timeSaved = DateTime.Now.AddSeconds(-90).ToString();
        SaveFile.Instance.UpdateExpeditionsAfterLoad();
        Assert.InRange(SaveFile.Instance.expeditions[0].timeLeft, 505, 510);
        // A save time an hour in the future means negative time away, which counts as none, so
        // timeLeft stays where it was.
        SaveFile.Instance.timeSaved = DateTime.Now.AddHours(1).ToString();
        SaveFile.Instance.UpdateExpeditionsAfterLoad();
        Assert.InRange(SaveFile.Instance.expeditions[0].timeLeft, 505, 510);

        // The chance is 0.75 × the party's EP / the required EP: 0.75 × 1000/1000 = 0.75 and 0.75
        // × 500/1000 = 0.375, compared to three decimal places.
        Assert.Equal(0.75f, ExpeditionManager.Instance.GetExpeditionChance(1000, 1000), 3);
        Assert.Equal(0.375f, ExpeditionManager.Instance.GetExpeditionChance(500, 1000), 3);
        // 3725 seconds is 1 h 2 min 5 s. Each field has two digits, and the leading zero and the
        // colons are greyed.
        Assert.Equal("<color=grey>0</color>1<color=grey>:</color>02<color=grey>:</color>05", ExpeditionManager.Instance.FullTimeLeftInExpedition(null, 3725));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
