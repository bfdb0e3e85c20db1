/*
 * Runs the options screen: category tabs, a grid of OptionsButton toggles, music and sound volume,
 * the cursor, resolution and UI-scale pickers, and the control mapper. Every setting lives in the
 * SaveFile singleton. GetOption and ChangeOption translate string option IDs into those fields,
 * and each change is saved through SaveManager and followed by UpdateMenu so every button
 * repaints. Opening the menu pauses time unless the game was already paused, and closing restores
 * that state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Rewired.UI.ControlMapper;
using Assets.SimpleLocalization.Scripts;


public class OptionsMenu : MonoBehaviour {
    /// <summary>
    /// Tab images and their panels are paired by index; ButtonGoToOptionsCategory uses the same
    /// index into both lists.
    /// </summary>
    public List<Image> categoryButtonImages;
    public List<GameObject> categoryPanels;
    /// <summary>
    /// Each of these buttons is repainted from GetOption whenever UpdateMenu runs.
    /// </summary>
    public List<OptionsButton> optionButtons;

    // MUSIC AND SOUND
    // --------------------------------------------------------------
    public TextMeshProUGUI musicVolumeText;
    public TextMeshProUGUI soundVolumeText;

    // MOBILE ONLY
    // --------------------------------------------------------------
    public List<GameObject> hideObjectsInMobileVersion;
    /// <summary>
    /// Hidden on mobile and shown elsewhere, reset on each UpdateMenu.
    /// </summary>
    public GameObject controlsCategoryButton;

    // GRAPHICS
    // --------------------------------------------------------------
    public Camera menuCamera;
    public GameObject cursorChooserPanel;
    public List<CursorChooseButton> cursorChooseButtons;
    public Image cursorChooserImage;

    public TextMeshProUGUI resolutionButtonText;
    public GameObject resolutionPanel;
    /// <summary>
    /// A fixed pool of buttons; its count is the page size for the resolution list.
    /// </summary>
    public List<ResolutionChooserButton> resolutionChooseButtons;
    public TextMeshProUGUI currentResolutionsPageText;

    public TextMeshProUGUI currentUIScaleText;
    /// <summary>
    /// One-based page index that wraps between 1 and totalResolutionPages.
    /// </summary>
    private int currentResolutionPage;
    private int totalResolutionPages;
    /// <summary>
    /// A snapshot of Screen.resolutions, taken each time the resolution panel opens.
    /// </summary>
    private Resolution[] resolutions;


    // CONTROLS
    // --------------------------------------------------------------
    public ControlMapper controlMapper;

    /// <summary>
    /// Records whether the game was already paused when the menu opened, so closing does not resume
    /// a pause that something else set.
    /// </summary>
    private bool _waspaused = false;

    /// <summary>
    /// The percent step for both volume settings, as in 50 to 55.
    /// </summary>
    private int volumeChangeAmount = 5;

    public void TurnOnMenu(){
        // The pause state is captured before anything else so that TurnOffMenu knows whether this
        // menu owns the pause.
        _waspaused = Singleton<GameplayManager>.Instance.IsGamePaused();
        if (!_waspaused) { Singleton<GameplayManager>.Instance.PauseTimeScale(); }

        gameObject.SetActive(true);
        // Each opening starts on the first category.
        ButtonGoToOptionsCategory(0);
		Singleton<MenuManager>.Instance.transitionBackground.Flash();
		UpdateMenu();
	}

	public void TurnOffMenu(){
        gameObject.SetActive(false);
        if (!_waspaused) { Singleton<GameplayManager>.Instance.ResumeTimeScale(); }

        // While MenuManager is closing all special menus, the mapping restore is skipped here.
        if (!Singleton<MenuManager>.Instance.IsClosingAllSpecialMenus) { Singleton<ButtonMappingManager>.Instance.RestoreLastMapping(); }
	}

    private void UpdateMenu() {
        // Buttons refresh first, and their UpdateButton can also hide platform-specific buttons.
        foreach (OptionsButton optionsButton in optionButtons) { optionsButton.UpdateButton(); }

        // MOBILE ONLY
        // ----------------------------------------------------------
        if (Singleton<GameplayManager>.Instance.IsOnMobileDevice()){
            foreach (GameObject go in hideObjectsInMobileVersion){
                // On mobile these objects are hidden on every refresh, and nothing in this method
                // turns them back on.
                go.SetActive(false);
            }
        }


        // GRAPHICS
        // ---------------------------------------------------------
        cursorChooserImage.sprite = Singleton<MenuManager>.Instance.selectionCursor.cursorSprites[Singleton<SaveFile>.Instance.cursorChoiceOption];

        // The label is the localized heading over the screen's current width by height, for
        // example 1920x1080.
        resolutionButtonText.text = String.Format("{0}\n{1}x{2}", LocalizationManager.Localize("OptionsMenuResolutionButton"), Screen.currentResolution.width, Screen.currentResolution.height);

        // While music is disabled the label reads 0% whatever volume is saved, so the saved level
        // shows again once music is re-enabled.
        musicVolumeText.text = (Singleton<SaveFile>.Instance.musicAudioOption) ? String.Format("{0}%", Singleton<SaveFile>.Instance.musicVolumeOption) : "0%";
        soundVolumeText.text = (Singleton<SaveFile>.Instance.soundEffectAudioOption) ? String.Format("{0}%", Singleton<SaveFile>.Instance.soundEffectVolumeOption) : "0%";
        
        // MOBILE ONLY
        // ------------------------------------------------------------
        if (Singleton<GameplayManager>.Instance.IsOnMobileDevice()) {
            controlsCategoryButton.SetActive(false);
        }
        else {
            controlsCategoryButton.SetActive(true);
        }
	}

    /// <summary>
    /// Maps an option ID to its current state. Plain switches return their SaveFile flag. Grouped
    /// IDs return true only for the one whose value matches, so a group of buttons shows a single
    /// green choice. Unknown IDs return false and so show red.
    /// </summary>
    public bool GetOption(string optionID){ 
        switch(optionID){ 
            case "pauseInLootBagOption":
            return Singleton<SaveFile>.Instance.pauseInLootBagOption;
            case "fpsOption":
            return Singleton<SaveFile>.Instance.showFPSOption;
            case "reduceFPSUnfocusedOption":
            return Singleton<SaveFile>.Instance.reduceFPSUnfocusedOption;
            case "textTypeSpeedOption1":
            return (Singleton<SaveFile>.Instance.textTypeSpeedOption == 1);
            case "textTypeSpeedOption2":
            return (Singleton<SaveFile>.Instance.textTypeSpeedOption == 2);
            case "textTypeSpeedOption3":
            return (Singleton<SaveFile>.Instance.textTypeSpeedOption == 3);
            case "textTypeSpeedOption4":
            return (Singleton<SaveFile>.Instance.textTypeSpeedOption == 4);

            case "musicEnabledOption":
            return Singleton<SaveFile>.Instance.musicAudioOption;
            case "soundEffectsEnabledOption":
            return Singleton<SaveFile>.Instance.soundEffectAudioOption;
            case "muteAudioUnfocusedOption":
            return Singleton<SaveFile>.Instance.muteWhileUnfocusedOption;

            case "fullscreenModeOption":
            return Singleton<SaveFile>.Instance.fullscreenModeOption;
            // The ID suffixes do not follow frame-rate order: suffix 1 is -1, the platform default
            // rate, and 5 is 15, while 2, 3 and 4 are 30, 60 and 120.
            case "fpsLimitOption1":
            return (Singleton<SaveFile>.Instance.fpsLimitOption == -1);
            case "fpsLimitOption5":
            return (Singleton<SaveFile>.Instance.fpsLimitOption == 15);
            case "fpsLimitOption2":
            return (Singleton<SaveFile>.Instance.fpsLimitOption == 30);
            case "fpsLimitOption3":
            return (Singleton<SaveFile>.Instance.fpsLimitOption == 60);
            case "fpsLimitOption4":
            return (Singleton<SaveFile>.Instance.fpsLimitOption == 120);
            case "partyTargetAiOption1":
            return (Singleton<SaveFile>.Instance.partyTargetAiOption == 1);
            case "partyTargetAiOption2":
            return (Singleton<SaveFile>.Instance.partyTargetAiOption == 2);
            case "partyTargetAiOption3":
            return (Singleton<SaveFile>.Instance.partyTargetAiOption == 3);
            case "autosaveOption":
            return Singleton<SaveFile>.Instance.autosaveOption;
            case "cameraBobInDungeonOption":
            return Singleton<SaveFile>.Instance.cameraBobInDungeonOption;
            case "flashingEffectsOption":
            return Singleton<SaveFile>.Instance.flashingEffectsOption;
            case "autoLockLegendariesOption":
            return Singleton<SaveFile>.Instance.autoLockLegendariesOption;
            case "playEncounterMusicOption":
            return Singleton<SaveFile>.Instance.playEncounterMusicOption;
            case "seeBonusStatRangesOption":
            return Singleton<SaveFile>.Instance.seeBonusStatRangesOption;
            case "seeDamageNumbersOption":
            return Singleton<SaveFile>.Instance.seeDamageNumbersOption;
            case "totalEffectsOption1":
            return (Singleton<SaveFile>.Instance.totalEffectsOption == 1);
            case "totalEffectsOption2":
            return (Singleton<SaveFile>.Instance.totalEffectsOption == 2);
            case "totalEffectsOption3":
            return (Singleton<SaveFile>.Instance.totalEffectsOption == 3);
            case "totalEffectsOption4":
            return (Singleton<SaveFile>.Instance.totalEffectsOption == 4);
            case "cursorTrailOption":
            return Singleton<SaveFile>.Instance.cursorTrailOption;
            case "instantWorldCameraOption":
            return Singleton<SaveFile>.Instance.instantWorldCameraOption;
            case "flipScreenOption":
            return Singleton<SaveFile>.Instance.flipScreenOption;
            case "showTooltipsOption":
            return Singleton<SaveFile>.Instance.showTooltipsOption;
            case "autoLoseStalematesOption":
            return Singleton<SaveFile>.Instance.autoLoseStalematesOption;
            case "characterDungeonAnimationsOption":
            return Singleton<SaveFile>.Instance.characterDungeonAnimationsOption;
        }
        return false;
    }

    /// <summary>
    /// Booleans are flipped and grouped options are set to their value; some cases also apply the
    /// setting at once. After the switch the options are saved and UpdateMenu repaints every
    /// button, which is how the previously chosen button in a group turns red. An unknown ID
    /// changes nothing but still saves and refreshes.
    /// </summary>
    public void ChangeOption(string optionID){ 
        switch(optionID){ 
            case "pauseInLootBagOption":
            Singleton<SaveFile>.Instance.pauseInLootBagOption = !Singleton<SaveFile>.Instance.pauseInLootBagOption;
            break;
            case "cameraBobInDungeonOption":
            Singleton<SaveFile>.Instance.cameraBobInDungeonOption = !Singleton<SaveFile>.Instance.cameraBobInDungeonOption;
            // Camera bob is pushed to the dungeon roamer immediately, not only at the next
            // startup.
            Singleton<DungeonManager>.Instance.dungeonRoamer.EnableCameraBob(Singleton<SaveFile>.Instance.cameraBobInDungeonOption);
            break;
            case "flashingEffectsOption":
            Singleton<SaveFile>.Instance.flashingEffectsOption = !Singleton<SaveFile>.Instance.flashingEffectsOption;
            break;
            case "autoLockLegendariesOption":
            Singleton<SaveFile>.Instance.autoLockLegendariesOption = !Singleton<SaveFile>.Instance.autoLockLegendariesOption;
            break;
            case "playEncounterMusicOption":
            Singleton<SaveFile>.Instance.playEncounterMusicOption = !Singleton<SaveFile>.Instance.playEncounterMusicOption;
            break;
            case "seeBonusStatRangesOption":
            Singleton<SaveFile>.Instance.seeBonusStatRangesOption = !Singleton<SaveFile>.Instance.seeBonusStatRangesOption;
            break;
            case "seeDamageNumbersOption":
            Singleton<SaveFile>.Instance.seeDamageNumbersOption = !Singleton<SaveFile>.Instance.seeDamageNumbersOption;
            break;
            case "totalEffectsOption1":
            Singleton<SaveFile>.Instance.totalEffectsOption = 1;
            break;
            case "totalEffectsOption2":
            Singleton<SaveFile>.Instance.totalEffectsOption = 2;
            break;
            case "totalEffectsOption3":
            Singleton<SaveFile>.Instance.totalEffectsOption = 3;
            break;
            case "totalEffectsOption4":
            Singleton<SaveFile>.Instance.totalEffectsOption = 4;
            break;
            case "fpsOption":
            Singleton<SaveFile>.Instance.showFPSOption = !Singleton<SaveFile>.Instance.showFPSOption;
            // The FPS counter object is shown or hidden to match, right away.
            Singleton<MenuManager>.Instance.fpsCounter.SetActive(Singleton<SaveFile>.Instance.showFPSOption);
            break;
            case "reduceFPSUnfocusedOption":
            Singleton<SaveFile>.Instance.reduceFPSUnfocusedOption = !Singleton<SaveFile>.Instance.reduceFPSUnfocusedOption;
            break;
            case "textTypeSpeedOption1":
            Singleton<SaveFile>.Instance.textTypeSpeedOption = 1;
            break;
            case "textTypeSpeedOption2":
            Singleton<SaveFile>.Instance.textTypeSpeedOption = 2;
            break;
            case "textTypeSpeedOption3":
            Singleton<SaveFile>.Instance.textTypeSpeedOption = 3;
            break;
            case "textTypeSpeedOption4":
            Singleton<SaveFile>.Instance.textTypeSpeedOption = 4;
            break;

            case "musicEnabledOption":
            Singleton<SaveFile>.Instance.musicAudioOption = !Singleton<SaveFile>.Instance.musicAudioOption;
            // Re-enabling music resumes the last song; disabling it stops the current one.
            if (Singleton<SaveFile>.Instance.musicAudioOption) { Singleton<AudioManager>.Instance.PlayLastSong(); }
            else { Singleton<AudioManager>.Instance.StopSong(); }
            break;
            case "soundEffectsEnabledOption":
            Singleton<SaveFile>.Instance.soundEffectAudioOption = !Singleton<SaveFile>.Instance.soundEffectAudioOption;
            break;
            case "muteAudioUnfocusedOption":
            Singleton<SaveFile>.Instance.muteWhileUnfocusedOption = !Singleton<SaveFile>.Instance.muteWhileUnfocusedOption;
            break;

            case "fullscreenModeOption":
            Singleton<SaveFile>.Instance.fullscreenModeOption = !Singleton<SaveFile>.Instance.fullscreenModeOption;
            if (Singleton<SaveFile>.Instance.fullscreenModeOption) {
                // Going fullscreen resizes to the display's native width and height in borderless
                // FullScreenWindow mode. Going windowed only changes the mode and keeps the
                // current resolution.
                Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, FullScreenMode.FullScreenWindow);
            }
            else {
                Screen.fullScreenMode = FullScreenMode.Windowed;
            }
            break;
            case "fpsLimitOption1":
            Singleton<SaveFile>.Instance.fpsLimitOption = -1;
            // The cap takes effect immediately through Application.targetFrameRate.
            Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
            break;
            case "fpsLimitOption5":
            Singleton<SaveFile>.Instance.fpsLimitOption = 15;
            Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
            break;
            case "fpsLimitOption2":
            Singleton<SaveFile>.Instance.fpsLimitOption = 30;
            Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
            break;
            case "fpsLimitOption3":
            Singleton<SaveFile>.Instance.fpsLimitOption = 60;
            Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
            break;
            case "fpsLimitOption4":
            Singleton<SaveFile>.Instance.fpsLimitOption = 120;
            Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
            break;
            case "partyTargetAiOption1":
            Singleton<SaveFile>.Instance.partyTargetAiOption = 1;
            break;
            case "partyTargetAiOption2":
            Singleton<SaveFile>.Instance.partyTargetAiOption = 2;
            break;
            case "partyTargetAiOption3":
            Singleton<SaveFile>.Instance.partyTargetAiOption = 3;
            break;
            case "autosaveOption":
            Singleton<SaveFile>.Instance.autosaveOption = !Singleton<SaveFile>.Instance.autosaveOption;
            break;
            case "cursorTrailOption":
            Singleton<SaveFile>.Instance.cursorTrailOption = !Singleton<SaveFile>.Instance.cursorTrailOption;
            // The selection cursor's trail is switched to match at once.
            Singleton<MenuManager>.Instance.selectionCursor.EnableCursorTrail(Singleton<SaveFile>.Instance.cursorTrailOption);
            break;
            case "instantWorldCameraOption":
            Singleton<SaveFile>.Instance.instantWorldCameraOption = !Singleton<SaveFile>.Instance.instantWorldCameraOption;
            break;
            case "flipScreenOption":
            Singleton<SaveFile>.Instance.flipScreenOption = !Singleton<SaveFile>.Instance.flipScreenOption;
            // Orientation only changes on mobile; on other platforms the flag is just saved. True
            // maps to LandscapeLeft and false to LandscapeRight.
            if (Singleton<GameplayManager>.Instance.IsOnMobileDevice()){ 
                Screen.orientation = (Singleton<SaveFile>.Instance.flipScreenOption) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.LandscapeRight;
            }
            break;
            case "showTooltipsOption":
            Singleton<SaveFile>.Instance.showTooltipsOption = !Singleton<SaveFile>.Instance.showTooltipsOption;
            // Any open tooltip is closed, whether tooltips were turned on or off.
            Singleton<TooltipMenu>.Instance.TurnOffTooltips();
            break;
            case "autoLoseStalematesOption":
            Singleton<SaveFile>.Instance.autoLoseStalematesOption = !Singleton<SaveFile>.Instance.autoLoseStalematesOption;
            break;
            case "characterDungeonAnimationsOption":
            Singleton<SaveFile>.Instance.characterDungeonAnimationsOption = !Singleton<SaveFile>.Instance.characterDungeonAnimationsOption;
            break;
        }
        Singleton<SaveManager>.Instance.SaveOptions();
        UpdateMenu();
    }

    // MUSIC AND SOUND
    //------------------------------------------------------------------
    public void ButtonMusicVolumeUp() {
        if (!Singleton<SaveFile>.Instance.musicAudioOption) { return; }
        // Steps up with wrap-around: at 100 the next step gives 105, which resets to 0. Presses
        // are ignored while music is disabled, and the song volume is reapplied through
        // AudioManager.
        Singleton<SaveFile>.Instance.musicVolumeOption += volumeChangeAmount;
        if (Singleton<SaveFile>.Instance.musicVolumeOption > 100) {
            Singleton<SaveFile>.Instance.musicVolumeOption = 0;
        }
        Singleton<AudioManager>.Instance.ChangeSongVolume(false);
        Singleton<SaveManager>.Instance.SaveOptions();
        
        UpdateMenu();
    }

    public void ButtonMusicVolumeDown() {
        if (!Singleton<SaveFile>.Instance.musicAudioOption) { return; }
        Singleton<SaveFile>.Instance.musicVolumeOption -= volumeChangeAmount;
        // Wraps the other way: 0 minus 5 is -5, which jumps to 100.
        if (Singleton<SaveFile>.Instance.musicVolumeOption < 0) {
            Singleton<SaveFile>.Instance.musicVolumeOption = 100;
        }
        Singleton<AudioManager>.Instance.ChangeSongVolume(false);
        Singleton<SaveManager>.Instance.SaveOptions();
        
        UpdateMenu();
    }

    public void ButtonSoundVolumeUp() {
        if (!Singleton<SaveFile>.Instance.soundEffectAudioOption) { return; }
        // Uses the same wrap as music, but no AudioManager call follows, so nothing is reapplied
        // here.
        Singleton<SaveFile>.Instance.soundEffectVolumeOption += volumeChangeAmount;
        if (Singleton<SaveFile>.Instance.soundEffectVolumeOption > 100) {
            Singleton<SaveFile>.Instance.soundEffectVolumeOption = 0;
        }
        Singleton<SaveManager>.Instance.SaveOptions();
        
        UpdateMenu();
    }

    public void ButtonSoundVolumeDown() {
        if (!Singleton<SaveFile>.Instance.soundEffectAudioOption) { return; }
        Singleton<SaveFile>.Instance.soundEffectVolumeOption -= volumeChangeAmount;
        // Below zero the level wraps to 100.
        if (Singleton<SaveFile>.Instance.soundEffectVolumeOption < 0) {
            Singleton<SaveFile>.Instance.soundEffectVolumeOption = 100;
        }
        Singleton<SaveManager>.Instance.SaveOptions();
        
        UpdateMenu();
    }

    /// <summary>
    /// Converts a 0 to 100 percent into a 0 to 1 factor, for example 55 to 0.55; 0 gives 0.
    /// </summary>
    private float GetVolumeAmount(int volumeOption) {
        if (volumeOption == 0) {
            return 0;
        }
        else {
            return volumeOption/100f;
        }
    }

    public float GetMusicVolume() {
        return GetVolumeAmount(Singleton<SaveFile>.Instance.musicVolumeOption);
    }

    public float GetSoundVolume() {
        return GetVolumeAmount(Singleton<SaveFile>.Instance.soundEffectVolumeOption);
    }

    /// <summary>
    /// Every tab is reset to blue and every panel hidden before the chosen one is shown, so exactly
    /// one panel is visible afterwards. categoryID must be a valid index into both lists.
    /// </summary>
    public void ButtonGoToOptionsCategory(int categoryID){ 
        TurnOffAllCategories();
        categoryButtonImages[categoryID].color = Singleton<MenuManager>.Instance.buttonYellowColor;
        categoryPanels[categoryID].SetActive(true);
    }

    private void TurnOffAllCategories(){ 
        for(int i = 0; i < categoryButtonImages.Count; i++){ 
            categoryButtonImages[i].color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }
        for(int i = 0; i < categoryPanels.Count; i++){ 
            categoryPanels[i].SetActive(false);
        }
    }

    /// <summary>
    /// Adds the transition flash that TurnOffMenu alone does not play.
    /// </summary>
    public void TurnOffMenuButton(){ 
        Singleton<MenuManager>.Instance.transitionBackground.Flash();
        TurnOffMenu();
    }

    // GRAPHICS
    //------------------------------------------------------------------
    public void TurnOnCursorChooserPanel(){ 
        cursorChooserPanel.SetActive(true);
        for(int i = 0; i < cursorChooseButtons.Count; i++){ 
            cursorChooseButtons[i].UpdateButton();
        }
    }

    public void TurnOffCursorChooserPanel(){ 
        // Closing refreshes the menu so that the cursor preview reflects the saved
        // cursorChoiceOption, then calls RestoreLastMapping.
        cursorChooserPanel.SetActive(false);
        UpdateMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void TurnOnResolutionChooserPanel(){ 
        // The page count is the list size divided by the button count, rounded up, and it is never
        // below 1. For example, with 23 resolutions over 10 buttons, 23 becomes 13 (2 pages), then
        // 3 (3 pages), and the loop stops.
        this.resolutions = Screen.resolutions;
        int remainingResolutions = this.resolutions.Length;
        this.totalResolutionPages = 1;
        while(remainingResolutions > this.resolutionChooseButtons.Count){ 
            remainingResolutions -= this.resolutionChooseButtons.Count;
            this.totalResolutionPages++;
        }
        // Each opening restarts at page 1.
        this.currentResolutionPage = 1;
        this.UpdateResolutionButtons();
        this.resolutionPanel.SetActive(true);
    }

    private void UpdateResolutionButtons(){
        // All buttons are hidden first, so on the last page any buttons past the end of the list
        // stay hidden.
        foreach (ResolutionChooserButton btn in resolutionChooseButtons) {
            btn.gameObject.SetActive(false);
        }

        int buttonIndex = 0;
        // The first index of page p is (p-1) times the button count: with 10 buttons, page 3
        // starts at 20, and with 23 resolutions only indices 20 to 22 fill buttons.
        int firstButtonIndex = (this.currentResolutionPage-1)*this.resolutionChooseButtons.Count;
        for(int i = firstButtonIndex; i < firstButtonIndex+this.resolutionChooseButtons.Count; i++){ 
            if(i >= this.resolutions.Length){ continue; }
            this.resolutionChooseButtons[buttonIndex].UpdateButton(this.resolutions[i]);
            buttonIndex++;
        }

        this.currentResolutionsPageText.text = String.Format("{0} / {1}", this.currentResolutionPage, this.totalResolutionPages);
    }
    public void ResolutionsPageNext(){
        this.currentResolutionPage++;
        // Moving past the last page wraps back to page 1.
        if(this.currentResolutionPage > this.totalResolutionPages){ this.currentResolutionPage = 1; }
        UpdateResolutionButtons();
    }
    public void ResolutionsPageBack(){ 
        this.currentResolutionPage--;
        // Moving before page 1 wraps to the last page.
        if(this.currentResolutionPage < 1){ this.currentResolutionPage = this.totalResolutionPages; }
        UpdateResolutionButtons();
    }

    public void TurnOffResolutionChooserPanel(){ 
        this.resolutionPanel.SetActive(false);
        UpdateMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonUIScaleUp(){ 
        // Up lowers uiScaleOption, which raises the displayed factor of 1 minus a tenth of the
        // value. Presses past -4 or 6 are undone by the clamp in UpdateUIScale.
        Singleton<SaveFile>.Instance.uiScaleOption -= 1;
        Singleton<SaveManager>.Instance.SaveOptions();
        UpdateUIScale();
    }

    public void ButtonUIScaleDown(){ 
        Singleton<SaveFile>.Instance.uiScaleOption += 1;
        Singleton<SaveManager>.Instance.SaveOptions();
        UpdateUIScale();
    }

    private float GetUIScaleOption(bool reversed){ 
        // The reversed form gives the factor shown to the player, and the other form gives the one
        // passed to ScaleMenuUIs; a value of 2 shows x0.8 and applies 1.2.
        if(reversed){ return 1 - Singleton<SaveFile>.Instance.uiScaleOption*0.1f; }
        return 1 + Singleton<SaveFile>.Instance.uiScaleOption*0.1f;
    }

    private void UpdateUIScale(){ 
        // The range -4 to 6 keeps the shown factor between 0.4 and 1.4.
        Singleton<SaveFile>.Instance.uiScaleOption = Mathf.Clamp(Singleton<SaveFile>.Instance.uiScaleOption,-4,6);
        currentUIScaleText.text = string.Format("{0}\nx{1}", LocalizationManager.Localize("OptionsMenuUIScaleButton"), GetUIScaleOption(true));
        Singleton<MenuManager>.Instance.ScaleMenuUIs(GetUIScaleOption(false));
        // The field of view is 60 plus 4 per step, clamped to 60–100: a value of 3 gives 72, any
        // value at or below 0 stays at 60, and 6 gives 84.
        menuCamera.fieldOfView = 60 + Singleton<SaveFile>.Instance.uiScaleOption*4;
        menuCamera.fieldOfView = Mathf.Clamp(menuCamera.fieldOfView, 60, 100);
    }

    // CONTROLS
    //------------------------------------------------------------------
    public void ButtonTurnOnControlMapper(){ 
        controlMapper.Open();
    }

    /// <summary>
    /// Applies the saved frame cap, UI scale, camera bob and mobile orientation at startup, since these are
    /// otherwise only applied when changed.
    /// </summary>
    public void InitializeOptionSettings(){ 
        Application.targetFrameRate = Singleton<SaveFile>.Instance.fpsLimitOption;
        // Clamps the saved scale, then applies the UI scale, its label and the camera field of
        // view.
        UpdateUIScale();
        // The FPS counter's visibility is also restored here.
        Singleton<MenuManager>.Instance.fpsCounter.SetActive(Singleton<SaveFile>.Instance.showFPSOption);
        Singleton<DungeonManager>.Instance.dungeonRoamer.EnableCameraBob(Singleton<SaveFile>.Instance.cameraBobInDungeonOption);

        if (Singleton<GameplayManager>.Instance.IsOnMobileDevice()){ 
            Screen.orientation = (Singleton<SaveFile>.Instance.flipScreenOption) ? ScreenOrientation.LandscapeLeft : ScreenOrientation.LandscapeRight;
        }
    }
}
