/*
 * A button in the god shrine list that shows one god's name, level, plus upgrade, unused upgrade
 * points and experience bar. Pressing it selects a god in the shrine menu by this button's sibling
 * index.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GodShrineButton : MonoBehaviour
{
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI plusUpgradeText;
    public TextMeshProUGUI shrinePointsText;

    public Image buttonImage;
    public Image iconImage;
    public Image expBar;

    public Color expBarColor;

    GodInfo godInfoOnButton;

    public void UpdateButton(GodInfo godInfo)
    {
        godInfoOnButton = godInfo;
        var godSaveData = Singleton<GodsManager>.Instance.GetGodSaveData(godInfo.godID);
        nameText.text = godInfo.GetDisplayName();
        levelText.text = string.Format("Lv {0}", godSaveData.godLevel);

        // The plus upgrade shows only when above zero, as "+3"; unused points likewise show only
        // when above zero, as "(5)".
        var plusUpgradeString = godSaveData.plusUpgrade > 0 ? string.Format("+{0}", godSaveData.plusUpgrade) : "";
        plusUpgradeText.text = plusUpgradeString;
        shrinePointsText.text = Singleton<GodsManager>.Instance.GetUnusedUpgradePointsOfGod(godInfo.godID) > 0 ? string.Format("({0})", Singleton<GodsManager>.Instance.GetUnusedUpgradePointsOfGod(godInfo.godID)) : "";
        iconImage.sprite = godInfo.iconLong;
        iconImage.color = godInfo.mainColor;

        // Fill is current over needed experience; the bar is yellow when the god is at max and
        // expBarColor otherwise.
        expBar.fillAmount = expBar.fillAmount = (float)Singleton<GodsManager>.Instance.GetCurrentGodExp(godInfo.godID) / Singleton<GodsManager>.Instance.GetGodExpNeeded(godInfo.godID);
        expBar.color = Singleton<GodsManager>.Instance.IsGodAtMax(godInfo.godID)?Color.yellow:expBarColor;
    }

    public void SetAsSelected()
    {
        buttonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
    }
    public void SetAsDeselected()
    {
        buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
    }

    public void ButtonPress()
    {
        // The sibling index is passed instead of the god, so the buttons must be ordered like the
        // list the shrine menu indexes into.
        Singleton<MenuManager>.Instance.godsShrineMenu.SelectGodShrine(transform.GetSiblingIndex());
    }
    public void OnButtonOver()
    {
        Singleton<TooltipMenu>.Instance.DisplayGodTooltip(godInfoOnButton);
    }
    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
