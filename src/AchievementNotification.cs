/*
 * Popup shown when an achievement is completed. AchievementGained fills it in, shows it and
 * restarts its "start" animation. EndAnimation, reached through the animation listener, hides it
 * again.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

public class AchievementNotification : MonoBehaviour
{
    public Animator animator;

    public TextMeshProUGUI titleText;
    public Image icon;
    public Image silverIcon;

    public void AchievementGained(AchievementInfo achievementInfo)
    {
        titleText.text = achievementInfo.GetName();
        icon.sprite = achievementInfo.icon;
        silverIcon.sprite = achievementInfo.icon2;


        gameObject.SetActive(true);
        AudioManager.Instance.PlaySound("achievementget");
        // Playing from normalized time 0 restarts the animation even if this panel is already
        // showing another achievement.
        animator.Play("start", 0, 0f);
    }

    public void ButtonAchievementsToClaim()
    {
        // A press does nothing while a dungeon run or its results screen is open.
        if (MenuManager.Instance.dungeoningMenu.gameObject.activeInHierarchy){ return; }
        if (MenuManager.Instance.dungeonResultsMenu.gameObject.activeInHierarchy) { return; }
        MenuManager.Instance.GoToMenu("ACHIEVEMENTS", 0);
    }

    public void EndAnimation()
    {
        gameObject.SetActive(false);
    }

}
