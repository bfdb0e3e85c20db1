/*
 * Sends one on-screen keyboard press to the name input menu, acting according to the button's
 * type.
 */
using Rewired;
using TMPro;
using UnityEngine;

public class NameInputCharacterButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;
    public NameInputButtonType buttonType;

    // Add clicked character to name input
    public void ButtonPress()
    {
        // Character buttons add their own label text, so the label is the character typed. Any
        // button type not listed here does nothing.
        switch (buttonType)
        {
            case NameInputButtonType.Character:
                Singleton<MenuManager>.Instance.nameInputMenu.AddCharacterToNameInput(buttonText.text);
                break;
            case NameInputButtonType.Backspace:
                Singleton<MenuManager>.Instance.nameInputMenu.DeleteCharacterFromNameInput();
                break;
            case NameInputButtonType.Space:
                Singleton<MenuManager>.Instance.nameInputMenu.AddCharacterToNameInput(" ");
                break;
            case NameInputButtonType.Clear:
                Singleton<MenuManager>.Instance.nameInputMenu.ClearNameInput();
                break;
        }
    }
}
