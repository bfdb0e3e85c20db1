/*
 * Builds the end-of-expedition results screen from ExpeditionManager's dungeonExpeditionData and
 * lets the player page through it. TurnOnMenu resets the section and log page, then SetUpMenu
 * fills the content that is set once per opening: mastery, stats text, party cards, skill gains,
 * DPS, loot, monster kills and logs. SetUpMenu also adds the run's counts to GuildManager's totals
 * and grants achievements, so each TurnOnMenu call counts the same expedition again. UpdateMenu
 * redraws only what depends on currentSection, partyPage and dungeonLogPage, and each button
 * changes one of those indices and calls it again.
 */
using Assets.SimpleLocalization.Scripts;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonResultsMenu : MainMenu
{
    [Header("Reference Links")]
    public Image dungeonImageIcon;

    public TextMeshProUGUI dungeonNameText;

    public TextMeshProUGUI dungeonLevelUpsText;

    /// <summary>
    /// Read in parallel with sectionPanels: index i of each is the same section. UpdateMenu loops
    /// over this list's count and indexes sectionPanels with it, so sectionPanels needs at least as
    /// many entries.
    /// </summary>
    public List<Image> sectionButtonImages;

    public List<GameObject> sectionPanels;

    public Image masteryIcon;

    public TextMeshProUGUI masteryLevelText;

    public Image masteryExpBar;

    public List<Color> levelUpColors;

    public TextMeshProUGUI statsText;

    /// <summary>
    /// Read in parallel with dpsTexts, one entry per party slot. dpsTexts needs at least as many
    /// entries as this list, and both need one for every party member.
    /// </summary>
    public List<CharacterDisplayPanel> dpsFaces;

    public TextMeshProUGUI dpsText;

    public List<TextMeshProUGUI> dpsTexts;

    public TextMeshProUGUI partyNumberText;

    /// <summary>
    /// Indexed by party slot together with skillIncreaseLists, so each list needs an entry for
    /// every member of expeditionData.partyData.
    /// </summary>
    public List<ResultsMenuCharacterCard> characterCards;

    public List<ResultsMenuSkillIncreaseList> skillIncreaseLists;

    /// <summary>
    /// Only partyPages[partyPage] is active at a time. UpdateMenu indexes it directly, so it must
    /// hold at least one page.
    /// </summary>
    public List<GameObject> partyPages;

    /// <summary>
    /// Entries 0 and 1 are shown or hidden together, only when the party has more than three
    /// members.
    /// </summary>
    public List<GameObject> partyPageArrows;

    /// <summary>
    /// Index into partyPages. The page buttons wrap it at both ends, and SetUpMenu resets it to 0.
    /// </summary>
    private int partyPage;

    public InventoryMenu statsInventory;

    public List<MonsterViewButton> monsterViewButtons;

    public GameObject dungeonLogButton;

    public GameObject dungeonLogLeftArrow;

    public GameObject dungeonLogRightArrow;

    public TextMeshProUGUI dungeonLogPageText;

    public ScrollRect dungeonLogScrollRect;

    public TextMeshProUGUI dungeonLogText;

    //Used to offset the position of the left panel depending on what menu it needs to show
    public RectTransform statsPanelRoot;

    public RectTransform dpsPanelRoot;

    public Vector2 dungeonStatsPosition;

    public Vector2 expeditionStatsPosition;

    /// <summary>
    /// Index into dungeonLogStrings. The log buttons wrap it at both ends, and TurnOnMenu resets it
    /// to 0.
    /// </summary>
    private int dungeonLogPage;

    /// <summary>
    /// Empty when the expedition has no logs; otherwise the expedition's own dungeonLogs list.
    /// </summary>
    private List<string> dungeonLogStrings;

    /// <summary>
    /// Index into sectionButtonImages and sectionPanels. ButtonSection stores it unchecked, so
    /// callers must pass a valid section index.
    /// </summary>
    private int currentSection;

    /// <summary>
    /// Kept for CanSeeEndCredits. It is null until SetUpMenu first runs, and while null the credits
    /// check returns false.
    /// </summary>
    private DungeonInfo completedDungeon;

    private ExpeditionData expeditionData;

    public override void TurnOnMenu()
    {
        //Show our dungeon reward menu
        gameObject.SetActive(true);
        // Each opening starts on the first section and the first log page; partyPage is reset
        // later inside SetUpMenu.
        currentSection = 0;
        dungeonLogPage = 0;
        SetUpMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    private void SetUpMenu()
    {
        expeditionData = Singleton<ExpeditionManager>.Instance.dungeonExpeditionData;

        DungeonInfo dungeonInfo = expeditionData.dungeonInfo;
        completedDungeon = dungeonInfo;

        dungeonNameText.text = dungeonInfo.GetName();

        dungeonImageIcon.sprite = dungeonInfo.dungeonIcon;

        //Sets the Mastery level of the dungeon, 0 if non existent
        int currentDungeonLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(expeditionData.dungeonID);

        // Example: level 3 before the run and 5 now gives 2, shown as "+2". The clamp turns a
        // negative difference into 0, which leaves the text empty and adds no level-ups to the
        // guild totals.
        int deltaLevels = currentDungeonLevel - expeditionData.dungeonLevelBefore;

        deltaLevels = Math.Clamp(deltaLevels, 0, 999999);

        dungeonLevelUpsText.text = deltaLevels > 0 ? LocalizationManager.Localize("DungeonResultsMenuMasteryLevelUp") + " +" + deltaLevels.ToString() : "";

        masteryLevelText.text = "Lv " + currentDungeonLevel.ToString("0");

        masteryIcon.color = Singleton<MasteryManager>.Instance.GetMasteryColor(currentDungeonLevel);

        // Both values are cast to float before dividing, so partial progress is not lost to
        // integer division. Example: 30 exp of 120 needed fills the bar to 0.25.
        masteryExpBar.fillAmount = (float)Singleton<DungeonManager>.Instance.GetDungeonExp(expeditionData.dungeonID) / (float)Singleton<DungeonManager>.Instance.GetDungeonExpNeeded(expeditionData.dungeonID);

        // Each stat is a localized label, a newline, the coloured number and a blank line. The
        // first line assigns the text and the rest append, which clears the text from a previous
        // opening.
        statsText.text = LocalizationManager.Localize("DungeonResultsMenuDungeonSuccessesResult") + "\n" + GetTextColor(expeditionData.successes) + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuDungeonFailuresResult") + "\n" + GetTextColor(expeditionData.fails, "red") + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuDungeonMasteryResult") + "\n" + GetTextColor(expeditionData.dungeonMasteryGained) + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuMonstersDefeatedResult") + "\n" + GetTextColor(expeditionData.GetTotalMonstersKilled()) + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuItemsAquiredResult") + "\n" + GetTextColor(expeditionData.itemsGained.Count) + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuCurrencyAquiredResult") + "\n" + GetTextColor(expeditionData.currencyGained) + "\n\n";

        statsText.text += LocalizationManager.Localize("DungeonResultsMenuTotalTimeResult") + "\n<color=green>" + Singleton<ExpeditionManager>.Instance.FullTimeLeftInExpedition(null, expeditionData.totalSeconds);
        //Gather our stats
        GuildManager guildMaster = Singleton<GuildManager>.Instance;

        // Adds this expedition's counts to the guild's running totals. The number of runs is
        // successes plus fails.
        guildMaster.DataAddDungeonTime(expeditionData.totalSeconds);
        guildMaster.DataAddDungeonRuns(expeditionData.successes + expeditionData.fails);
        guildMaster.DataAddDungeonFloors(expeditionData.floors);
        guildMaster.DataAddDungeonSuccesses(expeditionData.successes);
        guildMaster.DataAddDungeonFailures(expeditionData.fails);
        guildMaster.DataAddDungeonLevelUps(deltaLevels);
        guildMaster.DataAddDungeonExp(expeditionData.dungeonMasteryGained);
        guildMaster.DataAddDungeonEvents(expeditionData.events);
        guildMaster.DataAddSecretEvents(expeditionData.secretEvents);
        guildMaster.DataAddEncounters(expeditionData.encounters);
        guildMaster.DataAddAmbushes(expeditionData.ambushes);
        guildMaster.DataAddAdvantages(expeditionData.advantages);
        guildMaster.DataAddMimicsFound(expeditionData.mimics);
        guildMaster.DataAddChestsOpened(expeditionData.chestsOpened);
        guildMaster.DataAddChestsUnlocked(expeditionData.chestsUnlocked);
        guildMaster.DataAddTrapsDisarmed(expeditionData.trapsDisarmed);
        guildMaster.DataAddTrapsSprung(expeditionData.trapsSprung);
        guildMaster.DataAddTreasureFloors(expeditionData.treasurefloors);
        guildMaster.DataAddItemsGained(expeditionData.itemsGained.Count);
        guildMaster.DataAddLegendariesFound(expeditionData.GetLegendariesFound());
        guildMaster.DataAddBossKills(expeditionData.bossKills);
        guildMaster.DataAddEliteKills(expeditionData.eliteKills);
        guildMaster.DataAddRevives(expeditionData.revives);
        guildMaster.DataAddCurrencyGained(expeditionData.currencyGained);
        guildMaster.DataAddUtilityUses(expeditionData.utilityUses);

        //Try to get our characters
        List<Character> characters = new List<Character>();
        // A member missing from the roster can come back null. The entry is kept anyway, so
        // characters[i] stays aligned with partyData[i] and with UI slot i.
        for (int i = 0; i < expeditionData.partyData.Count; i++)
        {
            characters.Add(Singleton<SaveFile>.Instance.GetCharacterInRoster(expeditionData.partyData[i].characterID));
        }

        //Set our resutsl cards
        for (int i = 0; i < characters.Count; i++)
        {
            //First disable all of our skill increaes
            for (int j = 0; j < skillIncreaseLists[i].skillIncreases.Count; j++)
            {
                skillIncreaseLists[i].skillIncreases[j].gameObject.SetActive(false);
            }

            //If we are empty, skip this
            if (characters[i] == null)
            {
                // Clearing the card keeps an earlier character from staying visible in an empty
                // slot.
                characterCards[i].UpdateCard(null, null);
                continue;
            }

            //If our character exists make sure we update their card
            characterCards[i].UpdateCard(characters[i], expeditionData.partyData[i]);

            //Now we need to update our skillincreases, we do this by geting the amount of skill
            //exp the adventurer got during our expedition, we keep track of this in expeditiondata
            //where we can, since we cannot just auto increase our skill levels anymore
            Character currentCharacter = characters[i];
            int skillExpIndex = 0;
            // Skills are taken in dictionary order, and only as many as there are skillIncreases
            // panels in this slot are shown. Skills beyond that are not displayed.
            foreach (KeyValuePair<string, int> skillExp in expeditionData.partyData[i].skillExpTotals)
            {
                if (skillExpIndex < skillIncreaseLists[i].skillIncreases.Count)
                {
                    skillIncreaseLists[i].skillIncreases[skillExpIndex].gameObject.SetActive(true);
                    SkillInfo skillInfo = Singleton<SkillDatabase>.Instance.GetSkill(skillExp.Key);

                    int currentSkillLevel = currentCharacter.GetSkillLevel(skillInfo.skillID);

                    // Example: a skill that started the expedition at level 4 and is now level 6
                    // gives 2. startingSkillLevels must contain every key in skillExpTotals, or
                    // this lookup throws.
                    int skillDeltaLevels = currentSkillLevel - expeditionData.partyData[i].startingSkillLevels[skillExp.Key];

                    // The panel receives the skill, its current level, the exp gained this
                    // expedition, the current exp toward the next level, the exp needed for that
                    // level and the levels gained.
                    skillIncreaseLists[i].skillIncreases[skillExpIndex].UpdatePanel(skillInfo, currentSkillLevel, skillExp.Value, currentCharacter.GetSkillExp(skillInfo.skillID), currentCharacter.GetSkillExpNeeded(skillInfo.skillID), skillDeltaLevels);
                    skillExpIndex++;
                }
            }
        }

        //Set our p dps
        for (int i = 0; i < dpsFaces.Count; i++)
        {
            // Every slot is hidden first, so slots with no live character stay hidden after the
            // next loop.
            dpsFaces[i].characterFaceDisplay.SetFaceMask(true);
            dpsFaces[i].gameObject.SetActive(false);
            dpsTexts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i] != null)
            {
                dpsFaces[i].gameObject.SetActive(true);
                dpsTexts[i].gameObject.SetActive(true);
                dpsFaces[i].UpdatePanel(characters[i]);
                dpsTexts[i].text = characters[i].GetAverageDPSString();
            }
        }

        //Set our menu for expeditions
        if (expeditionData.expeditionDungeon)
        {
            //Open our left panel for dungeon general stats and screeh size change
            statsPanelRoot.anchoredPosition = expeditionStatsPosition;
            //Disable our dps chart, since party doesn't do that in expeditions
            dpsPanelRoot.gameObject.SetActive(false);
        }
        else
        {
            statsPanelRoot.anchoredPosition = dungeonStatsPosition;
            dpsPanelRoot.gameObject.SetActive(true);
        }

        // The page counter and arrows appear only when the party has more than three members,
        // which is more than one page of cards.
        partyNumberText.gameObject.SetActive(characters.Count > 3);
        partyPageArrows[0].SetActive(characters.Count > 3);
        partyPageArrows[1].SetActive(characters.Count > 3);
        partyPage = 0;

        //Create our loot and display it nice
        Inventory loot = new Inventory();

        for (int i = 0; i < expeditionData.itemsGained.Count; i++)
        {
            // Each gained item is added with quantity 1, so the loot panel shows exactly the list
            // recorded during the expedition.
            loot.AddItem(expeditionData.itemsGained[i], 1);
        }

        statsInventory.SetUpSoloInventoryMenu(LocalizationManager.Localize("DungeoningMenuLootObtainedTitle"), global::InventoryMode.Default, InventoryBottomNumberDisplayMode.Value, false, false, null, loot);

        //Sets our monster card page to default no monster cards
        foreach (MonsterViewButton monViewButton in monsterViewButtons)
        {
            // Every button is reset to empty before filling, so buttons beyond the number of
            // monster types killed show nothing from a previous opening.
            monViewButton.UpdateButton(null, 0);
        }

        //If we have monsters we want, Set them up
        int index = 0;
        foreach (KeyValuePair<string, int> monsterKilled in expeditionData.monstersKilled)
        {
            // Each button gets one monster race and its kill count, in dictionary order.
            monsterViewButtons[index].UpdateButton(Singleton<CharacterMaker>.Instance.GetRace(monsterKilled.Key) as MonsterInfo, monsterKilled.Value);
            index++;

            //Make sure we don't go out of index, should not be possible to beat more monsters than we ever go for each category, but just in case
            if (index >= monsterViewButtons.Count)
            {
                break;
            }
        }

        dungeonLogStrings = new List<string>();

        if (expeditionData.GetDungeonLogAmount() > 0)
        {
            dungeonLogStrings = expeditionData.dungeonLogs;
        }

        dungeonLogButton.SetActive(expeditionData.GetDungeonLogAmount() > 0);
        // The left and right arrows appear only when there is more than one log page.
        dungeonLogLeftArrow.SetActive(expeditionData.GetDungeonLogAmount() > 1);
        dungeonLogRightArrow.SetActive(expeditionData.GetDungeonLogAmount() > 1);

        CheckForAchievements(dungeonInfo, expeditionData);

        // Grants the achievement when this single expedition had at least 50 runs, counting both
        // successes and failures.
        if ((expeditionData.successes + expeditionData.fails) >= 50)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("GroundhogDungeon");
        }

        UpdateMenu();
    }

    private void UpdateMenu()
    {
        //First disable all sections stuff
        for (int i = 0; i < sectionButtonImages.Count; i++)
        {
            sectionButtonImages[i].color = Singleton<MenuManager>.Instance.buttonBlueColor;
            sectionPanels[i].SetActive(false);
        }

        for (int i = 0; i < partyPages.Count; i++)
        {
            partyPages[i].SetActive(false);
        }

        // Shows only the current party page. The previous loop hides all the others.
        partyPages[partyPage].SetActive(true);

        // Shows a 1-based page number: partyPage 0 displays the localized label followed by "1".
        partyNumberText.text = LocalizationManager.Localize("DungeonResultsMenuBottomButtonParty") + " " + (partyPage + 1).ToString("0");

        //Now only on the current section
        sectionButtonImages[currentSection].color = Singleton<MenuManager>.Instance.buttonGreenColor;
        sectionPanels[currentSection].SetActive(true);

        dungeonLogPageText.text = "";
        if (dungeonLogStrings.Count > 0)
        {
            if (dungeonLogStrings.Count > 1)
            {
                // The counter appears only with two or more logs. Example: the second of five logs
                // shows "2 / 5".
                dungeonLogPageText.text = string.Format("{0} / {1}", dungeonLogPage + 1, dungeonLogStrings.Count);
            }

            dungeonLogText.text = dungeonLogStrings[dungeonLogPage];
            // In ScrollRect's normalized range, (0, 0) is the bottom-left, so every page change
            // jumps the log view there.
            dungeonLogScrollRect.normalizedPosition = new Vector2(0, 0);
        }
        else
        {
            dungeonLogText.text = "";
        }
    }

    private void CheckForAchievements(DungeonInfo dungeonInfo, ExpeditionData expeditionData)
    {
        // Grants the achievement when this expedition's totalSeconds reaches at least 172600.
        if ((expeditionData.totalSeconds) >= 172600)
        {
            Singleton<AchievementManager>.Instance.CompleteAchievement("Pilgrimage");
        }
        Singleton<DungeonManager>.Instance.GetDungeonSaveData(dungeonInfo.dungeonID).HasDungeonBeenCleared();
    }

    private Color GetLevelUpRandomColor()
    {
        return levelUpColors[UnityEngine.Random.Range(0, levelUpColors.Count)];
    }

    /// <summary>
    /// Positive numbers use the given colour; zero and negative numbers are always grey. Example:
    /// fails = 2 gives red "2", and fails = 0 gives grey "0".
    /// </summary>
    private string GetTextColor(int number, string colorString = "green")
    {
        if (number > 0)
        {
            return "<color=" + colorString + ">" + number.ToString() + "</color>";
        }

        return "<color=" + "grey" + ">" + number.ToString() + "</color>";
    }

    /// <summary>
    /// Applies the same colour rules to long values.
    /// </summary>
    private string GetTextColor(long number, string colorString = "green")
    {
        if (number > 0)
        {
            return "<color=" + colorString + ">" + number.ToString() + "</color>";
        }

        return "<color=" + "grey" + ">" + number.ToString() + "</color>";
    }

    public void ButtonSection(int sectionNumber)
    {
        currentSection = sectionNumber;

        UpdateMenu();
    }

    public void ButtonPartyPageLeft()
    {
        // Wraps from the first page to the last. Example: with three pages, page 0 goes to page 2.
        partyPage--;

        if (partyPage < 0)
        {
            partyPage = partyPages.Count - 1;
        }

        UpdateMenu();
    }

    public void ButtonPartyPageRight()
    {
        // Wraps from the last page back to page 0.
        partyPage++;

        if (partyPage >= partyPages.Count)
        {
            partyPage = 0;
        }

        UpdateMenu();
    }

    public void ButtonDungeonLogsRight()
    {
        // The log arrows are shown only with more than one log, which keeps this index inside
        // dungeonLogStrings.
        dungeonLogPage++;

        if (dungeonLogPage >= dungeonLogStrings.Count)
        {
            dungeonLogPage = 0;
        }

        UpdateMenu();
    }

    public void ButtonDungeonLogsLeft()
    {
        // Wraps from the first log to the last.
        dungeonLogPage--;

        if (dungeonLogPage < 0)
        {
            dungeonLogPage = dungeonLogStrings.Count - 1;
        }

        UpdateMenu();
    }

    public void ButtonExit()
    {
        //First we need to check to see if we beat the last dungeon, 
        //Once we beat the last dungeon, show the end credits at the exit function
        //And save the game to show the credits 
        if (CanSeeEndCredits())
        {
            // The flag is set before SaveGame, so the saved file records that the credits were
            // seen and CanSeeEndCredits returns false afterwards.
            Singleton<SaveFile>.Instance.sawEndCredits = true;
            Singleton<MenuManager>.Instance.GoToMenu("CreditsMenu", 0);
            Singleton<SaveManager>.Instance.SaveGame();
            return;
        }

        // Expedition-only dungeons return to the expeditions menu; all other dungeons return to
        // dungeon select.
        if (Singleton<DungeonManager>.Instance.GetDungeon(expeditionData.dungeonID).expeditionOnlyDungeon)
        {
            Singleton<MenuManager>.Instance.GoToMenu("ExpeditionsMenu", 0);
        }
        else
        {
            Singleton<MenuManager>.Instance.GoToMenu("DungeonSelectMenu", 0);
        }
    }

    public void ButtonGoToDungeon()
    {
        // The same dungeon can be reopened only when the inventory can take more items; otherwise
        // an error is shown.
        if (Singleton<SaveFile>.Instance.inventory.CheckIfCanAddToInventory())
        {
            Singleton<MenuManager>.Instance.dungeonSelectMenu.SelectDungeon(expeditionData.dungeonInfo);
        }
        else
        {
            // A storehouse at level 0 or below gets the no-storehouse message; otherwise the
            // inventory-full message is shown.
            if (Singleton<TownManager>.Instance.GetLevelOfLocation(Singleton<TownManager>.Instance.GetLocation("storehouse")) <= 0)
            {
                Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorNoStorehouse1") + "\n\n" + LocalizationManager.Localize("MenuErrorNoStorehouse2"));
            }
            else
            {
                Singleton<MenuManager>.Instance.descriptionMenu.DisplayGenericDescription(LocalizationManager.Localize("MenuErrorInventoryFull1") + "\n\n" + LocalizationManager.Localize("MenuErrorInventoryFull2"));
            }
        }
    }

    private bool CanSeeEndCredits()
    {
        bool canSeeEndCredits = false;

        if (completedDungeon == null)
        {
            return false;
        }

        // All three conditions must hold: this dungeon ID, the achievement already completed, and
        // the credits not yet seen.
        if (completedDungeon.dungeonID == "bossDungeon10" &&
            Singleton<AchievementManager>.Instance.HasCompletedAchievement("LegendsOfDragaea") &&
             !Singleton<SaveFile>.Instance.sawEndCredits
            )
        {
            canSeeEndCredits = true;
        }

        return canSeeEndCredits;
    }
}

[Serializable]
public class ResultsMenuSkillIncreaseList
{
    public List<ResultsMenuSkillIncrease> skillIncreases;
}
