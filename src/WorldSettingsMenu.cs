using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// World settings of a save: experience, monster strength, currency and drop rates and guild points
/// per rank. Chosen when a new game starts, then viewed and changed from the overview panel. The
/// values live in the SaveFile; this menu only steps them through the lists below.
/// </summary>
public class WorldSettingsMenu : MainMenu
{
    // Each setting steps through its list; every list holds the default (1 and 5 points).
    public static List<float> experienceRateSettings = new List<float> { 0.5f, 1f, 1.5f, 2f, 3f };
    // The shrine favor raises monster strength one entry at a time up to the last one.
    public static List<float> monsterStrengthSettings = new List<float> { 0.5f, 0.75f, 1f, 1.5f, 2f, 3f };
    public static List<float> currencyRateSettings = new List<float> { 0.5f, 1f, 1.5f, 2f, 3f };
    public static List<float> dropRateSettings = new List<float> { 0.5f, 1f, 1.5f, 2f, 3f };
    public static List<int> guildPointsSettings = new List<int> { 3, 4, 5, 6, 7 };

    public TextMeshProUGUI experienceRateText;
    public TextMeshProUGUI monsterStrengthText;
    public TextMeshProUGUI currencyRateText;
    public TextMeshProUGUI dropRateText;
    public TextMeshProUGUI guildPointsText;

    /// <summary>
    /// Hidden while editing an existing save, where monster strength is only raised through the
    /// god shrine favor.
    /// </summary>
    public List<GameObject> monsterStrengthChangeButtons;
    public GameObject defaultSettingsButton;

    bool editMode;

    /// <summary>
    /// New game: the settings are chosen before character creation.
    /// </summary>
    public override void TurnOnMenu()
    {
        base.TurnOnMenu();
        editMode = false;
        OpenMenu();
    }

    /// <summary>
    /// Existing save: the settings are shown and can be changed, except monster strength.
    /// </summary>
    public void TurnOnEditMenu()
    {
        base.TurnOnMenu();
        editMode = true;
        OpenMenu();
    }

    void OpenMenu()
    {
        gameObject.SetActive(true);

        foreach (GameObject button in monsterStrengthChangeButtons)
        {
            button.SetActive(!editMode);
        }
        defaultSettingsButton.SetActive(!editMode);

        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        SaveFile saveFile = Singleton<SaveFile>.Instance;

        experienceRateText.text = "x" + saveFile.worldExperienceRate;
        monsterStrengthText.text = "x" + saveFile.worldMonsterStrength;
        currencyRateText.text = "x" + saveFile.worldCurrencyRate;
        dropRateText.text = "x" + saveFile.worldDropRate;
        guildPointsText.text = saveFile.worldGuildPoints.ToString("0");
    }

    /// <summary>
    /// Moves from the current value to the next (+1) or previous (-1) entry, stopping at both ends.
    /// A value missing from the list starts from the first entry.
    /// </summary>
    static T StepSetting<T>(List<T> settings, T currentValue, int direction)
    {
        int index = settings.IndexOf(currentValue);
        if (index < 0)
        {
            return settings[0];
        }

        index = Mathf.Clamp(index + direction, 0, settings.Count - 1);
        return settings[index];
    }

    public void ButtonChangeExperienceRate(int direction)
    {
        Singleton<SaveFile>.Instance.worldExperienceRate = StepSetting(experienceRateSettings, Singleton<SaveFile>.Instance.worldExperienceRate, direction);
        ChangedSetting();
    }

    public void ButtonChangeMonsterStrength(int direction)
    {
        if (editMode)
        {
            return;
        }

        Singleton<SaveFile>.Instance.worldMonsterStrength = StepSetting(monsterStrengthSettings, Singleton<SaveFile>.Instance.worldMonsterStrength, direction);
        ChangedSetting();
    }

    public void ButtonChangeCurrencyRate(int direction)
    {
        Singleton<SaveFile>.Instance.worldCurrencyRate = StepSetting(currencyRateSettings, Singleton<SaveFile>.Instance.worldCurrencyRate, direction);
        ChangedSetting();
    }

    public void ButtonChangeDropRate(int direction)
    {
        Singleton<SaveFile>.Instance.worldDropRate = StepSetting(dropRateSettings, Singleton<SaveFile>.Instance.worldDropRate, direction);
        ChangedSetting();
    }

    public void ButtonChangeGuildPoints(int direction)
    {
        Singleton<SaveFile>.Instance.worldGuildPoints = StepSetting(guildPointsSettings, Singleton<SaveFile>.Instance.worldGuildPoints, direction);
        ChangedSetting();
    }

    void ChangedSetting()
    {
        Singleton<AudioManager>.Instance.PlaySound("menupress");
        UpdateMenu();
    }

    /// <summary>
    /// Puts every setting back to its default; a new game calls this before the menu opens.
    /// </summary>
    public void ButtonDefaultSettings()
    {
        SaveFile saveFile = Singleton<SaveFile>.Instance;
        saveFile.worldExperienceRate = 1.0f;
        saveFile.worldMonsterStrength = 1.0f;
        saveFile.worldCurrencyRate = 1.0f;
        saveFile.worldDropRate = 1.0f;
        saveFile.worldGuildPoints = 5;

        UpdateMenu();
    }

    /// <summary>
    /// A new game goes on to character creation; editing returns to the menu it came from.
    /// </summary>
    public void ButtonConfirm()
    {
        if (editMode)
        {
            Singleton<MenuManager>.Instance.GoToLastMenuWithOverviewOpen();
        }
        else
        {
            Singleton<MenuManager>.Instance.GoToMenu("CharacterCreationHomeMenu", 0);
        }
    }
}
