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
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
