/*
 * Shows one god's level and experience bar, with the god chosen by this object's position among
 * its siblings. The bar flashes when its fill differs from the previous update.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GodDungeonExpStatus : MonoBehaviour
{
    public Image iconImage;
    public Image expBar;

    public TextMeshProUGUI levelText;
    public BarFlasher expBarFlasher;

    float lastExpFillAmount;

    GodInfo godInfoOnStatus;
    public void UpdateStatus()
    {
        // The sibling index picks the god, so the rows must be in the same order as
        // godDatabaseList; an index past the end of the list fails.
        GodInfo godInfo = Singleton<GodsManager>.Instance.godDatabaseList[transform.GetSiblingIndex()];
        godInfoOnStatus = godInfo;

        levelText.text = Singleton<GodsManager>.Instance.GetGodLevel(godInfo.godID).ToString("0") ;
        levelText.color = Color.white;

        // Fill is current over needed experience, so 30 of 120 gives 0.25; a god at max is then
        // forced to a full bar with a yellow level.
        expBar.fillAmount = (float)Singleton<GodsManager>.Instance.GetCurrentGodExp(godInfo.godID) / Singleton<GodsManager>.Instance.GetGodExpNeeded(godInfo.godID);

        expBarFlasher.barImage.fillAmount = expBar.fillAmount;
        iconImage.sprite = godInfo.iconLong;
        expBar.sprite = godInfo.iconLong;
        expBar.color = godInfo.mainColor;

        expBarFlasher.barImage.sprite = godInfo.iconLong;

        if (Singleton<GodsManager>.Instance.IsGodAtMax(godInfo.godID))
        {
            expBar.fillAmount = 1;
            expBarFlasher.barImage.fillAmount = 1;
            levelText.color = Color.yellow;
        }
        CheckExpDifference();

    }
    private void CheckExpDifference()
    {
        // The stored fill starts at 0, so the first update with any experience flashes the bar;
        // the comparison is an exact float check.
        if (expBar.fillAmount != lastExpFillAmount)
        {
            expBarFlasher.FlashBar();
        }
        lastExpFillAmount = expBar.fillAmount;
    }

    public void OnButtonOver()
    {
        Singleton<TooltipMenu>.Instance.DisplayGodTooltip(godInfoOnStatus);
    }
    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
