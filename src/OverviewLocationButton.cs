/*
 * A location shortcut that UpdateButton binds to a location and a menu ID. Pressing it makes that
 * location current and opens the menu, unless LockButton has hidden and locked it.
 */
using UnityEngine;
using TMPro;


public class OverviewLocationButton : MonoBehaviour {
	public string buttonKey;
	public HotkeyInputDisplay inputDisplay;

	private string menuID;
	private LocationInfo location;
	private bool isLocked;

	public void UpdateButton(string menuID, LocationInfo location){ 
		this.gameObject.SetActive(true);
		this.location = location;
		this.menuID = menuID;
		this.isLocked = false;
		this.inputDisplay.UpdateDisplay(this.buttonKey);
	}

	public void LockButton(){ 
		this.gameObject.SetActive(false);
		this.isLocked = true;
	}

	public void ButtonPress(){ 
		if(isLocked){ return; }

		Singleton<MenuManager>.Instance.SetCurrentLocation(this.location);
		Singleton<MenuManager>.Instance.GoToMenu(this.menuID, 0);
	}
}
