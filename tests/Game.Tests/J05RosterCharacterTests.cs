using UnityEngine;
using Xunit;

public class J05RosterCharacterTests
{
    /// <summary>
    /// A new game to the home menu, then the guild house built (its roster holds four) with the
    /// tutorials skipped.
    /// </summary>
    internal static Character NewGameWithGuildHouse()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        GameRun.BuildLocation(0);
        return Singleton<SaveFile>.Instance.characterRoster[0];
    }

    [Fact]
    public void RosterLeadsToTheCharacterItsAbilitiesPerksEditAndRace()
    {
        Character hero = NewGameWithGuildHouse();
        MenuManager menus = GameRun.Find<MenuManager>();
        string roster = GameRun.Run("call HomeButton#0 ButtonPress", "seconds 1", "call RosterMenu ButtonChangeRosterDisplayMode", "screen");
        Assert.Contains("rosterMenuButtons (0)/characterNameText: \"" + hero.characterName + "\"", roster);
        Assert.Contains("rosterMenuButtons (0)/epText: \"Ep <size=20><color=purple>" + hero.GetTotalExpeditionPoints() + "\"", roster);
        // Then the best skills, then round again to the level alone.
        Assert.Contains("rosterMenuButtons (0)/bestSkillIcons", GameRun.Run("call RosterMenu ButtonChangeRosterDisplayMode", "screen"));
        Assert.DoesNotContain("rosterMenuButtons (0)/bestSkillIcons", GameRun.Run("call RosterMenu ButtonChangeRosterDisplayMode", "screen"));
        // So does the change-character list's button.
        string changeCharacter = GameRun.Run("call ChangeCharacterMenu TurnOnMenu", "call ChangeCharacterMenu ButtonChangeDisplayMode", "screen", "call ChangeCharacterMenu TurnOffMenu");
        Assert.Contains("changeCharacterMenu/rosterButtons/rosterButtons (0)/epText: \"Ep <size=20><color=purple>" + hero.GetTotalExpeditionPoints() + "\"", changeCharacter);
        Assert.DoesNotContain("rosterButtons (0)/bestSkillIcons", GameRun.Run("call ChangeCharacterMenu TurnOnMenu", "call ChangeCharacterMenu ButtonChangeDisplayMode",
            "call ChangeCharacterMenu ButtonChangeDisplayMode", "screen", "call ChangeCharacterMenu TurnOffMenu"));

        // Ability slot 2 takes "heal" and gives back its EP when emptied; slot 3 needs level 10.
        GameRun.Run("call RosterMenuButton#3 ButtonPress", "seconds 1", "call MenuManager GoToMenu AbilityMenu", "seconds 1");
        int ep = hero.GetTotalExpeditionPoints();
        GameRun.Run("call AbilityMenuButton#2 ButtonPress", "call AbilityMenuButton#9 ButtonPress", "call AbilityMenuButton#3 ButtonPress");
        Assert.Equal("heal", hero.equippedAbilityIDs[2]);
        Assert.True(hero.GetTotalExpeditionPoints() > ep);
        Assert.Equal(AbilityMenuState.ViewingAbilities, menus.abilityMenu.menuState);
        string description = GameRun.Run("call AbilityMenuButton#2 ButtonPress", "call AbilityMenuButton#2 ButtonPress", "call AbilityMenuButton#6 ButtonPress", "screen");
        Assert.Equal("none", hero.equippedAbilityIDs[2]);
        Assert.Equal(ep, hero.GetTotalExpeditionPoints());
        Assert.Contains("descriptionText: \"<color=yellow>SHIELD BLOCK", description);

        // The first swords perk needs swords 20 and its slot level 20: no equip button until both
        // hold. Its description says what its code does.
        string perk = GameRun.Run("call MenuManager GoToMenu PerksMenu", "seconds 1", "call PerksMenuButton#7 ButtonPress", "call PerksMenuButton#29 ButtonPress", "screen");
        Assert.Contains("perkInfoText: \"SWORDS I\\n\\nAttacks that fail their critical roll on a foe below full life still crit 25% of the time.\"", perk);
        Assert.False(menus.perksMenu.equipPerkButton.activeSelf);
        hero.SetSkillLevel("swords", 20);
        hero.SetSkillLevel("level", 20);
        GameRun.Run("call PerksMenuButton#29 ButtonPress");
        Assert.True(menus.perksMenu.equipPerkButton.activeSelf);
        GameRun.Run("call PerksMenu ButtonEquipPerk");
        Assert.True(hero.HasPerkEquipped("swords1"));
        // Its slot, seen from another skill's list, still names the swords requirement.
        Assert.Contains("requiresInfoText: \"<color=green>Swords Lv 20", GameRun.Run("call PerksMenuButton#6 ButtonPress", "call PerksMenuButton#2 ButtonPress", "screen"));

        // The main stats tab lists the main stats (no bonus stat such as the life bonus), chances
        // as percentages.
        string mainStats = GameRun.Run("call MenuManager GoToMenu CharacterMenu", "call CharacterStatsMenu ShowMainStats", "screen");
        Assert.Contains("stats (5)/statNameText: \"Melee critical chance\"", mainStats);
        Assert.Contains("stats (5)/statAmountText: \"5%\"", mainStats);
        // The sword in hand swings every two seconds.
        Assert.Contains("stats (6)/statAmountText: \"2\"", mainStats);
        Assert.DoesNotContain("Life bonus", mainStats);

        // Editing changes the face and returns to the character; the race changes through its menu.
        int face = hero.characterFaceNumber;
        string race = hero.characterRaceID;
        GameRun.Run("call CharacterStatsMenu ButtonEditCharacter", "seconds 1",
            "call CharacterCreationMenu ButtonChangeFaceNext", "call CharacterCreationMenu ButtonConfirmCharacter", "seconds 1");
        Assert.NotEqual(face, hero.characterFaceNumber);
        Assert.True(menus.characterStatsMenu.gameObject.activeSelf);
        // The race panel describes the race's perks, their figures filled in.
        string races = GameRun.Run("call MenuManager GoToMenu CharacterChangeRaceMenu", "seconds 1", "call CharacterCreationMenu ButtonChangeRaceNext", "screen");
        Assert.Matches("raceInfoAbilityDescriptions \\(1\\): \"[^\"\\\\]+\\\\n[^\"{]+\"", races);
        Assert.Matches("raceInfoAbilityDescriptions \\(2\\): \"[^\"\\\\]+\\\\n[^\"{]+\"", races);
        GameRun.Run("call CharacterCreationMenu ButtonConfirmCharacter", "call CharacterCreationMenu ButtonConfirmYes", "seconds 1");
        Assert.NotEqual(race, hero.characterRaceID);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void LettingACharacterGoNamesItAndItsRace()
    {
        GameRun.StartGame();
        GameRun.NewGame();
        Character hero = Singleton<SaveFile>.Instance.characterRoster[0];
        string race = Singleton<CharacterMaker>.Instance.GetRace(hero.characterRaceID).GetName();
        string panel = GameRun.Run("call MenuManager GoToMenu CharacterMenu", "seconds 1", "call CharacterStatsMenu ButtonDeleteCharacter", "screen");
        Assert.Contains("deleteCharacterMessageText: \"Let this adventurer go?\\n" + hero.characterName + " the " + race + "\\n", panel);
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
