/*
 * Drives the three kinds of perks-menu buttons (equipped slots, skill categories and perks inside
 * a category) from one component. UpdateButton or UpdateCategoryButton sets the visuals and caches
 * the perk ID and requirement state. ButtonPress then sends this back to the perks menu held by
 * MenuManager, based on buttonType. It uses the button's sibling index as the slot or category
 * number, so the order of the buttons in the hierarchy must match the menu's lists. Hovering shows
 * a perk tooltip, and leaving hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class PerksMenuButton : MonoBehaviour {

    public enum PerksButtonType {equippedPerk, categoryPerk, perkPerk};

    public Image perkIcon; // The perk icon template
    public Image buttonImage; // Image for the perk button
    public TextMeshProUGUI requirementText; // Level to Unlock info text
    public GameObject checkmarkIcon; // If the perk is equipped, show a checkmark. If it's unavailable, don't

    public PerksMenuButton.PerksButtonType buttonType;
    
    public List<Image> availablePips; // Skill level pips

    public int requiredLevel;

    string perkIDOnButton;
    bool meetsPerkRequirements;
    bool isEquipped;

    /* ---------------------------------------------------------------------------------- */
    
    // Update a button
    public void UpdateButton(string perkID, Sprite perkIconSprite, string requirementString, bool checkmark, bool meetsRequirements){

        perkIDOnButton = perkID;
        perkIcon.sprite = perkIconSprite;
        requirementText.text = requirementString;
        isEquipped = checkmark;
        checkmarkIcon.SetActive(isEquipped);

        // Perk buttons never show pips, so every pip is hidden here.
        foreach (Image i in availablePips){
            i.gameObject.SetActive(false);
        }

        meetsPerkRequirements = meetsRequirements;
        // Ignore perk requirement stuff if we ignore perk requirements
        if (Singleton<GameplayManager>.Instance.ignorePerkRequirements){
            meetsPerkRequirements = true;
        }
        // The button is blue when the requirement is met or bypassed by the gameplay flag, and red
        // otherwise. This overwrites any highlight, so the caller must apply its green selected
        // color after this call.
        buttonImage.color = meetsPerkRequirements ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;

    }

    // Update a perk category button
    public void UpdateCategoryButton(Sprite categoryIconSprite, Color pip1, Color pip2, Color pip3, Color pip4, Color pip5){

        perkIcon.sprite = categoryIconSprite;
        checkmarkIcon.SetActive(false);
        buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;

        // Needs at least five entries in availablePips; fewer throws an out-of-range exception.
        // Only the colors change here, so pips hidden by an earlier UpdateButton stay hidden.
        availablePips[0].color = pip1;
        availablePips[1].color = pip2;
        availablePips[2].color = pip3;
        availablePips[3].color = pip4;
        availablePips[4].color = pip5;

    }

    /* ---------------------------------------------------------------------------------- */

    public void ButtonPress(){

        switch (buttonType){
            
            case PerksButtonType.equippedPerk:

                // The slot must be set before SetCurrentPerk, because SetCurrentPerk redraws the
                // menu using the current slot. Sibling indices 0 and 1 are the racial slots; 2 and
                // up map to equippedPerkIDs[index - 2].
                Singleton<MenuManager>.Instance.perksMenu.SetCurrentEquippedPerkButton(transform.GetSiblingIndex());
                Singleton<MenuManager>.Instance.perksMenu.SetCurrentPerk(perkIDOnButton);
                break;
            
            case PerksButtonType.categoryPerk:

                Singleton<MenuManager>.Instance.perksMenu.SelectCategory(transform.GetSiblingIndex());
                break;
            
            case PerksButtonType.perkPerk:

                Singleton<MenuManager>.Instance.perksMenu.SetCurrentPerk(perkIDOnButton);
                break;
            
            default:
                break;

        }

    }

    /* ---------------------------------------------------------------------------------- */

    public void OnButtonOver(){

        // Play button over sound
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();

        // No tooltip is shown for category buttons or for empty "none" slots.
        if (buttonType != PerksButtonType.categoryPerk && perkIDOnButton != "none"){
            Singleton<TooltipMenu>.Instance.DisplayPerkTooltip(perkIDOnButton, Singleton<MenuManager>.Instance.GetCurrentCharacter(), true);
        }
        
    }

	public void OnButtonExit(){

        Singleton<TooltipMenu>.Instance.TurnOffTooltips();

    }

}
