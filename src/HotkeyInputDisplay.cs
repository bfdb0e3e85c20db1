using Rewired;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the keyboard key bound to a button's hotkey action, next to an overview location button;
/// empty when the action has no key.
/// </summary>
public class HotkeyInputDisplay : MonoBehaviour
{
    public TextMeshProUGUI hotkeyText;

    public void UpdateDisplay(string actionName)
    {
        string keyName = "";

        Player player = Singleton<ButtonMappingManager>.Instance.Player;
        if (!string.IsNullOrEmpty(actionName) && player != null)
        {
            foreach (ControllerMap map in player.controllers.maps.GetAllMaps(ControllerType.Keyboard))
            {
                foreach (ActionElementMap elementMap in map.ElementMapsWithAction(actionName))
                {
                    keyName = elementMap.elementIdentifierName;
                    break;
                }

                if (!string.IsNullOrEmpty(keyName))
                {
                    break;
                }
            }
        }

        hotkeyText.text = keyName ?? "";
    }
}
