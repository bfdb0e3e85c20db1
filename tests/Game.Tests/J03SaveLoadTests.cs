/*
 * Checks saving, the title's slot list, clipboard export and import, deleting, the backup written
 * beside each save, and the version check. Each test saves from the overview panel, then restarts
 * on the same folder as a second run would, and reads what the title and the loaded SaveFile show.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class J03SaveLoadTests
{
    /// <summary>
    /// Only valid after StartGame has set DataDir for this run.
    /// </summary>
    static string SavePath(string name)
    {
        return Path.Combine(GameRun.DataDir, name);
    }

    [Fact]
    public void SavedGameShowsOnTitleLoadsBackAndMovesThroughTheClipboard()
    {
        J02NewGameTests.NewGame();
        SaveFile save = GameRun.Find<SaveFile>();
        // With the 250 added, the load at the end expects 1050, so a new game starts with 800.
        save.inventory.ChangeCurrencyAmount(250);
        save.inventory.AddItem(GameRun.Find<EquipMaker>().GenerateGenericSpecificEquip(GameRun.Find<ItemDatabase>().startingUtilities[0]), 1);
        List<string> items = save.inventory.itemInventory.Select(item => item.itemID).ToList();
        // A copy, so the final comparison sees the levels as they were at saving.
        Dictionary<string, int> townLevels = new Dictionary<string, int>(save.townLocationLevels);
        GameRun.Run("call OverviewPanel ButtonSaveGame");
        Assert.True(File.Exists(SavePath("SaveFile1.es3")));
        // Saving writes both the slot's file and its .bak file.
        Assert.True(File.Exists(SavePath("SaveFile1.bak.es3")));

        GameRun.Restart();
        string title = GameRun.Run("call TitleMenu ButtonPressToStart", "call ViewWorldSettingsButton#0 ButtonPress", "screen");
        // Slot button 0 shows the hero's name and level, the guild and the play time; the world
        // settings view shows the x1.5 rate.
        Assert.Contains("(0)/fileDescriptionText: \"Rob (Lv 1)\\nOwls\\n00 : 00 : 0", title);
        Assert.Contains("Experience <color=yellow>x1.5</color>", title);

        // Exports slot 1 to the clipboard, then imports it into slot 2 (button 1). Buttons count
        // from 0 while file names count from 1.
        GameRun.Run("call TitleMenu ButtonExportSaveFile", "call TitleMenu ButtonCloseSaveFileSettings",
            "call ViewWorldSettingsButton#1 ButtonPress", "call TitleMenu ButtonImportSaveFile");
        Assert.Contains("(1)/fileDescriptionText: \"Rob (Lv 1)", GameRun.Run("screen"));
        // Text that is not a save must be refused with a message, and no file is written for slot
        // 3.
        GUIUtility.systemCopyBuffer = "not a save";
        Assert.Contains("The clipboard does not hold a save.", GameRun.Run("call ViewWorldSettingsButton#2 ButtonPress", "call TitleMenu ButtonImportSaveFile", "screen"));
        Assert.False(File.Exists(SavePath("SaveFile3.es3")));

        // Delete mode, then slot 2's button: a confirmation panel is shown first, and only
        // confirming clears the slot and removes SaveFile2.es3.
        GameRun.Run("call TitleMenu ButtonCloseSaveFileSettings", "call TitleMenu ButtonDeleteAFile", "call TitleLoadFileButton#1 PressButton");
        Assert.True(GameRun.Find<TitleMenu>().deleteConfirmationPanel.activeSelf);
        Assert.Contains("(1)/fileDescriptionText: \"New Game\"", GameRun.Run("call TitleMenu ButtonDeleteFileInConfirmationPanel", "screen"));
        Assert.False(File.Exists(SavePath("SaveFile2.es3")));

        GameRun.Run("call TitleLoadFileButton#0 PressButton", "seconds 1");
        Assert.True(GameRun.Find<HomeMenu>().gameObject.activeInHierarchy);
        save = GameRun.Find<SaveFile>();
        Assert.Equal("Rob", save.characterRoster[0].characterName);
        Assert.Equal(1050, save.inventory.GetCurrencyAmount());
        Assert.NotEmpty(items);
        // Item ids must match in order, not only as a set.
        Assert.Equal(items, save.inventory.itemInventory.Select(item => item.itemID).ToList());
        Assert.Equal(townLevels, save.townLocationLevels);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// Saving keeps the slot's previous save as its backup; the title shows and loads the backup
    /// when the save itself is gone, and shows a save of an older version as a new game.
    /// </summary>
    [Fact]
    public void BackupStandsInForAMissingSaveAndOlderVersionsShowAsNewGames()
    {
        J02NewGameTests.NewGame();
        GameRun.Run("call OverviewPanel ButtonSaveGame");
        // The first save holds 800. The second, after this 100, holds 900 and moves the 800 save
        // into the backup.
        GameRun.Find<SaveFile>().inventory.ChangeCurrencyAmount(100);
        GameRun.Run("call OverviewPanel ButtonSaveGame");
        // Only the backup is left, so the title and the load must fall back to it.
        File.Delete(SavePath("SaveFile1.es3"));

        GameRun.Restart();
        Assert.Contains("(0)/fileDescriptionText: \"Rob (Lv 1)", GameRun.Run("call TitleMenu ButtonPressToStart", "screen"));
        // Raising the running version makes the stored save look older; paging forward and back
        // rebuilds the slot list so it is shown as a new game.
        GameRun.Find<SaveManager>().versionNumber++;
        Assert.Contains("(0)/fileDescriptionText: \"New Game\"", GameRun.Run("call TitleMenu ButtonFilePageNext", "call TitleMenu ButtonFilePageBack", "screen"));

        GameRun.Run("call TitleLoadFileButton#0 PressButton", "seconds 1");
        Assert.Equal(800, GameRun.Find<SaveFile>().inventory.GetCurrencyAmount());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// A load makes the roster's first the current character, as a new game does, so the menus
    /// that show it open; a slot left with only its backup exports the backup.
    /// </summary>
    [Fact]
    public void LoadedGameShowsTheHerosMenusAndABackupOnlySlotExports()
    {
        J02NewGameTests.NewGame();
        // Two saves make the backup hold the same levelled state before the main file is deleted.
        GameRun.Run("call TownManager LevelUpLocation \"storehouse\"", "call TownManager LevelUpLocation \"skilltrainer\"",
            "call OverviewPanel ButtonSaveGame", "call OverviewPanel ButtonSaveGame");
        File.Delete(SavePath("SaveFile1.es3"));

        GameRun.Restart();
        GameRun.Run("call TitleMenu ButtonPressToStart", "call ViewWorldSettingsButton#0 ButtonPress", "call TitleMenu ButtonExportSaveFile");
        // Export from a backup-only slot; the decompressed clipboard text must still hold the
        // hero.
        Assert.Contains("charactername=\"Rob\"", GameRun.Find<SaveManager>().RunDecompression(GUIUtility.systemCopyBuffer));
        GameRun.Run("call TitleMenu ButtonCloseSaveFileSettings", "call TitleLoadFileButton#0 PressButton", "seconds 1");
        // Both menus show the current character, so they only fill in if the load set the roster's
        // first as current.
        Assert.Contains("equipmentMenu/characterDisplayPanel/characterNameText: \"Rob\"", GameRun.Run("call MenuManager GoToMenu \"EquipmentMenu\"", "frames 2", "screen"));
        Assert.Contains("skillTrainingMenu/characterDisplayPanel/characterNameText: \"Rob\"", GameRun.Run("call MenuManager GoToMenu \"SKILLTRAINING\"", "frames 2", "screen"));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
