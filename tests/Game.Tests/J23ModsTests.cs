/*
 * Tests the workshop sync and the custom image pages of character and guild creation.
 * SteamWithSubscriptions builds a throwaway folder with one subfolder per item id under workshop,
 * each holding an item.txt and images. The STEAM_STANDIN_DIR variable points the game at that
 * folder and is set before StartGame; a finally block clears it so a failed assert does not leave
 * it set. The tests read the data folder's Workshop copies and database.xml, then count the custom
 * image buttons shown in the creation menus.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class J23ModsTests
{
    /// <summary>
    /// Every image the tests add is a copy of this streamed blank face, so only file names and
    /// counts tell them apart.
    /// </summary>
    static readonly string BlankFace = Path.Combine(Application.streamingAssetsPath, "faces", "blankface.png");

    /// <summary>
    /// A Steam stand-in folder subscribed to a face pack (1001, two faces) and an emblem (1002).
    /// </summary>
    static string SteamWithSubscriptions()
    {
        // A new GUID in N format (32 hex digits, no hyphens) gives each call its own temp folder.
        string steam = Path.Combine(Path.GetTempPath(), "gametest-steam-" + Guid.NewGuid().ToString("N"));
        Subscribe(steam, "1001", "Faces", "1700000000", "smile", "frown");
        Subscribe(steam, "1002", "Guild Emblems", "1700000000", "star");
        return steam;
    }

    static void Subscribe(string steam, string id, string tags, string updated, params string[] images)
    {
        string item = Path.Combine(steam, "workshop", id);
        Directory.CreateDirectory(item);
        File.WriteAllText(Path.Combine(item, "item.txt"), "tags=" + tags + "\nupdated=" + updated + "\n");
        foreach (string image in images)
        {
            // File.Copy without overwrite throws if the target exists, so image names within one
            // item must differ.
            File.Copy(BlankFace, Path.Combine(item, image + ".png"));
        }
    }

    static void ToCharacterCreation()
    {
        GameRun.Run("call TitleMenu ButtonPressToStart", "call TitleLoadFileButton#0 PressButton", "seconds 1", "call WorldSettingsMenu ButtonConfirm",
            "seconds 1", "call TextCutsceneMenu ButtonSkip", "call TextCutsceneMenu ButtonSkip", "frames 1", "call TextCutsceneBackground TurnOffMenu");
    }

    static int ActiveButtons<T>() where T : Component
    {
        // Counts only components whose object is active in the hierarchy, so page slots hidden by
        // paging are left out.
        return Array.FindAll(UnityEngine.Object.FindObjectsOfType<T>(), button => button.gameObject.activeInHierarchy).Length;
    }

    [Fact]
    public void SubscribedItemsSyncAndTheirFacesAndEmblemsAreOfferedInCreation()
    {
        string steam = SteamWithSubscriptions();
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", steam);
        try
        {
            GameRun.StartGame();
            string workshop = Path.Combine(GameRun.DataDir, "Workshop");
            // The sync sorts by tag: the Faces item lands under Faces and the Guild Emblems item
            // under Emblems, each in a folder named by its id.
            Assert.True(File.Exists(Path.Combine(workshop, "Faces", "1001", "frown.png")));
            Assert.True(File.Exists(Path.Combine(workshop, "Emblems", "1002", "star.png")));
            Assert.Contains("<item id=\"1002\" tag=\"GuildEmblems\" timeupdated=\"1700000000\" />", File.ReadAllText(Path.Combine(workshop, "database.xml")));

            // The streamed blank face first, then the pack's two.
            ToCharacterCreation();
            Assert.Contains("currentCustomFacePageText: \"1/1\"", GameRun.Run("call CharacterCreationMenu ButtonOpenCustomFacePanel", "screen"));
            // Three faces fit on one page, so one button is shown per face.
            Assert.Equal(3, ActiveButtons<CustomizationCustomFaceButton>());
            GameRun.Run("call CustomizationCustomFaceButton#1 ButtonPress");
            // Button 1 is the first face past the blank one; the character's customFaceID stores a
            // path inside the synced 1001 folder.
            Assert.Contains("/Workshop/Faces/1001/", GameRun.Find<SaveFile>().characterRoster[0].customFaceID);

            GameRun.Run("call CharacterCreationMenu ButtonCloseCustomFacePanel", "call CharacterCreationMenu ButtonConfirmCharacter",
                "call CharacterCreationMenu ButtonConfirmYes", "seconds 1", "call GuildCreationMenu ButtonOpenCustomEmblemPanel");
            Assert.Equal(2, ActiveButtons<CustomizationCustomGuildIconButton>());
            GameRun.Run("call CustomizationCustomGuildIconButton#1 ButtonPress");
            // The emblem ID is stored as its path without the .png extension.
            Assert.EndsWith("/Workshop/Emblems/1002/star", GameRun.Find<SaveFile>().guildEmblemCustomID);
            Assert.Equal(0, ConsolePlayer.ExceptionCount);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", null);
        }
    }

    /// <summary>
    /// An item is fetched again only when its update time differs from database.xml's; an item
    /// no longer subscribed is removed from the folder and the database.
    /// </summary>
    [Fact]
    public void WorkshopItemsAreFetchedAgainOnlyWhenTheirUpdateTimeChanges()
    {
        string steam = SteamWithSubscriptions();
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", steam);
        try
        {
            GameRun.StartGame();
            string workshop = Path.Combine(GameRun.DataDir, "Workshop");
            string smile = Path.Combine(workshop, "Faces", "1001", "smile.png");
            File.Delete(smile);
            // With the update time unchanged, a restart does not fetch the item again, so the
            // deleted file stays gone.
            GameRun.Restart();
            Assert.False(File.Exists(smile));

            File.WriteAllText(Path.Combine(steam, "workshop", "1001", "item.txt"), "tags=Faces\nupdated=1700000500\n");
            Directory.Delete(Path.Combine(steam, "workshop", "1002"), true);
            GameRun.Restart();
            Assert.True(File.Exists(smile));
            Assert.False(Directory.Exists(Path.Combine(workshop, "Emblems", "1002")));
            string database = File.ReadAllText(Path.Combine(workshop, "database.xml"));
            Assert.Contains("<item id=\"1001\" tag=\"Faces\" timeupdated=\"1700000500\" />", database);
            Assert.DoesNotContain("1002", database);
            Assert.Equal(0, ConsolePlayer.ExceptionCount);
        }
        finally
        {
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", null);
        }
    }

    /// <summary>
    /// Seven faces on four buttons make two pages that wrap both ways; one emblem makes one page.
    /// </summary>
    [Fact]
    public void CustomImagesPageAcrossTheButtonsAndWrap()
    {
        GameRun.StartGame();
        string pack = Path.Combine(GameRun.DataDir, "Workshop", "Faces", "pack");
        Directory.CreateDirectory(pack);
        for (int i = 0; i < 6; i++)
        {
            File.Copy(BlankFace, Path.Combine(pack, "face" + i + ".png"));
        }
        GameRun.Restart();
        ToCharacterCreation();

        Assert.Contains("currentCustomFacePageText: \"1/2\"", GameRun.Run("call CharacterCreationMenu ButtonOpenCustomFacePanel", "screen"));
        // Seven faces over four buttons: page 1 fills all four and page 2 shows the other 7 - 4 =
        // 3.
        Assert.Equal(4, ActiveButtons<CustomizationCustomFaceButton>());
        Assert.Contains("currentCustomFacePageText: \"2/2\"", GameRun.Run("call CharacterCreationMenu ButtonChangeCustomFacePageNext", "screen"));
        Assert.Equal(3, ActiveButtons<CustomizationCustomFaceButton>());
        // Next from the last page wraps to page 1, and back from page 1 wraps to the last.
        Assert.Contains("currentCustomFacePageText: \"1/2\"", GameRun.Run("call CharacterCreationMenu ButtonChangeCustomFacePageNext", "screen"));
        Assert.Contains("currentCustomFacePageText: \"2/2\"", GameRun.Run("call CharacterCreationMenu ButtonChangeCustomFacePageBack", "screen"));

        GameRun.Run("call CharacterCreationMenu ButtonCloseCustomFacePanel", "call CharacterCreationMenu ButtonConfirmCharacter",
            "call CharacterCreationMenu ButtonConfirmYes", "seconds 1");
        Assert.Contains("currentCustomEmblemPageText: \"1/1\"", GameRun.Run("call GuildCreationMenu ButtonOpenCustomEmblemPanel", "call GuildCreationMenu ButtonChangeCustomEmblemPageNext", "screen"));
        Assert.Equal(1, ActiveButtons<CustomizationCustomGuildIconButton>());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
