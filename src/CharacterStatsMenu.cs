/*
 * Drives a tabbed character sheet for one roster character held by the menu manager: race info,
 * skills, main stats, bonus stats, lifetime data and free-text notes. Each Show method records its
 * tab index in currentTab and calls UpdateMenu, which redraws the shared header, hides every
 * section and reveals the one matching currentTab; the method then fills that section. TurnOnMenu
 * refetches the current character and replays the remembered tab, so reopening the menu or
 * switching characters keeps the same tab. Next and back buttons step through the saved roster
 * with wraparound. The delete flow returns equipment, strips the character from party loadouts and
 * removes them from the roster.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Assets.SimpleLocalization.Scripts;
using System;
using Rewired;
using Unity.VisualScripting;

public class CharacterStatsMenu : MainMenu
{
    public CharacterDisplayPanel characterDisplayPanel;

    /// <summary>
    /// Shared row widgets for both stat tabs, filled in order from index 0, so the list needs at
    /// least as many entries as the larger stat group shown.
    /// </summary>
    public List<CharacterMenuStat> stats;

    public CharacterStatsSkillInfo overallLevelSkillInfo;
    /// <summary>
    /// Slot i shows skill database entry i+1, because entry 0 goes to overallLevelSkillInfo.
    /// </summary>
    public List<CharacterStatsSkillInfo> characterStatsSkills;

    public GameObject skillsChangeDisplayButton;
    public GameObject ascendancyButton;
    public TextMeshProUGUI ascendancyButtonText;
    public GameObject ascendAllButton;

    [Space]
    public List<GameObject> statSections;
    public GameObject equipmentButton;
    public GameObject abilitiesButton;
    public GameObject perksButton;


    public List<CharacterMenuCategoryButton> categoryButtons;

    public GameObject deleteCharacterPanel;
    public TextMeshProUGUI deleteCharacterMessageText;
    public CharacterFaceDisplay deleteCharacterFace;
    public TextCutsceneInfo LeavingDragaeaEnd;

    public TextMeshProUGUI raceInfoDescription;
    public TextMeshProUGUI raceInfoBonusStatsText;
    public List<UnityEngine.UI.Image> raceInfoAbilityIcons;
    public List<TextMeshProUGUI> raceInfoAbilityDescriptions;
    public UnityEngine.UI.Image raceInfoAbilitySkillIcon;

    /// <summary>
    /// Needs 22 entries, because ShowData writes indices 0 to 21 in a fixed order.
    /// </summary>
    public List<TextMeshProUGUI> dataAmounts;

    public TMP_InputField notesInputField;

    Character currentCharacter;
    /// <summary>
    /// Kept across openings and character changes; it starts at 0, the race tab.
    /// </summary>
    int currentTab;
    /// <summary>
    /// Toggled by ButtonChangeSkillsDisplay; when true, skill rows show the race exp-rate bonus
    /// instead of the exp left to the next level.
    /// </summary>
    bool showSkillExpRate = false;

    public override void TurnOnMenu()
    {
        // Runs before the character is fetched and the tab is redrawn, so whatever it recalculates
        // is in place when the stat tabs read totals.
        Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();

        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        gameObject.SetActive(true);
        deleteCharacterPanel.SetActive(false);
        // UpdateMenu runs here and again inside the Show method chosen below; the second pass is
        // the one that fills the tab's content.
        UpdateMenu();

        switch (currentTab)
        {
            default: break;
            case 0: ShowRaceInfo(); break;
            case 1: ShowSkills(); break;
            case 2: ShowMainStats(); break;
            case 3: ShowBonusStats(); break;
            case 4: ShowData(); break;
            case 5: ShowNotes(); break;
        }
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Redraws the parts that don't depend on tab contents: header panel, delete-dialog face and
    /// message, section visibility, the highlighted category button and the unlocked shortcut
    /// buttons.
    /// </summary>
    public void UpdateMenu()
    {
        characterDisplayPanel.UpdatePanel(currentCharacter);
        deleteCharacterFace.GetCharactersFace(currentCharacter);

        foreach(GameObject g in statSections)
        {
            g.SetActive(false);
        }

        foreach (CharacterMenuCategoryButton b in categoryButtons)
        {
            b.ButtonOff();
        }

        // Turning every button off first and then only the current one on leaves exactly one
        // highlighted.
        categoryButtons[currentTab].ButtonOn();

        statSections[currentTab].SetActive(true);

        // The exp display toggle only applies to the skills tab, index 1.
        skillsChangeDisplayButton.SetActive(currentTab == 1);

        // Joins three localized lines; their {characterName} and {raceName} placeholders are
        // filled from the current character below.
        string s = LocalizationManager.Localize("CharacterStatsMenuLetGoAreYouSure") + "\n" +
            LocalizationManager.Localize("CharacterCreationMenuConfirmationInfo2") + "\n" +
            LocalizationManager.Localize("CharacterStatsMenuLetGoEquipsReturned");

        s = s.Replace("{characterName}", currentCharacter.GetName());
        s = s.Replace("{raceName}", Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID).GetName());

        deleteCharacterMessageText.text = s;


        // Each shortcut button appears only once the town has unlocked the matching menu.
        equipmentButton.SetActive(Singleton<TownManager>.Instance.IsMenuUnlocked("EquipmentMenu"));
        abilitiesButton.SetActive(Singleton<TownManager>.Instance.IsMenuUnlocked("AbilityMenu"));
        perksButton.SetActive(Singleton<TownManager>.Instance.IsMenuUnlocked("PerksMenu"));
    }

    public void ShowRaceInfo()
    {
        currentTab = 0;
        UpdateMenu();

        RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);

        string descriptionInfo = race.GetName().ToUpper() + "\n" + race.GetDescription();

        // Both the Unicode replacement character and the curly right quote become a plain
        // apostrophe.
        descriptionInfo = descriptionInfo.Replace("\uFFFD", "'");
        descriptionInfo = descriptionInfo.Replace("’", "'");

        raceInfoDescription.text = descriptionInfo;

        // Per-level gains are rounded to whole numbers (12.6 shows as 13), with life in green and
        // barrier in cyan.
        raceInfoBonusStatsText.text = LocalizationManager.Localize("CharacterCreationMenuMaxLifePerLevel") + " <color=green>" + race.maximumLifePerLevel.ToString("0") + "</color>";
        raceInfoBonusStatsText.text += "\n" + LocalizationManager.Localize("CharacterCreationMenuMaxBarrierPerLevel") + " <color=#00FFDE>" + race.maximumBarrierPerLevel.ToString("0") + "</color>";

        // Uses the race's second starting ability, not the first, plus its first two starting
        // perks; the race needs at least two of each, and the icon and description lists need at
        // least three entries.
        raceInfoAbilityIcons[0].sprite = race.startingAbilities[1].abilityInfo.abilityIcon;
        raceInfoAbilityIcons[1].sprite = race.startingPerks[0].perkIcon;
        raceInfoAbilityIcons[2].sprite = race.startingPerks[1].perkIcon;

        raceInfoAbilitySkillIcon.sprite = race.startingAbilities[1].abilityInfo.skillCategory.skillIcon;

        raceInfoAbilityDescriptions[0].text = race.startingAbilities[1].abilityInfo.GetName().ToUpper() + "\n" + race.startingAbilities[1].abilityInfo.GetDescription();
        raceInfoAbilityDescriptions[1].text = race.startingPerks[0].GetName().ToUpper() + "\n" + race.startingPerks[0].GetDescription();
        raceInfoAbilityDescriptions[2].text = race.startingPerks[1].GetName().ToUpper() + "\n" + race.startingPerks[1].GetDescription();

    }
    public void ShowSkills()
    {
        currentTab = 1;
        UpdateMenu();

        // Every row is hidden first, so rows beyond the database's skill count stay hidden.
        foreach (CharacterStatsSkillInfo s in characterStatsSkills)
        {
            s.gameObject.SetActive(false);
        }


        // For example, ascendancy level 3 shows the localized label, a line break, then 3.
        ascendancyButtonText.text = string.Format("{0}\n{1}", LocalizationManager.Localize("CharacterStatsMenuAscendancyLevel"), currentCharacter.GetAscendancyLevel());

        RaceInfo r = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);

        // The first skill is the overall character level
        SkillInfo overallSkill = Singleton<SkillDatabase>.Instance.skillDatabaseList[0];
        // The overall level row never shows an exp-rate bonus, because it passes 0 for the bonus
        // and false for the toggle.
        overallLevelSkillInfo.UpdateSkillInfo(overallSkill, currentCharacter.GetSkillLevel(overallSkill.skillID, false), currentCharacter.GetSkillExp(overallSkill.skillID), currentCharacter.GetSkillExpNeeded(overallSkill.skillID), 0f, false);

        // Starts at 1 and writes row x-1, so a database of 9 skills fills rows 0 to 7;
        // characterStatsSkills needs one fewer entry than the database.
        for (int x = 1; x < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; x++)
        {
            SkillInfo i = Singleton<SkillDatabase>.Instance.skillDatabaseList[x];
            characterStatsSkills[x - 1].gameObject.SetActive(true);
            characterStatsSkills[x - 1].UpdateSkillInfo(i, currentCharacter.GetSkillLevel(i.skillID, false), currentCharacter.GetSkillExp(i.skillID), currentCharacter.GetSkillExpNeeded(i.skillID), r.GetExpRateBonus(i.skillID), showSkillExpRate);
        }

        // Ascend-all is offered only when at least one skill can ascend.
        ascendAllButton.SetActive(currentCharacter.CanAscendAnySkill());
    }
    public void ShowMainStats()
    {
        currentTab = 2;
        UpdateMenu();

        // Every row is blanked before filling, so rows past the last matching stat stay empty.
        foreach (CharacterMenuStat s in stats)
        {
            s.SetAsEmpty();
        }

        // x counts only the stats that pass the filter, which packs them into consecutive rows
        // whatever their position in the database.
        int x = 0;
        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
        {
            StatInfo stat = Singleton<StatDatabase>.Instance.statDatabaseList[i];
            // Main stats also need displayInItemDescriptions, while the bonus tab lists every
            // bonus stat without that check.
            if (stat.statGroup == StatInfo.StatGroup.MainStat && stat.displayInItemDescriptions)
            {
                float value = currentCharacter.GetTotalStatFloat(stat.statID);
                string valueString = "";
                switch (stat.statDisplayType)
                {
                    // Normal stats read the integer total rather than the float.
                    case StatDisplayType.Normal: valueString = currentCharacter.GetTotalStatInt(stat.statID).ToString("0"); break;
                    case StatDisplayType.Float: valueString = value.ToString("0.#"); break;
                    case StatDisplayType.Percent: 
                        string bonusText = ""; // make sure we show the actual block chance even if it's maxed out by showing it in parentheses after the value
                        // For example, a value of 0.75 with maxAmount 0.75 and a total block
                        // chance of 0.9 produces "75(90)%".
                        if (stat.statID == "physicalblockchance" && currentCharacter.totalPhysicalBlockChance > stat.maxAmount)
                        {
                            bonusText = "(" + (currentCharacter.totalPhysicalBlockChance * 100f).ToString("0.#") + ")";
                        }
                        if (stat.statID == "magicalblockchance" && currentCharacter.totalMagicalBlockChance > stat.maxAmount)
                        {
                            bonusText = "(" + (currentCharacter.totalMagicalBlockChance * 100f).ToString("0.#") + ")";
                        }
                        // Percent values are stored as fractions shown with at most one decimal:
                        // 0.125 becomes "12.5%" and 0.1 becomes "10%".
                        valueString = (value * 100f).ToString("0.#") + bonusText + "%"; 
                        break;
                }
                stats[x].UpdateStat(stat, value, valueString);
                x++;
            }
        }
    }

    public void ShowBonusStats()
    {
        currentTab = 3;
        UpdateMenu();

        foreach (CharacterMenuStat s in stats)
        {
            s.SetAsEmpty();
        }

        int x = 0;
        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
        {
            StatInfo stat = Singleton<StatDatabase>.Instance.statDatabaseList[i];
            // Packs rows the same way as ShowMainStats, but percent values get no capped-total
            // suffix.
            if (stat.statGroup == StatInfo.StatGroup.BonusStat)
            {
                float value = currentCharacter.GetTotalStatFloat(stat.statID);
                string valueString = "";
                switch (stat.statDisplayType)
                {
                    case StatDisplayType.Normal: valueString = currentCharacter.GetTotalStatInt(stat.statID).ToString("0"); break;
                    case StatDisplayType.Float: valueString = value.ToString("0.#"); break;
                    case StatDisplayType.Percent: valueString = (value * 100f).ToString("0.#") + "%"; break;
                }
                stats[x].UpdateStat(stat, value, valueString);
                x++;
            }
        }
    }

    public void ShowData()
    {
        currentTab = 4;
        UpdateMenu();

        // The dungeon time has no null fallback; every other getter's null result becomes an empty
        // string.
        dataAmounts[0].text = currentCharacter.DataGetTotalDungeonTime();
        dataAmounts[1].text = currentCharacter.DataGetTotalKills() ?? "";
        dataAmounts[2].text = currentCharacter.DataGetTotalDeaths()?? "";
        dataAmounts[3].text = currentCharacter.DataGetTotalDamageDealt() ?? "";
        dataAmounts[4].text = currentCharacter.DataGetHighestDamageDealt() ?? "";
        dataAmounts[5].text = currentCharacter.DataGetTotalDamageTaken() ?? "";
        dataAmounts[6].text = currentCharacter.DataGetHighestDamageTaken() ?? "";
        dataAmounts[7].text = currentCharacter.DataGetTotalCrits() ?? "";
        dataAmounts[8].text = currentCharacter.DataGetHighestCrit() ?? "";
        dataAmounts[9].text = currentCharacter.DataGetTotalHeals() ?? "";
        dataAmounts[10].text = currentCharacter.DataGetHighestHeal() ?? "";
        dataAmounts[11].text = currentCharacter.DataGetTotalAbilityUses() ?? "";
        dataAmounts[12].text = currentCharacter.DataGetFavoriteAbility() ?? "";
        dataAmounts[13].text = currentCharacter.DataGetFavoriteAbilityUses() ?? "";
        dataAmounts[14].text = currentCharacter.DataGetTotalBlocks() ?? "";
        dataAmounts[15].text = currentCharacter.DataGetTotalDodges() ?? "";
        dataAmounts[16].text = currentCharacter.DataGetTotalMisses() ?? "";
        dataAmounts[17].text = currentCharacter.DataGetStatusesGained() ?? "";
        dataAmounts[18].text = currentCharacter.DataGetTotalSkillLevelUps() ?? "";
        dataAmounts[19].text = currentCharacter.DataGetTotalSkillExpGained() ?? "";
        dataAmounts[20].text = currentCharacter.GetAverageDPSString() ?? "";
        dataAmounts[21].text = currentCharacter.GetLastDPSString() ?? "";
    }

    public void ShowNotes()
    {
        currentTab = 5;
        // Loads the saved notes into the field before the notes section is shown; edits flow back
        // through OnNotesInputChange.
        notesInputField.text = currentCharacter.GetNotes();
        UpdateMenu();
    }

    public void ButtonChangeCharacter()
    {
        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
    }

    public void ButtonNextCharacter()
    {
        // If the current character isn't found, the index stays 0 and the first roster entry is
        // chosen.
        int currentChar = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == currentCharacter.characterID)
            {
                currentChar = i + 1;
            }
        }

        // Wraps past the end: with three characters, index 2 gives 3, which becomes 0.
        if (currentChar >= Singleton<SaveFile>.Instance.characterRoster.Count)
        {
            currentChar = 0;
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[currentChar]);
        // Re-running TurnOnMenu fetches the new character and redraws the remembered tab.
        TurnOnMenu();
    }

    public void ButtonBackCharacter()
    {
        int currentChar = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == currentCharacter.characterID)
            {
                currentChar = i - 1;
            }
        }

        // Wraps before the start: index 0 gives -1, which becomes the last index.
        if (currentChar < 0)
        {
            currentChar = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[currentChar]);
        TurnOnMenu();
    }

    public void ButtonChangeSkillsDisplay()
    {
        showSkillExpRate = !showSkillExpRate;
        ShowSkills();
    }

    public void ButtonEditCharacter()
    {
        Singleton<MenuManager>.Instance.GoToMenu("CharacterEditMenu", 0);
    }

    public void ButtonDeleteCharacter()
    {
        // Only opens the confirmation panel; nothing is removed until
        // ButtonConfirmDeleteCharacterYes runs.
        deleteCharacterPanel.SetActive(true);
    }

    public void ButtonConfirmDeleteCharacterYes()
    {
        // Remove all equipment and put it back in the inventory
        // Remove them from the party loadouts
        // Remove them from the roster

        if (currentCharacter.characterType == CharacterType.UnfinishedGame)
        {
            // An UnfinishedGame character isn't deleted: the leaving cutscene plays and the method
            // returns before any equipment, loadout or roster change.
            Singleton<MenuManager>.Instance.textCutsceneMenu.StartCutscene(LeavingDragaeaEnd);
            return;
        }

        // Empty equipment slots are null and skipped; each filled slot adds one item back to the
        // inventory.
        foreach (EquipItemObject e in currentCharacter.equippedEquipment)
        {
            if (e != null)
            {
                Singleton<SaveFile>.Instance.inventory.AddItem(e, 1);
            }
        }

        foreach (PartyLoadout l in Singleton<SaveFile>.Instance.partyLoadouts)
        {
            l.RemoveIDFromParty(currentCharacter.characterID);
        }

        // Finds the roster index by characterID; if IDs repeat, the last match wins.
        int charID = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {
            if (currentCharacter.characterID == Singleton<SaveFile>.Instance.characterRoster[i].characterID)
            {
                charID = i;
            }
        }

        Singleton<SaveFile>.Instance.characterRoster.RemoveAt(charID);

        deleteCharacterPanel.SetActive(false);
        // After the removal, the first remaining roster entry becomes current, so the roster must
        // still hold at least one character.
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[0]);
        Singleton<MenuManager>.Instance.GoToMenu("RosterMenu", transform.GetSiblingIndex());

        // Restores the input mapping that was in use before the dialog, as the No path also does.
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonConfirmDeleteCharacterNo()
    {
        deleteCharacterPanel.SetActive(false);

        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void OnNotesInputChange()
    {
        // Writes every edit straight to the character.
        currentCharacter.SetNotes(notesInputField.text);
    }

    public void ButtonAscendancyInfo()
    {
        Singleton<MenuManager>.Instance.descriptionMenu.ShowAscendancyDescription(currentCharacter);
    }

    public void ButtonAscendancyOver()
    {
        Singleton<TooltipMenu>.Instance.DisplayAscendancyInfoTooltip(currentCharacter);
    }

    public void ButtonAscendancyExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }

    public void ButtonAscendAll()
    {
        // Ascends every eligible skill, then redraws the skills tab so levels, pips and the
        // ascend-all button reflect the change.
        currentCharacter.AscendAllSkills();
        Singleton<AudioManager>.Instance.PlaySound("ascend", 1f);
        ShowSkills();
    }
}
