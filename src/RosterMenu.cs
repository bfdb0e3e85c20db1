/*
 * Runs the roster screen, which shows the slots of one party loadout and every roster character on
 * buttons. The screen has three modes: viewing, assigning a character to a party slot, and
 * reordering the roster. Each change to the mode or to save data ends in UpdateMenu, which redraws
 * the party slots, the roster buttons, the party title, the expedition point total and the reorder
 * controls. RosterMenuButton presses reach it through MenuManager. Party paging stays between
 * loadout 1 and partyLoadouts.Count-1. A reorder takes two clicks: the first stores a position and
 * the second swaps two entries in the save file's roster list.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modes of the roster screen; ChangeMenuState gives the roster buttons a tint for each one.
/// </summary>
public enum RosterMenuState
{
    ViewingRoster,
    AssigningToPartySlot,
    ReorderingCharacters
}

public class RosterMenu : MainMenu
{
    
    /// <summary>
    /// Index into SaveFile.partyLoadouts; starts at 1, and NextPartyPage and BackPartyPage wrap it
    /// within 1..Count-1.
    /// </summary>
    private int currentParty = 1;

    public List<RosterMenuButton> partyButtons;
    public List<RosterMenuButton> rosterMenuButtons;

    public TextMeshProUGUI currentPartyText;
    public TextMeshProUGUI expeditionPointsText;

    private RosterMenuState menuState;
    private RosterButtonDisplayMode rosterButtonDisplayMode;

    /// <summary>
    /// Party slot index that AssignToParty writes into. Party buttons compare their sibling index
    /// with it to show the assign marker.
    /// </summary>
    public int assigningToPartySlot;

    public Image changingOrderButtonImage;

    public List<GameObject> partyButtonObjects;
    public List<GameObject> reorderingObjects;

    public Color assigningColor;
    public Color idleColor;
    public Color redorderingColor;

    /// <summary>
    /// First roster position picked while reordering; 0 doubles as "no pick yet", which is why
    /// ReorderCharacter tests for &lt;= 0.
    /// </summary>
    private int reorderingCharacterPosition1 = 0;
    private int reorderingCharacterPosition2 = 0;

    /// <summary>
    /// ChangeMenuState already redraws, but the object is only activated afterwards, so the pending
    /// picks are cleared and the menu is redrawn again once it is active.
    /// </summary>
    public void StartMenu()
    {

         ChangeMenuState(RosterMenuState.ViewingRoster);
        gameObject.SetActive(true);
        ResetCharacterPositionsNumbers();
        UpdateMenu();
        Singleton<TutorialManager>.Instance.StartTutorial("tut5roster");
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Rebuilds every displayed value from the save file for currentParty, the current display mode
    /// and the current menu state.
    /// </summary>
    public void UpdateMenu()
    {
        PartyLoadout loadout = Singleton<SaveFile>.Instance.partyLoadouts[currentParty];

        List<Character> partyCharactersList = new List<Character>();

        // A slot ID of 0 or less means empty. partyButtons is indexed by slot, so there must be at
        // least as many party buttons as slots.
        for (int i = 0; i < loadout.characterIDs.Count; i++)
        {

            if (loadout.characterIDs[i] <= 0)
            {

                partyButtons[i].SetButtonAsEmpty();

            }
            else
            {
                Character characterToAdd = Singleton<SaveFile>.Instance.GetCharacterInRoster(loadout.characterIDs[i]);
                partyCharactersList.Add(characterToAdd);
                partyButtons[i].UpdateButton(characterToAdd, rosterButtonDisplayMode);

            }



        }

        // Every roster button is blanked first so a button past the end of the roster does not
        // keep an old character.
        foreach (RosterMenuButton button in rosterMenuButtons)
        {
            button.SetButtonAsEmpty();
        }

        int rosterSize = Singleton<TownManager>.Instance.GetMaxRosterSize();

        // Only the first GetMaxRosterSize buttons stay visible; for example, with a size of 6,
        // buttons 6 and up are hidden.
        for (int i = 0; i < rosterMenuButtons.Count; i++)
        {

            if (i < rosterSize)
            {
                rosterMenuButtons[i].gameObject.SetActive(true);
            }
            else
            {
                rosterMenuButtons[i].gameObject.SetActive(false);
            }

        }

        // Button i shows roster entry i, so rosterMenuButtons must be at least as long as
        // characterRoster.
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
        {

            rosterMenuButtons[i].UpdateButton(Singleton<SaveFile>.Instance.characterRoster[i], rosterButtonDisplayMode);



        }

        // Loadout 0 is left out of the count. For example, with 4 loadouts and currentParty 2, the
        // text reads "<title> 2/3".
        currentPartyText.text = LocalizationManager.Localize("RosterMenuPartyTitle") + " " + currentParty.ToString("0") + "/" + (Singleton<SaveFile>.Instance.partyLoadouts.Count-1).ToString("0");

        // The total covers only the filled slots gathered in the first loop.
        expeditionPointsText.text = Singleton<StatDatabase>.Instance.GetTotalPartyEPString(partyCharactersList);

        // Completes the achievement the first time the shown party holds waykin, kitkin and
        // purrkin race IDs together, in any slots.
        if(!Singleton<AchievementManager>.Instance.HasCompletedAchievement("CanonParty"))
        {
            bool foundWaykin = false;
            bool foundKitkin = false;
            bool foundPurrkin = false;

            for (int i = 0; i < loadout.characterIDs.Count; i++)
            {

                if (loadout.characterIDs[i] > 0)
                {
                    string raceID = Singleton<SaveFile>.Instance.GetCharacterInRoster(loadout.characterIDs[i]).characterRaceID;
                    if (raceID == "waykin")
                    {
                        foundWaykin = true;
                    }
                    if (raceID == "purrkin")
                    {
                        foundPurrkin = true;
                    }
                    if (raceID == "kitkin")
                    {
                        foundKitkin = true;
                    }
                }



            }


            if (foundWaykin && foundKitkin && foundPurrkin)
            {

                Singleton<AchievementManager>.Instance.CompleteAchievement("CanonParty");

            }



        }


        // In reorder mode the party buttons are hidden and the reorder objects are shown, and the
        // order button turns green instead of blue.
        for (int i = 0; i < partyButtonObjects.Count; i++)
        {
            partyButtonObjects[i].SetActive(menuState != RosterMenuState.ReorderingCharacters);
        }

        for (int i = 0; i < reorderingObjects.Count; i++)
        {
            reorderingObjects[i].SetActive(menuState == RosterMenuState.ReorderingCharacters);
        }

        changingOrderButtonImage.color = menuState == RosterMenuState.ReorderingCharacters ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;

    }

    /// <summary>
    /// ChangeMenuState already redraws; the slot must be stored before it so that party buttons can
    /// mark the right slot during that redraw.
    /// </summary>
    public void SetAssigningToPartyMode(int partySlot)
    {
        assigningToPartySlot = partySlot;
        ChangeMenuState(RosterMenuState.AssigningToPartySlot);
        UpdateMenu();
    }

    /// <summary>
    /// Removing the character first keeps it out of two slots. For example, if ID 7 sits in slot 0
    /// and is assigned to slot 2, slot 0 becomes 0 and slot 2 becomes 7. Whatever ID slot 2 held
    /// before is overwritten. The mode change at the end redraws the menu.
    /// </summary>
    public void AssignToParty(Character characterToAssign)
    {

        if (IsCharacterInParty(characterToAssign))
        {
            RemoveCharacterFromParty(characterToAssign);
        }

        Singleton<SaveFile>.Instance.partyLoadouts[currentParty].characterIDs[assigningToPartySlot] = characterToAssign.characterID;
        ChangeMenuState(RosterMenuState.ViewingRoster);
    }


    /// <summary>
    /// Checks only the loadout currently shown, not the other parties.
    /// </summary>
    public bool IsCharacterInParty(Character characterToCheck)
    {

        foreach (int i in Singleton<SaveFile>.Instance.partyLoadouts[currentParty].characterIDs)
        {

            if (i == characterToCheck.characterID)
            {
                return true;
            }


        }

        return false;

    }

    /// <summary>
    /// Sets every slot holding this character's ID to 0, the empty marker.
    /// </summary>
    public void RemoveCharacterFromParty(Character characterToRemove)
    {

        PartyLoadout loadout = Singleton<SaveFile>.Instance.partyLoadouts[currentParty];

        for (int i = 0; i < loadout.characterIDs.Count; i++)
        {

            if (loadout.characterIDs[i] == characterToRemove.characterID)
            {
                loadout.characterIDs[i] = 0;
            }

        }

    }

    /// <summary>
    /// Positions are button sibling indexes, used directly as indexes into characterRoster. The
    /// second click swaps, and SwapCharacters clears both picks; picking the same position twice
    /// swaps an entry with itself.
    /// </summary>
    public void ReorderCharacter(int characterPosition)
    {


        if(reorderingCharacterPosition1 <= 0)
        {

            reorderingCharacterPosition1 = characterPosition;

        }
        else
        {

            reorderingCharacterPosition2 = characterPosition;

            SwapCharacters(Singleton<SaveFile>.Instance.characterRoster, reorderingCharacterPosition1, reorderingCharacterPosition2);
        }



    }

    /// <summary>
    /// Wraps forward. For example, with 4 loadouts, going past 3 returns to 1.
    /// </summary>
    public void NextPartyPage()
    {
        currentParty = currentParty + 1;
        if (currentParty > Singleton<SaveFile>.Instance.partyLoadouts.Count-1)
        {
            currentParty = 1;
        }

        UpdateMenu();
    }

    /// <summary>
    /// Wraps backward, from 1 to the last loadout index, Count-1.
    /// </summary>
    public void BackPartyPage()
    {
        currentParty = currentParty - 1;
        if (currentParty < 1)
        {
            currentParty = Singleton<SaveFile>.Instance.partyLoadouts.Count - 1;
        }

        UpdateMenu();
    }

    /// <summary>
    /// Any mode change also drops a half-finished reorder pick and redraws the menu.
    /// </summary>
    public void ChangeMenuState(RosterMenuState newMenuState)
    {
        menuState = newMenuState;

        switch (menuState)
        {

            case RosterMenuState.ViewingRoster:

                foreach (RosterMenuButton r in rosterMenuButtons)
                {

                    r.buttonImage.color = idleColor;

                }


                break;
            case RosterMenuState.AssigningToPartySlot:

                foreach (RosterMenuButton r in rosterMenuButtons)
                {

                    r.buttonImage.color = assigningColor;

                }


                break;
            case RosterMenuState.ReorderingCharacters:

                foreach (RosterMenuButton r in rosterMenuButtons)
                {

                    r.buttonImage.color = redorderingColor;

                }

                // The first roster button keeps the idle tint in reorder mode.
                rosterMenuButtons[0].buttonImage.color = idleColor;


                break;
            default:

                break;

        }

        ResetCharacterPositionsNumbers();

        UpdateMenu();
    }


    /// <summary>
    /// After the swap, the pick markers set by ButtonPress are hidden, and the picks are cleared so
    /// the next click starts a new pair.
    /// </summary>
    private void SwapCharacters(List<Character> list, int a, int b)
    {
        Character first = list[a];
        Character second = list[b];

        list[a] = second;
        list[b] = first;

        for (int i = 0; i < rosterMenuButtons.Count; i++)
        {
            rosterMenuButtons[i].partyAssignSymbol.SetActive(false);
        }

        ResetCharacterPositionsNumbers();

        UpdateMenu();

    }

    private void ResetCharacterPositionsNumbers()
    {
        reorderingCharacterPosition1 = 0;
        reorderingCharacterPosition2 = 0;

    }

    /// <summary>
    /// Puts character ID 1 in the first slot and empties slots 1 and 2, so the loadout needs at
    /// least three slots.
    /// </summary>
    public void ButtonClearParty()
    {

        PartyLoadout loadout = Singleton<SaveFile>.Instance.partyLoadouts[currentParty];

        loadout.characterIDs[0] = 1;
        loadout.characterIDs[1] = 0;
        loadout.characterIDs[2] = 0;

        UpdateMenu();
    }

    /// <summary>
    /// GuildRank goes to ExpeditionPoints, ExpeditionPoints to BestSkills, and BestSkills back to
    /// GuildRank, each with a redraw.
    /// </summary>
    public void ButtonChangeRosterDisplayMode()
    {

        switch (rosterButtonDisplayMode)
        {

            case RosterButtonDisplayMode.GuildRank:

                rosterButtonDisplayMode = RosterButtonDisplayMode.ExpeditionPoints;

                UpdateMenu();

                break;

            case RosterButtonDisplayMode.ExpeditionPoints:

                rosterButtonDisplayMode = RosterButtonDisplayMode.BestSkills;

                UpdateMenu();


                break;

            case RosterButtonDisplayMode.BestSkills:

                rosterButtonDisplayMode = RosterButtonDisplayMode.GuildRank;

                UpdateMenu();

                break;



        }   

    }

    /// <summary>
    /// Toggles reorder mode; from assigning mode it enters reorder mode.
    /// </summary>
    public void ButtonChangeRosterOrderMode()
    {

        if(menuState != RosterMenuState.ReorderingCharacters)
        {
            ChangeMenuState(RosterMenuState.ReorderingCharacters);
        }
        else
        {
            ChangeMenuState(RosterMenuState.ViewingRoster);
        }   



    }

    public RosterMenuState GetMenuState()
    {
        return menuState;
    }

    public int GetCurrentParty()
    {
        return currentParty;
    }

}
