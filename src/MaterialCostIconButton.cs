/*
 * Cost icon button holding the material given to InitializeButton, as LocationWindowMenu's
 * GetCosts does. Press opens the material's description and hover opens its tooltip, both only
 * when a material is set, and exit hides tooltips.
 */
using UnityEngine;

public class MaterialCostIconButton : MonoBehaviour
{
	private ItemInfo itemOnButton;

	public void InitializeButton(ItemInfo item)
	{
		itemOnButton = item;
	}

	public void ButtonPress()
	{
		if (itemOnButton != null)
		{
			Singleton<AudioManager>.Instance.PlayButtonPressSound();
			Singleton<MenuManager>.Instance.descriptionMenu.DisplayItemDescription(itemOnButton);
		}
	}

	public void OnButtonOver()
	{
		Singleton<AudioManager>.Instance.PlayButtonSelectSound();
		if ((bool)itemOnButton)
		{
			Singleton<TooltipMenu>.Instance.DisplayMaterialItemTooltip(itemOnButton);
		}
	}

	public void OnButtonExit()
	{
		Singleton<TooltipMenu>.Instance.TurnOffTooltips();
	}
}
