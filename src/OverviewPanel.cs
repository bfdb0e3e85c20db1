using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;
using Rewired;

// Controls the overview panel

public class OverviewPanel : Singleton<OverviewPanel> {

	/// <summary>
	/// Plays the "turnon" and "turnoff" states; the panel itself is shown and hidden by the
	/// animation events at the bottom of the class.
	/// </summary>
	public Animator menuAnimator; // Animator component
    public GameObject menuPanel; // Menu panel

        public GameObject overviewButtonNotificationImage; // Notification on the actual button we click on the BottomRightButtonsMenu

    public GuildCard guildCard; // Guild card

    public List<Image> locationButtonIconImages; // Image on the locations
    public List<Transform> locationButtonOptionButtons; // Option buttons for locations
    public List<GameObject> locationUpgradeNotifications; // Notifications the locations have an upgrade

    public List<MapLocationButton> mapLocationButtons; // List of map location buttons

    public List<OverviewLocationButton> overviewLocationButtons; // List of other overview Location buttons
    public TextMeshProUGUI expeditionsCompleteText; // Amount of completed expeditions
                public TextMeshProUGUI questsToCompleteText; // Amount of quests that needs to be completed
        public TextMeshProUGUI questsToAcceptText; // Amount of quests to accept
    public TextMeshProUGUI achievementsToClaimText; // Amount of achievements to claim
    public Image expeditionsCompleteIcon; // Icon for completed expeditions
                public Image questsToCompleteIcon; // Icon for quests to complete
        public Image questsToAcceptIcon; // Icon for quests to accept
    public Image achievementsToClaimIcon; // Icon for claimable achievements
    public GameObject expeditionsCompleteButton; // Button for completed expeditions
                public GameObject questsToCompleteButton; // Button for completed quests
        public GameObject questsToAcceptButton; // Button for quests to accept
    public GameObject achievementsToClaimButton; // Button for claimable achievements

	/* ---------------------------------------------------------------------------------- */

    bool turningOn; // Controls the on off state of the menu

    // Turns on and off the menu
    public void TurnOnMenu(){

        // The object is activated before the animator plays, since an animator on an inactive
        // object does not run.
        gameObject.SetActive(true);

        // When reopened while the open animation state is still set, the close animation is played
        // and the flag cleared, so the next ButtonMainButton starts from the closed state.
        if (turningOn == true){
            menuAnimator.Play("turnoff", 0, 0f);
            turningOn = false;
        }

        UpdateMenu();

    }

    public void TurnOffMenu(){

        // Switching off directly skips the close animation, so the flag is cleared here; otherwise
        // the next ButtonMainButton would try to close an already closed panel.
        turningOn = false;

        menuPanel.SetActive(false);
        gameObject.SetActive(false);

    }

	/* ---------------------------------------------------------------------------------- */

    void Update(){



    }

    /// <summary>
    /// Sends the "MenuBack" button to the same toggle as the main button. Update does not call it,
    /// so nothing calls it yet.
    /// </summary>
    void HandleCheckingQuitMenu(){

        if(Singleton<ButtonMappingManager>.Instance.Player.GetButtonDown("MenuBack")){

            ButtonMainButton();

        }

    }

	/* ---------------------------------------------------------------------------------- */

	// Update controls of the menu

