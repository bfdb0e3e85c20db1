/*
 * A singleton menu that lists the language buttons, colours the active language green and the rest
 * blue, and switches the game's locale. Closing it restores the previous button mapping.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization;

public class LanguageMenu : Singleton<LanguageMenu>
{
    public List<LanguageButton> languageButtons;

    public void OpenMenu()
    {
        gameObject.SetActive(true);
        UpdateMenu();
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    void UpdateMenu()
    {
        for (int i = 0; i < languageButtons.Count; i++)
        {
            // Compared with LocaleManager's current localization ID, so each button's languageID
            // must use the same form.
            if (Singleton<LocaleManager>.Instance.GetLocalization() == languageButtons[i].languageID)
            {
                languageButtons[i].buttonBackground.color = Singleton<MenuManager>.Instance.buttonGreenColor;
            }
            else
            {
                languageButtons[i].buttonBackground.color = Singleton<MenuManager>.Instance.buttonBlueColor;
            }
        }
    }

    public void ChangeLanguageTo(string languageID)
    {
        Singleton<LocaleManager>.Instance.SetLocalization(languageID);
        // Clears ItemDatabase's item name database after the locale changes and before this menu
        // and the title menu redraw.
        ItemDatabase.ClearItemNameDatabase();
        UpdateMenu();
        Singleton<MenuManager>.Instance.titleMenu.UpdateMenu();
    }
}
