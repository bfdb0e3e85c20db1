/*
 * Routes the whole menu system. GoToMenu looks a menu ID up among the MenuInfo entries, closes
 * every special menu and opens the target by ID. It then sets the currency and overview panels,
 * weather, background and music from that MenuInfo. It records the current and previous IDs, the
 * back menu and the pressed button's index, which GoToBackMenu and GoToLastMenu use to return. It
 * also holds selection state that other menus set and read, such as location, location node,
 * character, utility loadouts and slot, plus helpers that format prices and EP changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

public class MenuManager : Singleton<MenuManager>
{
    /// <summary>
    /// True only while CloseAllSpecialMenus runs its sweep, and false again once it finishes.
    /// </summary>
    public bool IsClosingAllSpecialMenus { get; private set; }

    public List<MenuInfo> menusDatabaseList;
    /// <summary>
    /// Maps each MenuInfo's name to that entry; GoToMenu looks menu IDs up here, so an ID must
    /// equal a MenuInfo name.
    /// </summary>
    public Dictionary<string, MenuInfo> menusDatabaseDictionary;
    bool hasInitializedBefore = false;
    bool gameWindowLastFocused;

    /// <summary>
    /// While false, GoToMenu returns at once; set through EnableEnterNewMenu.
    /// </summary>
    private bool canEnterANewMenu = true;
    /// <summary>
    /// CanMakeMenuInput combines this with the name input field's focus.
    /// </summary>
    private bool canMakeMenuInput = true;

    public List<MenuSetting> menuSettings;

    [Space(10)]
    public SelectionCursor selectionCursor;
    public TransitionBackground transitionBackground;
    public GameObject background;
    public List<CanvasScaler> menuCanvasScalers;
    public GameObject fpsCounter;

    //-----------Menus-----------
    //Special menus
    [Space(10)]
    public DescriptionMenu descriptionMenu;
    public TextCutsceneMenu textCutsceneMenu;
    public TitleMenu titleMenu;
    public WorldSettingsMenu worldSettingsMenu;
    public CharacterCreationMenu characterCreationMenu;
    public GuildCreationMenu guildCreationMenu;
    public NameInputMenu nameInputMenu;

    //Home
    public HomeMenu homeMenu;

    //Shopping District
    public ShoppingDistrictMenu shoppingDistrictMenu;

    //Gods
    public GodsShrineMenu godsShrineMenu;

    //Inventory
    public InventoryViewMenu inventoryViewMenu;

    //Roster
    public RosterMenu rosterMenu;
    public CharacterStatsMenu characterStatsMenu;
    public AbilityMenu abilityMenu;
    public PerksMenu perksMenu;
    public ExpeditionMenu expeditionMenu;
    public GuildChessboardMenu guildChessboardMenu;
    public EquipmentMenu equipmentMenu;
    public ItemUtilityEquipMenu itemUtilityEquipMenu;
    public UpgradingEquipmentMenu upgradingEquipmentMenu;
    public DismantlingMenu dismantlingMenu;
    public CurrencyPanel currencyPanel;
    public OverviewPanel overviewPanel;

    //Other
    public TavernMenu tavernMenu;
    public SkillTrainingMenu skillTrainingMenu;
    public QuestMenu questMenu;
    public AchievementMenu achievementMenu;
    public BeastiaryMenu beastiaryMenu;

    //Shops
    public BarteringMenu barteringMenu;
    public ItemQuantityMenu itemQuantityMenu;

    //Dungeons
    public DungeonSelectMenu dungeonSelectMenu;
    public DungeonViewMenu dungeonViewMenu;
    public DungeonResultsMenu dungeonResultsMenu;
    public DungeoningMenu dungeoningMenu;

    //Utility
    public ChangeCharacterMenu changeCharacterMenu;
    public ChangeUtilityPackMenu changeUtilityPackMenu;
    public TutorialMenu tutorialMenu;

    public ExtraInfoMenu extraInfoMenu;
    public ExpeditionPointsChangePanel epChangePanel;

    //Options
    public OptionsMenu optionsMenu;
    public CreditsMenu creditsMenu;
    public QuitMenu quitMenu;

    //camera
    [Space(10)]
    public CameraController cameraController;
    public GameObject mapObject;
    public Transform cameraPositionHome;
    public Transform cameraPositionDungeons;
    public Transform cameraPositionShoppingDistrict;
    public Transform cameraPositionGodShrinesStart;
    public Transform cameraPositionGodShrines;
    public List<Transform> godShrineLookatTargets;

    public List<AudioListener> audioListeners; 

    //-----------additional icons----------
    [Space(10)]
    public Sprite emptySprite;
    public Sprite currencySprite;
    public Sprite epDiffPositiveArrow;
    public Sprite epDiffNegativeArrow;
    public Sprite epDiffEqualSprite;
    public List<GameObject> godShrineTownButtons;

    MenuInfo currentMenu;
    string currentMenuID;
    /// <summary>
    /// The menu ID that was current before the latest GoToMenu; several cases compare it with
    /// GodsShrineMenu, and GoToLastMenu returns to it.
    /// </summary>
    string lastMenuID;

    //-----------select button for controller----------
    GameObject lastSelectedButton;

    //-----------button color----------
    public Color32 buttonBlueColor;
    public Color32 buttonRedColor;
    public Color32 buttonGreenColor;
    public Color32 buttonYellowColor;
    public Color32 buttonGreyColor;
    public Color epDiffPositiveColor;
    public Color epDiffNegativeColor;
    public Color currencyColor;

    //last button that was pressed
    int lastButtonPressed = 0;

    //last menu that is primary one
    MenuInfo backMenu;

    LocationInfo currentLocation;
    LocationNodeInfo currentLocationNode;
    Character currentCharacter;
    /// <summary>
    /// -1 means no loadout chosen yet; the getters then fall back to 0 and 1.
    /// </summary>
    int currentUtilityLoadout = -1;
    int secondUtilityLoadout = -1;
    int currentUtilitySlot = -1;

    public List<TMP_InputField> inputFields;

    /// <summary>
    /// One shared instance that GetEPDifference overwrites and returns on each call.
    /// </summary>
    EPDifferenceTypeInfo epDifferenceTypeInfoMain;

    /// <summary>
    /// Replaced on every GoToMenu by a fresh Character named ComparisonCharacter and flagged
    /// isEPClone.
    /// </summary>
    Character uiCharacter;

    /// <summary>
    /// Set true when HomeMenu opens and false when TitleMenu opens.
    /// </summary>
    bool inASaveFile = false;

    /// <summary>
    /// Builds menusDatabaseDictionary from menusDatabaseList and creates the shared EP difference
    /// holder. Dictionary.Add throws if two MenuInfo entries share a name.
    /// </summary>
    public void InitializeMenus()
    {
        if (hasInitializedBefore)
        {
            return;
        }

        menusDatabaseDictionary = new Dictionary<string, MenuInfo>();

        foreach (MenuInfo menuInfo in menusDatabaseList)
        {
            menusDatabaseDictionary.Add(menuInfo.name, menuInfo);
        }

        epDifferenceTypeInfoMain = new EPDifferenceTypeInfo();
    }

    void Update()
    {
        // Keeps the previous selection when the EventSystem has none, so lastSelectedButton holds
        // the last object that was selected.
        if (EventSystem.current.currentSelectedGameObject != null)
        {
            lastSelectedButton = EventSystem.current.currentSelectedGameObject;
        }

        // Volume is full while the window is focused; when unfocused, muteWhileUnfocusedOption in
        // the save chooses 0 or 1.
        if (Application.isFocused)
        {
            AudioListener.volume = 1;
        }
        else
        {
            AudioListener.volume = Singleton<SaveFile>.Instance.muteWhileUnfocusedOption ? 0 : 1;
        }
    }

    /// <summary>
    /// Handles a back press by taking the first case that applies: close the tutorial; otherwise
    /// hide tooltips, then close the overview panel, else the description menu, else ask the
    /// current main menu to step back. The early returns mean only one layer closes per press.
    /// </summary>
    void GoBack()
    {
        Singleton<AudioManager>.Instance.PlaySound("menupress");
        
        if (tutorialMenu.gameObject.activeInHierarchy)
        {
            tutorialMenu.CloseMenu();
            return;
        }

        Singleton<TooltipMenu>.Instance.TurnOffTooltips();

        if (overviewPanel.IsPanelOn())
        {
            overviewPanel.ButtonMainButton();
            return;
        }

        if (descriptionMenu.gameObject.activeInHierarchy)
        {
            descriptionMenu.ButtonCloseMenu();
            return;
        }

        if (GetCurrentMainMenu() != null)
        {
            GetCurrentMainMenu().GoBackOneStep();
        }
    }

    /// <summary>
    /// Reports a MenuBack button-down from the Rewired player. It returns false while a tracked
    /// input field has focus, so typing does not count as back, and false when ButtonMappingManager
    /// has no instance.
    /// </summary>
    bool CheckBackInput()
    {
        if (IsAnInputFieldFocused())
        {
            return false;
        }

        if (ButtonMappingManager.Instance != null && ButtonMappingManager.Instance.Player.GetButtonDown("MenuBack"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only fields that are both active in the hierarchy and focused count.
    /// </summary>
    public bool IsAnInputFieldFocused()
    {
        foreach (TMP_InputField inputField in inputFields)
        {
            if (inputField.gameObject.activeInHierarchy && inputField.isFocused)
            {
                return true;
            }
        }

        return false;
    }

    public bool CanEnterANewMenu()
    {
        return canEnterANewMenu;
    }

    public string GetCurrentMenuID()
    {
        return currentMenuID;
    }
    
    public void EnableEnterNewMenu(bool enable)
    {
        canEnterANewMenu = enable;
    }

    bool CanMakeMenuInput()
    {
        // A focused name input field blocks menu input whatever canMakeMenuInput says.
        if (NameInputMenu.Instance != null && NameInputMenu.Instance.nameInputField.isFocused)
        {
            return false;
        }

        return canMakeMenuInput;
    }

    public void EnableMenuInput(bool enable)
    {
        canMakeMenuInput = enable;
    }

    /// <summary>
    /// Does nothing while canEnterANewMenu is false; otherwise opens the menu named menuID and
    /// applies its MenuInfo settings.
    /// </summary>
    public void GoToMenu(string menuID, int lastButtonPressed = 0)
    {
        if(!canEnterANewMenu)
        {
            return;
        }

        InitializeMenus();

        // Indexing throws KeyNotFoundException if no MenuInfo has this name.
        currentMenu = menusDatabaseDictionary[menuID];

        // lastMenuID has to be taken before currentMenuID is overwritten, because the cases below
        // compare it with GodsShrineMenu.
        lastMenuID = currentMenuID;
        currentMenuID = menuID;

        if(currentMenu.playMenuTransition)
        {
            transitionBackground.Flash();
        }
        // Stored so GoToBackMenu and GoToLastMenu can pass the same button index back.
        this.lastButtonPressed = lastButtonPressed;
        // The map is hidden by default; only the home, shopping district, shrine and dungeon
        // select cases turn it back on.
        mapObject.SetActive(false);
        // The back menu comes from the MenuInfo and may be null, in which case GoToBackMenu does
        // nothing.
        SetBackMenu(currentMenu.backMenu != null ? currentMenu.backMenu : null);

        // Everything is closed first, so after the switch only the target menu's own objects are
        // on.
        CloseAllSpecialMenus();

        SetControlsGuide(currentMenu.controlsGuideType);

        // A new comparison character per navigation, returned by GetUICharacter.
        uiCharacter = new Character();
        uiCharacter.characterName = "ComparisonCharacter";
        uiCharacter.isEPClone = true;

        Singleton<TooltipMenu>.Instance.TurnOffTooltips();

        // An ID with no case here opens no menu object, but still goes through the panel, weather,
        // background and music steps below.
        switch (menuID)
        {
            case "WorldSettingsMenu":
                worldSettingsMenu.TurnOnMenu();
                break;

            case "WorldSettingsMenuEdit":
                worldSettingsMenu.TurnOnEditMenu();
                break;

            case "CharacterCreationHomeMenu":
                characterCreationMenu.StartMenu(CharacterCreationMenuMode.CreateNew);
                break;

            case "CharacterEditMenu":
                characterCreationMenu.StartMenu(CharacterCreationMenuMode.EditCharacter);
                break;

            case "CharacterChangeRaceMenu":
                characterCreationMenu.StartMenu(CharacterCreationMenuMode.ChangeRace);
                break;

            case "GuildCreationMenu":
                guildCreationMenu.StartMenu(true);
                break;

            case "GuildEditMenu":
                guildCreationMenu.StartMenu(false);
                break;

            case "TitleMenu":
                // Leaving the save: clears the save flag, and ClearCurrents resets both utility
                // loadout choices to unset.
                SetSaveFileStatus(false);

                titleMenu.TurnOnMenu();
                ClearCurrents();
                break;
            case "HomeMenu":
                SetSaveFileStatus(true);

                TurnOffMenu();
                homeMenu.StartMenu();
                mapObject.SetActive(true);

                // Arriving from the shrine view adds a flash and passes true to ViewNewLocation;
                // any other origin passes false.
                if(lastMenuID == "GodsShrineMenu")
                {
                    transitionBackground.Flash();
                    cameraController.ViewNewLocation(cameraPositionHome, true);
                }
                else
                {
                    cameraController.ViewNewLocation(cameraPositionHome, false);
                }
                break;
            case "ShoppingDistrictMenu":
                TurnOffMenu();
                shoppingDistrictMenu.TurnOnMenu();
                mapObject.SetActive(true);

                if (lastMenuID == "GodsShrineMenu")
                {
                    transitionBackground.Flash();
                    cameraController.ViewNewLocation(cameraPositionShoppingDistrict, true);
                }
                else
                {
                    cameraController.ViewNewLocation(cameraPositionShoppingDistrict, false);
                }
                break;
            case "GodsShrineMenu":
                TurnOffMenu();
                godsShrineMenu.TurnOnMenu();
                mapObject.SetActive(true);
                // The shrine view moves the camera straight to its start position.
                cameraController.MoveToInstantly(cameraPositionGodShrinesStart);
                break;
            case "RosterMenu":
                rosterMenu.StartMenu();
                break;
            case "CharacterMenu":
                characterStatsMenu.TurnOnMenu();
                break;
            case "AbilityMenu":
                abilityMenu.TurnOnMenu();
                break;
            case "PerksMenu":
                perksMenu.TurnOnMenu();
                break;
            case "ExpeditionsMenu":
                expeditionMenu.TurnOnMenu();
                break;
            case "GuildChessboardMenu":
                guildChessboardMenu.TurnOnMenu();
                break;
            case "InventoryMenu":
                inventoryViewMenu.TurnOnMenu();
                break;
            case "EquipmentMenu":
                equipmentMenu.TurnOnMenu();
                break;
            case "ItemUtilityEquipMenu":
                itemUtilityEquipMenu.TurnOnMenu();
                break;
            case "UpgradeEquipmentMenu":
                upgradingEquipmentMenu.TurnOnMenu();
                break;
            case "DismantlingMenu":
                dismantlingMenu.TurnOnMenu();
                break;
            // Both shop IDs open the same bartering menu.
            case "SHOPPING":
            case "SHOPPINGTOWN":
                barteringMenu.TurnOnMenu();
                break;
            case "ITEMQUANTITY":
                // CloseAllSpecialMenus has just turned the inventories off; both panels are shown
                // again with their buttons disabled before the quantity menu starts.
                InventoryMenuManager.Instance.leftInventoryMenu.gameObject.SetActive(true);
                InventoryMenuManager.Instance.rightInventoryMenu.gameObject.SetActive(true);
                InventoryMenuManager.Instance.ActivateAllInventoryButtons(false);
                itemQuantityMenu.StartMenu();
                break;
            case "TAVERN":
                tavernMenu.TurnOnMenu();
                break;
            case "SKILLTRAINING":
                skillTrainingMenu.TurnOnMenu();
                break;
            case "QUESTS":
                questMenu.TurnOnMenu();
                break;
            case "ACHIEVEMENTS":
                achievementMenu.TurnOnMenu();
                break;
            case "BEASTIARY":
                beastiaryMenu.TurnOnMenu();
                break;
            case "EXTRAINFO":
                extraInfoMenu.TurnOnMenu();
                break;
            //Dungeon Selection Menu
            case "DungeonSelectMenu":
                if (lastMenuID == "GodsShrineMenu")
                {
                    transitionBackground.Flash();
                }

                dungeonSelectMenu.TurnOnMenu();
                mapObject.SetActive(true);
                break;
            //Dungeon View Menu
            case "DungeonViewMenu":
                dungeonViewMenu.TurnOnMenu();
                break;
            //Dungeon Results Menu
            case "DungeonResultsMenu":
                dungeonResultsMenu.TurnOnMenu();
                break;
            //Dungeoning Menu
            case "DUNGEONING":
                dungeoningMenu.TurnOnMenu();
                break;

            case "TitleCreditsMenu":
                creditsMenu.TurnOnMenu(false);
                break;
            case "CreditsMenu":
                creditsMenu.TurnOnMenu(true);
                break;
        }

        // The currency and overview panels both follow viewCurrencyAmount.
        currencyPanel.TurnOnMenu(currentMenu.viewCurrencyAmount, false);
        if (currentMenu.viewCurrencyAmount)
        {
            overviewPanel.TurnOnMenu();
        }
        else
        {
            overviewPanel.TurnOffMenu();
        }

        Singleton<TownManager>.Instance.SetWeather(currentMenu);

        // All backgrounds are hidden first. Then every setting whose ID matches the menu's
        // menuSettingID is shown in its color, and if none matches, no background is shown.
        background.gameObject.SetActive(false);

        foreach (MenuSetting menuSetting in menuSettings)
        {
            menuSetting.backgroundImage.gameObject.SetActive(false);
        }

        if(!currentMenu.turnOffMenuBackground)
        {
            foreach (MenuSetting menuSetting in menuSettings)
            {
                if (menuSetting.menuSettingID == currentMenu.menuSettingID)
                {
                    menuSetting.backgroundImage.gameObject.SetActive(true);
                    menuSetting.backgroundImage.color = menuSetting.backgroundColor;
                }
            }
        }

        // With a null or empty song ID there is no PlaySong call, so the music is not changed
        // here.
        if (!string.IsNullOrEmpty(currentMenu.menuSongID))
        {
            Singleton<AudioManager>.Instance.PlaySong(currentMenu.menuSongID);
        }
    }

    /// <summary>
    /// Turns off each menu object below in turn, with IsClosingAllSpecialMenus true for the whole
    /// sweep.
    /// </summary>
    public void CloseAllSpecialMenus()
    {
        IsClosingAllSpecialMenus = true;

        //WORLD SETTINGS MENU
        worldSettingsMenu.TurnOffMenu();

        //CHARACTER CREATION HOME MENU
        characterCreationMenu.gameObject.SetActive(false);

        //GUILD CREATION
        guildCreationMenu.gameObject.SetActive(false);

        //NAME INPUT
        nameInputMenu.gameObject.SetActive(false);

        //TITLE MENU
        titleMenu.TurnOffMenu();

        //HOME MENU
        homeMenu.TurnOffMenu();

        //SHOPPING DISTRICT
        shoppingDistrictMenu.TurnOffMenu();

        //GOD SHRINE MENU
        godsShrineMenu.TurnOffMenu();

        //INVENTORY MENU
        inventoryViewMenu.TurnOffMenu();

        //ROSTER MENU
        rosterMenu.TurnOffMenu();

        //CHARACTER MENU
        characterStatsMenu.TurnOffMenu();
        abilityMenu.TurnOffMenu();
        perksMenu.TurnOffMenu();
        expeditionMenu.TurnOffMenu();
        guildChessboardMenu.TurnOffMenu();
        equipmentMenu.TurnOffMenu();
        itemUtilityEquipMenu.TurnOffMenu();
        upgradingEquipmentMenu.TurnOffMenu();
        dismantlingMenu.TurnOffMenu();

        //DUNGEON SELECT MENU
        dungeonSelectMenu.TurnOffMenu();

        //DUNGEON VIEW MENU
        dungeonViewMenu.TurnOffMenu();

        //DUNGEON RESULTS MENU
        dungeonResultsMenu.TurnOffMenu();

        //DUNGEONING MENU
        dungeoningMenu.TurnOffMenu();

        //TAVERN MENU
        tavernMenu.TurnOffMenu();

        //SKILL TRAINING
        skillTrainingMenu.TurnOffMenu();

        //QUESTS
        questMenu.TurnOffMenu();

        //ACHIEVEMNETS
        achievementMenu.TurnOffMenu();

        //BESTIARY
        beastiaryMenu.TurnOffMenu();

        //SHOPPING
        barteringMenu.TurnOffMenu();

        //CHANGE CHARACTER MENU
        changeCharacterMenu.TurnOffMenu();

        //CHANGE UTILITY PACK MENU
        changeUtilityPackMenu.TurnOffMenu();

        //TUTORIAL
        tutorialMenu.CloseMenu();

        //OPTIONS MENU
        optionsMenu.TurnOffMenu();

        //EXTRAINFO
        extraInfoMenu.TurnOffMenu();

        //QUIT
        quitMenu.TurnOffMenu();

        //Inventory menu manager
        InventoryMenuManager.Instance.TurnOffInventories();

        //ITEM QUANTITY
        itemQuantityMenu.gameObject.SetActive(false);

        //DESCRIPTION MENU
        descriptionMenu.ActivateMenu(false);

        //TEXT CUTSCENE
        textCutsceneMenu.gameObject.SetActive(false);

        //EP
        epChangePanel.TurnOffDisplay();

        //CREDITS
        creditsMenu.TurnOffMenu();

        IsClosingAllSpecialMenus = false;
    }

    /// <summary>
    /// Same effect as CloseAllSpecialMenus.
    /// </summary>
    public void TurnOffMenu()
    {
        CloseAllSpecialMenus();
    }

    public void SetBackMenu(MenuInfo newBackMenu)
    {
        backMenu = newBackMenu;
    }

    public MenuInfo GetBackMenu()
    {
        return backMenu;
    }

    public string GetLastMenuID()
    {
        return lastMenuID;
    }

    public void SetControlsGuide(ControlsGuideType controlsGuideType)
    {
    }
    
    public void SetCurrentLocation(LocationInfo locationInfo)
    {
        currentLocation = locationInfo;
    }

    public MenuInfo GetCurrentMenuInfo()
    {
        return currentMenu;
    }

    /// <summary>
    /// Maps currentMenuID to the menu object that handles back steps. Unlisted IDs such as
    /// SHOPPINGTOWN, DUNGEONING or WorldSettingsMenuEdit give null, and GoBack then stops after
    /// hiding tooltips.
    /// </summary>
    public MainMenu GetCurrentMainMenu()
    {
        switch (currentMenuID)
        {
            case "WorldSettingsMenu":
                return worldSettingsMenu;
            case "CharacterCreationHomeMenu":
                return characterCreationMenu;
            case "CharacterEditMenu":
                return characterCreationMenu;
            case "GuildCreationMenu":
                return guildCreationMenu;
            case "GuildEditMenu":
                return guildCreationMenu;
            case "TitleMenu":
                return titleMenu;
            case "HomeMenu":
                return homeMenu;
            case "ShoppingDistrictMenu":
                return shoppingDistrictMenu;
            case "GodsShrineMenu":
                return godsShrineMenu;
            case "RosterMenu":
                return rosterMenu;
            case "CharacterMenu":
                return characterStatsMenu;
            case "AbilityMenu":
                return abilityMenu;
            case "PerksMenu":
                return perksMenu;
            case "ExpeditionsMenu":
                return expeditionMenu;
            case "GuildChessboardMenu":
                return guildChessboardMenu;
            case "InventoryMenu":
                return inventoryViewMenu;
            case "EquipmentMenu":
                return equipmentMenu;
            case "ItemUtilityEquipMenu":
                return itemUtilityEquipMenu;
            case "UpgradeEquipmentMenu":
                return upgradingEquipmentMenu;
            case "DismantlingMenu":
                return dismantlingMenu;
            case "SHOPPING":
                return barteringMenu;
            case "ITEMQUANTITY":
                return itemQuantityMenu;
            case "TAVERN":
                return tavernMenu;
            case "SKILLTRAINING":
                return skillTrainingMenu;
            case "QUESTS":
                return questMenu;
            case "ACHIEVEMENTS":
                return achievementMenu;
            case "BEASTIARY":
                return beastiaryMenu;
            case "EXTRAINFO":
                return extraInfoMenu;
            case "DungeonSelectMenu":
                return dungeonSelectMenu;
            case "DungeonViewMenu":
                return dungeonViewMenu;
            case "DungeonResultsMenu":
                return dungeonResultsMenu;
            case "TitleCreditsMenu":
            case "CreditsMenu":
                return creditsMenu;
        }

        return null;
    }

    /// <summary>
    /// Goes nowhere when no back menu is set or while the text cutscene is showing; otherwise opens
    /// the back menu by its name with the stored button index.
    /// </summary>
    public void GoToBackMenu()
    {
        if (GetBackMenu() != null && !textCutsceneMenu.gameObject.activeInHierarchy)
        {
            GoToMenu(GetBackMenu().name, lastButtonPressed);
        }
    }

    /// <summary>
    /// GoToMenu moves the current ID into lastMenuID, so two calls in a row switch between the same
    /// two menus: from A with last B, the first call opens B and makes A the last.
    /// </summary>
    public void GoToLastMenu()
    {
        GoToMenu(lastMenuID, lastButtonPressed);
    }

    public void GoToLastMenuWithOverviewOpen()
    {
        StartCoroutine(HandleBackMenuAndOverviewOpen());
    }

    /// <summary>
    /// Opens the last menu, then waits for the end of the frame before pressing the overview
    /// panel's main button, so the press comes after GoToMenu has turned the overview panel on or
    /// off.
    /// </summary>
    IEnumerator HandleBackMenuAndOverviewOpen()
    {
        MenuManager.Instance.GoToLastMenu();
        yield return new WaitForEndOfFrame();
        OverviewPanel.Instance.ButtonMainButton();
    }
    
    /// <summary>
    /// Keeps the reference width at 800 and scales the height: newScale 1.5 gives 800 by 900.
    /// </summary>
    public void ScaleMenuUIs(float newScale)
    {
        for (int menuNumber = 0; menuNumber < menuCanvasScalers.Count; menuNumber++)
        {
            menuCanvasScalers[menuNumber].referenceResolution = new Vector2(800f, 600f * newScale);
        }
    }

    public LocationInfo GetCurrentLocation()
    {
        return currentLocation;
    }

    public void ClearCurrentLocation()
    {
        currentLocation = null;
    }

    public void SetCurrentLocationNode(LocationNodeInfo locationNodeInfo)
    {
        currentLocationNode = locationNodeInfo;
    }

    public LocationNodeInfo GetCurrentLocationNode()
    {
        return currentLocationNode;
    }

    public void ClearCurrentLocationNode()
    {
        currentLocationNode = null;
    }

    public void SetCurrentCharacter(Character character)
    {
        currentCharacter = character;
    }

    public Character GetCurrentCharacter()
    {
        return currentCharacter;
    }

    public Character GetUICharacter()
    {
        return uiCharacter;
    }

    public void SetCurrentUtilityLoadout(int loadoutNumber)
    {
        currentUtilityLoadout = loadoutNumber;
    }

    public void SetSecondUtilityLoadout(int loadoutNumber)
    {
        secondUtilityLoadout = loadoutNumber;
    }

    /// <summary>
    /// An unset choice (-1 or lower) becomes loadout 0 and stays set; the value indexes
    /// SaveFile.utilityLoadouts.
    /// </summary>
    public UtilityLoadout GetCurrentUtilityLoadout()
    {
        if (currentUtilityLoadout <= -1)
        {
            SetCurrentUtilityLoadout(0);
        }

        return SaveFile.Instance.utilityLoadouts[currentUtilityLoadout];
    }

    public UtilityLoadout GetSecondUtilityLoadout()
    {
        // An unset choice becomes loadout 1 and stays set.
        if (secondUtilityLoadout <= -1)
        {
            SetSecondUtilityLoadout(1);
        }

        return SaveFile.Instance.utilityLoadouts[secondUtilityLoadout];
    }

    /// <summary>
    /// Called when the title menu opens, so the next save starts with both loadouts unset.
    /// </summary>
    void ClearCurrents()
    {
        currentUtilityLoadout = -1;
        secondUtilityLoadout = -1;
    }

    public void SetCurrentUtilitySlot(int newSlot)
    {
        currentUtilitySlot = newSlot;
    }

    public int GetCurrentUtilitySlot()
    {
        return currentUtilitySlot;
    }

    /// <summary>
    /// Shows or hides every shrine town button together, following GodsManager's unlock check.
    /// </summary>
    public void UpdateGodShrineTownButtons()
    {
        bool areGodShrinesUnlocked = GodsManager.Instance.AreGodShrinesUnlocked();

        foreach (GameObject godShrineTownButton in godShrineTownButtons)
        {
            godShrineTownButton.SetActive(areGodShrinesUnlocked);
        }
    }

    /// <summary>
    /// Returns the shared epDifferenceTypeInfoMain, so a result kept by a caller changes on the
    /// next call. From 120 to 100 EP the difference is -20, which gives the negative color and
    /// arrow.
    /// </summary>
    public EPDifferenceTypeInfo GetEPDifference(int beforeEP, int afterEP)
    {
        int difference = afterEP - beforeEP;

        if (difference == 0) //Equal
        {
            epDifferenceTypeInfoMain.color = Color.white;
            epDifferenceTypeInfoMain.sprite = epDiffEqualSprite;
            epDifferenceTypeInfoMain.difference = 0;
        }
        else if (difference > 0) //Positive
        {
            epDifferenceTypeInfoMain.color = epDiffPositiveColor;
            epDifferenceTypeInfoMain.sprite = epDiffPositiveArrow;
        }
        else //Negative
        {
            epDifferenceTypeInfoMain.color = epDiffNegativeColor;
            epDifferenceTypeInfoMain.sprite = epDiffNegativeArrow;
        }

        epDifferenceTypeInfoMain.difference = difference;
        
        return epDifferenceTypeInfoMain;
    }

    public string ShortenPriceDisplay(int price)
    {
        // Prices under 10000 print in full, negative ones included.
        if (price < 10000)
        {
            return price.ToString("0");
        }

        // Integer division drops the remainder, so 12345 shows as 12 followed by an orange K.
        return ((int)(price / 1000)).ToString("0") + "<color=orange>K</color>";
    }

    public string ShortenEPDisplay(int ep)
    {
        // EP from -9999 to 9999 prints in full.
        if (ep < 10000 && ep > -10000)
        {
            return ep.ToString("0");
        }

        // Integer division truncates toward zero, so -12345 shows as -12K.
        return ((int)(ep / 1000)).ToString("0") + "K";
    }

    public void SetSaveFileStatus(bool status)
    {
        inASaveFile = status;
    }

    public bool IsInASaveFile()
    {
        return inASaveFile;
    }
}

/// <summary>
/// One background option: GoToMenu shows backgroundImage in backgroundColor when menuSettingID
/// matches the current menu.
/// </summary>
[System.Serializable]
public class MenuSetting
{
    public string menuSettingID;
    public Color32 backgroundColor;
    public Image backgroundImage;
}

/// <summary>
/// Result of GetEPDifference: the sprite and color for the sign of afterEP minus beforeEP, and that
/// difference.
/// </summary>
[System.Serializable]
public class EPDifferenceTypeInfo
{
    public Sprite sprite;
    public Color color;
    public int difference;
}
