/*
 * Toggle for a group of sub item types in a character's equip-best settings. InitializeButton
 * reads the current state, and a press asks the equipment menu to flip it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EquipBestEquipTypeSetting : MonoBehaviour
{
    public List<int> subItemTypes;

    public Image iconImage;
    public Image buttonBackground;

    private bool isButtonActive;

    public void InitializeButton(Character character)
    {
        isButtonActive = character.HasEquipTypesInEquipBestSettings(subItemTypes);
        SetAsActive(isButtonActive);
    }

    public void SetAsActive(bool active)
    {
        isButtonActive = active;
        buttonBackground.color = active ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;
        iconImage.color = active ? Color.green : Color.grey;
    }

    public void ButtonPress()
    {
        // Passes the opposite of the stored state. The button's own flag and colours change only
        // when SetAsActive is called, not here.
        Singleton<MenuManager>.Instance.equipmentMenu.ButtonEquipBestChangeEquipType(subItemTypes, !isButtonActive);
    }
}
