/*
 * One toggle in the options menu: it reads and changes the setting named by optionID through
 * OptionsMenu, showing green when the setting is on and red when it is off.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;


public class OptionsButton : MonoBehaviour {
	public string optionID;
	public Image buttonBackground;
	public bool pcOnly;
	public bool mobileOnly;

	public void Start(){
		if(pcOnly && mobileOnly){ 
			Debug.Log("Button \"" + gameObject.name + "\" has both PC Only and Mobile Only on. This is definitely in error. Please fix.");
		}
	}

	public void UpdateButton(){ 
		if(mobileOnly){ 
			gameObject.SetActive(Singleton<GameplayManager>.Instance.IsOnMobileDevice());
		}
		if(pcOnly){ 
			// If both platform flags are set, this check runs last and decides visibility.
			gameObject.SetActive(Singleton<GameplayManager>.Instance.IsOnPC());
		}
		buttonBackground.color = (Singleton<MenuManager>.Instance.optionsMenu.GetOption(optionID)) ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonRedColor;
	}

	public void ButtonPress(){
		Singleton<MenuManager>.Instance.optionsMenu.ChangeOption(optionID);
	}
}
