/*
 * Checks that options changed through the options menu, the control mapper and the language menu
 * come back after a restart and take effect in the game. Restart reloads the scene on the same
 * save folder, so every assertion after it reads what was stored, not what was set in memory. The
 * second test's finally puts the language and Rewired's input data back, so later tests, which run
 * one at a time, start from defaults.
 */
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Rewired;
using UnityEngine;
using Xunit;

public class J04OptionsTests
{
    [Fact]
    public void AnOptionButtonTurnsItsOptionAndTheFPSCounterShowsAfterARestartToo()
    {
        GameRun.StartGame();
        SaveFile save = GameRun.Find<SaveFile>();
        // A fresh save starts with the counter off.
        Assert.False(save.showFPSOption);
        // Button 22 is the FPS option's, on the graphics panel.
        string shown = GameRun.Run("call OptionsMenu TurnOnMenu", "call OptionsMenu ButtonGoToOptionsCategory 2", "call OptionsButton#22 ButtonPress",
            "call OptionsMenu TurnOffMenuButton", "seconds 2", "screen");
        Assert.True(save.showFPSOption);
        Assert.Contains("fpsCounter/fpsText: \"FPS ", shown);
        // The counter is back after a restart.
        GameRun.Restart();
        Assert.Contains("fpsCounter/fpsText: \"FPS ", GameRun.Run("screen"));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void OptionsAndControlsComeBackAfterARestartAndTheLanguageSwitches()
    {
        GameRun.StartGame();
        SaveFile save = GameRun.Find<SaveFile>();
        // Starting values are kept because ChangeOption flips them; the asserts after the restart
        // expect their negation.
        bool damageNumbers = save.seeDamageNumbersOption;
        bool stalemates = save.autoLoseStalematesOption;
        int musicVolume = save.musicVolumeOption;
        // Target AI option 3 reads back as 3, FPS limit option 2 as 30 frames, one volume-down
        // press as minus 5, one scale-up as x1.1, and resolution button 2 as 1280x720.
        GameRun.Run("call OptionsMenu TurnOnMenu",
            "call OptionsMenu ChangeOption \"seeDamageNumbersOption\"",
            "call OptionsMenu ChangeOption \"autoLoseStalematesOption\"",
            "call OptionsMenu ChangeOption \"partyTargetAiOption3\"",
            "call OptionsMenu ChangeOption \"fpsLimitOption2\"",
            "call OptionsMenu ButtonMusicVolumeDown",
            "call OptionsMenu ChangeOption \"soundEffectsEnabledOption\"",
            "call OptionsMenu ChangeOption \"cameraBobInDungeonOption\"",
            "call OptionsMenu ButtonUIScaleUp",
            "call OptionsMenu TurnOnResolutionChooserPanel",
            "call ResolutionChooserButton#2 ButtonPress",
            "call OptionsMenu TurnOnCursorChooserPanel",
            "call CursorChooseButton#1 ButtonPress",
            "call OptionsMenu TurnOffCursorChooserPanel",
            "call OptionsMenu ButtonTurnOnControlMapper",
            "call ControlMapper AssignKey \"MenuConfirm\" \"Space\"",
            "call ControlMapper Close true",
            "call OptionsMenu TurnOffMenuButton");

        // The finally block restores language and input even when an assertion fails.
        try
        {
            // A new run starts from Rewired's default maps.
            ReInput.Reset();
            GameRun.Restart();
            save = GameRun.Find<SaveFile>();
            Assert.Equal(!damageNumbers, save.seeDamageNumbersOption);
            Assert.Equal(!stalemates, save.autoLoseStalematesOption);
            Assert.Equal(3, save.partyTargetAiOption);
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(musicVolume - 5, save.musicVolumeOption);
            Assert.False(save.soundEffectAudioOption);
            // The bob stays off: the roamer's animator is not on.
            Assert.False(save.cameraBobInDungeonOption);
            // With the bob off, the roamer's animator is left disabled.
            Assert.False(GameRun.Find<DungeonRoamer>().animator.enabled);
            string options = GameRun.Run("call OptionsMenu TurnOnMenu", "call OptionsMenu ButtonGoToOptionsCategory 2", "screen");
            Assert.Contains("Interface scale\\nx1.1", options);
            Assert.Contains("1280x720", options);
            Assert.Equal(1280, save.resolutionWidthOption);
            // The pointer wears the chosen cursor, and no trail (its option is off).
            SelectionCursor cursor = GameRun.Find<SelectionCursor>();
            Assert.Equal(1, save.cursorChoiceOption);
            Assert.Same(cursor.cursorSprites[1], cursor.cursorImage.sprite);
            Assert.False(cursor.cursorTrail.activeSelf);
            // The keyboard map of player 0 must now bind MenuConfirm to Space, restored from the
            // save after Rewired's reset.
            ControllerMap keyboard = ReInput.players.GetPlayer(0).controllers.maps.GetAllMaps(ControllerType.Keyboard).First();
            Assert.Equal("Space", keyboard.ElementMapsWithAction("MenuConfirm").First().elementIdentifierName);

            // Language button 1 turns the title's empty-slot text into "Nueva partida".
            GameRun.Run("call LanguageMenu OpenMenu", "call LanguageButton#1 ButtonPress", "call LanguageMenu CloseMenu", "call OptionsMenu TurnOffMenuButton");
            Assert.Contains("fileDescriptionText: \"Nueva partida\"", GameRun.Run("call TitleMenu ButtonPressToStart", "screen"));
            Assert.Equal(0, ConsolePlayer.ExceptionCount);
        }
        finally
        {
            // Restores English and Rewired's defaults, and replaces the stored input data, so the
            // Space binding does not leak into other tests.
            LocalizationManager.Language = "English";
            ReInput.Reset();
            InputSettings.InputData = new Databank();
        }
    }
}
