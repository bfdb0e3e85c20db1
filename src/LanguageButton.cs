/*
 * A button that asks the LanguageMenu singleton to switch to its configured language ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour
{
    public string languageID;

    public Image buttonBackground;

    public void ButtonPress()
    {
        Singleton<LanguageMenu>.Instance.ChangeLanguageTo(languageID);
    }
}
