/*
 * Drives a new game through the tavern to check hiring. Each accepted hire adds one character to
 * the save's roster and takes its price from the inventory currency. A hire that is short of
 * currency, or that goes beyond the guild house's roster limit, changes neither. The helper builds
 * the guild house first, so the limit the test reaches is four.
 */
using System.Collections.Generic;
using Xunit;

public class J10TavernTests
{
    /// <summary>
    /// A new game with the guild house built (a roster of four), then into the tavern.
    /// </summary>
    static MenuManager NewGameInTavern()
    {
        J02NewGameTests.NewGame();
        GameRun.Run("call TutorialMenu ButtonSkipTutorials", "call MapLocationButton#0 ButtonPress", "call LocationWindowMenu#0 ButtonUpgradeLocation",
            "call TutorialMenu ButtonSkipTutorials", "call OverviewPanel ButtonMainButton", "call OverviewPanel AnimationTurnOnMenuPanel",
            "call OverviewPanel ButtonLocation 5", "call HomeButton#4 ButtonPress", "seconds 1");
        return GameRun.Find<MenuManager>();
    }

    [Fact]
    public void HiringCostsCurrencyAndJoinsTheRosterUnlessTooPoorOrFull()
    {
        NewGameInTavern();
        List<Character> roster = Singleton<SaveFile>.Instance.characterRoster;
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        string offer = GameRun.Run("call TavernMenuButton#0 ButtonPress", "screen");
        Assert.Contains("bottomButtonText: \"Hire (100 Dr)\"", offer);
        GameRun.Run("call DescriptionMenu ButtonBottom");
        Assert.Equal(2, roster.Count);
        // Starting from 700 and paying the 100 shown in the offer leaves 600.
        Assert.Equal(600, inventory.GetCurrencyAmount());
        Assert.Contains("rosterMenuButtons (1)/characterNameText: \"" + roster[1].characterName + "\"", GameRun.Run("call MenuManager GoToMenu RosterMenu", "screen"));

        // A new face after a reshuffle: 99 is too little for the 100 it asks.
        GameRun.Run("call MenuManager GoToMenu TAVERN", "call TavernMenu ShuffleCharacters");
        // 600 minus 501 leaves 99, one short of the price asked.
        inventory.ChangeCurrencyAmount(-501);
        GameRun.Run("call TavernMenuButton#0 ButtonPress", "call DescriptionMenu ButtonBottom");
        Assert.Equal(2, roster.Count);
        Assert.Equal(99, inventory.GetCurrencyAmount());

        // Four guild house places, four members: the fifth is refused whatever it has.
        inventory.ChangeCurrencyAmount(1000);
        // From 1099, the first two passes hire at 100 each, taking the roster to 3 and then 4 and
        // the currency to 899. The third pass meets a full guild and pays nothing, so the final
        // currency is 899 and not 799.
        for (int i = 0; i < 3; i++)
        {
            GameRun.Run("call TavernMenu ShuffleCharacters", "call TavernMenuButton#0 ButtonPress", "call DescriptionMenu ButtonBottom");
        }
        Assert.Equal(4, roster.Count);
        Assert.Equal(4, GameRun.Find<TownManager>().GetMaxRosterSize());
        Assert.Contains("bottomButtonText: \"Guild full\"", GameRun.Run("call TavernMenu ShuffleCharacters", "call TavernMenuButton#0 ButtonPress", "screen"));
        GameRun.Run("call DescriptionMenu ButtonBottom");
        Assert.Equal(4, roster.Count);
        Assert.Equal(899, inventory.GetCurrencyAmount());
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }
}
