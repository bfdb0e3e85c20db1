/*
 * Builds and scrolls the credits: an optional story intro naming the guild, then the localized
 * credits template filled with inspector-edited sections, a special thanks list and a closing
 * line. An animator scrolls the text, holding MenuConfirm speeds it up, and an animation event at
 * the end shows a thanks message. Closing returns to the home menu after the story version and to
 * the title menu otherwise.
 */
using UnityEngine;
using TMPro;
using Rewired;
using Assets.SimpleLocalization.Scripts;

public class CreditsMenu : MainMenu
{
    public TextMeshProUGUI creditsText;
    public Animator creditsTextAnimator;
    public GameObject thanksForPlayingMessage;

    [TextArea(20, 20)]
    public string creditsSection1;
    [TextArea(20, 20)]
    public string creditsSection2;
    [TextArea(20, 20)]
    public string creditsSection3;
    [TextArea(20, 20)]
    public string creditsSection4;
    [TextArea(20, 20)]
    public string creditsSection5;
    [TextArea(20, 20)]
    public string creditsSection6;
    [TextArea(20, 20)]
    public string creditsSection7;

    [TextArea(20, 20)]
    public string specialThanksList;

    bool showStory;

    public void TurnOnMenu(bool showStory)
    {
        base.TurnOnMenu();
        gameObject.SetActive(true);
        thanksForPlayingMessage.SetActive(false);
        SetUpCredits(showStory);
        Singleton<GameplayManager>.Instance.SetGameplaySpeed(1); // make sure the fast forward effect is turned off if we are in a dungeon
        Singleton<AudioManager>.Instance.PlaySong("main menu");
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    void SetUpCredits(bool showStory)
    {
        // Stored so that ButtonClose can pick the menu to return to.
        this.showStory = showStory;
        creditsText.text = "";

        if (showStory)
        {
            // Each variant has its own clip, restarted from time 0 on every opening.
            creditsTextAnimator.Play("credits", 0, 0f);

            // Six blank lines separate the story from the credits, and {guildName} becomes the
            // guild name in green.
            string s = LocalizationManager.Localize("CreditsMenuStory") + "\n\n\n\n\n\n";
            s = s.Replace("{guildName}", "<color=green>" + Singleton<SaveFile>.Instance.guildName + "</color>");

            creditsText.text += s;
        }
        else
        {
            creditsTextAnimator.Play("creditsnostory", 0, 0f);
        }

        // The localized template holds {c1} to {c7}, each replaced by the matching inspector
        // section.
        string t = LocalizationManager.Localize("CreditsMenuCredits");
        t = t.Replace("{c1}", creditsSection1);
        t = t.Replace("{c2}", creditsSection2);
        t = t.Replace("{c3}", creditsSection3);
        t = t.Replace("{c4}", creditsSection4);
        t = t.Replace("{c5}", creditsSection5);
        t = t.Replace("{c6}", creditsSection6);
        t = t.Replace("{c7}", creditsSection7);

        creditsText.text += t;

        creditsText.text += "\n" + specialThanksList;




        creditsText.text += "\n\n" + LocalizationManager.Localize("CreditsMenuAndYou");
    }

    private void Update()
    {
        // Holding the button scrolls at speed 5; releasing it returns to 0.4, which is 12.5 times
        // slower.
        if (Singleton<ButtonMappingManager>.Instance.Player.GetButton("MenuConfirm"))
        {
            ButtonSpeedUp();
        }
        else
        {
            ButtonSpeedOff();
        }
    }

    public void EnableThanksForPlayingMessage()
    {
        thanksForPlayingMessage.SetActive(true);
        Singleton<AudioManager>.Instance.PlaySound("wonbattle", 1f);
    }

    public void ButtonSpeedUp()
    {
        creditsTextAnimator.speed = 5f;
    }

    public void ButtonSpeedOff()
    {
        creditsTextAnimator.speed = 0.4f;
    }

    public void ButtonClose()
    {
        Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);

        if (showStory)
        {
            Singleton<MenuManager>.Instance.GoToMenu("HomeMenu", 0);
        }
        else
        {
            Singleton<MenuManager>.Instance.GoToMenu("TitleMenu", 0);
        }
    }
}
