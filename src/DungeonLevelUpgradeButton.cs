/*
 * Lets the player spend a dungeon's upgrade points on one upgrade, 1 or 5 points per press.
 * InitializeButton caches the upgrade id, the step, the points already spent and the cap from
 * DungeonManager. It hides the button in boss dungeons when the manager disallows the upgrade, and
 * colours the text by whether a press can succeed. Only the single-step button writes the
 * spent/max count and the effect percentage. CanUpgrade relies on the cached values, so
 * InitializeButton must run before ButtonPress.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DungeonLevelUpgradeButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;
    public TextMeshProUGUI upgradeAmountText;
    public TextMeshProUGUI upgradePointsSpentText;
    public bool plusFiveButton;

    string upgradeID;
    int pointsOnButton;
    int pointsSpentOnUpgrade;
    int pointsMax;

    public void InitializeButton(string upgradeID)
    {
        this.upgradeID = upgradeID;
        gameObject.SetActive(true);

        if (Singleton<MenuManager>.Instance.dungeonViewMenu.GetCurrentDungeonSelected().bossDungeon)
        {
            gameObject.SetActive(Singleton<DungeonManager>.Instance.CanDungeonUpgradeAppearInBossDungeon(upgradeID));
        }

        pointsOnButton = plusFiveButton ? 5 : 1;
        pointsSpentOnUpgrade = Singleton<DungeonManager>.Instance.GetDungeonPointsSpentOnUpgrade(upgradeID);
        pointsMax = Singleton<DungeonManager>.Instance.GetMaxDungeonPointsForUpgrade(upgradeID);
        buttonText.color = CanUpgrade() ? Color.white : Color.red;
        if (plusFiveButton)
        {
            return;
        }

        upgradePointsSpentText.text = pointsSpentOnUpgrade + "/" + pointsMax;

        // Base gain per upgrade id; an id not listed adds 0.
        float statAddition = 0f;
        switch (upgradeID)
        {
            case "encounterrate":
                statAddition = 0.25f;
                break;
            case "exprate":
                statAddition = Singleton<MenuManager>.Instance.dungeonViewMenu.GetCurrentDungeonSelected().expBonus;
                break;
            case "treasurefloorchance":
                statAddition = 0.05f;
                break;
            case "mimicspawnchance":
                statAddition = 0.1f;
                break;
        }

        // Example: encounterrate with an effect stat of 0.5 gives (0.25 + 0.5) * 100, shown as
        // "75.0%".
        upgradeAmountText.text = ((statAddition + Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat(upgradeID)) * 100f).ToString("0.0") + '%';
    }

    public void ButtonPress()
    {
        // Re-checked here because the points available may have changed since the text colour was
        // set.
        if (!CanUpgrade())
        {
            return;
        }

        Singleton<DungeonManager>.Instance.UpgradeDungeonEffect(upgradeID, pointsOnButton);
        // The menu refresh lets buttons show the new totals.
        Singleton<MenuManager>.Instance.dungeonViewMenu.UpdateMenu();
    }

    bool CanUpgrade()
    {
        if (Singleton<DungeonManager>.Instance.GetUpgradePointsOfDungeon(Singleton<MenuManager>.Instance.dungeonViewMenu.GetCurrentDungeonSelected().GetID()) < pointsOnButton)
        {
            return false;
        }

        // Example: with a cap of 10 and a step of 5, presses are allowed while spent is 5 or less;
        // at 6 they are refused.
        if (pointsSpentOnUpgrade <= (pointsMax - pointsOnButton))
        {
            return true;
        }
        else if (pointsSpentOnUpgrade > (pointsMax - pointsOnButton))
        {
            return false;
        }

        return true;
    }
}
