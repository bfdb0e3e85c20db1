/*
 * Shows one achievement as a row and handles the press that claims its reward. UpdateButton stores
 * the achievement and picks a look from AchievementManager's completed and claimed sets.
 * ButtonPress uses that stored achievement to claim, pay currency and refresh the menus, and the
 * refresh calls UpdateButton again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

public class AchievementButton : MonoBehaviour
{
    public Image buttonImage;
    public TextMeshProUGUI achievementNameText;
    public TextMeshProUGUI achievementDescText;
    public Image achievementIcon;

    public TextMeshProUGUI claimText;
    public TextMeshProUGUI rewardText;
    public GameObject claimBackground;

    public GameObject currencyRewardIcon;

    /// <summary>
    /// Stays null while the row is hidden, and ButtonPress then returns early, so a hidden row
    /// cannot claim.
    /// </summary>
    private AchievementInfo achievementOnButton;

    public void UpdateButton(AchievementInfo achievement)
    {
        // AchievementMenu passes null to every row before it fills them, so rows past the
        // category's count stay hidden.
        if (achievement == null)
        {
            achievementOnButton = null;
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        achievementOnButton = achievement;

        achievementNameText.text = achievement.GetName();
        achievementNameText.color = Color.white;
        
        achievementDescText.text = achievement.GetDescription();

        // The default look is for an unfinished achievement: a blue button, the icon2 sprite at 48
        // by 48, empty claim text and a visible reward icon. The two checks below override parts
        // of it.
        achievementIcon.sprite = achievement.icon2;
        achievementIcon.rectTransform.sizeDelta = new Vector2(48, 48);

        claimText.text = "";

        // The reward is already scaled by the world currency rate, and format "0" prints it as a
        // whole number.
        rewardText.text = achievement.GetCurrencyReward().ToString("0");

        buttonImage.color = MenuManager.Instance.buttonBlueColor;
        claimBackground.gameObject.SetActive(false);
        currencyRewardIcon.SetActive(true);

        if (AchievementManager.Instance.HasCompletedAchievement(achievement.achievementID))
        {
            claimText.text = "CLAIM!";
            claimText.color = Color.green;
            achievementNameText.color = Color.green;
            buttonImage.color = MenuManager.Instance.buttonGreenColor;
            claimBackground.gameObject.SetActive(true);


            achievementIcon.sprite = achievement.icon;
            achievementIcon.rectTransform.sizeDelta = new Vector2(64, 64);
        }

        // This check runs after the completed one, so a claimed achievement ends up yellow with
        // the 48-pixel main icon and no reward icon or claim background.
        if (AchievementManager.Instance.HasClaimedAchievementReward(achievement.achievementID))
        {
            achievementNameText.color = Color.yellow;
            buttonImage.color = MenuManager.Instance.buttonYellowColor;

            currencyRewardIcon.SetActive(false);
            claimBackground.gameObject.SetActive(false);

            achievementIcon.sprite = achievement.icon;
            achievementIcon.rectTransform.sizeDelta = new Vector2(48, 48);
        }
    }

    public void ButtonPress()
    {
        if (achievementOnButton == null)
        {
            return;
        }
        // Only the completed-but-unclaimed state pays out, so pressing again after a claim does
        // nothing.
        if (AchievementManager.Instance.HasCompletedAchievement(achievementOnButton.achievementID)
            && !AchievementManager.Instance.HasClaimedAchievementReward(achievementOnButton.achievementID))
        {
            AudioManager.Instance.PlaySound("buy");

            AchievementManager.Instance.ClaimAchievement(achievementOnButton.achievementID);
            SaveFile.Instance.inventory.ChangeCurrencyAmount(achievementOnButton.GetCurrencyReward());
            MenuManager.Instance.overviewPanel.UpdatePanel();
            MenuManager.Instance.achievementMenu.UpdateMenu();
        }

    }

}
