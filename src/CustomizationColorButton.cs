using UnityEngine;
using UnityEngine.UI;

public class CustomizationColorButton : MonoBehaviour
{
    public Image colorImage; //The color this button is displaying
    public bool guildCreationColorButton; //Is this the button for the guild creation menu?

    public void ButtonPress()
    {
        Color colorToUse = colorImage.color;
        if (guildCreationColorButton)
        {
            Singleton<MenuManager>.Instance.guildCreationMenu.UpdateColor(colorToUse);
        }
        else
        {
            Singleton<MenuManager>.Instance.characterCreationMenu.UpdateColor(colorToUse);
        }
    }

    public void UpdateButton()
    {
        // The button's position among its siblings picks its database entry, so reordering buttons
        // changes their colours, and the index must stay within the database.
        colorImage.color = Singleton<CharacterMaker>.Instance.customizationColorDatabase[transform.GetSiblingIndex()];
    }
}
