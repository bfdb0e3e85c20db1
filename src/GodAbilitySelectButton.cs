/*
 * One entry in the god ability selection list: it shows an ability's icon and god face, or an
 * empty slot, and sends its ability ID to the dungeon view menu when pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GodAbilitySelectButton : MonoBehaviour
{
    public Image buttonImage;
    public Image godAbilityIconImage;
    public Image godFaceIconImage;

    string godAbilityOnButton;
    public void UpdateButton(GodAbilityInfo godAbility = null)
    {
        // A null ability is an empty slot: the icon is hidden and the stored ID becomes "none",
        // the same value the save file uses for no ability.
        godAbilityIconImage.gameObject.SetActive(godAbility != null);
        if (godAbility!=null)
        {
            godAbilityOnButton = godAbility.abilityID;
            godAbilityIconImage.sprite = godAbility.abilityIcon;
            godFaceIconImage.sprite = godAbility.god.iconLong;
            godFaceIconImage.color = godAbility.god.mainColor;
        }
        else
        {
            godAbilityOnButton = "none";
        }
    }

    public void ButtonPress()
    {
        Debug.Log("equip "+ godAbilityOnButton);
        Singleton<MenuManager>.Instance.dungeonViewMenu.SetSelectedGodAbility(godAbilityOnButton);
    }
    public void SetAsSelected(bool selected)
    {
        // Selected entries are green and the rest blue.
        buttonImage.color = selected ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;
    }
}
