/*
 * Fills a fixed set of roster buttons from the save file's character roster. Each press of the
 * display-mode button moves to the next mode in the order Level, ExpeditionPoints, BestSkills,
 * then back to Level, and redraws every button.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class ChangeCharacterMenu : MonoBehaviour
{
	public List <RosterMenuButton> rosterButtons;

	RosterButtonDisplayMode displayMode;


	public void TurnOnMenu()
	{
		gameObject.SetActive(true);

		// Buttons are cleared first, so any button past the roster's length stays empty.
		foreach (RosterMenuButton button in rosterButtons)
		{
			button.SetButtonAsEmpty();
		}

		// Character i goes to button i. The roster must not have more characters than
		// rosterButtons has buttons, or the index goes out of range.
		for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
		{
			rosterButtons[i].UpdateButton(Singleton<SaveFile>.Instance.characterRoster[i], displayMode);
		}
	}

	public void ButtonChangeDisplayMode()
	{
		if (displayMode == RosterButtonDisplayMode.Level)
		{
			displayMode = RosterButtonDisplayMode.ExpeditionPoints;
			TurnOnMenu();
			return;
		}

		if (displayMode == RosterButtonDisplayMode.ExpeditionPoints)
		{
			displayMode = RosterButtonDisplayMode.BestSkills;
			TurnOnMenu();
			return;
		}

		if (displayMode == RosterButtonDisplayMode.BestSkills)
		{
			displayMode = RosterButtonDisplayMode.Level;
			TurnOnMenu();
			return;
		}
	}

	public void TurnOffMenu()
	{
		gameObject.SetActive(false);
		// While MenuManager is closing all special menus, the previous button mapping is not
		// restored here.
		if (!Singleton<MenuManager>.Instance.IsClosingAllSpecialMenus)
		{
			Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
		}
	}
}
