/*
 * One stat row in the god shrine upgrade view, chosen by upgradeNumber from the god's stat
 * upgrades. UpdateBar shows the points spent against the shared maximum and the total stat gained,
 * and decides whether a +1 or +10 purchase is allowed. ButtonUpgrade refuses purchases that those
 * flags forbid and passes the others to the shrine menu.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GodShrineUpgradeBar : MonoBehaviour
{
    public int upgradeNumber;

    public TextMeshProUGUI upgradeAmountText;
    public TextMeshProUGUI statUpgradeText;

    public Image upgradeBarImage;
    public Image upgradeButtonImage1;
    public Image upgradeButtonImage2;

    bool canUpgradeBy1;
    bool canUpgradeBy10;

    StatInfo statOnUpgrade;
    public void UpdateBar(GodInfo godInfo)
    {
        gameObject.SetActive(true);

        // upgradeNumber must be a valid index into the god's statUpgrades.
        StatInfo stat = godInfo.statUpgrades[upgradeNumber].stat;
        statOnUpgrade = stat;

        int pointsSpent = Singleton<GodsManager>.Instance.GetPointsSpentOnUpgrade(godInfo.godID, stat.statID);

        upgradeBarImage.fillAmount = (float)pointsSpent / Singleton<GodsManager>.Instance.GetMaxPointsForUpgrades();
        upgradeAmountText.text = string.Format("Lv {0}", pointsSpent);

        float totalUpgradedStat = Singleton<GodsManager>.Instance.GetTotalUpgradedStat(godInfo.godID, stat.statID);
        // Stats marked negative are shown with a minus sign instead of a plus.
        var positiveSign = godInfo.statUpgrades[upgradeNumber].negativeStat?"-":"+";
        statUpgradeText.text = string.Format("<size=24>{0}{1}</size> {2}",positiveSign,totalUpgradedStat, stat.GetName());

        // A +1 purchase needs one free level below the maximum and one unused point; +10 needs ten
        // of each. With a maximum of 50 and 41 spent, +1 is allowed but +10 is not, since 41 is
        // above 40.
        canUpgradeBy1 = pointsSpent< Singleton<GodsManager>.Instance.GetMaxPointsForUpgrades() && Singleton<GodsManager>.Instance.GetUnusedUpgradePointsOfGod(godInfo.godID) >= 1;
        canUpgradeBy10 = pointsSpent <= Singleton<GodsManager>.Instance.GetMaxPointsForUpgrades()-10 && Singleton<GodsManager>.Instance.GetUnusedUpgradePointsOfGod(godInfo.godID) >= 10;
        upgradeButtonImage1.color = canUpgradeBy1 ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
        upgradeButtonImage2.color = canUpgradeBy10 ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
    }

    public void TurnOffBar()
    {
        gameObject.SetActive(false);
    }

    public void ButtonUpgrade(int upgradeAmount)
    {
        // The flags come from the last UpdateBar call, so they are out of date until UpdateBar
        // runs again. Amounts other than 1 and 10 are passed on without a check here.
        if (upgradeAmount == 1 && !canUpgradeBy1)
        {
            return;
        }
        if (upgradeAmount == 10 && !canUpgradeBy10)
        {
            return;
        }
        Singleton<MenuManager>.Instance.godsShrineMenu.ButtonUpgrade(statOnUpgrade, upgradeAmount);
    }
}
