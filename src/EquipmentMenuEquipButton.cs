/*
 * Shows one equipment slot in the equipment menu. UpdateButton fills the icon, rarity tint,
 * plus-modifier text and lock marker from an item, while SetButtonAsEmpty and UnequipEquip reset
 * the slot. Both paths go through ClearButton, which hides everything and then, for slots 0 and 1
 * while the utility equip menu is not shown, may draw a faded placeholder. The isItemOnButton flag
 * gates locking, pressing and hover tooltips, so on an empty button they do nothing with the
 * stored item.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class EquipmentMenuEquipButton : MonoBehaviour
{
    public int equipSlot;
    public Image itemIcon;
    public Image rarityBackground;
    public TextMeshProUGUI plusModifierText;

    public GameObject lockedIcon;

    ItemObject itemOnButton;
    bool isItemOnButton = false;

    public void UpdateButton (ItemObject itemOnButton)
    {
        this.itemOnButton = itemOnButton;
        isItemOnButton = true;

        // The item is stored first, then ClearButton hides the previous item's rarity, lock and
        // modifier visuals. Any faded placeholder it draws is overwritten just below with this
        // item's icon at full opacity.
        ClearButton();

        itemIcon.gameObject.SetActive(true);
        itemIcon.sprite = itemOnButton.GetIcon();
        itemIcon.color = new Color(1, 1, 1, 1);

        if (itemOnButton.GetItemType() == ItemType.Equipment)
        {
            EquipItemObject equip = (EquipItemObject)itemOnButton;
            EquipRarity rarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
            // A unique legendary ignores the rarity looked up from its rarityID and uses the
            // dedicated unique-legendary rarity instead.
            if (equip.IsUniqueLegendary())
            {
                rarity = Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity();
            }
            
            // Common items leave the background hidden. Other rarities tint it with the rarity
            // colour at alpha 150 of 255.
            if (rarity.rarityID != "common")
            {
                rarityBackground.gameObject.SetActive(true);
                rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
            }

            // A modifier of 0 or less keeps the empty text ClearButton set. For example, 3 shows
            // "+3".
            if (equip.plusModifier > 0)
            {
                plusModifierText.text = "+" + equip.plusModifier.ToString("0");
            }
        }

        lockedIcon.SetActive(itemOnButton.isItemLocked());
    }

    public void SetButtonAsEmpty()
    {
        isItemOnButton = false;
        ClearButton();
    }

    void ClearButton()
    {
        itemIcon.gameObject.SetActive(false);
        rarityBackground.gameObject.SetActive(false);
        lockedIcon.SetActive(false);
        plusModifierText.text = "";

        // An empty slot 0 shows the fist sprite at 20% opacity. This is skipped while the utility
        // equip menu is active in the hierarchy.
        if (equipSlot == 0 && !Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy)
        {
            if (Singleton<MenuManager>.Instance.GetCurrentCharacter().equippedEquipment[0] == null)
            {
                itemIcon.gameObject.SetActive(true);
                itemIcon.sprite = Singleton<MenuManager>.Instance.equipmentMenu.fistSprite;
                itemIcon.color = new Color(1, 1, 1, 0.2f);
            }
        }
        // While the character is two-handing, slot 1 mirrors slot 0's icon faded, or shows the
        // fist sprite when slot 0 is empty.
        if (equipSlot == 1 && !Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy)
        {
            Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();

            if (character.IsTwoHanding())
            {
                itemIcon.gameObject.SetActive(true);
                itemIcon.sprite = character.equippedEquipment[0] != null ? character.equippedEquipment[0].GetIcon() : Singleton<MenuManager>.Instance.equipmentMenu.fistSprite;
                itemIcon.color = new Color(1, 1, 1, 0.2f);
            }
        }
    }

    public void LockItem ()
    {
        if (isItemOnButton)
        {
            itemOnButton.ToggleLockItem();
        }
    }

    public ItemObject GetItemOnButton()
    {
        // SetButtonAsEmpty leaves the itemOnButton field in place, so the flag, not the field,
        // decides whether an item is reported.
        if (!isItemOnButton)
        {
            return null;
        }
        return itemOnButton; 
    }

    public void ButtonPress ()
    {
        if (isItemOnButton)
            Singleton<MenuManager>.Instance.descriptionMenu.GetDescriptionOfEquippedItem(itemOnButton, this);
    }

    public void UnequipEquip ()
    {
        // Utility equipment is removed through the utility menu at its current utility slot.
        // Everything else is removed through the equipment menu by this button's equipSlot index.
        if (((EquipItemObject)itemOnButton).GetEquipSlot() == EquipSlot.Utility)
        {
            Singleton<MenuManager>.Instance.itemUtilityEquipMenu.RemoveEquipFromSlot(Singleton<MenuManager>.Instance.GetCurrentUtilitySlot());
        } else
        {
            Singleton<MenuManager>.Instance.equipmentMenu.RemoveEquipFromSlot(equipSlot);
        }
        
        SetButtonAsEmpty();
    }

    public void OnButtonOver()
    {
        // The select sound plays even on an empty button. Tooltips appear only for Equipment and
        // Material items.
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();
        if (isItemOnButton)
        {
            if (itemOnButton.GetItemType() == ItemType.Equipment)
            {
                Singleton<TooltipMenu>.Instance.DisplayEquipTooltip((EquipItemObject)itemOnButton);
            }
            if (itemOnButton.GetItemType() == ItemType.Material)
            {
                Singleton<TooltipMenu>.Instance.DisplayItemTooltip(itemOnButton);
            }
        }
    }

    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
