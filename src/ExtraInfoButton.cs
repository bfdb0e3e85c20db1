/*
 * One entry in the extra info list, holding a tutorial or a status effect; pressing it replays the
 * tutorial or opens the status effect's description.
 */
using UnityEngine;
using TMPro;

public class ExtraInfoButton : MonoBehaviour
{
    public TextMeshProUGUI nameText;

    TutorialInfo tutorialOnButton;
    StatusEffectInfo statusEffectOnButton;

    public void UpdateButton(TutorialInfo tutorial, StatusEffectInfo statusEffect)
    {
        // With nothing to show, both references are cleared and the button is hidden.
        if (tutorial == null && statusEffect == null)
        {
            tutorialOnButton = null;
            statusEffectOnButton = null;
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        if (tutorial != null)
        {
            tutorialOnButton = tutorial;
            nameText.text = tutorial.GetTitle();
        }
        // If both are given, the status effect's name replaces the tutorial title.
        if (statusEffect != null)
        {
            statusEffectOnButton = statusEffect;
            nameText.text = statusEffect.GetName();
        }
    }

    public void ButtonPress()
    {
        if (tutorialOnButton != null)
        {
            Singleton<TutorialManager>.Instance.ForceStartTutorial(tutorialOnButton.tutorialID);
        }
        // Each stored item is acted on, so a button holding both does both.
        if (statusEffectOnButton != null)
        {
            Singleton<MenuManager>.Instance.descriptionMenu.ShowStatusEffectDescription(statusEffectOnButton);
        }
    }
}
