using UnityEngine;

/// <summary>
/// A menu button in the location window; the window sets its menu ID from the selected location's
/// menus, and the location itself was stored in the MenuManager when it was selected.
/// </summary>
public class HomeButton : MonoBehaviour
{
    [HideInInspector]
    public string menuID;

    public void ButtonPress()
    {
        // The sibling index becomes the pressed-button position in the manager, as for MenuButton.
        Singleton<MenuManager>.Instance.GoToMenu(menuID, transform.GetSiblingIndex());
    }
}
