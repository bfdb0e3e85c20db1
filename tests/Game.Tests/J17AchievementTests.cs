/*
 * Tests achievements end to end. A hundred hedgehog kills unlock "Monster fan" and show a
 * notification that is gone four seconds later. The unlock also writes the ID to achievements.txt
 * in the temp directory named by STEAM_STANDIN_DIR. Claiming the achievement from its menu pays
 * 100 currency once. A second test shows that a completion made before any save is loaded is not
 * kept, and that a repeated completion counts once.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class J17AchievementTests
{
    [Fact]
    public void AchievementUnlocksWithNotificationReachesSteamAndPaysOnce()
    {
        // A new GUID-named directory for each run keeps an achievements.txt left by an earlier run
        // out of the check.
        string steam = Path.Combine(Path.GetTempPath(), "steam-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(steam);
        Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", steam);
        try
        {
            GameRun.StartGame();
            GameRun.NewGame();
            string unlocked = GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 100", "frames 2", "screen");
            Assert.Contains("achievementNotifications (0)/titleText: \"Monster fan\"", unlocked);
            Assert.DoesNotContain("Monster fan", GameRun.Run("seconds 4", "screen"));
            Assert.Contains("MonsterFan", File.ReadAllLines(Path.Combine(steam, "achievements.txt")));

            AchievementInfo monsterFan = AchievementManager.Instance.GetAchievement("MonsterFan");
            GameRun.Run("call MenuManager GoToMenu \"ACHIEVEMENTS\"", "frames 2", "call AchievementMenu ButtonCategory " + (int)monsterFan.achievementCategory);
            AchievementButton button = UnityEngine.Object.FindObjectsOfType<AchievementButton>(false).First(b => b.achievementNameText.text == "Monster fan");
            long currency = SaveFile.Instance.inventory.GetCurrencyAmount();
            Assert.Contains("claimBackground/claimText: \"CLAIM!\"", GameRun.Run("screen"));
            // The second press checks that the reward pays once: currency rises by 100 only, and
            // one claim is recorded.
            button.ButtonPress();
            button.ButtonPress();
            Assert.Equal(currency + 100, SaveFile.Instance.inventory.GetCurrencyAmount());
            Assert.DoesNotContain("CLAIM!", GameRun.Run("screen"));
            Assert.Single(SaveFile.Instance.achievementsRewardsClaimed);
            Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
        }
        finally
        {
            // The variable is cleared in finally so that later tests start without it even when an
            // assertion fails.
            Environment.SetEnvironmentVariable("STEAM_STANDIN_DIR", null);
        }
    }

    [Fact]
    public void AchievementsCountOnlyInASaveAndOnlyOnce()
    {
        GameRun.StartGame();
        // No save is loaded yet, so this completion does not count.
        AchievementManager.Instance.CompleteAchievement("SendOff");
        Assert.False(AchievementManager.Instance.HasCompletedAchievement("SendOff"));

        GameRun.StartGame();
        GameRun.NewGame();
        // 99 kills is one short of the 100 that unlocked MonsterFan above.
        GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 99");
        Assert.False(AchievementManager.Instance.HasCompletedAchievement("MonsterFan"));
        // Completing twice still leaves one entry, which stays claimable until it is claimed.
        AchievementManager.Instance.CompleteAchievement("SendOff");
        AchievementManager.Instance.CompleteAchievement("SendOff");
        Assert.Single(SaveFile.Instance.achievementsCompleted);
        Assert.Equal(1, AchievementManager.Instance.GetNumberOfClaimableAchievements());
        AchievementManager.Instance.ClaimAchievement("SendOff");
        Assert.Equal(0, AchievementManager.Instance.GetNumberOfClaimableAchievements());
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
