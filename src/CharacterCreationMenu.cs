/*
 * Runs the character creation screen in three modes: creating the first roster character, editing
 * an existing one, and changing an existing character's race. Buttons change private selection
 * state (race index, face index, three colours, info tab) and then call UpdateMenu. UpdateMenu
 * writes the face and colours onto the character, rebuilds the active info tab, and refreshes the
 * pips and the confirmation text. CreateNew relies on Initialize having bound the first roster
 * character and rolled a random race, face, colours and name. Sub-panels raise the menu layer, and
 * backing out closes them before the base menu step runs.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

public class CharacterCreationMenu : MainMenu
{
    [Header("Main Text")]
    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI nameInputMessageText;

    [Header("Stat Panel")]
    public List<CharacterMenuStat> stats;

    [Header("Skill Panel")]
    public List<CharacterCreationSkillInfo> skills;

    [Header("Main Panels")]
    public GameObject raceSection;
    public GameObject statsSection;
    public GameObject skillsSection;

    [Header("Category Buttons")]
    public List<CharacterMenuCategoryButton> categoryButtons;

    [Header("Name Stuff")]
    public TMP_InputField inputNameInput;

    [Header("Race Stuff")]
    public CharacterFaceDisplay characterFaceDisplay;
    public GameObject raceButtons;
    public List<Image> colorButtonImages;
    public List<Color> startingColors;
    public Image finishCharacterButtonImage;

    [Header("Pips Stuff")]
    public PipsSelectionIndicator pipsSelectionIndicatorRaces;
    public PipsSelectionIndicator pipsSelectionIndicatorFaces;

    [Header("Back Button Stuff")]
    public GameObject backButton;

    [Header("Starting Ability Settings")]
    public Image raceInfoIcon;
    public TextMeshProUGUI raceInfoDescription;
    public TextMeshProUGUI raceInfoBonusStatsText;

    public List<Image> raceInfoAbilityIcons;
    public List<TextMeshProUGUI> raceInfoAbilityDescriptions;
    public Image raceInfoAbilitySkillIcon;

    [Header("Advanced Color Settings")]
    public GameObject colorPanel;
    public CharacterFaceDisplay colorCharacterFaceDisplay;
    public List<CustomizationColorButton> customizationColorButtons;

    [Header("Advanced Face Settings")]
    public GameObject customFaceButton;
    public GameObject customFacePanel;
    public CharacterFaceDisplay customCharacterFaceDisplay;

    public GameObject howToCustomFacePanel;
    public TextMeshProUGUI currentCustomFacePageText;

    [Header("Confirmation Settings")]
    public GameObject confirmationPanel;
    public TextMeshProUGUI confirmationInfoText;
    public CharacterFaceDisplay confirmationCharacterFaceDisplay;

    [Header("Text Cutscene Category")]
    public TextCutsceneInfo textCutscene;

    private Character currentCharacter;
    private RaceInfo chosenRace;

    /// <summary>
    /// Index into the race database, used for next/back cycling, random rolls and the race pips.
    /// ChangeRace and ButtonChangeRace do not update it.
    /// </summary>
    private int currentRace;
    /// <summary>
    /// Face index from 0 to 5. Six faces are hard-coded in cycling, randomizing and the pips.
    /// </summary>
    private int currentFace;
    /// <summary>
    /// Selected info tab: 0 race, 1 skills, 2 main stats, 3 bonus stats. Any other value shows no
    /// tab.
    /// </summary>
    private int currentStatCategory;

    /// <summary>
    /// Set by ButtonOpenColorPanel and read by UpdateColor.
    /// </summary>
    private int currentColorChoosing; // 0 - a, 1 - b, 2 - c
    private Color chosenColorA;
    private Color chosenColorB;
    private Color chosenColorC;

    private CharacterCreationMenuMode mode;
    /// <summary>
    /// Makes the intro cutscene play only on the first CreateNew start after Initialize.
    /// </summary>
    private bool _hasseencutscene;

    public void Initialize() {
        _hasseencutscene = false;

        // Roster slot 0 is the character being built, and MenuManager's current character is
        // pointed at the same object.
        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[0]);
        currentCharacter = Singleton<SaveFile>.Instance.characterRoster[0];

        // RandomRace reaches ChangeRace, which sets chosenRace. RandomName needs chosenRace for a
        // race-specific name, so it has to come after.
        RandomRace();

        RandomFace();
        ButtonRandomColors();

        RandomName();
    }

    public void StartMenu(CharacterCreationMenuMode mode) {
        currentMenuLayer = 1;
        this.mode = mode;
        this.gameObject.SetActive(true);
        backButton.SetActive(true);

        // Only EditCharacter and ChangeRace reload the race, face and colours from the character.
        // CreateNew keeps what Initialize rolled. Any other mode throws.
        switch(mode)
        {
            case CharacterCreationMenuMode.CreateNew:
                if (!_hasseencutscene)
                {
                    _hasseencutscene = true;
                    Singleton<MenuManager>.Instance.textCutsceneMenu.StartCutscene(textCutscene);
                }

                raceButtons.SetActive(true);
                break;

            case CharacterCreationMenuMode.EditCharacter:
                currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
                // Editing does not set currentRace, and the race buttons are hidden so the race
                // can't change here.
                chosenRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);

                currentFace = currentCharacter.characterFaceNumber;
                chosenColorA = currentCharacter.faceColorA;
                chosenColorB = currentCharacter.faceColorB;
                chosenColorC = currentCharacter.faceColorC;

                characterNameText.text = currentCharacter.GetName();
                raceButtons.SetActive(false);
                break;

            case CharacterCreationMenuMode.ChangeRace:
                // Back is hidden in this mode. currentRace is looked up in the database so
                // next/back cycling starts from the character's own race.
                backButton.SetActive(false);

                currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
                chosenRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);
                currentRace = Singleton<CharacterMaker>.Instance.characterRaceDatabase.IndexOf(chosenRace);

                currentFace = currentCharacter.characterFaceNumber;
                chosenColorA = currentCharacter.faceColorA;
                chosenColorB = currentCharacter.faceColorB;
                chosenColorC = currentCharacter.faceColorC;

                characterNameText.text = currentCharacter.GetName();
                raceButtons.SetActive(true);
                break;

            default:
                throw new Exception("Wot in tarnation?");
        }

        foreach (CustomizationColorButton c in customizationColorButtons)
        {
            c.UpdateButton();
        }

        confirmationPanel.SetActive(false);
        colorPanel.SetActive(false);
        customFacePanel.SetActive(false);
        howToCustomFacePanel.SetActive(false);

        // UpdateMenu runs after the sub-panels are closed, so the screen opens on the main layer
        // with the last chosen tab.
        UpdateMenu();

        customFaceButton.SetActive(true);
        // The custom face button is hidden whenever ModdingManager reports custom content
        // disabled.
        if(ModdingManager.IsCustomContentDisabled()) {
            customFaceButton.SetActive(false);
        }
    }

    public override void GoBackOneStep()
    {
        // Each open sub-panel is closed before the base step, and several can close in one call.
        if(confirmationPanel.activeInHierarchy)
        {
            ButtonConfirmNo();
        }

        if (colorPanel.activeInHierarchy)
        {
            ButtonCloseColorPanel();
        }

        if (customFacePanel.activeInHierarchy)
        {
            ButtonCloseCustomFacePanel();
        }

        if (howToCustomFacePanel.activeInHierarchy)
        {
            ButtonCloseHowToCustomFacePanel();
        }

        base.GoBackOneStep();
    }

    public override void UpdateLayers()
    {
        // Layer 1 is the main screen. Any of the confirmation, colour or custom face panels makes
        // it 2, and the custom face help panel makes it 3, since that check comes last.
        currentMenuLayer = 1;

        if (confirmationPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }

        if(colorPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }

        if(customFacePanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }

        if(howToCustomFacePanel.activeInHierarchy)
        {
            currentMenuLayer = 3;
        }
    }

    public void Update()
    {
        // Recomputed every frame so the layer follows whichever panels are active.
        UpdateLayers();
    }

    public void ChangeName() {
        string newName = inputNameInput.text;

        characterNameText.text = newName;
        // The typed name goes straight onto the character. UpdateMenu then turns the finish button
        // red while it is empty.
        currentCharacter.characterName = newName;

        UpdateMenu();
    }

    public void ChangeRace(RaceInfo raceInfo)
    {
        chosenRace = raceInfo;
        UpdateRace(raceInfo);
    }

    public void UpdateRace(RaceInfo raceInfo)
    {
        // The race ID is written to the character in every mode, but EditCharacter recomputes
        // nothing else.
        currentCharacter.characterRaceID = raceInfo.GetID();
        switch (mode)
        {
            case CharacterCreationMenuMode.CreateNew:
                // A new character is rebuilt for the new race through SetUpCharacter(0).
                currentCharacter.SetUpCharacter(0);
                break;

            case CharacterCreationMenuMode.ChangeRace:
                // An existing character is not rebuilt and only gets UpdateRacePerks(true).
                currentCharacter.UpdateRacePerks(true);
                break;

            case CharacterCreationMenuMode.EditCharacter:
                break;

            default:
                Debug.LogError("Mode \"" + mode.ToString() + "\" doesn't have update race set up.");
                break;
        }
        UpdateMenu();
    }

    public void ShowRaceInfo()
    {
        categoryButtons[0].ButtonOn();

        raceSection.SetActive(true);

        // This local hides the chosenRace field and reads the race from the character's ID, so it
        // also reflects hover previews made through UpdateRace.
        RaceInfo chosenRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);

        raceInfoIcon.sprite = chosenRace.raceIcon;
        string raceDescription = chosenRace.GetName().ToUpper() + "\n" + chosenRace.GetDescription(); 

        // Curly quote characters in the description are replaced by plain apostrophes before
        // display.
        raceDescription = raceDescription.Replace("”", "'");
        raceDescription = raceDescription.Replace("’", "'");

        raceInfoDescription.text = raceDescription;

        raceInfoBonusStatsText.text = LocalizationManager.Localize("CharacterCreationMenuMaxLifePerLevel") + " <color=green>" + chosenRace.maximumLifePerLevel.ToString("0") + "</color>";
        raceInfoBonusStatsText.text += "\n" + LocalizationManager.Localize("CharacterCreationMenuMaxBarrierPerLevel") + " <color=#00FFDE>" + chosenRace.maximumBarrierPerLevel.ToString("0") + "</color>";

        // The panel shows the race's second starting ability (index 1) and its first two starting
        // perks, so every race needs at least two of each.
        raceInfoAbilityIcons[0].sprite = chosenRace.startingAbilities[1].abilityInfo.abilityIcon;
        raceInfoAbilityIcons[1].sprite = chosenRace.startingPerks[0].perkIcon;
        raceInfoAbilityIcons[2].sprite = chosenRace.startingPerks[1].perkIcon;
        raceInfoAbilitySkillIcon.sprite = chosenRace.startingAbilities[1].abilityInfo.skillCategory.skillIcon;

        raceInfoAbilityDescriptions[0].text = chosenRace.startingAbilities[1].abilityInfo.GetName().ToUpper() + "\n" + chosenRace.startingAbilities[1].abilityInfo.GetDescription();
        raceInfoAbilityDescriptions[1].text = chosenRace.startingPerks[0].GetName().ToUpper() + "\n" + chosenRace.startingPerks[0].GetDescription();
        raceInfoAbilityDescriptions[2].text = chosenRace.startingPerks[1].GetName().ToUpper() + "\n" + chosenRace.startingPerks[1].GetDescription();
    }

    public void ShowBattleSkills()
    {
        categoryButtons[1].ButtonOn();
        skillsSection.SetActive(true);

        RaceInfo chosenRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);
        
        foreach(CharacterCreationSkillInfo characterSkillInfo in skills)
        {
            characterSkillInfo.gameObject.SetActive(false);
        }

        int skillButtonPosition = 0;

        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
        {
            // The skill with ID "level" is skipped, and the rest are packed into consecutive
            // slots, so the skill list must not outnumber the slots.
            if (Singleton<SkillDatabase>.Instance.skillDatabaseList[i].skillID == "level")
            {
                continue;
            }

            SkillInfo skillInfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            
            skills[skillButtonPosition].gameObject.SetActive(true);

            // Each slot gets the character's skill level, 0 as the third argument, and the race's
            // experience rate bonus for that skill.
            skills[skillButtonPosition].UpdateSkillInfo(skillInfo, currentCharacter.GetSkillLevel(skillInfo.skillID), 0, chosenRace.GetExpRateBonus(skillInfo.skillID));
            
            skillButtonPosition++;
        }
    }

    public void ShowMainStats()
    {
        categoryButtons[2].ButtonOn();
        statsSection.SetActive(true);

        foreach (CharacterMenuStat characterMenuStat in stats)
        {
            // All slots are blanked first, so any left over after the filtered stats stay empty.
            characterMenuStat.SetAsEmpty();
        }

        int statButtonPosition = 0;

        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
        {
            StatInfo statInfo = Singleton<StatDatabase>.Instance.statDatabaseList[i];

            // Only MainStat entries are shown, in database order.
            if (statInfo.statGroup != StatInfo.StatGroup.MainStat)
            {
                continue;
            }

            float value = currentCharacter.GetTotalStatFloat(statInfo.statID);
            string valueText = "";

            // Normal shows the integer total. Float shows at most one decimal, so 2.50 shows 2.5.
            // Percent multiplies by 100 with one fixed decimal, so 0.125 shows 12.5% and 0.1 shows
            // 10.0%.
            switch (statInfo.statDisplayType)
            {
                case StatDisplayType.Normal:
                    valueText = currentCharacter.GetTotalStatInt(statInfo.statID).ToString("0");
                    break;
                case StatDisplayType.Float:
                    valueText = value.ToString("0.#");
                    break;
                case StatDisplayType.Percent:
                    valueText = (value * 100f).ToString("0.0") + "%";
                    break;
            }

            stats[statButtonPosition].UpdateStat(statInfo, value, valueText);

            statButtonPosition++;
        }
    }

    public void ShowBonusStats()
    {
        categoryButtons[3].ButtonOn();
        statsSection.SetActive(true);
        
        foreach (CharacterMenuStat cMenuStat in stats)
        {
            cMenuStat.SetAsEmpty();
        }

        int statButtonPosition = 0;

        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
        {
            StatInfo statInfo = Singleton<StatDatabase>.Instance.statDatabaseList[i];

            // Only BonusStat entries are shown, in the same slots the main stats use.
            if (statInfo.statGroup != StatInfo.StatGroup.BonusStat)
            {
                continue;
            }

            float value = currentCharacter.GetTotalStatFloat(statInfo.statID);
            string valueText = "";

            switch (statInfo.statDisplayType)
            {
                case StatDisplayType.Normal:
                    valueText = currentCharacter.GetTotalStatInt(statInfo.statID).ToString("0");
                    break;
                case StatDisplayType.Float:
                    valueText = value.ToString("0.#");
                    break;
                case StatDisplayType.Percent:
                    // Bonus percents drop a trailing zero, so 0.1 shows 10%, while the main stats
                    // show 10.0%.
                    valueText = (value * 100f).ToString("0.#") + "%";
                    break;
            }

            stats[statButtonPosition].UpdateStat(statInfo, value, valueText);

            statButtonPosition++;
        }
    }

    public void UpdateMenu()
    {
        // A nonempty name makes the finish button blue and clears the warning. An empty one makes
        // it red and shows the localized name-required message.
        finishCharacterButtonImage.color = (currentCharacter.characterName.Length > 0) ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;

        nameInputMessageText.text = (currentCharacter.characterName.Length > 0) ? "" : "<color=red>" + LocalizationManager.Localize("NameInputNameRequired");

        // Every section and tab button is switched off, then the Show method for
        // currentStatCategory switches its own back on.
        raceSection.SetActive(false);
        skillsSection.SetActive(false);
        statsSection.SetActive(false);

        foreach(CharacterMenuCategoryButton cmcb in categoryButtons)
        {
            cmcb.ButtonOff();
        }

        colorButtonImages[0].color = chosenColorA;
        colorButtonImages[1].color = chosenColorB;
        colorButtonImages[2].color = chosenColorC;

        switch (currentStatCategory)
        {
            case 0:
                ShowRaceInfo();
                break;
            case 1:
                ShowBattleSkills();
                break;
            case 2:
                ShowMainStats();
                break;
            case 3:
                ShowBonusStats();
                break;
        }

        pipsSelectionIndicatorRaces.UpdateIndicator(currentRace, Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count);
        // The face pips are drawn for six faces.
        pipsSelectionIndicatorFaces.UpdateIndicator(currentFace, 6);

        UpdateCustomFacePageNumber();
        UpdatePlayerName();
        // UpdateFaces copies the face index and colours onto the character, so the selection
        // fields reach the character only when UpdateMenu runs.
        UpdateFaces();
    }

    public void UpdatePlayerName() {
        RaceInfo chosenRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);
        string characterName = currentCharacter.characterName;

        string confirmationInfoTextString = LocalizationManager.Localize("CharacterCreationMenuConfirmationInfo1") + "\n" + LocalizationManager.Localize("CharacterCreationMenuConfirmationInfo2");

        // Fills the {characterName} and {raceName} placeholders in the localized confirmation
        // text.
        confirmationInfoTextString = confirmationInfoTextString.Replace("{characterName}", characterName);
        confirmationInfoTextString = confirmationInfoTextString.Replace("{raceName}", chosenRace.GetName());

        confirmationInfoText.text = confirmationInfoTextString;
    }

    public void UpdateFaces() {
        currentCharacter.characterFaceNumber = currentFace;

        currentCharacter.faceColorA = chosenColorA;
        currentCharacter.faceColorB = chosenColorB;
        currentCharacter.faceColorC = chosenColorC;

        // All four face displays redraw from the same character, so the main view and the colour,
        // custom face and confirmation panels stay in step.
        characterFaceDisplay.GetCharactersFace(currentCharacter);
        colorCharacterFaceDisplay.GetCharactersFace(currentCharacter);
        customCharacterFaceDisplay.GetCharactersFace(currentCharacter);
        confirmationCharacterFaceDisplay.GetCharactersFace(currentCharacter);
    }

    public void UpdateColor(Color newColor)
    {
        // Picking a colour blanks customFaceID, just as face and race changes do.
        currentCharacter.customFaceID = "";

        // Any value other than 0 to 2 changes no colour but still redraws.
        switch(currentColorChoosing)
        {
            case 0:
                chosenColorA = newColor;
                break;
            case 1:
                chosenColorB = newColor;
                break;
            case 2:
                chosenColorC = newColor;
                break;
        }

        UpdateMenu();
    }

    private void UpdateCustomFacePageNumber()
    {
        currentCustomFacePageText.text = Singleton<ModdingUIManager>.Instance.GetCurrentCustomFacePageString();
    }

    public void ButtonShowRaceInfo()
    {
        currentStatCategory = 0;
        UpdateMenu();
    }

    public void ButtonShowSkills()
    {
        currentStatCategory = 1;
        UpdateMenu();
    }

    public void ButtonShowMainStats()
    {
        currentStatCategory = 2;
        UpdateMenu();
    }

    public void ButtonShowBonusStats()
    {
        currentStatCategory = 3;
        UpdateMenu();
    }
    
    public void ButtonChangeRace(string raceID)
    {
        // The race is looked up by ID and chosen without touching currentRace.
        currentCharacter.customFaceID = "";
        ChangeRace(Singleton<CharacterMaker>.Instance.GetRace(raceID));
    }

    public void ButtonChangeFace(int faceID)
    {
        currentFace = faceID;
        currentCharacter.customFaceID = "";

        UpdateMenu();
    }


    public void ButtonChangeRaceNext()
    {
        // Next wraps from the last race to 0. Example: with 5 races, index 4 becomes 0.
        currentRace++;
        if (currentRace >= Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count)
        {
            currentRace = 0;
        }

        currentCharacter.customFaceID = "";
        ChangeRace(Singleton<CharacterMaker>.Instance.characterRaceDatabase[currentRace]);
    }

    public void ButtonChangeRaceBack()
    {
        currentRace--;
        if (currentRace < 0)
        {
            // Back wraps from 0 to the last race. Example: with 5 races, index 0 becomes 4.
            currentRace = Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count - 1;
        }

        currentCharacter.customFaceID = "";
        ChangeRace(Singleton<CharacterMaker>.Instance.characterRaceDatabase[currentRace]);
    }

    public void ButtonChangeFaceNext()
    {
        currentFace++;
        // Face cycling wraps within 0 to 5 in both directions.
        if (currentFace >= 6)
        {
            currentFace = 0;
        }

        currentCharacter.customFaceID = "";
        UpdateMenu();
    }

    public void ButtonChangeFaceBack()
    {
        currentFace--;
        if (currentFace < 0)
        {
            currentFace = 5;
        }

        currentCharacter.customFaceID = "";
        UpdateMenu();
    }

    public void ButtonGetRaceInfo()
    {
        // Describes chosenRace, which can differ from a race that is only previewed by hover.
        Singleton<MenuManager>.Instance.descriptionMenu.DisplayRaceDescription(chosenRace);
    }

    public void ButtonOpenColorPanel(int colorTypeID)
    {
        currentColorChoosing = colorTypeID;
        colorPanel.SetActive(true);
    }

    public void ButtonCloseColorPanel()
    {
        colorPanel.SetActive(false);
        // Closing redraws so the picked colours show, then restores the earlier button mapping.
        UpdateMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonOpenCustomFacePanel()
    {
        // The custom face buttons and page label refresh before the panel is shown.
        Singleton<ModdingUIManager>.Instance.UpdateCustomFaceButtons();
        UpdateCustomFacePageNumber();

        customFacePanel.SetActive(true);
    }

    public void ButtonCloseCustomFacePanel()
    {
        customFacePanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonChangeCustomFacePageNext()
    {
        Singleton<ModdingUIManager>.Instance.CustomFacesPageNext();
        UpdateCustomFacePageNumber();
    }

    public void ButtonChangeCustomFacePageBack()
    {
        Singleton<ModdingUIManager>.Instance.CustomFacesPageBack();
        UpdateCustomFacePageNumber();
    }

    public void ButtonOpenHowToCustomFacePanel()
    {
        // The help panel and the custom face panel swap: opening one closes the other.
        ButtonCloseCustomFacePanel();
        howToCustomFacePanel.SetActive(true);
    }

    public void ButtonCloseHowToCustomFacePanel()
    {
        howToCustomFacePanel.SetActive(false);
        ButtonOpenCustomFacePanel();
    }

    public void ButtonHandleBack()
    {
        // In EditCharacter, back confirms the edit. In ChangeRace it does nothing, since the race
        // change must be confirmed. CreateNew returns to world settings.
        switch (mode)
        {
            case CharacterCreationMenuMode.EditCharacter:
                ButtonConfirmCharacter();
                break;

            case CharacterCreationMenuMode.ChangeRace:
                break;

            default:
                ButtonBack();
                break;
        }
    }

    public void ButtonBack()
    {
        Singleton<MenuManager>.Instance.GoToMenu("WorldSettingsMenu", 0);
    }

    public void ButtonConfirmCharacter()
    {
        // Confirming is blocked while the name is empty. Editing skips the confirmation panel and
        // finishes at once.
        if(currentCharacter.characterName.Length <= 0) {
            return;
        }

        if (mode == CharacterCreationMenuMode.EditCharacter)
        {
            ButtonConfirmYes();
            return;
        }

        confirmationPanel.SetActive(true);
    }

    public void ButtonConfirmYes()
    {
        confirmationPanel.SetActive(false);

        switch (mode)
        {
            case CharacterCreationMenuMode.CreateNew:
                // Only a new character gets ApplyStartingStuff, on roster slot 0, before moving on
                // to guild creation. Any other mode throws.
                Singleton<SaveFile>.Instance.characterRoster[0].ApplyStartingStuff();

                Singleton<MenuManager>.Instance.GoToMenu("GuildCreationMenu");
                break;

            case CharacterCreationMenuMode.EditCharacter:
                Singleton<MenuManager>.Instance.GoToMenu("CharacterMenu");
                break;

            case CharacterCreationMenuMode.ChangeRace:
                Singleton<MenuManager>.Instance.GoToMenu("GodsShrineMenu");
                break;

            default:
                throw new Exception("Wot in tarnation?");
        }
    }

    public void ButtonConfirmNo()
    {
        confirmationPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonRandomName()
    {
        RandomName();
        Singleton<AudioManager>.Instance.PlaySound("diceroll");
    }

    private void RandomName()
    {
        inputNameInput.text = GetRandomName();
        ChangeName();
    }

    public void ButtonRandomRace()
    {
        RandomRace();
        Singleton<AudioManager>.Instance.PlaySound("diceroll");
    }

    private void RandomRace()
    {
        // Editing keeps the race, so a random roll does nothing.
        if (mode == CharacterCreationMenuMode.EditCharacter)
        {
            return;
        }

        int oldRace = currentRace;
        currentRace = UnityEngine.Random.Range(0, Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count);

        // If the roll repeats the current index, it steps one way or the other and wraps, so the
        // race changes whenever there are at least two. Example: with 4 races, old 3, a roll of 3
        // stepped +1 gives 4, which wraps to 0.
        if (currentRace == oldRace)
        {
            currentRace = oldRace + ((UnityEngine.Random.value <= 0.5F) ? -1 : 1);
            if (currentRace < 0)
            {
                currentRace = Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count - 1;
            }

            if (currentRace >= Singleton<CharacterMaker>.Instance.characterRaceDatabase.Count)
            {
                currentRace = 0;
            }
        }

        ChangeRace(Singleton<CharacterMaker>.Instance.characterRaceDatabase[currentRace]);
    }

    public void ButtonRandomFace()
    {
        RandomFace();
        Singleton<AudioManager>.Instance.PlaySound("diceroll");
    }

    private void RandomFace()
    {
        int faceCount = 6;
        int oldFace = currentFace;
        int newFace = UnityEngine.Random.Range(0, faceCount);

        // Same repeat-avoiding roll over six faces. Example: old 0, roll 0, stepped -1 gives -1,
        // which wraps to 5.
        if (newFace == oldFace)
        {
            newFace = oldFace + ((UnityEngine.Random.value <= 0.5F) ? -1 : 1);
            if (newFace < 0)
            {
                newFace = faceCount - 1;
            }

            if (newFace >= faceCount)
            {
                newFace = 0;
            }
        }

        // ButtonChangeFace stores the face, blanks customFaceID and redraws.
        ButtonChangeFace(newFace);
    }

    private void RandomColors()
    {
        chosenColorA = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        chosenColorB = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        chosenColorC = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();

        // All three colours come from separate database draws before a single redraw.
        UpdateMenu();
    }

    public void ButtonRandomColors()
    {
        RandomColors();
        Singleton<AudioManager>.Instance.PlaySound("diceroll");
    }

    public void ButtonRandomAll()
    {
        // These colours are not redrawn here. ChangeRace and ButtonChangeFace both call
        // UpdateMenu, which shows them. The name is not re-rolled.
        chosenColorA = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        chosenColorB = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        chosenColorC = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();

        RandomRace();
        RandomFace();

        Singleton<AudioManager>.Instance.PlaySound("diceroll");
    }

    public string GetRandomName()
    {
        // Names come from chosenRace, so a race must have been chosen first.
        return chosenRace.GetRandomName();
    }

    public void ButtonOpenNameInputMenu()
    {
        Singleton<MenuManager>.Instance.nameInputMenu.TurnOnMenu();
        // The name menu starts with the name currently shown on the label.
        Singleton<MenuManager>.Instance.nameInputMenu.SetName(characterNameText.text);
    }
}