    void UpdateMenu(){

        // Locations

        for (int i = 0; i < locationButtonIconImages.Count; i++){
                
            // Indices into locationsList line up with locationButtonIconImages,
            // locationButtonOptionButtons and locationUpgradeNotifications, so all four lists must
            // keep the same order and the town list must hold at least as many entries as there
            // are icon images.
            LocationInfo l = Singleton<TownManager>.Instance.locationsList[i];
            int currentLocationLevel = Singleton<TownManager>.Instance.GetLevelOfLocation(l);

            // locationOverviewSprites needs one sprite per level from 0 up to the highest level
            // the location can reach, or this indexing goes out of range.
            locationButtonIconImages[i].sprite = l.locationOverviewSprites[currentLocationLevel];

            // Show notification when there's an upgrade to buy
            locationUpgradeNotifications[i].SetActive(currentLocationLevel < l.locationUpgradeCosts.Count && Singleton<TownManager>.Instance.HasEnoughToUpgradeLocation(l));

            // Child j of the option button container matches locationMenus[j], so the order of
            // children in the scene must follow the order of locationMenus.
            for (int j = 0; j < l.locationMenus.Count; j++){
                
                if (currentLocationLevel >= l.locationMenus[j].requiredLevel){

                    // Update different buttons
                    locationButtonOptionButtons[i].GetChild(j).GetComponent<OverviewLocationButton>().UpdateButton(l.locationMenus[j].menuID, l);

                } else {

                    // Lock buttons
                    locationButtonOptionButtons[i].GetChild(j).GetComponent<OverviewLocationButton>().LockButton();

                }

            }

        }

        // Overview

        int expeditionsCompleted = Singleton<ExpeditionManager>.Instance.GetAmountOfCompletedExpeditions();
                int questsToComplete = Singleton<QuestManager>.Instance.GetAmountOfClaimableQuests();
        int questsToAccept = Singleton<QuestManager>.Instance.GetAmountOfAcceptableQuests();
        int achievementsToClaim = Singleton<AchievementManager>.Instance.GetNumberOfClaimableAchievements();

        expeditionsCompleteText.text = expeditionsCompleted.ToString("0");
                questsToCompleteText.text = questsToComplete.ToString("0");
        questsToAcceptText.text = questsToAccept.ToString("0");
        achievementsToClaimText.text = achievementsToClaim.ToString("0");

        // Counters at zero are drawn dark gray; a count above zero switches the text to its own
        // color and the icon to white.
        Color darkGrayColor = new Color(0.3f, 0.3f, 0.3f);

        expeditionsCompleteText.color = expeditionsCompleted > 0 ? Color.cyan : darkGrayColor;
                questsToCompleteText.color = questsToComplete > 0 ? Color.yellow : darkGrayColor;
        questsToAcceptText.color = questsToAccept > 0 ? Color.green : darkGrayColor;
        achievementsToClaimText.color = achievementsToClaim > 0 ? Color.yellow : darkGrayColor;

        expeditionsCompleteIcon.color = expeditionsCompleted > 0 ? Color.white : darkGrayColor;
                questsToCompleteIcon.color = questsToComplete > 0 ? Color.white : darkGrayColor;
        questsToAcceptIcon.color = questsToAccept > 0 ? Color.white : darkGrayColor;
        achievementsToClaimIcon.color = achievementsToClaim > 0 ? Color.white : darkGrayColor;

        expeditionsCompleteButton.SetActive(expeditionsCompleted > 0);
                questsToCompleteButton.SetActive(questsToComplete > 0);
        questsToAcceptButton.SetActive(questsToAccept > 0);
        achievementsToClaimButton.SetActive(achievementsToClaim > 0);

        // Claimable achievements show their own button but do not light the notification on the
        // main overview button.
        bool showOverviewButtonNotification = expeditionsCompleted > 0 || questsToComplete > 0 || questsToAccept > 0;

        overviewButtonNotificationImage.SetActive(showOverviewButtonNotification);

        // Guild card

        guildCard.UpdateGuildCard();

    }

    // External call to update the panel
    public void UpdatePanel(){

        // Update the menu with current info
        UpdateMenu();

    }

    public bool IsPanelOn(){

        return menuPanel.activeInHierarchy;

    }

	/* ---------------------------------------------------------------------------------- */

