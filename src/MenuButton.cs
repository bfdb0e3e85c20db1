/*
 * Drives one menu entry. UpdateButton fills in its label, description and icon and resets its
 * look. ButtonPress sends the player to the stored menu ID through MenuManager.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;
    public TextMeshProUGUI buttonDescriptionText;
    public Image menuIcon;
    public Animator animator;
    public Sprite defaultMenuIcon;

    public Image nodeMasteryIcon;
    public TextMeshProUGUI nodeMasteryLevelText;
    public Image nodeMasteryExpBar;
    public GameObject nodeMasteryExpBarMax;

    private string menuID;

    private LocationNodeInfo locationNodeInfo;

    public void UpdateButton(string buttonDisplayName, string menuID, string menuDescription, Sprite menuIcon = null, LocationNodeInfo locationNodeInfo = null)
    {
        // Restarts the animator on the Normal state at time 0, so a reused button starts from that
        // state.
        animator.StopPlayback();
        animator.Play("Normal", 0, 0f);

        buttonText.text = buttonDisplayName;
        buttonDescriptionText.text = menuDescription;
        // Falls back to defaultMenuIcon when no icon is passed.
        this.menuIcon.sprite = menuIcon == null ? defaultMenuIcon : menuIcon;
        this.menuID = menuID;

        // The mastery icon, level text and experience bars are hidden on every update.
        nodeMasteryExpBar.gameObject.SetActive(false);
        nodeMasteryExpBarMax.SetActive(false);
        nodeMasteryIcon.gameObject.SetActive(false);
        nodeMasteryLevelText.text = "";

        if (locationNodeInfo == null)
        {
            this.locationNodeInfo = null;
        }
        else
        {
            this.locationNodeInfo = locationNodeInfo;
        }
    }

    public void ButtonPress()
    {
        // Sets or clears MenuManager's current location node before navigating, so the next menu
        // reads this button's node, or none.
        if (locationNodeInfo == null)
        {
            Singleton<MenuManager>.Instance.ClearCurrentLocationNode();
        }
        else
        {
            Singleton<MenuManager>.Instance.SetCurrentLocationNode(locationNodeInfo);
        }

        // The sibling index becomes MenuManager's lastButtonPressed, which GoToBackMenu and
        // GoToLastMenu hand back on return.
        Singleton<MenuManager>.Instance.GoToMenu(menuID, transform.GetSiblingIndex());
    }
}
