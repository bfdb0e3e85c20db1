using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J13DungeonRunTests
{
    /// <summary>
    /// A new game at home, its storehouse built (so loot has room), tutorials skipped, on the
    /// world map.
    /// </summary>
    internal static void NewGameOnTheWorldMap(string seed = "11")
    {
        // A seeded run: the same floors, fights and drops each time.
        System.Environment.SetEnvironmentVariable("GAME_SEED", seed);
        GameRun.StartGame();
        System.Environment.SetEnvironmentVariable("GAME_SEED", null);
        GameRun.NewGame("frames 2", "seconds 1");
        GameRun.BuildLocation(1);
        GameRun.Run("call OverviewPanel ButtonLocation 10", "frames 2");
    }

    [Fact]
    public void PartyWalksTheFloorsFightsAndBeatsTheBoss()
    {
        NewGameOnTheWorldMap();
        // The second dungeon stays locked (hidden) until the first is cleared.
        Assert.False(GameRun.Find<DungeonSelectMenu>().dungeonSelectButtons[1].gameObject.activeSelf);

        string view = GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "screen");
        // The hero's 939 EP against the dungeon's 3,000 (its monsters and boss, to the nearest
        // thousand): 0.75 x 939 / 3000.
        Assert.Contains("dungeonRecommendedLevelText: \"Recommended EP <color=red>3,000\"", view);
        Assert.Contains("successChanceNumberText: \"23.48%\"", view);
        Assert.Contains("utilityLoadoutDisplaysOverview (4)", view);
        // The hero's card shows the hero's tooltip, every skill to the last.
        GameRun.Find<DungeonViewMenu>().dungeoningPartyCards[0].OnButtonOver();
        Assert.Contains("adventurerSkills (22)", GameRun.Run("screen", "call TooltipMenu TurnOffTooltips"));
        // The monsters panel closes as the other panels do.
        GameRun.Run("call DungeonViewMenu ButtonOpenMonstersPanel", "call DungeonViewMenu ButtonCloseMonstersPanel");
        Assert.False(GameRun.Find<DungeonViewMenu>().monstersPanel.activeSelf);

        // A seasoned hero beats the boss whatever the dice.
        GameRun.SeasonedHero();
        GameRun.Run("call DungeonViewMenu ButtonGoToDungeon", "seconds 1");
        DungeonManager dungeon = GameRun.Find<DungeonManager>();
        Assert.Equal(DungeonState.Exploring, dungeon.GetCurrentDungeonState());
        // Speed 2 waits for mastery level 5; pressing the speed that runs pauses, F5 shows the stats.
        GameRun.Run("call DungeoningMenu ButtonChangeSpeed 2");
        Assert.Equal(1f, Time.timeScale);
        GameRun.Run("call DungeoningMenu ButtonChangeSpeed 1");
        Assert.Equal(0f, Time.timeScale);
        GameObject combatStats = GameRun.Find<GameplayManager>().bottomExtraInfo;
        bool statsShown = combatStats.activeInHierarchy;
        GameRun.Run("call DungeoningMenu ButtonPauseSpeed", "key F5", "frames 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(statsShown, combatStats.activeInHierarchy);

        // The party walks three floors, fights what it meets and the boss at the end.
        GameRun.RunUntilResults();
        string results = GameRun.Run("screen");
        Assert.Contains("Successes\\n<color=green>1", results);
        Assert.True(dungeon.HasDungeonBeenCleared("dungeon1"));
        Assert.True(dungeon.GetDungeonLevel("dungeon1") >= 1);

        // Mastery level 40 (shortcut) opens speed 5 (8x) and buys elites (5 points, 50%); the
        // daggers perk steals on a hit; elites wear their mark.
        dungeon.GetDungeonSaveData("dungeon1").dungeonLevel = 40;
        SaveFile.Instance.characterRoster[0].equippedPerkIDs[2] = "daggers1";
        GameRun.Run("call DungeonResultsMenu ButtonExit", "frames 2", "call DungeonSelectButton#0 ButtonPress", "frames 2");
        for (int i = 0; i < 5; i++)
        {
            GameRun.Run("call DungeonLevelUpgradeButton#2 ButtonPress");
        }
        GameRun.Run("call DungeonViewMenu ButtonGoToDungeon", "seconds 1", "call DungeoningMenu ButtonChangeSpeed 5");
        Assert.Equal(8f, Time.timeScale);
        bool eliteMet = false, stole = false;
        List<CharacterCard> opponents = GameRun.Find<BattleManager>().dungeoningCharacterCards;
        for (int i = 0; i < 120 && !(eliteMet && stole); i++)
        {
            stole |= GameRun.Run("frames 30", "screen").Contains("stealText");
            eliteMet |= opponents.Exists(card => card.eliteEnemyEffect.gameObject.activeInHierarchy && card.eliteEnemyEffect.effectImages.Exists(mark => mark.sprite != null));
        }
        Assert.True(eliteMet && stole);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    /// <summary>
    /// The abyss's boss floors each end at a checkpoint; passing one stores the next floor as the
    /// highest checkpoint in the save. Shortcut: the last boss cleared opens the postgame, and a
    /// seasoned hero (skills 60) gets past the first floor.
    /// </summary>
    [Fact]
    public void AbyssRunPastACheckpointStoresItInTheSave()
    {
        // Seed 13: a fight comes before the second checkpoint.
        NewGameOnTheWorldMap("13");
        Singleton<DungeonManager>.Instance.ClearDungeon("bossDungeon10");
        GameRun.SeasonedHero();
        GameRun.Run("call MenuManager GoToMenu DungeonSelectMenu", "frames 2", "call DungeonSelectMenu ButtonViewPostgame", "frames 2",
            "call DungeonSelectButton#7 ButtonPress", "frames 2", "call TutorialMenu ButtonSkipTutorials", "call DungeonViewMenu ButtonGoToDungeon");
        // The abyss's foes keep their aegis (a tenth of all damage) past the five seconds a timed effect lasts.
        GameRun.RunUntilBattle();
        GameRun.Run("seconds 6");
        Assert.True(Singleton<BattleManager>.Instance.GetEnemyCharacterCards()[0].GetCharacterOnCard().HasStatusEffect("abyssalaegis"));
        for (int i = 0; i < 100 && SaveFile.Instance.highestAbyssFloor == 1; i++)
        {
            GameRun.Run("seconds 2");
        }
        GameRun.Run("call DungeoningMenu ButtonOpenQuitPanel", "call DungeoningMenu ButtonEndDungeon", "seconds 2", "call DungeonResultsMenu ButtonExit", "frames 2", "call OverviewPanel ButtonSaveGame");
        Assert.Contains("highestabyssfloor=\\\"2\\\"", System.IO.File.ReadAllText(System.IO.Path.Combine(GameRun.DataDir, "SaveFile1.es3")));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void AFightShowsOnlyTheOpponentSlotsItFills()
    {
        NewGameOnTheWorldMap();
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon", "frames 2");
        // A fight of one: the two other slots stay hidden.
        GameRun.Find<BattleManager>().NewBattle(new List<Character> { CharacterMaker.Instance.CreateMonster(CharacterMaker.Instance.GetRace("hedgehog")) });
        string fight = GameRun.Run("frames 2", "screen");
        Assert.Contains("dungeoningCharacterCards (0)/characterNameText: \"Hedgehog\"", fight);
        Assert.DoesNotContain("dungeoningCharacterCards (1)", fight);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void TheLootBagPausesWhileOpenAndClosingItResumesAfterASale()
    {
        NewGameOnTheWorldMap();
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon");
        for (int i = 0; i < 60 && SaveFile.Instance.dungeonInventory.itemInventory.Count == 0; i++)
        {
            GameRun.Run("seconds 2");
        }
        GameRun.Run("call DungeoningMenu ButtonOpenInventory");
        Assert.Equal(0f, Time.timeScale);
        // The sale changes the bag's count, so the next redraw sets the open bag up again.
        GameRun.Run("call InventoryButton#180 ButtonPress", "call DescriptionMenu ButtonBottom", "call DungeoningMenu ButtonDungeonLogEnable",
            "call DungeoningMenu ButtonCloseInventory");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void AnUpgradeHasAOnePointButtonAndAFivePointOne()
    {
        NewGameOnTheWorldMap();
        DungeonSaveData dungeon1 = GameRun.Find<DungeonManager>().GetDungeonSaveData("dungeon1");
        dungeon1.dungeonLevel = 40;
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonLevelUpgradeButton#3 ButtonPress");
        Assert.Equal(5, dungeon1.GetTotalPointsSpentOnUpgrades());
        GameRun.Run("call DungeonLevelUpgradeButton#4 ButtonPress");
        Assert.Equal(6, dungeon1.GetTotalPointsSpentOnUpgrades());
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void ABurnWearsOffByNameAThiefStealsAndUtilitiesAndThievesToolsAreUsed()
    {
        NewGameOnTheWorldMap();
        // The hero steals with the ability in slot 2 and carries thieves' tools for traps and locks.
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];
        hero.equippedAbilityIDs[2] = "steal";
        Singleton<SaveFile>.Instance.utilityLoadouts[0].utilityItems[4] = Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo("thievestools1"));
        BattleManager battle = GameRun.Find<BattleManager>();
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon", "frames 2");
        // Three uses of each of the five utilities.
        List<int> uses = GameRun.Find<DungeonManager>().GetDungeonUtilityLoadout().utilityItemQuantities;
        Assert.Equal(new[] { 3, 3, 3, 3, 3 }, uses);
        GameRun.RunUntilBattle();

        // A burn ticks under its name and wears off. Its icon shows on the hero's card, and a
        // shield of two stacks shows its count; hovering the burn's icon shows its description.
        StatusEffectInfo burn = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("burn");
        StatusEffectInfo shield = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("shield");
        hero.AddStatusEffect(burn, 0f, 1f, 1);
        hero.AddStatusEffect(shield, 0f, 1f, 2);
        GameRun.Run("frames 31");
        List<StatusEffectSymbolIcon> icons = GameRun.Find<DungeoningMenu>().dungeoningPartyCards[0].statusEffectSymbol.statusEffectSymbolIcons;
        StatusEffectSymbolIcon burnIcon = icons.Find(icon => icon.gameObject.activeInHierarchy && icon.statusEffectIcon.sprite == burn.icon);
        Assert.Equal("", burnIcon.stackSizeText.text);
        Assert.Contains(icons, icon => icon.gameObject.activeInHierarchy && icon.statusEffectIcon.sprite == shield.icon && icon.stackSizeText.text == "2");
        burnIcon.OnButtonOver();
        Assert.Contains("descriptionText: \"Burn\\n\\nTakes 10 damage a second for each stack", GameRun.Run("screen", "call TooltipMenu TurnOffTooltips"));
        GameRun.Run("seconds 6");
        Assert.Contains("+ Burn", GameRun.Find<DungeonManager>().GetDungeonLogString());
        Assert.False(hero.HasStatusEffect("burn"));
        Assert.DoesNotContain(icons, icon => icon.gameObject.activeInHierarchy && (icon.statusEffectIcon.sprite == burn.icon || icon.statusEffectIcon.sprite == shield.icon));

        bool stole = false;
        for (int i = 0; i < 240 && !(stole && hero.GetSkillExp("security") > 0); i++)
        {
            stole |= GameRun.Run("frames 30", "screen").Contains("stealText");
        }
        Assert.True(stole);
        Assert.True(hero.GetSkillExp("security") > 0);
        Assert.True(uses.Sum() < 15);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void ABattlePastItsStalemateTimeIsLostOnlyWhenTheOptionIsOn()
    {
        NewGameOnTheWorldMap();
        BattleManager battle = GameRun.Find<BattleManager>();
        battle.stalemateTime = 0;
        SaveFile.Instance.autoLoseStalematesOption = false;
        GameRun.Run("call DungeonSelectButton#0 ButtonPress", "frames 2", "call DungeonViewMenu ButtonGoToDungeon");
        GameRun.RunUntilBattle();
        GameRun.Run("frames 5");
        Assert.True(battle.IsBattleHappening());
        Assert.True(battle.GetPartyCharacterCards().Exists(card => card.ExistsAndIsAlive()));
        // Leaving during the fight would end the run as a defeat, and the quit panel says so.
        Assert.Contains("quitPanelMessageText: \"Leaving during a battle counts as a defeat", GameRun.Run("call DungeoningMenu ButtonOpenQuitPanel", "screen", "call DungeoningMenu ButtonCloseQuitPanel"));

        SaveFile.Instance.autoLoseStalematesOption = true;
        GameRun.Run("frames 2");
        Assert.False(battle.GetPartyCharacterCards().Exists(card => card.ExistsAndIsAlive()));
        Assert.Contains("Stalemate: the battle is lost.", GameRun.Find<DungeonManager>().GetDungeonLogString());
    }
}
