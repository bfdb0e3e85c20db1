using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class J01TitleTests
{
    [Fact]
    public void SplashGivesWayToTitleWhoseSlotPagesWrap()
    {
        GameRun.StartGame();
        Assert.True(GameRun.Find<TitleMenu>().gameObject.activeInHierarchy);

        string slots = GameRun.Run("call TitleMenu ButtonPressToStart", "screen");
        Assert.Contains("fileNumberText: \"01\"", slots);
        Assert.Contains("\"New Game\"", slots);

        Assert.Contains("fileNumberText: \"46\"", GameRun.Run("call TitleMenu ButtonFilePageBack", "screen"));
        Assert.Contains("fileNumberText: \"01\"", GameRun.Run("call TitleMenu ButtonFilePageNext", "screen"));
        // With the bob on, the dungeon's roamer takes no step at the title: it waits inactive for a
        // dungeon to start it.
        GameRun.Run("seconds 3");
        DungeonRoamer roamer = GameRun.Find<DungeonRoamer>();
        Assert.True(roamer.animator.enabled);
        Assert.False(roamer.gameObject.activeSelf);
        Assert.Equal("Stop", roamer.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void SplashMovesOnAtAKeyOnlyAfterItsShortDelay()
    {
        GameRun.StartGame();
        ConsolePlayer.Reset();
        MainScene.RegisterScenes();
        SceneManager.LoadScene(0);

        // A key in the first 0.2 s (one still held from before) is ignored; a later one moves on
        // long before the timer would.
        GameRun.Run("key Space", "frames 2");
        Assert.Null(GameRun.Find<TitleMenu>());
        GameRun.Run("frames 12", "key Space", "frames 2");
        Assert.NotNull(GameRun.Find<TitleMenu>());
    }
}