    // Transition to one of the different menus by hitting the number
    public void GoToMenu(string menuButtonKey){

        // Shortcut keys are ignored unless the panel has been shown by the animation event.
        if (IsPanelOn() == false){
            return;
        }

        Debug.Log(menuButtonKey);

        // Check each of the overview location buttons for a match with the menu button key
        for (int i = 0; i < overviewLocationButtons.Count; i++){
            
            // Only the first button whose key matches is pressed; buttons with an empty key never
            // match.
            if (string.IsNullOrEmpty(overviewLocationButtons[i].buttonKey) == false && overviewLocationButtons[i].buttonKey == menuButtonKey){

                overviewLocationButtons[i].ButtonPress();
                break;

            }

        }

        // Check for world map button, which uses a different button call
        if (menuButtonKey == "worldMapMenu"){

            // Index 10 is the first value ButtonLocation sends to DungeonSelectMenu, and it skips
            // the map location buttons.
            ButtonLocation(10);

        }

    }

	/* ---------------------------------------------------------------------------------- */

    // Main button to turn on or off
    public void ButtonMainButton(){

        // Each press flips between the open and close animations. The last button mapping is
        // restored only on closing.
        if(turningOn == true){
            // We're on, so turn off.
            menuAnimator.Play("turnoff", 0, 0f);
            turningOn = false;
            Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
        } else {
            // We're off, so turn on.
            menuAnimator.Play("turnon", 0, 0f);
            turningOn = true;
        }

    }

    public void ButtonExpeditionsComplete(){

        Singleton<MenuManager>.Instance.GoToMenu("ExpeditionsMenu", 0);

    }

    public void ButtonQuestsToComplete(){

        Singleton<MenuManager>.Instance.GoToMenu("QUESTS", 0);
                // The quest menu is opened first and then switched to state 1 here or state 0 in
                // ButtonQuestsToAccept, so the state set after GoToMenu is the one that stays.
                Singleton<MenuManager>.Instance.questMenu.SetMenuState(1);

    }

    public void ButtonQuestsToAccept(){

        Singleton<MenuManager>.Instance.GoToMenu("QUESTS", 0);
        Singleton<MenuManager>.Instance.questMenu.SetMenuState(0);

    }

    public void ButtonAchievementsToClaim(){

        Singleton<MenuManager>.Instance.GoToMenu("ACHIEVEMENTS", 0);

    }

    // Control which location button was pressed
    public void ButtonLocation(int locationNumber){

        // Index ranges: 0 to 4 open HomeMenu, 5 to 9 open ShoppingDistrictMenu, 10 and above open
        // DungeonSelectMenu.
        if (locationNumber <= 4){ // Home
            Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", 0);
        } else if (locationNumber < 10){ // Shopping
            Singleton<MenuManager>.Instance.GoToMenu("ShoppingDistrictMenu", 0);
        } else { // Adventure
            Singleton<MenuManager>.Instance.GoToMenu("DungeonSelectMenu", 0);
        }

        // Only indices below 10 have an entry in mapLocationButtons; so far the list must have at
        // least 10 entries.
        if (locationNumber < 10){
            mapLocationButtons[locationNumber].ButtonPress();
        }

    }

    public void ButtonWorldSettings(){

        Singleton<MenuManager>.Instance.GoToMenu("WorldSettingsMenuEdit", 0);

    }

        public void ButtonSaveGame(){

        Singleton<SaveManager>.Instance.SaveGame();

    }

        public void ButtonEditGuild(){

        Singleton<MenuManager>.Instance.GoToMenu("GuildEditMenu", 0);

    }

    public void ButtonExtraInfoMenu(){

        Singleton<MenuManager>.Instance.GoToMenu("EXTRAINFO", 0);

    }

	/* ---------------------------------------------------------------------------------- */

    // Called from animation events
    public void AnimationTurnOnMenuPanel(){

        // Animation event keyframes call these, so the panel shows and hides on the animation's
        // timing and not when the call is made.
        menuPanel.SetActive(true);

    }

    public void AnimationTurnOffMenuPanel(){

        menuPanel.SetActive(false);

    }

	/* ---------------------------------------------------------------------------------- */
}
