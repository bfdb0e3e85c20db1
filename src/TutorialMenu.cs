/*
 * Fills in the tutorial panel, shows it, and restores menu input when it closes. OpenMenu hides
 * every screenshot slot and then turns one back on per screen, in order. A tutorial therefore
 * needs no more screens than there are slots. CloseMenu restores the previous button mapping
 * unless all special menus are being closed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TutorialMenu : MonoBehaviour {
    public TextMeshProUGUI tutorialTitleText;
    public List<Image> tutorialScreenImages;
    public TextMeshProUGUI tutorialText;

    public void OpenMenu(TutorialInfo tutorial) {
        //play sound
        Singleton<AudioManager>.Instance.PlaySound("openbook");

        //Turn all images off & back on as needed
        for (int i = 0; i < tutorialScreenImages.Count; i++) {
            tutorialScreenImages[i].gameObject.SetActive(false);
        }
        // With three slots and two screens, slots 0 and 1 get sprites and slot 2 stays hidden.
        for (int i = 0; i < tutorial.tutorialScreens.Count; i++) {
            tutorialScreenImages[i].gameObject.SetActive(true);
            tutorialScreenImages[i].sprite = tutorial.tutorialScreens[i];
        }

        tutorialTitleText.text = tutorial.GetTitle();
        tutorialText.text = tutorial.GetDescription();

        //Ignore input until close button is clicked
        Singleton<MenuManager>.Instance.EnableEnterNewMenu(false);
        Singleton<MenuManager>.Instance.EnableMenuInput(false);
        gameObject.SetActive(true);
    }

    public void CloseMenu() {
        Singleton<MenuManager>.Instance.EnableEnterNewMenu(true);
        Singleton<MenuManager>.Instance.EnableMenuInput(true);
        gameObject.SetActive(false);

        if (!Singleton<MenuManager>.Instance.IsClosingAllSpecialMenus) {
            Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
        }
    }

    public void ButtonSkipTutorials() {
        // From now on, StartTutorial marks tutorials seen without showing them.
        Singleton<SaveFile>.Instance.skipTutorials = true;
        CloseMenu();
    }
}
