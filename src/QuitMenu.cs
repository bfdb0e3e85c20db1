/*
 * Shows or hides the quit confirmation panel, and returns to the title menu with or without
 * calling SaveGame first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuitMenu : MonoBehaviour
{
    public void StartMenu()
    {
        this.gameObject.SetActive(true);
    }

    public void TurnOffMenu()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// The quit button only closes the panel.
    /// </summary>
    public void ButtonQuitGame()
    {
        TurnOffMenu();
    }

    public void ButtonConfirmQuitNoSave()
    {
        Singleton<MenuManager>.Instance.GoToMenu("TitleMenu", 0);
    }

    public void ButtonConfirmQuitSave()
    {
        Singleton<SaveManager>.Instance.SaveGame();
        Singleton<MenuManager>.Instance.GoToMenu("TitleMenu", 0);
    }

    /// <summary>
    /// Cancelling closes the panel and calls RestoreLastMapping on the button mapping manager.
    /// </summary>
    public void ButtonConfirmQuitCancel()
    {
        TurnOffMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }
}
