/*
 * A slot button that shows an equipped or loadout item's icon, a rarity tint and its plus level.
 * Pressing it sends equipment to the upgrading menu, and hovering shows a tooltip for equipment or
 * materials. isItemOnButton, not the stored reference, decides whether the button holds an item,
 * because SetButtonAsEmpty keeps the old reference.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradingEquipmentMenuEquipButton : MonoBehaviour
{
    public Image itemIcon;
    public Image rarityBackground;
    public TextMeshProUGUI plusModifierText;

    private ItemObject itemOnButton;
    /// <summary>
    /// Cleared by SetButtonAsEmpty; LockItem, GetItemOnButton and the button handlers check it
    /// before using itemOnButton.
    /// </summary>
    private bool isItemOnButton;

    public void UpdateButton(ItemObject itemOnButton)
    {
        if (itemOnButton == null)
        {
            this.SetButtonAsEmpty();
            return;
        }
        this.itemOnButton = itemOnButton;
        this.isItemOnButton = true;
        // Hides the tint and plus text left from an earlier item before the new one is drawn.
        this.ClearButton();
        // ADD IN ICON
        this.itemIcon.gameObject.SetActive(true);
        this.itemIcon.sprite = itemOnButton.GetIcon();
        this.itemIcon.color = new Color(1f, 1f, 1f, 1f);

        if(itemOnButton.GetItemType() == ItemType.Equipment)
        {
            EquipItemObject equip = itemOnButton as EquipItemObject;

            EquipRarity rarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
            if (equip.IsUniqueLegendary() == true)
            {
                rarity = Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity();
            }
            // Common items get no tint; other rarities use their color at alpha 150 of 255.
            if(rarity.rarityID != "common")
            {
                this.rarityBackground.gameObject.SetActive(true);
                this.rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
            }
            // The plus text stays empty at +0.
            if(equip.plusModifier > 0)
            {
                this.plusModifierText.text = "+" + equip.plusModifier.ToString("0");
            }
        }
    }
    public void SetButtonAsEmpty()
    {
        this.isItemOnButton = false;
        this.ClearButton();
    }
    private void ClearButton()
    {
        this.itemIcon.gameObject.SetActive(false);
        this.rarityBackground.gameObject.SetActive(false);
        this.plusModifierText.text = "";
    }
    public void LockItem()
    {
        if(this.isItemOnButton == true)
        {
            itemOnButton.ToggleLockItem();
        }
    }
    public ItemObject GetItemOnButton()
    {
        if(this.isItemOnButton == false)
        {
            return null;
        }
        return this.itemOnButton;
    }

    //BUTTON FUNCTIONS
    public void ButtonPress()
    {
        if (this.isItemOnButton == true)
        {
            // The as cast gives null for anything that is not EquipItemObject.
            Singleton<MenuManager>.Instance.upgradingEquipmentMenu.SetNewEquip(itemOnButton as EquipItemObject);
        }
    }
    public void OnButtonOver()
    {
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();


        // Only equipment and material items get a tooltip; other item types show none.
        if (this.isItemOnButton == true)
        {
            if (itemOnButton.GetItemType() == ItemType.Equipment)
            {
                Singleton<TooltipMenu>.Instance.DisplayEquipTooltip(itemOnButton as EquipItemObject, true);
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
