using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button on a title-screen save slot that opens the slot's settings panel (world settings, export
/// and import). An empty slot still opens it, for importing into that slot.
/// </summary>
public class ViewWorldSettingsButton : MonoBehaviour
{
    public Image buttonImage;
    public Image iconImage;

    private float experienceRate = 1f;
    private float monsterStrength = 1f;
    private float currencyRate = 1f;
    private float dropRate = 1f;
    private float guildPoints = 5f;
    private string saveInfo = "";
    private int saveFileNumber;
    private bool hasSaveFile;

    public void UpdateButton(float experienceRate, float monsterStrength, float currencyRate, float dropRate, float guildPoints, string saveInfo, int saveFileNumber)
    {
        this.experienceRate = experienceRate;
        this.monsterStrength = monsterStrength;
        this.currencyRate = currencyRate;
        this.dropRate = dropRate;
        this.guildPoints = guildPoints;
        this.saveInfo = saveInfo;
        this.saveFileNumber = saveFileNumber;
        hasSaveFile = true;

        buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        iconImage.color = Color.white;
    }

    /// <summary>
    /// Marks the slot as holding no save; the panel then shows the empty-slot text.
    /// </summary>
    public void SetAsInactive()
    {
        hasSaveFile = false;
        saveInfo = "";

        buttonImage.color = Singleton<MenuManager>.Instance.buttonGreyColor;
        iconImage.color = Color.grey;
    }

    /// <summary>
    /// Hovering a slot with a save shows its world settings in a tooltip.
    /// </summary>
    public void OnButtonOver()
    {
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();
        if (hasSaveFile)
        {
            Singleton<TooltipMenu>.Instance.DisplayWorldSettingsTooltip(experienceRate, monsterStrength, currencyRate, dropRate, guildPoints);
        }
    }

    public void ButtonPress()
    {
        if (!hasSaveFile)
        {
            // The slot number is worked out the way the slot itself does: five slots a page,
            // numbered from 1.
            TitleLoadFileButton slot = GetComponentInParent<TitleLoadFileButton>();
            saveFileNumber = slot.transform.GetSiblingIndex() + 1 + 5 * Singleton<MenuManager>.Instance.titleMenu.GetCurrentFilePage();
        }

        Singleton<AudioManager>.Instance.PlaySound("menupress");
        Singleton<MenuManager>.Instance.titleMenu.ButtonOpenSaveFileSettings(experienceRate, monsterStrength, currencyRate, dropRate, guildPoints, saveInfo, hasSaveFile, saveFileNumber);
    }
}
