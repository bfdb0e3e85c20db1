/*
 * Tests text cutscenes and tutorials by driving the game through GameRun command strings and
 * reading its screen text and save data. ToCharacterCreation starts the game and goes from the
 * title through file slot 0 and the default world settings, landing where the intro cutscene
 * plays. ToHome then confirms the offered character and guild, so it runs only after that cutscene
 * is closed. The tests check when a tutorial shows, that it is recorded in tutorialsSeen, and what
 * the cutscenes show and do.
 */
using UnityEngine;
using Xunit;

public class J21TutorialsCutscenesTests
{
    /// <summary>
    /// A new game up to character creation, where the intro cutscene starts.
    /// </summary>
    static void ToCharacterCreation()
    {
        GameRun.StartGame();
        GameRun.Run("call TitleMenu ButtonPressToStart", "call TitleLoadFileButton#0 PressButton", "seconds 1",
            "call WorldSettingsMenu ButtonConfirm", "seconds 1");
    }

    static void ToHome()
    {
        GameRun.Run("call CharacterCreationMenu ButtonConfirmCharacter", "call CharacterCreationMenu ButtonConfirmYes", "seconds 1",
            "call GuildCreationMenu ButtonConfirmCharacter", "call GuildCreationMenu ButtonConfirmYes", "seconds 1");
    }

    [Fact]
    public void CutscenesPlayAndRunTheirActionTutorialsShowOnceAndCanBeSkipped()
    {
        ToCharacterCreation();
        TextCutsceneMenu cutscene = GameRun.Find<TextCutsceneMenu>();
        Assert.True(cutscene.gameObject.activeSelf);
        // One skip later the intro's line is on screen; the cutscene needs another skip to end.
        Assert.Contains("textCutsceneText: \"A new adventurer arrives in town.\"", GameRun.Run("call TextCutsceneMenu ButtonSkip", "screen"));
        // After the last skip the background's TurnOffMenu is called by hand, with a frame on each
        // side, which closes the cutscene and hands back to character creation.
        GameRun.Run("call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu", "frames 1");
        Assert.False(cutscene.gameObject.activeSelf);
        Assert.True(GameRun.Find<CharacterCreationMenu>().gameObject.activeInHierarchy);
        ToHome();

        // The world map's tutorial shows after its delay, is recorded, and does not come back.
        TutorialMenu tutorial = GameRun.Find<TutorialMenu>();
        SaveFile save = GameRun.Find<SaveFile>();
        Assert.Contains("tutorialTitleText: \"The world map\"", GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "seconds 2", "screen"));
        // The ID is added to tutorialsSeen while the tutorial is still showing, so closing it is
        // not what records it.
        Assert.Contains("tut6worldmap", save.tutorialsSeen);
        // Leaving and coming back with the same two-second wait shows the once-only rule, not just
        // a delay.
        GameRun.Run("call TutorialMenu CloseMenu", "call MenuManager GoToMenu HomeMenu", "seconds 1", "call MenuManager GoToMenu DungeonSelectMenu", "seconds 2");
        Assert.False(tutorial.gameObject.activeSelf);

        // Skipping on the shrine's tutorial marks the next one seen without showing it.
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1", "call MenuManager GoToMenu GodsShrineMenu", "seconds 2");
        Assert.True(tutorial.gameObject.activeSelf);
        // Upgrading map location 1 is the step that would raise the hire-adventurers tutorial
        // after the skip.
        GameRun.Run("call TutorialMenu ButtonSkipTutorials", "call MenuManager GoToMenu HomeMenu", "seconds 1",
            "call MapLocationButton#1 ButtonPress", "call LocationWindowMenu#0 ButtonUpgradeLocation", "seconds 2");
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.Contains("tut3hireadventurers", save.tutorialsSeen);

        // The hero leaving plays the two-page farewell, whose action goes back to the title.
        GameRun.Run("call MenuManager GoToMenu HomeMenu", "seconds 1", "call MenuManager GoToMenu CharacterMenu", "seconds 1",
            "call CharacterStatsMenu ButtonConfirmDeleteCharacterYes", "frames 1");
        Assert.Contains("Your adventurer leaves Dragaea.", GameRun.Run("call TextCutsceneMenu ButtonSkip", "screen"));
        // Two more skips reach the second page's line.
        Assert.Contains("The guild's story ends here.", GameRun.Run("call TextCutsceneMenu ButtonSkip", "call TextCutsceneMenu ButtonSkip", "screen"));
        GameRun.Run("call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu", "seconds 1");
        Assert.True(GameRun.Find<TitleMenu>().gameObject.activeInHierarchy);
        // The roster still holds one entry after the farewell.
        Assert.Single(save.characterRoster);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// A tutorial starts only with tutorials on, a known ID and not yet seen; the info menu's
    /// replay shows a seen one again at once.
    /// </summary>
    [Fact]
    public void ATutorialStartsOnlyWhenOnKnownAndUnseen()
    {
        ToCharacterCreation();
        GameRun.Run("call TextCutsceneMenu ButtonSkip", "call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu");
        ToHome();
        TutorialMenu tutorial = GameRun.Find<TutorialMenu>();
        SaveFile save = GameRun.Find<SaveFile>();

        // With playTutorials off, a start call neither shows the tavern tutorial nor records it as
        // seen.
        GameRun.Find<GameplayManager>().playTutorials = false;
        GameRun.Run("call TutorialManager StartTutorial tut4tavern", "seconds 2");
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.DoesNotContain("tut4tavern", save.tutorialsSeen);

        GameRun.Find<GameplayManager>().playTutorials = true;
        // An unknown ID shows nothing even with tutorials on.
        GameRun.Run("call TutorialManager StartTutorial nosuchtutorial", "seconds 2");
        Assert.False(tutorial.gameObject.activeSelf);

        Assert.Contains("tutorialTitleText: \"The tavern\"", GameRun.Run("call TutorialManager StartTutorial tut4tavern", "seconds 2", "screen"));
        Assert.Contains("tut4tavern", save.tutorialsSeen);
        // Once the tutorial has been seen, a second start after closing it is ignored.
        GameRun.Run("call TutorialMenu CloseMenu", "call TutorialManager StartTutorial tut4tavern", "seconds 2");
        Assert.False(tutorial.gameObject.activeSelf);

        Assert.Contains("extraInfoButtons (0)/nameText: \"The tavern\"", GameRun.Run("call OverviewPanel ButtonExtraInfoMenu", "frames 1", "screen"));
        // The info menu's first entry replays the seen tavern tutorial a frame later, even though
        // starting it again was refused.
        GameRun.Run("call ExtraInfoButton#0 ButtonPress", "frames 1");
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
