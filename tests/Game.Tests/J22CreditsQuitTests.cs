using System.IO;
using UnityEngine;
using Xunit;

public class J22CreditsQuitTests
{
    /// <summary>
    /// A new game from the title already pressed to start, names as offered. Not GameRun.NewGame:
    /// its extra steps change the seeded dice, and the last boss fight below rests on them.
    /// </summary>
    static void NewGame()
    {
        GameRun.Run("call TitleLoadFileButton#0 PressButton", "seconds 1", "call WorldSettingsMenu ButtonConfirm", "seconds 1",
            "call TextCutsceneMenu ButtonSkip", "call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu",
            "call CharacterCreationMenu ButtonConfirmCharacter", "call CharacterCreationMenu ButtonConfirmYes", "seconds 1",
            "call GuildCreationMenu ButtonConfirmCharacter", "call GuildCreationMenu ButtonConfirmYes", "seconds 1");
    }

    [Fact]
    public void CreditsRollFromTheTitleAndTheQuitMenuSavesAndQuits()
    {
        // A seeded run: the last boss fight below rests on its dice.
        System.Environment.SetEnvironmentVariable("GAME_SEED", "10");
        GameRun.StartGame();
        System.Environment.SetEnvironmentVariable("GAME_SEED", null);
        CreditsMenu credits = GameRun.Find<CreditsMenu>();
        string screen = GameRun.Run("call TitleMenu ButtonPressToStart", "call TitleMenu ButtonCredits", "seconds 1", "screen");
        Assert.Contains("creditsText: \"Credits", screen);
        Assert.Contains("And you!", screen);
        Assert.DoesNotContain("became a legend", screen);
        GameRun.Run("button MenuConfirm", "frames 1");
        Assert.Equal(5f, credits.creditsTextAnimator.speed);
        GameRun.Run("frames 1", "call CreditsMenuAnimListener EndOfAnim");
        Assert.Equal(0.4f, credits.creditsTextAnimator.speed);
        Assert.True(credits.thanksForPlayingMessage.activeSelf);
        GameRun.Run("call CreditsMenu ButtonClose", "seconds 1");
        Assert.True(GameRun.Find<TitleMenu>().gameObject.activeInHierarchy);

        // At the game's end (the results' exit after the last boss) the story comes first, then home.
        // Shortcut: the first dungeon cleared opens the bosses, and a seasoned hero (level 30, as a
        // boss dungeon's foes fight at double level); beating the last boss earns the legend.
        NewGame();
        string guild = GameRun.Find<SaveFile>().guildName;
        Singleton<DungeonManager>.Instance.ClearDungeon("dungeon1");
        GameRun.SeasonedHero();
        GameRun.BuildLocation(1);
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "frames 2", "call DungeonSelectMenu ButtonViewBosses", "frames 2",
            "call DungeonSelectButton#5 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon");
        GameRun.RunUntilResults();
        Assert.True(GameRun.Find<DungeonResultsMenu>().gameObject.activeInHierarchy);
        Assert.True(Singleton<AchievementManager>.Instance.HasCompletedAchievement("LegendsOfDragaea"));
        Assert.Contains("creditsText: \"And so <color=green>" + guild + "</color> became a legend.", GameRun.Run("call DungeonResultsMenu ButtonExit", "seconds 1", "screen"));
        GameRun.Run("call CreditsMenu ButtonClose", "seconds 1");
        Assert.True(GameRun.Find<HomeMenu>().gameObject.activeInHierarchy);
        // The last boss beaten opens the postgame tab.
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "frames 2");
        Assert.True(GameRun.Find<DungeonSelectMenu>().postgameButton.activeSelf);
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "frames 2");
        File.Delete(Path.Combine(GameRun.DataDir, "SaveFile1.es3"));
        GameRun.Run("call QuitMenu StartMenu", "call QuitMenu ButtonConfirmQuitSave", "seconds 1");
        Assert.True(File.Exists(Path.Combine(GameRun.DataDir, "SaveFile1.es3")));
        Assert.True(GameRun.Find<TitleMenu>().gameObject.activeInHierarchy);
        Assert.Contains(guild, GameRun.Run("call TitleMenu ButtonPressToStart", "screen"));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
