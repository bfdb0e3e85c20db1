/*
 * Draws one inventory slot. DisplayItem shows an item's icon, a tinted background for non-common
 * equipment, a plus value or quantity and the lock icon, and it remembers the item; a null item
 * empties the slot instead. The remembered item drives the hover tooltip, and leaving the slot
 * hides all tooltips.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemDisplay : MonoBehaviour
{
	public Image itemIcon;

	public Image rarityBackground;

	public GameObject lockedIcon;
	
	public GameObject highQualityIcon;

	public TextMeshProUGUI quantityText;

	private ItemObject itemOnButton;

	private bool isItemOnButton;

	public void DisplayItem(ItemObject itemToDisplay, int amount = 0, bool showLock = true)
	{
		if (itemToDisplay == null)
		{
			this.SetAsEmpty();
			return;
		}
		this.itemOnButton = itemToDisplay;
		this.isItemOnButton = true;
		this.itemIcon.gameObject.SetActive(true);
		this.rarityBackground.gameObject.SetActive(false);
		this.highQualityIcon.SetActive(false);
		this.quantityText.gameObject.SetActive(true);
		this.itemIcon.sprite = itemToDisplay.GetIcon();
		switch (itemToDisplay.GetItemType())
		{
		case ItemType.Equipment:
		{
			EquipItemObject equipItemObject = itemToDisplay as EquipItemObject;
			EquipRarity rarity = Singleton<EquipMaker>.Instance.GetRarity(equipItemObject.rarityID);
			if (rarity.rarityID != "common")
			{
				this.rarityBackground.gameObject.SetActive(true);
				// Uses the rarity colour with alpha fixed at 150 of 255, so the background is
				// partly transparent.
				this.rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
			}
			// Equipment shows +N only when plusModifier is above 0, and the amount argument is
			// ignored for it.
			this.quantityText.text = ((equipItemObject.plusModifier > 0) ? ("+" + equipItemObject.plusModifier.ToString("0")) : "");
			break;
		}
		case ItemType.Consumable:
		case ItemType.Material:
			this.highQualityIcon.SetActive(false);
			this.quantityText.text = amount.ToString("0");
			break;
		}
		if (showLock)
		{
			this.lockedIcon.SetActive(itemToDisplay.isItemLocked());
			return;
		}
		this.lockedIcon.SetActive(false);
	}

	public void SetAsEmpty()
	{
		this.isItemOnButton = false;
		this.itemOnButton = null;
		this.itemIcon.gameObject.SetActive(false);
		this.rarityBackground.gameObject.SetActive(false);
		this.lockedIcon.SetActive(false);
		this.highQualityIcon.SetActive(false);
		this.quantityText.gameObject.SetActive(false);
	}

	public void OnButtonOver()
	{
		Singleton<AudioManager>.Instance.PlayButtonSelectSound();
		if (this.isItemOnButton)
		{
			// Only equipment and materials get a tooltip; for consumables, hovering only plays the
			// select sound.
			if (this.itemOnButton.GetItemType() == ItemType.Equipment)
			{
				Singleton<TooltipMenu>.Instance.DisplayEquipTooltip(this.itemOnButton as EquipItemObject, true, null);
			}
			if (this.itemOnButton.GetItemType() == ItemType.Material)
			{
				Singleton<TooltipMenu>.Instance.DisplayItemTooltip(this.itemOnButton, null);
			}
		}
	}

	public void OnButtonExit()
	{
		Singleton<TooltipMenu>.Instance.TurnOffTooltips();
	}
}
