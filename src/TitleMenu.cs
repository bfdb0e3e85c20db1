/*
 * Runs the title screen: a press-to-start panel that leads to a menu of save-file buttons spread
 * over ten pages, a delete mode with a confirmation panel, and a per-slot settings panel that
 * imports a save from the clipboard or exports one to it. UpdateMenu is the shared refresh step.
 * Page turns, delete-mode toggles, deletions and successful imports all end by asking every load
 * button to redraw and by syncing the delete indicator. Importing over an occupied slot takes two
 * presses, tracked by a flag that each opening of the settings panel clears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ES3Internal;
using System;
using Assets.SimpleLocalization.Scripts;

public class TitleMenu : MainMenu
{
    public GameObject titlePanel;
    public GameObject menuPanel;
    public List<TitleLoadFileButton> loadFileButtons;

    [Space]

    public GameObject deleteConfirmationPanel;
    public GameObject deleteModeOnTextObject;
    public Image deleteButtonImage;
    public Sprite deleteSpriteOff;
    public Sprite deleteSpriteOn;
    public TextMeshProUGUI deleteFileInfoText;
    public ScreenEffectFlash screenEffectFlash;

    public GameObject saveFileSettingsPanel;
    public GameObject saveFileSettingsExportButton;
    public TextMeshProUGUI importSaveButtonText;
    public TextMeshProUGUI importSaveDescriptionText;
    public TextMeshProUGUI exportSaveDescriptionText;
    public TextMeshProUGUI saveFileSettingsSaveInfoText;
    public TextMeshProUGUI saveFilSettingsWorldSettingsText;
    /// <summary>
    /// Describe the slot whose settings panel is open. ButtonOpenSaveFileSettings sets them, and
    /// import and export read them, so those buttons need no arguments.
    /// </summary>
    int saveFileSettingsFileNumber;
    bool saveFileSettingsHasSaveFile;
    /// <summary>
    /// True between the first and second import press on a slot that already holds a save.
    /// </summary>
    bool importingSaveConfirmation;

    public GameObject preludeLogo1;
    public GameObject preludeLogo2;

    int currentFilePage;
    /// <summary>
    /// Stored when the confirmation panel opens so the argument-less confirm button deletes that
    /// same slot.
    /// </summary>
    int fileNumberToDelete;
    bool deleteModeOn;

    /// <summary>
    /// Resets to the title panel on page 0 with delete mode off before refreshing, so reopening
    /// never keeps an earlier page or delete state.
    /// </summary>
    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);
        titlePanel.SetActive(true);
        menuPanel.SetActive(false);
        deleteConfirmationPanel.SetActive(false);
        deleteModeOn = false;
        currentFilePage = 0;

        CameraController.Instance.StartFromBelowTown();

        preludeLogo1.SetActive(false);
        preludeLogo2.SetActive(false);

        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        foreach(TitleLoadFileButton loadFileButton in loadFileButtons)
        {
            loadFileButton.LoadFileOnButton();
        }

        deleteButtonImage.sprite = deleteModeOn ? deleteSpriteOn : deleteSpriteOff;
        deleteModeOnTextObject.SetActive(deleteModeOn);
    }

    public int GetCurrentFilePage()
    {
        return currentFilePage;
    }

    public bool GetDeleteMode()
    {
        return deleteModeOn;
    }

    public void ButtonFilePageNext()
    {
        currentFilePage++;
        // Pages run 0 to 9 and wrap, so pressing next on page 9 gives page 0.
        if(currentFilePage > 9)
        {
            currentFilePage = 0;
        }

        UpdateMenu();
    }

    public void ButtonFilePageBack()
    {
        currentFilePage--;
        // Wraps the other way, so pressing back on page 0 gives page 9.
        if(currentFilePage < 0)
        {
            currentFilePage = 9;
        }

        UpdateMenu();
    }

    public void ButtonDeleteAFile()
    {
        // Only flips the mode; UpdateMenu swaps the delete sprite and shows or hides the indicator
        // text to match.
        deleteModeOn = !deleteModeOn;
        UpdateMenu();
    }

    // delete file confirmation

    public void ButtonOpenDeleteConfirmationPanel(int saveFileNumber, string saveFileInfoText)
    {
        fileNumberToDelete = saveFileNumber;
        deleteFileInfoText.text = saveFileInfoText;
        deleteConfirmationPanel.SetActive(true);
    }

    public void ButtonCloseDeleteConfirmationPanel()
    {
        deleteConfirmationPanel.SetActive(false);
        ButtonMappingManager.Instance.RestoreLastMapping();
    }

    public void ButtonDeleteFileInConfirmationPanel()
    {
        SaveManager.Instance.DeleteSave(fileNumberToDelete);
        screenEffectFlash.TurnOnFlash2(new Color(0.1f, 0f, 0f, 1f));
        deleteConfirmationPanel.SetActive(false);
        ButtonMappingManager.Instance.RestoreLastMapping();
        // Delete mode ends after each deletion, so deleting another file means toggling it on
        // again.
        deleteModeOn = false;

        AudioManager.Instance.PlaySound("characterdeath", 1f);

        UpdateMenu();
    }

    public void ButtonOpenSaveFileSettings(float worldsetting1, float worldsetting2, float worldsetting3, float worldsetting4, float worldsetting5, string saveInfo, bool hasSaveFile, int saveFileNumber)
    {
        saveFileSettingsPanel.SetActive(true);

        importSaveButtonText.text = LocalizationManager.Localize("TitleMenuImportSaveButton");
        exportSaveDescriptionText.text = LocalizationManager.Localize("TitleMenuExportSaveButtonInfo");

        saveFileSettingsHasSaveFile = hasSaveFile;
        saveFileSettingsFileNumber = saveFileNumber;

        // Export is offered only for a slot that holds a save.
        saveFileSettingsExportButton.SetActive(hasSaveFile);
        if (hasSaveFile)
        {
            saveFileSettingsSaveInfoText.text = saveInfo;
            saveFilSettingsWorldSettingsText.text = MenuManager.Instance.descriptionMenu.GetWorldSettingsDescription(worldsetting1, worldsetting2, worldsetting3, worldsetting4, worldsetting5);
        }
        else
        {
            saveFileSettingsSaveInfoText.text = LocalizationManager.Localize("TitleMenuSaveInfoEmpty");
            saveFilSettingsWorldSettingsText.text = "";
            // An empty slot has nothing to export, so its export description is cleared too.
            exportSaveDescriptionText.text = "";
        }

        // Clears any pending confirmation so the first import press on an occupied slot always
        // asks again, even if it was left armed earlier.
        importingSaveConfirmation = false;
    }

    public void ButtonImportSaveFile()
    {
        // An occupied slot would be overwritten, so the first press only asks for confirmation and
        // the second imports. An empty slot imports on the first press.
        if (saveFileSettingsHasSaveFile)
        {
            if (importingSaveConfirmation)
            {
                importSaveButtonText.text = LocalizationManager.Localize("TitleMenuImportSaveButtonPressed");
                importingSaveConfirmation = false;
                HandleImport();
            }
            else
            {
                importSaveButtonText.text = LocalizationManager.Localize("TitleMenuImportSaveButtonAreYouSure");
                importSaveDescriptionText.text = LocalizationManager.Localize("TitleMenuImportSaveButtonAreYouSureMessage");
                importingSaveConfirmation = true;
            }
        }
        else
        {
            HandleImport();
        }
    }

    void HandleImport()
    {
        if (RunImport())
        {
            Debug.Log("import successful!");
            AudioManager.Instance.PlaySound("abilityhaste", 1f);
            // On success the panel closes and the buttons refresh so the imported slot shows its
            // new contents.
            ButtonCloseSaveFileSettings();
            UpdateMenu();
        }
        else
        {
            Debug.Log("error importing");
            AudioManager.Instance.PlaySound("abilitybonk", 1f);
            // On failure the panel stays open and shows the error text in place of the button
            // label and description.
            importSaveButtonText.text = LocalizationManager.Localize("TitleMenuImportSaveButtonError");
            importSaveDescriptionText.text = LocalizationManager.Localize("TitleMenuImportSaveButtonErrorDescription");
        }
    }

    /// <summary>
    /// Reads the clipboard, decompresses it, and writes the result under the key "data" into the
    /// slot's file through the ES3 cache. Any exception along the way is logged and reported as
    /// false.
    /// </summary>
    bool RunImport()
    {
        bool success = false;

        try
        {
            // process the clipboard
            string clip = SaveManager.Instance.GetClipboard();
            string result = SaveManager.Instance.RunDecompression(clip);

            // save to the file
            string path = SaveManager.Instance.GetSpecificSaveFile(saveFileSettingsFileNumber);
            ES3Settings settings = new ES3Settings(new Enum[] { ES3.Location.Cache });
            // Loads the slot's file into the cache so Save edits it in memory and StoreCachedFile
            // then writes the whole file back to storage.
            ES3.CacheFile(path);
            SaveManager.Instance.SetEnglishLocale(); // need to set the language back to English for loading, so it doesn't error out. will set back afterwards.
            ES3.Save<string>("data", result, path, settings);
            ES3.StoreCachedFile(path, settings);
            SaveManager.Instance.RestorePreviousLocale();

            success = true;
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            success = false;
        }
        

        return success;
    }

    public void ButtonExportSaveFile()
    {
        // The description confirms the press; the export itself goes to the clipboard from the
        // open slot's file.
        exportSaveDescriptionText.text = LocalizationManager.Localize("TitleMenuExportSaveButtonPressed");

        AudioManager.Instance.PlaySound("equip", 1f);
        SaveManager.Instance.ExportToClipboard(SaveManager.Instance.GetSpecificSaveFile(saveFileSettingsFileNumber), true);
    }

    public void ButtonCloseSaveFileSettings()
    {
        saveFileSettingsPanel.SetActive(false);
        ButtonMappingManager.Instance.RestoreLastMapping();
    }

    public void ButtonPressToStart()
    {
        // Swaps the title panel for the file menu, with a background flash and a sound.
        titlePanel.SetActive(false);
        menuPanel.SetActive(true);
        MenuManager.Instance.transitionBackground.Flash();

        AudioManager.Instance.PlaySound("titlestart", 1f);
    }

    public void ButtonCredits()
    {
        MenuManager.Instance.GoToMenu("TitleCreditsMenu", 0);
    }

    public void ButtonQuitGame()
    {
        Application.Quit();
    }
}
