/*
 * Shows and cycles the inventory click mode. The middle icon depends on which menu is open, the
 * icon at the current mode's index is drawn at full brightness while the rest are dimmed, and the
 * label comes from InventoryMenuManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryClickModeButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;
    public List<Image> buttonIcons;
    public List<Sprite> middleIcons;

    /// <summary>
    /// 0 by default, 1 with the equipment menu open, 2 with the dismantling menu open; dismantling
    /// wins if both are open. It indexes middleIcons, which therefore needs three entries.
    /// </summary>
    private int menuType;

    private void UpdateButton()
    {
        buttonIcons[1].sprite = middleIcons[menuType];
        for (int i = 0; i < buttonIcons.Count; i++)
        {
            // Dims every icon first so that only the icon for the current mode is bright
            // afterwards.
            buttonIcons[i].color = new Color(0.4f, 0.4f, 0.4f);
        }
        buttonIcons[InventoryMenuManager.Instance.GetInventoryClickModeNumber()].color = new Color(1, 1, 1);
        buttonText.text = InventoryMenuManager.Instance.GetInventoryClickModeString(menuType);
    }

    private void SetMenuType()
    {
        menuType = 0;
        if (MenuManager.Instance.equipmentMenu.gameObject.activeInHierarchy)
        {
            menuType = 1;
        }

        if(MenuManager.Instance.dismantlingMenu.gameObject.activeInHierarchy)
        {
            menuType = 2;
        }
    }

    public void OnEnable()
    {
        SetMenuType();
        UpdateButton();
    }

    public void ButtonPress()
    {
        InventoryMenuManager.Instance.ToggleInventoryClickMode();
        UpdateButton();
    }
}
