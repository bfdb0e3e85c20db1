/*
 * Each button stands for one utility loadout, and its sibling index under its parent is that
 * loadout's index in SaveFile.utilityLoadouts. A press assigns the loadout to the first or second
 * slot, closes the pack menu and refreshes any dependent menu that is open. UpdateButton shows the
 * loadout's items and a checkmark for each slot that holds it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeUtilityPackButton : MonoBehaviour
{
	public List<ItemDisplay> utilityItemDisplays;
	public GameObject selectedCheck1;
	public GameObject selectedCheck2;

	public void ButtonPress()
	{
		// A value of 1 means the second loadout slot is being changed. Any other value assigns the
		// current (first) slot.
		if (Singleton<MenuManager>.Instance.dungeonViewMenu.GetCurrentChangingLoadout() == 1)
		{
			Singleton<MenuManager>.Instance.SetSecondUtilityLoadout(transform.GetSiblingIndex());
		}
		else
		{
			Singleton<MenuManager>.Instance.SetCurrentUtilityLoadout(transform.GetSiblingIndex());
		}
		
		Singleton<MenuManager>.Instance.changeUtilityPackMenu.TurnOffMenu();

		// Only menus that are currently active are refreshed, so they show the newly chosen
		// loadout.
		if (Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy)
			Singleton<MenuManager>.Instance.itemUtilityEquipMenu.TurnOnMenu();
		if (Singleton<MenuManager>.Instance.dungeonViewMenu.gameObject.activeInHierarchy)
			Singleton<MenuManager>.Instance.dungeonViewMenu.TurnOnMenu();
		if (Singleton<MenuManager>.Instance.descriptionMenu.gameObject.activeInHierarchy)
			Singleton<MenuManager>.Instance.descriptionMenu.GetDescriptionOfLastItem();
		
		if (Singleton<MenuManager>.Instance.upgradingEquipmentMenu.gameObject.activeInHierarchy)
			Singleton<MenuManager>.Instance.upgradingEquipmentMenu.TurnOnMenu();
	}

	public void UpdateButton(UtilityLoadout utilityPackLoadout)
	{
		foreach(ItemDisplay item in utilityItemDisplays)
			item.SetAsEmpty();

		// The loop runs over the display count, so utilityItems needs at least that many entries.
		// Null entries keep the empty state set just above.
		for (int i = 0; i < utilityItemDisplays.Count; i++)
		{
			if (utilityPackLoadout.utilityItems[i] != null)
			{
				utilityItemDisplays[i].DisplayItem(utilityPackLoadout.utilityItems[i], 0, true);
			}
		}
		// These are reference comparisons. If one loadout is both the current and the second
		// loadout, both checkmarks show.
		selectedCheck1.SetActive((Singleton<SaveFile>.Instance.utilityLoadouts[transform.GetSiblingIndex()] == Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout()) ? true : false);
		selectedCheck2.SetActive((Singleton<SaveFile>.Instance.utilityLoadouts[transform.GetSiblingIndex()] == Singleton<MenuManager>.Instance.GetSecondUtilityLoadout()) ? true : false);
	}
}
