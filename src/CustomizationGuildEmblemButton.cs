/*
 * Fills a guild creation button with one emblem sprite chosen by a layer ID and an index, hiding
 * the button when the index is past that layer's list; pressing it passes the index to the guild
 * creation menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomizationGuildEmblemButton : MonoBehaviour
{
    public Image guildEmblemImage;
    /// <summary>
    /// Stored by UpdateButton even when the button ends up hidden.
    /// </summary>
    int iconNumberOnButton;

    //Updates the guild emblem to the icon being displayed by this button
    public void ButtonPress()
    {
        Singleton<MenuManager>.Instance.guildCreationMenu.UpdateEmblemIcon(iconNumberOnButton);
    }

    //Set which icons this button should trigger
    public void UpdateButton(int iconTypeID, int iconNumber)
    {
        // Activates first so a button hidden by an earlier call can show again; an iconTypeID
        // outside 0 to 2 leaves it active with its old sprite.
        gameObject.SetActive(true);
        iconNumberOnButton = iconNumber;

        switch (iconTypeID)
        {
            case 0:
                // With five sprites in the list, index 4 shows the last one and index 5 hides the
                // button.
                if (iconNumber >= Singleton<GuildManager>.Instance.guildEmblemLayerA.Count)
                {
                    TurnOffButton();
                }
                else
                {
                    guildEmblemImage.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[iconNumber];
                }
                break;
            case 1:
                if (iconNumber >= Singleton<GuildManager>.Instance.guildEmblemLayerA.Count)
                {
                    TurnOffButton();
                }
                else
                {
                    guildEmblemImage.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerA[iconNumber];
                }
                break;
            case 2:
                if (iconNumber >= Singleton<GuildManager>.Instance.guildEmblemLayerC.Count)
                {
                    TurnOffButton();
                }
                else
                {
                    guildEmblemImage.sprite = Singleton<GuildManager>.Instance.guildEmblemLayerC[iconNumber];
                }
                break;
        }
    }

    //Deactivate this button in cases where it has no icons associated with its layer ID/number
    public void TurnOffButton()
    {
        gameObject.SetActive(false);
    }
}
