using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one equipped item (the ability menu's weapon and offhand) and opens its description when
/// pressed; an empty slot shows no icon.
/// </summary>
public class ViewItemButton : MonoBehaviour
{
    public Image itemIcon;

    private EquipItemObject itemOnButton;

    public void UpdateButton(EquipItemObject item)
    {
        itemOnButton = item;
        itemIcon.gameObject.SetActive(item != null);
        if (item != null)
        {
            itemIcon.sprite = item.GetIcon();
        }
    }

    public void ButtonPress()
    {
        if (itemOnButton == null)
        {
            return;
        }

        Singleton<MenuManager>.Instance.descriptionMenu.GetDescriptionOfItem(itemOnButton, InventoryMode.Default, null);
    }
}
