/*
 * A single item slot in the dungeon view. UpdateButton stores an item and shows its icon, and
 * SetButtonAsEmpty marks the slot empty without dropping the stored reference. The slot opens a
 * description on press and a tooltip on hover, but only while it holds an item.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonViewItemButton : MonoBehaviour
{
	public void UpdateButton(ItemObject itemOnButton)
	{
		this.itemOnButton = itemOnButton;
		this.isItemOnButton = true;
		// ClearButton hides the icon, and the next line shows it again. Item types other than the
		// three handled keep the icon visible with its previous sprite.
		this.ClearButton();
		this.itemIcon.gameObject.SetActive(true);
		switch (itemOnButton.GetItemType())
		{
		case ItemType.Consumable:
		case ItemType.Material:
			this.itemIcon.sprite = itemOnButton.GetIcon();
			return;
		case ItemType.Equipment:
		{
			EquipItemObject equipItemObject = itemOnButton as EquipItemObject;
			this.itemIcon.sprite = equipItemObject.GetIcon();
			return;
		}
		default:
			return;
		}
	}

	public ItemObject GetItemOnButton()
	{
		return this.itemOnButton;
	}

	public bool IsThereAnItemOnButton()
	{
		return this.isItemOnButton;
	}

	public void SetButtonAsEmpty()
	{
		// The old item reference stays, but with the flag cleared, pressing and hovering ignore
		// it.
		this.isItemOnButton = false;
		this.ClearButton();
	}

	private void ClearButton()
	{
		this.itemIcon.gameObject.SetActive(false);
	}

	public void ButtonPress()
	{
		if (!this.isItemOnButton)
		{
			return;
		}
		Singleton<MenuManager>.Instance.descriptionMenu.GetDescriptionOfItem(this.itemOnButton, InventoryMode.Default, null);
	}

	public void OnButtonOver()
	{
		Singleton<AudioManager>.Instance.PlayButtonSelectSound();
		if (this.isItemOnButton)
		{
			// Only equipment and material items get a tooltip, so hovering a consumable plays just
			// the select sound.
			if (this.itemOnButton.GetItemType() == ItemType.Equipment)
			{
				Singleton<TooltipMenu>.Instance.DisplayEquipTooltip(this.itemOnButton as EquipItemObject, false, null);
			}
			if (this.itemOnButton.GetItemType() == ItemType.Material)
			{
				Singleton<TooltipMenu>.Instance.DisplayItemTooltip(this.itemOnButton, (InventoryMenu)null);
			}
		}
	}

	public void OnButtonExit()
	{
		// Closes any tooltip regardless of whether one was opened for this slot.
		Singleton<TooltipMenu>.Instance.TurnOffTooltips();
	}

	public Image itemIcon;

	private ItemObject itemOnButton;

	private bool isItemOnButton;
}
