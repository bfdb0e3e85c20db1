/*
 * Drives a new game through world settings, character creation and guild creation with the console
 * player's commands, then checks what the save holds and that empty names are refused. The three
 * command arrays run in that order, each starting from the menu the one before leaves open.
 * NewGame chains them after a fresh start, so other test classes can reuse the same game.
 */
using UnityEngine;
using Xunit;

public class J02NewGameTests
{
    /// <summary>
    /// Opens slot 1 from the title and raises the experience rate with argument 1 (the save later
    /// reads it as 1.5), then confirms and waits for the cutscene menus.
    /// </summary>
    static readonly string[] WorldSettings =
    {
        "call TitleMenu ButtonPressToStart",
        "call TitleLoadFileButton#0 PressButton",
        "call WorldSettingsMenu ButtonChangeExperienceRate 1",
        "call WorldSettingsMenu ButtonConfirm",
        "seconds 1",
    };

    /// <summary>
    /// Colour panel 1 with swatch 1 is what the test later reads as a red faceColorB. The name
    /// input is cleared before "Rob" is typed, so only that name remains.
    /// </summary>
    static readonly string[] CharacterCreation =
    {
        "call CharacterCreationMenu ButtonChangeRace \"kitkin\"",
        "call CharacterCreationMenu ButtonChangeFace 2",
        "call CharacterCreationMenu ButtonOpenColorPanel 1",
        "call CustomizationColorButton#1 ButtonPress",
        "call CharacterCreationMenu ButtonCloseColorPanel",
        "call CharacterCreationMenu ButtonShowSkills",
        "call CharacterCreationMenu ButtonOpenNameInputMenu",
        "call NameInputMenu ClearNameInput",
        "call NameInputMenu AddCharacterToNameInput \"Rob\"",
        "call NameInputMenu ButtonCloseMenu",
        "call CharacterCreationMenu ButtonConfirmCharacter",
        "call CharacterCreationMenu ButtonConfirmYes",
        "frames 5",
    };

    /// <summary>
    /// Icon panel 2 with emblem button 1 ends as guildEmblemSymbolC 1, and colour panel 0 with
    /// swatch 4 as a red guildEmblemColorA. The flip sets guildEmblemFlip.
    /// </summary>
    static readonly string[] GuildCreation =
    {
        "call GuildCreationMenu ButtonOpenIconPanel 2",
        "call CustomizationGuildEmblemButton#1 ButtonPress",
        "call GuildCreationMenu ButtonCloseIconPanel",
        "call GuildCreationMenu ButtonOpenColorPanel 0",
        "call CustomizationColorButton#4 ButtonPress",
        "call GuildCreationMenu ButtonCloseColorPanel",
        "call GuildCreationMenu ButtonFlipEmblem",
        "call GuildCreationMenu ButtonOpenNameInputMenu",
        "call NameInputMenu ClearNameInput",
        "call NameInputMenu AddCharacterToNameInput \"Owls\"",
        "call NameInputMenu ButtonCloseMenu",
        "call GuildCreationMenu ButtonConfirmCharacter",
        "call GuildCreationMenu ButtonConfirmYes",
        "seconds 1",
    };

    /// <summary>
    /// A new game in slot 1 from a fresh start to the home menu: experience rate x1.5, a kitkin
    /// named Rob, the guild "Owls" with a flipped emblem.
    /// </summary>
    public static void NewGame()
    {
        // StartGame comes first because it gives the run a fresh save folder; the arrays assume an
        // empty slot 1.
        GameRun.StartGame();
        GameRun.Run(WorldSettings);
        GameRun.Run(CharacterCreation);
        GameRun.Run(GuildCreation);
    }

    [Fact]
    public void EmptySlotLeadsThroughCreationToHomeAndEmptyNamesAreRefused()
    {
        GameRun.StartGame();
        GameRun.Run(WorldSettings);
        // Found before the menu opens; Find also returns inactive objects, so the reference stays
        // valid.
        NameInputMenu nameInput = GameRun.Find<NameInputMenu>();
        // Closing the input with an empty name must leave it open and show the refusal instead of
        // the confirmation.
        GameRun.Run("call CharacterCreationMenu ButtonOpenNameInputMenu", "call NameInputMenu ClearNameInput", "call NameInputMenu ButtonCloseMenu");
        Assert.True(nameInput.gameObject.activeSelf);
        string refused = GameRun.Run("screen");
        Assert.Contains("A name is required", refused);
        // The confirmation shows only once confirming.
        Assert.DoesNotContain("Create this adventurer?", refused);

        // The full creation array reopens the name input and clears it again, so the earlier empty
        // attempt does not carry over.
        GameRun.Run(CharacterCreation);
        GuildCreationMenu guildCreation = GameRun.Find<GuildCreationMenu>();
        // An empty guild name followed by confirm must keep the confirmation panel hidden.
        GameRun.Run("call GuildCreationMenu ButtonOpenNameInputMenu", "call NameInputMenu ClearNameInput", "call GuildCreationMenu ButtonConfirmCharacter");
        Assert.False(guildCreation.confirmationPanel.activeSelf);

        GameRun.Run(GuildCreation);
        Assert.True(GameRun.Find<HomeMenu>().gameObject.activeInHierarchy);
        Assert.Contains("guildNameText: \"Owls\"", GameRun.Run("screen"));
        SaveFile save = GameRun.Find<SaveFile>();
        // The stored rate is the one chosen in WorldSettings, read back from the live save after
        // guild creation.
        Assert.Equal(1.5f, save.worldExperienceRate);
        Character hero = save.characterRoster[0];
        Assert.Equal("Rob", hero.characterName);
        Assert.Equal("kitkin", hero.characterRaceID);
        Assert.Equal(2, hero.characterFaceNumber);
        Assert.Equal(Color.red, hero.faceColorB);
        Assert.Equal(1, save.guildEmblemSymbolC);
        Assert.Equal(Color.red, save.guildEmblemColorA);
        Assert.True(save.guildEmblemFlip);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void TheConfirmationNamesTheHeroAndTheRace()
    {
        GameRun.StartGame();
        GameRun.Run(WorldSettings);
        string confirmation = GameRun.Run("call CharacterCreationMenu ButtonChangeRace \"kitkin\"", "call CharacterCreationMenu ButtonOpenNameInputMenu",
            "call NameInputMenu ClearNameInput", "call NameInputMenu AddCharacterToNameInput \"Rob\"", "call NameInputMenu ButtonCloseMenu",
            "call CharacterCreationMenu ButtonConfirmCharacter", "screen");
        // The race id "kitkin" is shown capitalised as its display name.
        Assert.Contains("confirmationInfoText: \"Create this adventurer?\\nRob the Kitkin\"", confirmation);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
