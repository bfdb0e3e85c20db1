/*
 * Drives the on-screen name entry that both the character and the guild creation menus use.
 * Whichever of those two menus is active in the hierarchy decides four things: the character
 * limit, which label mirrors the typed text, where random names come from and which commit method
 * runs on close. Every editing method ends in UpdateMenu, which keeps the mirror label,
 * finish-button color, prompt and counter in step with nameInputField.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Assets.SimpleLocalization.Scripts;


public class NameInputMenu : Singleton<NameInputMenu> {

	public TMP_InputField nameInputField;
    public TMP_InputField characterCreationNameInputText;
    public TMP_InputField characterGuildNameInputText;
    public TextMeshProUGUI nameInputMessageText;
    public TextMeshProUGUI characterLimitText;
    public Image finishButtonImage;

    public void TurnOnMenu(){
		Singleton<MenuManager>.Instance.transitionBackground.Flash();

        // The limit is set each time the menu opens: 12 for a character and 16 for a guild. If
        // both menus were active, the guild check runs second and wins; if neither is, the
        // previous limit stays.
        if(Singleton<MenuManager>.Instance.characterCreationMenu.gameObject.activeInHierarchy){
            nameInputField.characterLimit = 12;
        }
        if(Singleton<MenuManager>.Instance.guildCreationMenu.gameObject.activeInHierarchy){
            nameInputField.characterLimit = 16;
        }

		gameObject.SetActive(true);
		UpdateMenu();
	}

	public void TurnOffMenu(){
		Singleton<MenuManager>.Instance.transitionBackground.Flash();
		gameObject.SetActive(false);
	}

	public void UpdateMenu(){
        int length = nameInputField.text.Length;

        //update input text
		if(Singleton<MenuManager>.Instance.characterCreationMenu.gameObject.activeInHierarchy){
            characterCreationNameInputText.text = nameInputField.text;
        }
		if(Singleton<MenuManager>.Instance.guildCreationMenu.gameObject.activeInHierarchy){
            characterGuildNameInputText.text = nameInputField.text;
        }

        // An empty name paints the finish button red and shows the localized required-name message
        // in red; any text turns the button blue. The counter reads, for example, 5/12 for five
        // letters under the character limit.
        finishButtonImage.color = (length > 0) ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
        nameInputMessageText.text = (length <= 0) ? "<color=red>" + LocalizationManager.Localize("NameInputNameRequired") : LocalizationManager.Localize("NameInputMenuPressBoxToType") ?? "";
        characterLimitText.text = length.ToString("0") + "/" + nameInputField.characterLimit.ToString("0");
    }

	public void AddCharacterToNameInput(string character){
        // Nothing is appended once the text has reached characterLimit.
        if(nameInputField.text.Length >= nameInputField.characterLimit){
            return;
        }

        nameInputField.text += character;
		UpdateMenu();
	}

	public void DeleteCharacterFromNameInput(){
		// There is nothing to remove from an empty name; otherwise the last character is dropped.
		if(nameInputField.text.Length <= 0){
			return;
		}

		string tempText = nameInputField.text;
        string finalText = tempText.Substring(0, tempText.Length - 1);
        nameInputField.text = finalText;
		UpdateMenu();
	}

	public void ClearNameInput(){
		nameInputField.text = "";
        characterCreationNameInputText.text = "";
        characterGuildNameInputText.text = "";
		UpdateMenu();
	}

	public void ButtonRandomName(){ 
        Singleton<AudioManager>.Instance.PlaySound("diceroll", 1f);

        if(Singleton<MenuManager>.Instance.characterCreationMenu.gameObject.activeInHierarchy){
            nameInputField.text = Singleton<MenuManager>.Instance.characterCreationMenu.GetRandomName();
        }
        if(Singleton<MenuManager>.Instance.guildCreationMenu.gameObject.activeInHierarchy){
            nameInputField.text = Singleton<MenuManager>.Instance.guildCreationMenu.GetRandomGuildName();
        }
		UpdateMenu();
	}

	public void ButtonCloseMenu(){ 
		// An empty name cannot be confirmed, so the menu stays open until something is typed.
		if(nameInputField.text.Length <= 0){ 
			return;
		}
        if(Singleton<MenuManager>.Instance.characterCreationMenu.gameObject.activeInHierarchy){
            Singleton<MenuManager>.Instance.characterCreationMenu.ChangeName();
        }
        if(Singleton<MenuManager>.Instance.guildCreationMenu.gameObject.activeInHierarchy){
            Singleton<MenuManager>.Instance.guildCreationMenu.UpdateGuildName();
        }
        TurnOffMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }


    public void SetName(string name){
    	// Sets the text only; the mirror label and counter keep their old values until UpdateMenu
    	// next runs.
    	nameInputField.text = name;
    }
}
