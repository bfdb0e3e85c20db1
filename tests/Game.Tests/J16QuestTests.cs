using System.Linq;
using Xunit;

public class J16QuestTests
{
    /// <summary>The live ticket on the board showing the quest, pressed the way its button is.</summary>
    private static void PressTicket(string questName)
    {
        GameRun.Run("frames 1");
        UnityEngine.Object.FindObjectsOfType<QuestMenuQuestTicketButton>(false).First(ticket => ticket.questNameText.text == questName).ButtonPress();
        GameRun.Run("frames 1");
    }

    [Fact]
    public void QuestAcceptedByRankCompletedWithRewardsRanksTheGuildUp()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.Run("call MenuManager GoToMenu \"QUESTS\"", "frames 2");

        // The rank 1 board shows the boss hunt, but a rank 0 guild can't take it.
        GameRun.Run("call QuestMenu ButtonGoToRank 1");
        PressTicket("Hunt Bat");
        Assert.Empty(SaveFile.Instance.questsAccepted);

        GameRun.Run("call QuestMenu ButtonGoToRank 0");
        PressTicket("Dispatch the hedgehogs");
        Assert.Equal(new[] { "dispatchhedgehogs" }, SaveFile.Instance.questsAccepted);

        long currency = SaveFile.Instance.inventory.GetCurrencyAmount();
        GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 10", "call QuestMenu ButtonChangeMenuState 1");
        PressTicket("Dispatch the hedgehogs");
        Assert.Contains("dispatchhedgehogs", SaveFile.Instance.questsCompleted);
        Assert.Equal(currency + 100, SaveFile.Instance.inventory.GetCurrencyAmount());
        Assert.Equal(1, SaveFile.Instance.guildQuestLevel);
        Assert.Contains("rankText: \"New guild rank!\\n<color=#FFFFFF><size=35> Rank1\"", GameRun.Run("screen"));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// A dungeon-clear quest counts the run that clears its dungeon.
    /// </summary>
    [Fact]
    public void ClearingTheDungeonByPlayCompletesItsQuest()
    {
        J13DungeonRunTests.NewGameOnTheWorldMap();
        GameRun.Run("call MenuManager GoToMenu \"QUESTS\"", "frames 2");
        PressTicket("Clear the mossy cave");
        Assert.Equal(new[] { "clearfirstdungeon" }, SaveFile.Instance.questsAccepted);

        // Shortcut: a seasoned hero (skills 60) clears the dungeon whatever the dice.
        GameRun.SeasonedHero();
        GameRun.Run("call OverviewPanel ButtonLocation 10", "frames 2", "call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon");
        GameRun.RunUntilResults();
        GameRun.Run("call DungeonResultsMenu ButtonExit", "frames 2");
        Assert.True(DungeonManager.Instance.HasDungeonBeenCleared("dungeon1"));
        long currency = SaveFile.Instance.inventory.GetCurrencyAmount();
        GameRun.Run("call MenuManager GoToMenu \"QUESTS\"", "frames 2", "call QuestMenu ButtonChangeMenuState 1");
        PressTicket("Clear the mossy cave");
        Assert.Contains("clearfirstdungeon", SaveFile.Instance.questsCompleted);
        Assert.Equal(currency + 100, SaveFile.Instance.inventory.GetCurrencyAmount());
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void QuestRequirementsAndRepeatsFollowTheirRules()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        QuestManager quests = QuestManager.Instance;
        QuestInfo dispatch = quests.GetQuestInfo("dispatchhedgehogs");
        QuestInfo build = quests.GetQuestInfo("buildstorehouse");

        // A building quest waits for the building; a rank 1 quest for a rank 1 guild.
        Assert.False(quests.MeetsRequirementsToCompleteQuest(build));
        TownManager.Instance.LevelUpLocation("storehouse");
        Assert.True(quests.MeetsRequirementsToCompleteQuest(build));
        Assert.False(quests.DoesPlayerMeetQuestRankRequirements(1));
        Assert.True(quests.GainGuildQuestExp(1000));
        Assert.Equal(2, SaveFile.Instance.guildQuestLevel);
        Assert.Equal(400, SaveFile.Instance.guildQuestExp);
        Assert.True(quests.DoesPlayerMeetQuestRankRequirements(1));

        // Before the first completion the guild's kills count; a repeat needs five times the
        // target from quest progress only, pays half, and keeps the surplus.
        GameRun.Run("call GuildManager ReportMonsterDefeat \"hedgehog\" 10");
        Assert.True(quests.MeetsRequirementsToCompleteQuest(dispatch));
        quests.AcceptQuest(dispatch);
        quests.CompleteQuest(dispatch.questID);
        Assert.Equal(50, dispatch.GetTargetAmount());
        Assert.False(quests.MeetsRequirementsToCompleteQuest(dispatch));
        quests.IncrementQuest(dispatch.monsterToDispatch, 120);
        Assert.Equal(2, quests.CheckHowManyTimesCanCompleteQuest(dispatch));
        Assert.Equal(50, dispatch.GetCurrencyReward());
        Assert.Equal(100, dispatch.GetCurrencyReward(true));
        quests.ClearProgressOfQuest(dispatch.questID);
        Assert.Equal(70, quests.GetProgressOfQuest(dispatch.questID));
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
