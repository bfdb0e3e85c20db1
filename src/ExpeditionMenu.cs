/*
 * Drives the expedition screen, which switches between a dungeon list (state 0) and a two-page
 * view of ongoing parties (state 1), plus a modal panel for cancelling one expedition. TurnOnMenu
 * refreshes the dungeon select buttons once. ButtonMenuState then shows one section and recolours
 * the tab buttons through UpdateMenu. Update polls once per second to refresh the party panels
 * from the save file's expedition list, and closes the cancel panel if its expedition has finished
 * in the meantime. currentExpeditionToCancel is shared by the cancel panel, the polling loop and
 * the cancel button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using TMPro;

public class ExpeditionMenu : MainMenu
{
    public TextMeshProUGUI titleText;
    public List<Image> mainButtonImages;
    public TextMeshProUGUI ongoingExpeditionsButtonText;
    public GameObject ongoingExpeditionsSection;
    public List<ExpeditionPartyPanel> partyPanels;
    public GameObject expeditionsPanelsPage1;
    public GameObject expeditionsPanelsPage2;
    public GameObject cancelExpeditionPanel;
    public Image cancelExpeditionDungeonIconImage;
    public TextMeshProUGUI cancelExpeditionDungeonNameText;
    public TextMeshProUGUI cancelExpeditionReturnsInText;
    public List<CharacterFaceDisplay> cancelExpeditionFaceDisplays;
    public GameObject expeditionDungeonsSection;
    public List<ExpeditionSelectButton> expeditionSelectButtons;
    public Image displayFeaturedItemsButtonImage;

    /// <summary>
    /// Seconds accumulated since the last poll; reset to zero after each one-second refresh.
    /// </summary>
    float checkTimer;
    /// <summary>
    /// Expedition shown in the cancel panel; null whenever the panel is closed, which stops the
    /// polling loop from writing its countdown.
    /// </summary>
    Expedition currentExpeditionToCancel;
    /// <summary>
    /// Toggled by ButtonDisplayFeaturedItems and passed to every select button, so their material
    /// icons show or hide together.
    /// </summary>
    bool displayFeaturedItems;
    /// <summary>
    /// Ongoing-expeditions page, kept at 0 or 1 by the page buttons.
    /// </summary>
    int expeditionsPanelPage;

    /// <summary>
    /// 0 for the dungeon list and 1 for ongoing expeditions; also the index of the tab image that
    /// is coloured green.
    /// </summary>
    int currentMenuState;
    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);
        cancelExpeditionPanel.SetActive(false);
        // The menu always reopens on the first ongoing-expedition page.
        expeditionsPanelPage = 0;
        // Select buttons are rebuilt only here; the refresh inside ButtonMenuState passes false
        // and skips them.
        UpdateMenu(true);
        ButtonMenuState(0);
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        checkTimer += Time.deltaTime;
        // Throttles the refresh to about once a second rather than every frame.
        if (checkTimer >= 1f)
        {
            UpdateOngoingExpeditions();
            checkTimer = 0f;

            //check if current cancel expedition finished
            if (currentExpeditionToCancel != null && currentExpeditionToCancel.finished && cancelExpeditionPanel.activeInHierarchy)
            {
                // Closing clears currentExpeditionToCancel, so a finished expedition cannot be
                // cancelled from a stale panel.
                TurnOffCancelExpeditionPanel();
            }
        }
    }

    void UpdateOngoingExpeditions()
    {
        // Calling UpdatePanel with no argument blanks every panel first, so panels beyond the
        // current expedition count end up empty.
        for (int i = 0; i < partyPanels.Count; i++)
        {
            partyPanels[i].UpdatePanel();
        }
        if (Singleton<SaveFile>.Instance.expeditions.Count > 0)
        {
            // Panel i shows save-file expedition i, so the order of that list decides which panel
            // and page a party appears on.
            for (int i = 0; i < Singleton<SaveFile>.Instance.expeditions.Count; i++)
            {
                partyPanels[i].UpdatePanel(Singleton<SaveFile>.Instance.expeditions[i]);
            }
        }
        if(currentExpeditionToCancel != null)
        {
            // Keeps the countdown in the open cancel panel in step with the party panels.
            cancelExpeditionReturnsInText.text = LocalizationManager.Localize("ExpeditionsMenuPartyReturnsIn") + "\n" + Singleton<ExpeditionManager>.Instance.FullTimeLeftInExpedition(null, currentExpeditionToCancel.timeLeft);
        }
    }

    void UpdateMenu(bool updateExpeditionSelectButtons)
    {
        if (updateExpeditionSelectButtons)
        {
            for (int i = 0; i < expeditionSelectButtons.Count; i++)
            {
                // Buttons are matched to the dungeon database by index, so the database must hold
                // at least one entry per button.
                expeditionSelectButtons[i].UpdateButton(Singleton<DungeonManager>.Instance.expeditionDungeonDatabase[i]);
            }
        }

        for (int i = 0; i < mainButtonImages.Count; i++)
        {
            if (i == currentMenuState)
            {
                mainButtonImages[i].color = Singleton<MenuManager>.Instance.buttonGreenColor;
            }
            else
            {
                mainButtonImages[i].color = Singleton<MenuManager>.Instance.buttonBlueColor;
            }
        }

        int ongoingExpeditionCount = Singleton<ExpeditionManager>.Instance.GetAmountOfOngoingExpeditions();
        string amount = "";
        if (ongoingExpeditionCount > 0)
        {
            // With 3 ongoing expeditions the tab reads the localized title followed by " (3)";
            // with none the suffix stays empty.
            amount = " ({x})".Replace("{x}", ongoingExpeditionCount.ToString("0"));
        }
        ongoingExpeditionsButtonText.text = LocalizationManager.Localize("ExpeditionsMenuTitle") + amount;

        UpdateFeaturedIcons();
        UpdateOngoingExpeditions();
    }

    void UpdateFeaturedIcons()
    {
        for (int i = 0; i < expeditionSelectButtons.Count; i++)
        {
            expeditionSelectButtons[i].UpdateFeaturedItemIcons(displayFeaturedItems);
        }
    }

    public void ButtonChangeExpeditionsPageLeft()
    {
        expeditionsPanelPage--;
        // Going left from 0 wraps to 1, so the left and right buttons both cycle between the two
        // pages.
        if(expeditionsPanelPage < 0)
        {
            expeditionsPanelPage = 1;
        }
        // Re-enters state 1 so the page objects and the "n/2" title follow the new page.
        ButtonMenuState(1);
    }

    public void ButtonChangeExpeditionsPageRight()
    {
        expeditionsPanelPage++;
        if (expeditionsPanelPage >= 2)
        {
            expeditionsPanelPage = 0;
        }
        ButtonMenuState(1);
    }

    public void TurnOnCancelExpeditionPanel(Expedition expedition)
    {
        cancelExpeditionPanel.SetActive(true);

        currentExpeditionToCancel = expedition;
        DungeonInfo dungeon = Singleton<DungeonManager>.Instance.GetDungeon(expedition.dungeonID);
        cancelExpeditionDungeonIconImage.sprite = dungeon.dungeonIcon;
        cancelExpeditionDungeonNameText.text = dungeon.GetName();

        // All faces are hidden first so that a smaller party does not leave faces from a previous,
        // larger one visible.
        foreach(CharacterFaceDisplay display in cancelExpeditionFaceDisplays)
        {
            display.gameObject.SetActive(false);
        }
        // Face slot i matches party slot i; a character missing from the roster leaves that slot
        // hidden.
        for (int i = 0; i < expedition.partyCharacterIDs.Count; i++)
        {
            Character charOnExpedition = Singleton<SaveFile>.Instance.GetCharacterInRoster(expedition.partyCharacterIDs[i]);
            if (charOnExpedition != null)
            {
                cancelExpeditionFaceDisplays[i].gameObject.SetActive(true);
                cancelExpeditionFaceDisplays[i].GetCharactersFace(charOnExpedition);
            }
        }

        cancelExpeditionReturnsInText.text = LocalizationManager.Localize("ExpeditionsMenuPartyReturnsIn") + "\n" + Singleton<ExpeditionManager>.Instance.FullTimeLeftInExpedition(null, expedition.timeLeft);
    }

    public void TurnOffCancelExpeditionPanel()
    {
        currentExpeditionToCancel = null;
        cancelExpeditionPanel.SetActive(false);
    }

    public void ButtonCancelExpedition()
    {
        // The expedition is handed to ExpeditionManager before the panel clears
        // currentExpeditionToCancel.
        Singleton<ExpeditionManager>.Instance.ConvertExpeditionToDungeonData(currentExpeditionToCancel);
        Singleton<AchievementManager>.Instance.CompleteAchievement("ComeBack");
        TurnOffCancelExpeditionPanel();
    }

    public void ButtonMenuState(int state)
    {
        // Both sections are hidden up front so exactly one is visible after the switch; an unknown
        // state leaves both hidden.
        ongoingExpeditionsSection.SetActive(false);
        expeditionDungeonsSection.SetActive(false);

        currentMenuState = state;
        switch (state)
        {
            case 0:
                titleText.text = "Expedition Dungeons";
                expeditionDungeonsSection.SetActive(true);
                break;
            case 1:
                expeditionsPanelsPage1.SetActive(expeditionsPanelPage == 0);
                expeditionsPanelsPage2.SetActive(expeditionsPanelPage == 1);

                // Page 0 shows "1/2" and page 1 shows "2/2" under the localized title.
                titleText.text = LocalizationManager.Localize("ExpeditionsMenuTitle") + "\n{x}/2".Replace("{x}", (expeditionsPanelPage + 1).ToString("0"));
                ongoingExpeditionsSection.SetActive(true);
                break;
        }

        // Refreshes the tab colours, the ongoing count and the party panels for the new state.
        UpdateMenu(false);
    }

    public void ButtonDisplayFeaturedItems()
    {
        // Each press flips the setting; the button turns green while icons are shown and blue
        // otherwise.
        displayFeaturedItems = !displayFeaturedItems;
        if (displayFeaturedItems)
        {
            displayFeaturedItemsButtonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
        }
        else
        {
            displayFeaturedItemsButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }
        UpdateFeaturedIcons();
    }
}
