/*
 * Opens the list of utility loadout buttons and updates button i from loadout i, so there must be
 * at least as many buttons as loadouts. On close, the previous button mapping is restored unless
 * all special menus are being closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUtilityPackMenu : MonoBehaviour
{	
	public List<ChangeUtilityPackButton> utilityLoadoutButtons;

	public void TurnOnMenu()
	{
		gameObject.SetActive(true);

		for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
		{
			utilityLoadoutButtons[i].UpdateButton(Singleton<SaveFile>.Instance.utilityLoadouts[i]);
		}
	}

	public void TurnOffMenu()
	{
		gameObject.SetActive(false);
		if (!Singleton<MenuManager>.Instance.IsClosingAllSpecialMenus)
		{
			Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
		}
	}
}
