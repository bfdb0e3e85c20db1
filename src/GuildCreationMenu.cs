/*
 * Lets the player name a guild and build its emblem from two symbols taken from one sprite list,
 * one background symbol, three colors, a flip flag and an optional custom emblem ID, all kept in
 * the SaveFile singleton. Every edit writes to SaveFile first and then calls UpdateMenu, which
 * redraws the button previews, the confirmation text and five GuildEmblemDisplay previews from
 * those saved values. Sub-panels for icons, colors, custom emblems, custom help and confirmation
 * open on top of the main layer. UpdateLayers reads which panels are open every frame to set the
 * menu depth. guildCreationMode chooses between a new-guild flow that ends at HomeMenu and an edit
 * flow that returns to the previous menu.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using Rewired;

public class GuildCreationMenu : MainMenu
{
    public TMP_InputField nameInput;
    public TMP_InputField inputNameInput;
    public GuildEmblemDisplay guildEmblemDisplay;
    public List<Image> guildEmblemImages;
    public List<Image> colorButtonImages;
    public List<Color> startingColors;
    public Image flipEmblemImage;

    public GameObject iconPanel;
    public TextMeshProUGUI iconInstructionText;
    public GuildEmblemDisplay iconGuildEmblemDisplay;
    public List<CustomizationGuildEmblemButton> customizationGuildEmblemButtons;
    public TextMeshProUGUI chooseIconPageText;

    public GameObject colorPanel;
    public TextMeshProUGUI colorInstructionText;
    public GuildEmblemDisplay colorGuildEmblemDisplay;
    public List<CustomizationColorButton> customizationColorButtons;

    public GameObject customGuildButton;

    public GameObject customGuildPanel;
    public GuildEmblemDisplay customGuildEmblemDisplay;

    public GameObject howToCustomPanel;
    public TextMeshProUGUI currentCustomEmblemPageText;

    public GameObject confirmationPanel;
    public TextMeshProUGUI confirmationInfoText;
    public GuildEmblemDisplay confirmationGuildEmblemDisplay;

    // Cutscene Collage
    public TextCutsceneInfo textCutscene;

    /// <summary>
    /// Slot picked in ButtonOpenIconPanel: 0 and 1 index guildEmblemLayerA, 2 indexes
    /// guildEmblemLayerC.
    /// </summary>
    private int currentIconChoosing;
    /// <summary>
    /// One-based page of the icon grid, kept between 1 and totalIconPages by the page buttons.
    /// </summary>
    private int currentIconPage;
    private int totalIconPages;

    private int currentColorChoosing;

    /// <summary>
    /// True for a new guild, which needs confirmation and goes to HomeMenu; false when editing,
    /// which loads the saved name and returns to the previous menu.
    /// </summary>
    private bool guildCreationMode;

    /// <summary>
    /// Randomizes the name, all three symbols and all three colors straight into SaveFile; the flip
    /// flag and custom ID are left as they were. It redraws only the color buttons, so the emblem
    /// previews update once StartMenu calls UpdateMenu.
    /// </summary>
    public void Initialize()
    {
        nameInput.text = GetRandomGuildName();
        Singleton<SaveFile>.Instance.guildName = nameInput.text;

        Singleton<SaveFile>.Instance.guildEmblemSymbolA = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerA();
        Singleton<SaveFile>.Instance.guildEmblemSymbolB = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerB();
        Singleton<SaveFile>.Instance.guildEmblemSymbolC = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerC();

        Singleton<SaveFile>.Instance.guildEmblemColorA = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        Singleton<SaveFile>.Instance.guildEmblemColorB = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        Singleton<SaveFile>.Instance.guildEmblemColorC = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();

        foreach (CustomizationColorButton colorButton in customizationColorButtons)
        {
            colorButton.UpdateButton();
        }
    }

    public void StartMenu(bool guildCreationMode)
    {
        currentMenuLayer = 1;

        this.guildCreationMode = guildCreationMode;

        // In edit mode the saved name is copied into both name fields; in creation mode whatever
        // the field already holds, such as the name from Initialize, is kept.
        if (!guildCreationMode)
        {
            nameInput.text = Singleton<SaveFile>.Instance.guildName;
            inputNameInput.text = nameInput.text;
            foreach (CustomizationColorButton colorButton in customizationColorButtons)
            {
                colorButton.UpdateButton();
            }
        }

        // The menu must be active before UpdateMenu, because UpdateGuildName returns early while
        // the object is inactive and would leave the saved name and confirmation text unchanged.
        gameObject.SetActive(true);
        confirmationPanel.SetActive(false);
        iconPanel.SetActive(false);
        colorPanel.SetActive(false);
        customGuildPanel.SetActive(false);
        howToCustomPanel.SetActive(false);

        UpdateMenu();

        customGuildButton.SetActive(true);

        // disable custom emblems
        if (ModdingManager.IsCustomContentDisabled())
        {
            customGuildButton.SetActive(false);
        }

    }

    /// <summary>
    /// Closes just one panel per call, checked in this order, so the how-to panel, which sits above
    /// the custom panel, closes before it. The base step then runs in every case.
    /// </summary>
    public override void GoBackOneStep()
    {
        if (confirmationPanel.activeInHierarchy)
        {
            ButtonConfirmNo();
        }
        else if (iconPanel.activeInHierarchy)
        {
            ButtonCloseIconPanel();
        }
        else if (colorPanel.activeInHierarchy)
        {
            ButtonCloseColorPanel();
        }
        else if (howToCustomPanel.activeInHierarchy)
        {
            ButtonCloseHowToCustomPanel();
        }
        else if (customGuildPanel.activeInHierarchy)
        {
            ButtonCloseCustomFacePanel();
        }

        base.GoBackOneStep();
    }

    /// <summary>
    /// Runs every frame from Update. Later checks override earlier ones: any open sub-panel gives
    /// depth 2 and the how-to panel gives 3.
    /// </summary>
    public override void UpdateLayers()
    {
        currentMenuLayer = 1;
        if (confirmationPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
        if (iconPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
        if (colorPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
        if (customGuildPanel.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
        if (howToCustomPanel.activeInHierarchy)
        {
            currentMenuLayer = 3;
        }
    }

    public void Update()
    {
        UpdateLayers();
    }

    public void UpdateMenu()
    {
        // Symbols A and B both index the guildEmblemLayerA list and C indexes guildEmblemLayerC,
        // matching GuildEmblemDisplay.
        guildEmblemImages[0].sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[Singleton<SaveFile>.Instance.guildEmblemSymbolA];
        guildEmblemImages[1].sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[Singleton<SaveFile>.Instance.guildEmblemSymbolB];
        guildEmblemImages[2].sprite = Singleton<GuildManager>.Instance.guildEmblemLayerC[Singleton<SaveFile>.Instance.guildEmblemSymbolC];

        colorButtonImages[0].color = Singleton<SaveFile>.Instance.guildEmblemColorA;
        colorButtonImages[1].color = Singleton<SaveFile>.Instance.guildEmblemColorB;
        colorButtonImages[2].color = Singleton<SaveFile>.Instance.guildEmblemColorC;

        // The flip button turns green while the emblem is flipped.
        flipEmblemImage.color = Singleton<SaveFile>.Instance.guildEmblemFlip ? Color.green : Color.white;

        // custom faces
        UpdateCustomEmblemPageNumber();

        UpdateGuildName();
        UpdateGuildEmblems();
    }

    public void UpdateGuildName()
    {
        // While the menu is inactive nothing is written, so SaveFile keeps its old name.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        string guildName = nameInput.text;
        confirmationInfoText.text = LocalizationManager.Localize("GuildCreationMenuConfirmationInfo1") + "\n\n<size=30>" + guildName + "</size>";

        Singleton<SaveFile>.Instance.guildName = guildName;
    }    

    /// <summary>
    /// Pushes the same saved values to all five previews so every panel shows the current emblem.
    /// </summary>
    public void UpdateGuildEmblems()
    {
        int guildTypeA = Singleton<SaveFile>.Instance.guildEmblemSymbolA;
        int guildTypeB = Singleton<SaveFile>.Instance.guildEmblemSymbolB;
        int guildTypeC = Singleton<SaveFile>.Instance.guildEmblemSymbolC;
        bool flipped = Singleton<SaveFile>.Instance.guildEmblemFlip;
        Color colorA = Singleton<SaveFile>.Instance.guildEmblemColorA;
        Color colorB = Singleton<SaveFile>.Instance.guildEmblemColorB;
        Color colorC = Singleton<SaveFile>.Instance.guildEmblemColorC;
        string customFaceID = Singleton<SaveFile>.Instance.guildEmblemCustomID;

        guildEmblemDisplay.UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
        iconGuildEmblemDisplay.UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
        colorGuildEmblemDisplay.UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
        customGuildEmblemDisplay.UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
        confirmationGuildEmblemDisplay.UpdateGuildEmblem(guildTypeA, guildTypeB, guildTypeC, flipped, colorA, colorB, colorC, customFaceID);
    }

    /// <summary>
    /// Stores newIcon in the slot chosen when the icon panel was opened. Slots 0 and 1 also clear
    /// the custom emblem, because a custom emblem replaces images A and B. Slot 2 keeps it, since
    /// the background image stays visible. Any other slot value only redraws.
    /// </summary>
    public void UpdateEmblemIcon(int newIcon)
    {
        switch (currentIconChoosing)
        {
            case 0:
                Singleton<SaveFile>.Instance.guildEmblemSymbolA = newIcon;
                Singleton<SaveFile>.Instance.guildEmblemCustomID = "";
                break;
            case 1:
                Singleton<SaveFile>.Instance.guildEmblemSymbolB = newIcon;
                Singleton<SaveFile>.Instance.guildEmblemCustomID = "";
                break;
            case 2:
                Singleton<SaveFile>.Instance.guildEmblemSymbolC = newIcon;
                break;
        }
        UpdateMenu();
    }

    /// <summary>
    /// Stores newColor in the slot set by ButtonOpenColorPanel; any other slot value only redraws.
    /// </summary>
    public void UpdateColor(Color newColor)
    {
        switch (currentColorChoosing)
        {
            case 0:
                Singleton<SaveFile>.Instance.guildEmblemColorA = newColor;
                break;
            case 1:
                Singleton<SaveFile>.Instance.guildEmblemColorB = newColor;
                break;
            case 2:
                Singleton<SaveFile>.Instance.guildEmblemColorC = newColor;
                break;
        }
        UpdateMenu();
    }

    private void UpdateCustomEmblemPageNumber()
    {
        currentCustomEmblemPageText.text = Singleton<ModdingUIManager>.Instance.GetCurrentCustomEmblemPageString();
    }

    // >>>>>>>>>>>> CUSTOM EMBLEM ADDONS <<<<<<<<<<<<<<<
    public void AddCustomGuildEmblem(string customID)
    {
        Singleton<SaveFile>.Instance.guildEmblemCustomID = customID;
        UpdateMenu();
    }

    // Button actions
    public void ActivateNameInput()
    {
        nameInput.ActivateInputField();
    }

    public void ButtonOpenIconPanel(int iconTypeID)
    {
        currentIconChoosing = iconTypeID;

        switch (iconTypeID)
        {
            case 0:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseEmblemTitle1");
                break;
            case 1:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseEmblemTitle2");
                break;
            case 2:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseEmblemTitle3");
                break;
        }

        // do pages
        int iconCount = (iconTypeID <= 1) ? Singleton<GuildManager>.Instance.guildEmblemLayerA.Count : Singleton<GuildManager>.Instance.guildEmblemLayerC.Count;
        totalIconPages = 1;
        while (iconCount > customizationGuildEmblemButtons.Count)
        {
            iconCount -= customizationGuildEmblemButtons.Count;
            totalIconPages++;
        }
        currentIconPage = 1;

        UpdateIconChoosingPanel();

        iconPanel.SetActive(true);
    }

    /// <summary>
    /// Turns every button off first, so buttons past the end of the list stay hidden. On page 3
    /// with 12 buttons and 30 icons, start is 24 and indices 24 to 29 fill buttons 0 to 5.
    /// </summary>
    private void UpdateIconChoosingPanel()
    {
        // clear buttons
        foreach (CustomizationGuildEmblemButton guildEmblemButton in customizationGuildEmblemButtons)
        {
            guildEmblemButton.TurnOffButton();
        }

        int buttonID = 0;
        List<Sprite> list = (currentIconChoosing <= 1) ? Singleton<GuildManager>.Instance.guildEmblemLayerA : Singleton<GuildManager>.Instance.guildEmblemLayerC;
        int start = (currentIconPage - 1) * customizationGuildEmblemButtons.Count;
        for (int i = start; i < start + customizationGuildEmblemButtons.Count; i++)
        {
            if (i < list.Count)
            {
                customizationGuildEmblemButtons[buttonID].UpdateButton(currentIconChoosing, i);
                buttonID++;
            }
        }
    
        chooseIconPageText.text = currentIconPage.ToString("0") + "/" + totalIconPages.ToString("0");
    }

    /// <summary>
    /// Hands input back through ButtonMappingManager, then redraws so the main previews show the
    /// chosen icon.
    /// </summary>
    public void ButtonCloseIconPanel()
    {
        iconPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
        UpdateMenu();
    }

    /// <summary>
    /// Wraps around: going up from the last page leads to page 1.
    /// </summary>
    public void ButtonIconPanelPageUp()
    {
        currentIconPage++;
        if (currentIconPage > totalIconPages)
        {
            currentIconPage = 1;
        }
        UpdateIconChoosingPanel();
    }

    /// <summary>
    /// Wraps around: going down from page 1 leads to the last page.
    /// </summary>
    public void ButtonIconPanelPageDown()
    {
        currentIconPage--;
        if (currentIconPage < 1)
        {
            currentIconPage = totalIconPages;
        }
        UpdateIconChoosingPanel();
    }

    public void ButtonOpenColorPanel(int colorTypeID)
    {
        currentColorChoosing = colorTypeID;

        switch (colorTypeID)
        {
            case 0:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseColorTitle1");
                break;
            case 1:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseColorTitle2");
                break;
            case 2:
                iconInstructionText.text = LocalizationManager.Localize("GuildCreationMenuChooseColorTitle3");
                break;
        }

        // The color buttons are refreshed before the panel is shown.
        for (int i = 0; i < customizationColorButtons.Count; i++)
        {
            customizationColorButtons[i].UpdateButton();
        }

        colorPanel.SetActive(true);
    }

    public void ButtonCloseColorPanel()
    {
        colorPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
        UpdateMenu();
    }

    // custom emblem options
    public void ButtonOpenCustomEmblemPanel()
    {
        // The ModdingUIManager singleton fills and pages the custom emblem buttons; this menu only
        // shows the page text it returns.
        Singleton<ModdingUIManager>.Instance.UpdateCustomGuildButtons();
        UpdateCustomEmblemPageNumber();
        customGuildPanel.SetActive(true);
    }

    public void ButtonChangeCustomEmblemPageNext()
    {
        Singleton<ModdingUIManager>.Instance.CustomEmblemsPageNext();
        UpdateCustomEmblemPageNumber();
    }

    public void ButtonChangeCustomEmblemPageBack()
    {
        Singleton<ModdingUIManager>.Instance.CustomEmblemsPageBack();
        UpdateCustomEmblemPageNumber();
    }

    /// <summary>
    /// Nothing is redrawn here, because AddCustomGuildEmblem already redraws when an emblem is
    /// picked.
    /// </summary>
    public void ButtonCloseCustomFacePanel()
    {
        customGuildPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonOpenHowToCustomPanel()
    {
        howToCustomPanel.SetActive(true);
    }

    public void ButtonCloseHowToCustomPanel()
    {
        howToCustomPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    /// <summary>
    /// Does nothing while the name is empty. Creation mode asks for confirmation; edit mode goes
    /// straight on.
    /// </summary>
    public void ButtonConfirmCharacter()
    {
        if (nameInput.text.Length > 0)
        {
            if (guildCreationMode)
            {
                confirmationPanel.SetActive(true);
            }
            else
            {
                ButtonConfirmYes();
            }
        }
    }

    /// <summary>
    /// Creation mode goes back to character creation; edit mode returns to the previous menu with
    /// its overview open.
    /// </summary>
    public void ButtonHandleBack()
    {
        if (guildCreationMode)
        {
            ButtonBack();
        }
        else
        {
            Singleton<MenuManager>.Instance.GoToLastMenuWithOverviewOpen();
        }
    }

    public void ButtonConfirmYes()
    {
        if (guildCreationMode)
        {
            Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", 0);
        }
        else
        {
            Singleton<MenuManager>.Instance.GoToLastMenuWithOverviewOpen();
        }
    }

    public void ButtonConfirmNo()
    {
        confirmationPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }
    

    public void ButtonRandomName()
    {
        nameInput.text = GetRandomGuildName();
        inputNameInput.text = nameInput.text;

        UpdateMenu();

        Singleton<AudioManager>.Instance.PlaySound("diceroll", 1);
    }

    /// <summary>
    /// Clears the custom emblem so the new colors show on the built-in layers.
    /// </summary>
    public void ButtonRandomColors()
    {
        Singleton<SaveFile>.Instance.guildEmblemCustomID = "";

        Singleton<SaveFile>.Instance.guildEmblemColorA = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        Singleton<SaveFile>.Instance.guildEmblemColorB = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();
        Singleton<SaveFile>.Instance.guildEmblemColorC = Singleton<CharacterMaker>.Instance.GetRandomColorFromDatabase();

        UpdateMenu();

        Singleton<AudioManager>.Instance.PlaySound("diceroll", 1);
    }

    public void ButtonRandomEmblem()
    {
        Singleton<SaveFile>.Instance.guildEmblemCustomID = "";

        Singleton<SaveFile>.Instance.guildEmblemSymbolA = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerA();
        Singleton<SaveFile>.Instance.guildEmblemSymbolB = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerB();
        Singleton<SaveFile>.Instance.guildEmblemSymbolC = Singleton<GuildManager>.Instance.GetRandomGuildEmblemLayerC();

        // random chance of flipping emblem
        if (Random.value <= 0.5f)
        {
            Singleton<SaveFile>.Instance.guildEmblemFlip = !Singleton<SaveFile>.Instance.guildEmblemFlip;
        }

        UpdateMenu();

        Singleton<AudioManager>.Instance.PlaySound("diceroll", 1);
    }

    public void ButtonFlipEmblem()
    {
        Singleton<SaveFile>.Instance.guildEmblemFlip = !Singleton<SaveFile>.Instance.guildEmblemFlip;
        UpdateMenu();

        Singleton<AudioManager>.Instance.PlaySound("abilitysteal", 1);
    }

    /// <summary>
    /// The name input menu is turned on before the saved name is passed to it.
    /// </summary>
    public void ButtonOpenNameInputMenu()
    {
        Singleton<MenuManager>.Instance.nameInputMenu.TurnOnMenu();
        Singleton<MenuManager>.Instance.nameInputMenu.SetName(Singleton<SaveFile>.Instance.guildName);
    }

    public string GetRandomGuildName()
    {
        // Random.Range with ints excludes the upper bound, so the key runs from RandomGuildName1
        // to RandomGuildName24.
        return LocalizationManager.Localize(string.Format("RandomGuildName{0}", Random.Range(1, 25)));
    }
    
    public void ButtonBack()
    {
        // Passes this menu's sibling index to the menu manager together with the target menu name.
        Singleton<MenuManager>.Instance.GoToMenu("CharacterCreationHomeMenu", transform.GetSiblingIndex());
    }
}
