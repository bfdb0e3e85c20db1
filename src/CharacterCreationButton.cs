/*
 * A reusable character creation button that stands for either a race or a title. UpdateButton sets
 * it and shows it, and TurnOffButton clears both and hides it. Pressing a race button picks that
 * race and returns to the creation home menu. A title button only goes to that menu, with an extra
 * argument of 1. Hovering shows a description, and for a race it also previews the race on the
 * character. If both are given, the title's text and icon win because they are assigned last.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;

public class CharacterCreationButton : MonoBehaviour
{
    public TextMeshProUGUI buttonText;
    public Image buttonIcon;

    private RaceInfo raceInfoOnButton;
    private TitleInfo titleInfoOnButton;

    public void UpdateButton(RaceInfo raceInfo, TitleInfo titleInfo) {
        if(raceInfo != null)
        {
            raceInfoOnButton = raceInfo;

            buttonText.text = raceInfo.GetName();
            buttonIcon.sprite = raceInfo.raceIcon;
            
            Debug.Log(raceInfoOnButton.GetID());
        }

        if (titleInfo != null)
        {
            titleInfoOnButton = titleInfo;

            buttonText.text = titleInfo.displayName;
            buttonIcon.sprite = titleInfo.icon;

            Debug.Log(titleInfoOnButton.name);
        }

        this.gameObject.SetActive(true);
    }
    
    public void ButtonPress()
    {
        if(raceInfoOnButton != null)
        {
            // ChangeRace both records the race as chosen and applies it.
            Singleton<MenuManager>.Instance.characterCreationMenu.ChangeRace(raceInfoOnButton);

            Singleton<MenuManager>.Instance.GoToMenu("CharacterCreationHomeMenu");
        }

        if (titleInfoOnButton != null)
        {
            Singleton<MenuManager>.Instance.GoToMenu("CharacterCreationHomeMenu", 1);
        }
    }

    public void ButtonOver()
    {
        if(raceInfoOnButton != null)
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayRaceDescription(raceInfoOnButton);
            // UpdateRace applies the race to the character being built without making it the
            // chosen race, so hovering only previews.
            Singleton<MenuManager>.Instance.characterCreationMenu.UpdateRace(raceInfoOnButton);
        }

        if(titleInfoOnButton != null)
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayTitleDescription(titleInfoOnButton);
        }
    }

    /// <summary>
    /// Both references are cleared so a hidden button reacts to neither branch if it is reused.
    /// </summary>
    public void TurnOffButton() {
        raceInfoOnButton = null;
        titleInfoOnButton = null; 
        this.gameObject.SetActive(false);
    }

    public void ButtonExit()
    {
        
    }
}
