/*
 * Inventory slot for one material. UpdateButton activates the slot and fills the icon and count,
 * or shows an empty slot for a null item. Press and hover open the description or tooltip only
 * when a material is set, and exit hides tooltips.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaterialsInventoryButton : MonoBehaviour
{
	public Image itemIcon;

	public TextMeshProUGUI itemQuantityText;

	private ItemInfo materialOnButton;

	public void UpdateButton(ItemInfo item, int amount)
	{
		base.gameObject.SetActive(true);
		materialOnButton = item;
		if (item != null)
		{
			itemIcon.gameObject.SetActive(true);
			itemQuantityText.gameObject.SetActive(true);
			itemIcon.sprite = item.itemIcon;
			itemQuantityText.text = amount.ToString("0");
		}
		else
		{
			itemIcon.gameObject.SetActive(false);
			itemQuantityText.gameObject.SetActive(false);
		}
	}

	public void TurnOffButton()
	{
		base.gameObject.SetActive(false);
	}

	public void ButtonPress()
	{
		// The press sound plays even on an empty slot.
		Singleton<AudioManager>.Instance.PlayButtonPressSound();
		if (!(materialOnButton == null))
		{
			Singleton<MenuManager>.Instance.descriptionMenu.DisplayItemDescription(materialOnButton);
		}
	}

	public void OnButtonOver()
	{
		Singleton<AudioManager>.Instance.PlayButtonSelectSound();
		if (materialOnButton != null)
		{
			Singleton<TooltipMenu>.Instance.DisplayMaterialItemTooltip(materialOnButton);
		}
	}

	public void OnButtonExit()
	{
		Singleton<TooltipMenu>.Instance.TurnOffTooltips();
	}
}
