/*
 * Presses a set of cheat keys in a new game and checks that inventory, god experience and the home
 * menu are unchanged and that no exception was logged.
 */
using UnityEngine;
using Xunit;

public class J24DebugHotkeysTests
{
    [Fact]
    public void CheatKeysDoNothingInThePlayerBuild()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        CheatManager cheats = GameRun.Find<CheatManager>();
        Assert.NotNull(cheats);
        // The cheat manager must exist, but its object must be inactive.
        Assert.False(cheats.gameObject.activeSelf);

        SaveFile save = GameRun.Find<SaveFile>();
        int items = save.inventory.GetTotalAmountOfItems();
        int materials = save.inventory.materialsInventory.Count;
        // Each key gets its own Run call with "frames 1".
        foreach (string key in new[] { "Alpha4", "Alpha5", "Alpha6", "Alpha7", "Alpha8", "Alpha9", "Comma", "Y" })
        {
            GameRun.Run("key " + key, "frames 1");
        }
        Assert.Equal(items, save.inventory.GetTotalAmountOfItems());
        Assert.Equal(materials, save.inventory.materialsInventory.Count);
        // The "godlife" experience must still be zero afterwards.
        Assert.Equal(0, Singleton<GodsManager>.Instance.GetCurrentGodExp("godlife"));
        Assert.True(GameRun.Find<HomeMenu>().gameObject.activeInHierarchy);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
