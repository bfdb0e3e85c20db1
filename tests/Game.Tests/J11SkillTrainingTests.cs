/*
 * Checks the skill trainer's offers for the main character's swords skill. It covers the cost text
 * on each upgrade button, the refusal when currency is short, the one-level purchase that raises
 * the skill and spends currency, and the buttons that are hidden at level 999. SetSkillLevel puts
 * the skill straight at a level, so the costs near 50 and near the cap can be read from the screen
 * dump without training up to them.
 */
using Xunit;

public class J11SkillTrainingTests
{
    /// <summary>
    /// A new game with the skill trainer built, its training menu open on the main character.
    /// </summary>
    static MenuManager NewGameAtTrainer()
    {
        J02NewGameTests.NewGame();
        GameRun.Run("call TutorialMenu ButtonSkipTutorials", "call OverviewPanel ButtonMainButton", "call OverviewPanel AnimationTurnOnMenuPanel",
            "call OverviewPanel ButtonLocation 9", "call LocationWindowMenu#1 ButtonUpgradeLocation", "call HomeButton#4 ButtonPress", "seconds 1");
        return GameRun.Find<MenuManager>();
    }

    [Fact]
    public void TrainingSpendsCurrencyToRaiseTheSkillAndIsRefusedWithoutItOrAtTheCap()
    {
        NewGameAtTrainer();
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        // The level is read before the menu opens, so the expected cost of (level + 1) × 1000
        // holds for any starting level. At level 3, for example, it would be 4000.
        int swords = hero.GetSkillLevel("swords");
        string offer = GameRun.Run("call SkillTrainingSkillButton#0 ButtonPress", "screen");
        Assert.Contains("SkillTrainingUpgradeButton (1)/costs/costs (2)/costText: \"" + (swords + 1) * 1000 + "\"", offer);

        // 700 does not pay for it.
        GameRun.Run("call SkillTrainingUpgradeButton#0 ButtonPress");
        Assert.Equal(swords, hero.GetSkillLevel("swords"));
        Assert.Equal(700, inventory.GetCurrencyAmount());

        inventory.ChangeCurrencyAmount(100000);
        GameRun.Run("call SkillTrainingSkillButton#0 ButtonPress", "call SkillTrainingUpgradeButton#0 ButtonPress");
        Assert.Equal(swords + 1, hero.GetSkillLevel("swords"));
        // 100700 is the 700 left after the refusal plus the 100000 just added.
        Assert.Equal(100700 - (swords + 1) * 1000, inventory.GetCurrencyAmount());

        // At 999 no training is offered.
        hero.SetSkillLevel("swords", 999);
        GameRun.Run("call SkillTrainingSkillButton#0 ButtonPress");
        foreach (SkillTrainingUpgradeButton button in GameRun.Find<MenuManager>().skillTrainingMenu.upgradeButtons)
        {
            Assert.False(button.gameObject.activeSelf);
        }
        Assert.Equal(0, UnityEngine.ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void TrainingCostsRiseWithLevelTakeMaterialsFromFiftyAndStopAtTheCap()
    {
        MenuManager menus = NewGameAtTrainer();
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];
        hero.SetSkillLevel("swords", 49);
        string fifty = GameRun.Run("call SkillTrainingSkillButton#0 ButtonPress", "screen");
        Assert.Contains("SkillTrainingUpgradeButton (1)/costs/costs (0)/costText: \"0/1\"", fifty);
        Assert.Contains("SkillTrainingUpgradeButton (1)/costs/costs (2)/costText: \"50000\"", fifty);
        // Button (5) adds up five levels starting from 50: (50 + 51 + 52 + 53 + 54) × 1000 =
        // 260000.
        Assert.Contains("SkillTrainingUpgradeButton (5)/costs/costs (2)/costText: \"260000\"", fifty);

        // From 500 golden acorns replace chromatic dust; near the cap fewer levels are sold.
        hero.SetSkillLevel("swords", 995);
        string cap = GameRun.Run("call SkillTrainingSkillButton#0 ButtonPress", "screen");
        // Only levels 996 to 999 remain, so this button sells four levels, for (996 + 997 + 998 +
        // 999) × 1000 = 3990000.
        Assert.Contains("SkillTrainingUpgradeButton (10)/skillNameText: \"Skill\\n+4\"", cap);
        Assert.Contains("SkillTrainingUpgradeButton (10)/costs/costs (1)/costText: \"0/20\"", cap);
        Assert.Contains("SkillTrainingUpgradeButton (10)/costs/costs (2)/costText: \"3990000\"", cap);
        // At this level, button 0's first cost slot is hidden, while button (10) shows the
        // material count in its second slot.
        Assert.False(menus.skillTrainingMenu.upgradeButtons[0].costs[0].activeSelf);
    }
}
