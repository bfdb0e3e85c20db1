/*
 * Drives one button that serves as a roster entry, a party slot or a character picker, depending
 * on rosterButtonType. UpdateButton fills it from a character and a display mode, and
 * SetButtonAsEmpty blanks it. Both go through ClearButton, which also shows the assign marker and
 * the free-slot text on party slots. ButtonPress acts according to the button's role and the
 * roster menu's mode, reached through MenuManager. The button's sibling index under its parent
 * serves as its party slot or roster position.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The role decides which status text the button shows and what a press does.
/// </summary>
public enum RosterMenuButtonType
{
    RosterButton,
    PartyButton,
    ChangeCharacterButton
}

public class RosterMenuButton : MonoBehaviour
{

    public Image buttonImage;

    public CharacterFaceDisplay characterFaceDisplay;

    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI partyStatusText;

    public TextMeshProUGUI epText;

    /// <summary>
    /// Shown on the party slot being assigned and on a roster button picked during a reorder.
    /// </summary>
    public GameObject partyAssignSymbol;

    public List<Image> bestSkillIcons;

    [Space]
    public RosterMenuButtonType rosterButtonType;

    private Character characterOnButton;
    /// <summary>
    /// SetButtonAsEmpty leaves characterOnButton as it was, so this flag, not a null check, tells
    /// whether the button is filled.
    /// </summary>
    private bool isCharacterOnButton;

    public void UpdateButton(Character characterOnButton, RosterButtonDisplayMode displayMode)
    {
        this.characterOnButton = characterOnButton;

        // The flag is set before ClearButton so that a filled party slot does not get the
        // free-slot text.
        isCharacterOnButton = true;

        ClearButton();

        characterFaceDisplay.gameObject.SetActive(true);




        characterFaceDisplay.GetCharactersFace(characterOnButton);
        characterNameText.text = characterOnButton.characterName;

        levelText.text = "Lv " + characterOnButton.GetSkillLevel("level", false).ToString("0");

        // GuildRank has no case here, so only the name, level and status are filled for it.
        switch (displayMode)
        {
            case RosterButtonDisplayMode.BestSkills:

                // Assumes GetBestSkillIcons returns at least as many sprites as there are icon
                // images.
                List<Sprite> skillIcons = characterOnButton.GetBestSkillIcons();

                for (int i = 0; i < bestSkillIcons.Count; i++)
                {

                    bestSkillIcons[i].gameObject.SetActive(true);
                    bestSkillIcons[i].sprite = skillIcons[i];


                }

                break;

            case RosterButtonDisplayMode.ExpeditionPoints:

                // Rich-text tags draw the number at size 20 in purple.
                epText.text = "Ep <size=20><color=purple>" + characterOnButton.GetTotalExpeditionPoints().ToString("0");

                break;
        }


        // The in-party check comes second, so it overwrites "you". For example, a player character
        // in the party shows the green in-party text.
        if(rosterButtonType == RosterMenuButtonType.RosterButton)
        {
            partyStatusText.text = "";

            if (characterOnButton.characterType == CharacterType.Player)
            {
                partyStatusText.text = LocalizationManager.Localize("RosterMenuYou");
                partyStatusText.color = Color.cyan;
            }

            if (Singleton<MenuManager>.Instance.rosterMenu.IsCharacterInParty(characterOnButton))
            {
                partyStatusText.text = LocalizationManager.Localize("RosterMenuInParty");
                partyStatusText.color = Color.green;
            }

        }


        if(rosterButtonType == RosterMenuButtonType.ChangeCharacterButton)
        {
            // On the picker, only the character currently selected in MenuManager gets the
            // selected label.
            partyStatusText.text = Singleton<MenuManager>.Instance.GetCurrentCharacter() == characterOnButton ? LocalizationManager.Localize("RosterMenuSelected") : "";

        }



    }

    public Character GetCharacterOnButton()
    {
        return characterOnButton;
    }

    public bool IsThereACharacterOnButton()
    {
        return isCharacterOnButton;
    }

    public void SetButtonAsEmpty()
    {
        isCharacterOnButton = false;

        ClearButton();
    }

    /// <summary>
    /// Resets all fields. A party slot in assigning mode shows the marker only if its sibling index
    /// equals assigningToPartySlot.
    /// </summary>
    private void ClearButton()
    {
        characterFaceDisplay.gameObject.SetActive(false);

        characterNameText.text = "";
        levelText.text = "";
        partyStatusText.text = "";

        epText.text = "";

        partyAssignSymbol.SetActive(false);

        for (int i = 0; i < bestSkillIcons.Count; i++)
        {

            bestSkillIcons[i].gameObject.SetActive(false);

        }

        if (rosterButtonType == RosterMenuButtonType.PartyButton)
        {
            if (Singleton<MenuManager>.Instance.rosterMenu.GetMenuState() == RosterMenuState.AssigningToPartySlot)
            {
                partyAssignSymbol.SetActive(transform.GetSiblingIndex() == Singleton<MenuManager>.Instance.rosterMenu.assigningToPartySlot);
            }

            if (!isCharacterOnButton)
            {
                partyStatusText.text = LocalizationManager.Localize("RosterMenuFreeSlot") + "\n" + LocalizationManager.Localize("RosterMenuPressToAdd");
            }
        }
    }

    /// <summary>
    /// Empty roster and picker buttons ignore presses.
    /// </summary>
    public void ButtonPress()
    {

        switch (rosterButtonType)
        {

            case RosterMenuButtonType.RosterButton:

                if (!isCharacterOnButton)
                {

                    return;

                }

                // In assigning mode the press fills the stored slot; in viewing mode it opens
                // CharacterMenu for this character.
                switch (Singleton<MenuManager>.Instance.rosterMenu.GetMenuState())
                {

                    case RosterMenuState.AssigningToPartySlot:

                        Singleton<MenuManager>.Instance.rosterMenu.AssignToParty(characterOnButton);


                        break;
                    case RosterMenuState.ViewingRoster:

                        Singleton<MenuManager>.Instance.SetCurrentCharacter(characterOnButton);

                        Singleton<MenuManager>.Instance.GoToMenu("CharacterMenu");

                        break;
                        
                    
                    // Player characters cannot be picked. The marker shows the pick, and the
                    // sibling index is passed as the roster position.
                    case RosterMenuState.ReorderingCharacters:


                        if (characterOnButton.characterType == CharacterType.Player)
                        {
                            return;
                        }

                        partyAssignSymbol.SetActive(true);

                        Singleton<MenuManager>.Instance.rosterMenu.ReorderCharacter(transform.GetSiblingIndex());

                        break;


                }

                break;

            case RosterMenuButtonType.PartyButton:

                switch (Singleton<MenuManager>.Instance.rosterMenu.GetMenuState())
                {

                    // Both branches enter assigning mode for this button's slot, whether it is
                    // empty or filled.
                    case RosterMenuState.ViewingRoster:

                        if (!isCharacterOnButton)
                        {
                            Singleton<MenuManager>.Instance.rosterMenu.SetAssigningToPartyMode(transform.GetSiblingIndex());
                            return;
                        }

                        Singleton<MenuManager>.Instance.rosterMenu.SetAssigningToPartyMode(transform.GetSiblingIndex());


                        break;

                    // A second press on a party slot while assigning empties it if filled, then
                    // returns to viewing either way.
                    case RosterMenuState.AssigningToPartySlot:

                        if (isCharacterOnButton)
                        {
                            Singleton<MenuManager>.Instance.rosterMenu.RemoveCharacterFromParty(characterOnButton);
                        }

                        Singleton<MenuManager>.Instance.rosterMenu.ChangeMenuState(RosterMenuState.ViewingRoster);



                        break;
                }




                break;

            // Switches the current character, closes the picker and refreshes whichever of the
            // listed menus are active.
            case RosterMenuButtonType.ChangeCharacterButton:

                if (!isCharacterOnButton)
                {

                    return;

                }


                Singleton<MenuManager>.Instance.SetCurrentCharacter(characterOnButton);

                Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOffMenu();

                if (Singleton<MenuManager>.Instance.barteringMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.barteringMenu.UpdateDisplayedCharacter();
                }



                if (Singleton<MenuManager>.Instance.characterStatsMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.characterStatsMenu.TurnOnMenu();
                }

                if (Singleton<MenuManager>.Instance.equipmentMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.equipmentMenu.TurnOnMenu();
                }

                if (Singleton<MenuManager>.Instance.abilityMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.abilityMenu.TurnOnMenu();
                }

                if (Singleton<MenuManager>.Instance.descriptionMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.descriptionMenu.GetDescriptionOfLastItem();
                }

                if (Singleton<MenuManager>.Instance.perksMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.perksMenu.UpdateMenu();
                }

                if (Singleton<MenuManager>.Instance.upgradingEquipmentMenu.gameObject.activeInHierarchy)
                {
                    Singleton<MenuManager>.Instance.upgradingEquipmentMenu.TurnOnMenu();
                }







                break;

        }



    }

 

}
