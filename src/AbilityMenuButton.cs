/*
 * One cell of the ability menu, acting as an equip slot or a page entry depending on
 * abilityButtonType. AbilityMenu fills it through UpdateButton or SetButtonAsEmpty. Both go
 * through ClearButton, which resets the visuals and, for equip slots, shows the equipping marker
 * and the level lock. ButtonPress reads the owning menu's state to choose between showing a
 * description, assigning, entering assign mode or unequipping. Equip slots identify themselves by
 * sibling index, which must line up with the slot index in the character's equippedAbilityIDs.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class AbilityMenuButton : MonoBehaviour
{
    /// <summary>
    /// Set on every fill; ButtonPress relies on it, so the button must be filled before it is
    /// pressed.
    /// </summary>
    private AbilityMenu abilityMenu;
    private AbilityInfo abilityOnButton;

    public Image abilityButtonImage;
    public Image abilityIcon;
    public AbilityPlusDisplay abilityPlusDisplay;
    public Image levelRequirementIcon;
    public TextMeshProUGUI abilityNameText;
    public TextMeshProUGUI levelRequirementText;
    public TextMeshProUGUI equipStatusText;
    public GameObject equippingSymbol;

    [Space]
    public AbilityMenuButtonType abilityButtonType;

    /// <summary>
    /// Minimum "level" skill the current character needs to open this equip slot.
    /// </summary>
    public int equipSlotLevelEquirement;

    public void UpdateButton(AbilityMenu abilityMenu, AbilityMenu.EquippableAbility equippableAbility, AbilityMenuButtonDisplayMode displayMode)
    {
        this.abilityMenu = abilityMenu;
        abilityOnButton = equippableAbility.GetAbility();

        // ClearButton hides the icon and plus display; they are switched back on just below.
        ClearButton();

        abilityIcon.gameObject.SetActive(true);
        abilityPlusDisplay.gameObject.SetActive(true);

        if (abilityOnButton != null)
        {
            abilityIcon.sprite = abilityOnButton.abilityIcon;
            abilityPlusDisplay.UpdateDisplay(abilityOnButton);

            // A basic weapon attack borrows the icon and name of the current character's weapon.
            if (abilityOnButton.basicWeaponAttack)
            {
                abilityIcon.sprite = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetWeaponIcon();
                abilityNameText.text = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetWeaponAbility().GetName();
            }
            else
            {
                abilityNameText.text = abilityOnButton.GetName();
            }
        }

        if (abilityButtonType == AbilityMenuButtonType.AbilityButton && abilityOnButton != null)
        {
            // Only page buttons show the yellow "E" marker for abilities the character already has
            // equipped.
            equipStatusText.text = abilityMenu.isAbilityEquipped(abilityOnButton) ? "<color=yellow>E" : "";
        }

        // UpdateBottomText reads abilityOnButton directly, so callers pass a wrapper whose
        // AddAbility has already run.
        UpdateBottomText(displayMode);

        if (abilityOnButton != null)
        {
            if (abilityOnButton.basicWeaponAttack)
            {
                // Hides the requirement icon for basic attacks even after ShowReqs switched it on.
                levelRequirementIcon.gameObject.SetActive(false);
            }
        }

        // The final colour depends only on the requirement check and replaces the colour set in
        // ClearButton.
        abilityButtonImage.color = MeetsAbilityRequirements() ? abilityMenu.idleColor : abilityMenu.dontMeetRequirementsColor;
    }

    public void SetButtonAsEmpty(AbilityMenu abilityMenu)
    {
        this.abilityMenu = abilityMenu;
        abilityOnButton = null;

        abilityButtonImage.color = abilityMenu.idleColor;

        ClearButton();
    }

    private void ClearButton()
    {
        abilityIcon.gameObject.SetActive(false);
        abilityPlusDisplay.gameObject.SetActive(false);
        abilityNameText.text = "";
        levelRequirementIcon.gameObject.SetActive(false);
        levelRequirementText.text = "";
        equipStatusText.text = "";
        equippingSymbol.SetActive(false);

        // Blue is the baseline; UpdateButton later replaces it with the idle or requirement
        // colour.
        abilityButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;

        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        if (abilityButtonType == AbilityMenuButtonType.AbilityEquipButton)
        {
            if (abilityMenu.menuState == AbilityMenuState.AssigningAbilities)
            {
                // The marker shows only on the slot whose sibling index matches the slot being
                // assigned.
                equippingSymbol.SetActive(transform.GetSiblingIndex() == abilityMenu.GetAssigningSlotNumber());
            }

            if (IsAbilityOnButton() == false)
            {
                // An empty slot reads as free unless it is locked. With a requirement of 10 and a
                // character level of 7, the slot turns red and {x} in the localized text becomes
                // "10".
                levelRequirementText.text = LocalizationManager.Localize("RosterMenuFreeSlot");

                if (currentCharacter.GetSkillLevel("level") < equipSlotLevelEquirement)
                {
                    abilityButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
                    string text = LocalizationManager.Localize("AbilitiesMenuRequiresLevel");
                    text = text.Replace("{x}", equipSlotLevelEquirement.ToString("0"));
                    levelRequirementText.text = "<color=red>" + text;
                }
            }
        }
    }

    private void UpdateBottomText(AbilityMenuButtonDisplayMode displayMode)
    {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        switch (displayMode)
        {
            case AbilityMenuButtonDisplayMode.ShowReqs:
                levelRequirementIcon.gameObject.SetActive(true);

                // Only the first skill requirement is shown. The text is green or red and puts the
                // character's own level in brackets; for a requirement of 5 and a level of 3 it
                // reads "Lv 5 (3)" in red.
                if (abilityOnButton.skillRequirements.Count > 0)
                {
                    SkillRequirement skillRequirement = abilityOnButton.skillRequirements[0];

                    bool meetsLevelRequirement = abilityOnButton.MeetsSkillRequirements(currentCharacter);

                    string color = meetsLevelRequirement ? "<color=green>" : "<color=red>";
                    levelRequirementIcon.color = meetsLevelRequirement ? Color.green : Color.red;
                    levelRequirementIcon.sprite = skillRequirement.requiredSkill.skillIcon;
                    string characterRequiredSkill = currentCharacter.GetSkillLevel(skillRequirement.requiredSkill.skillID).ToString("0");
                    levelRequirementText.text = color +"   Lv " + skillRequirement.requiredAmount.ToString("0") + " (" + characterRequiredSkill + ")";
                }

                // A separator is added only when both a skill and a race requirement exist.
                if (abilityOnButton.skillRequirements.Count > 0 && abilityOnButton.requiredRace != null)
                    levelRequirementText.text += ", ";

                // The race check replaces the icon's sprite and colour, so when both requirements
                // exist the icon reflects the race while the text keeps the level part.
                if (abilityOnButton.requiredRace != null)
                {
                    bool meetsRaceRequirement = abilityOnButton.MeetsRaceRequirements(currentCharacter);

                    levelRequirementIcon.color = meetsRaceRequirement ? Color.green : Color.red;
                    levelRequirementIcon.sprite = abilityOnButton.requiredRace.raceIcon;                    
                }

                break;
            case AbilityMenuButtonDisplayMode.ShowEP:
                levelRequirementIcon.gameObject.SetActive(false);

                // Basic weapon attacks show the weapon ability's EP, matching how
                // EquippableAbility computes it.
                int EPNeeded = abilityOnButton.GetEP(currentCharacter);

                if (abilityOnButton.basicWeaponAttack)
                {
                    EPNeeded = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetWeaponAbility().GetEP(Singleton<MenuManager>.Instance.GetCurrentCharacter());
                }

                levelRequirementText.text = string.Format("Ep <size=20><color=purple>{0}", EPNeeded);
                break;
        }
    }

    public void ButtonPress()
    {
        switch (abilityButtonType)
        {
            // In viewing mode a page button opens the description; in assigning mode it equips the
            // ability only when the character meets every requirement, and otherwise does nothing.
            case AbilityMenuButtonType.AbilityButton:
                {
                    switch (abilityMenu.menuState)
                    {
                        case AbilityMenuState.ViewingAbilities:
                            if (IsAbilityOnButton())
                            {
                                Singleton<MenuManager>.Instance.descriptionMenu.DisplayAbilityDescription(abilityOnButton, Singleton<MenuManager>.Instance.GetCurrentCharacter());
                            }
                            break;
                        case AbilityMenuState.AssigningAbilities:
                            if (IsAbilityOnButton() && MeetsAbilityRequirements())
                                abilityMenu.AssignToEquippedAbilities(abilityOnButton);
                            break;
                    }
                }
                break;
            case AbilityMenuButtonType.AbilityEquipButton:
                {
                    switch (abilityMenu.menuState)
                    {
                        case AbilityMenuState.ViewingAbilities:
                            // Locked slots ignore the press.
                            if (Singleton<MenuManager>.Instance.GetCurrentCharacter().GetSkillLevel("level", false) >= equipSlotLevelEquirement)
                                abilityMenu.SetAssigningToAbilityMode(transform.GetSiblingIndex());
                            break;
                        case AbilityMenuState.AssigningAbilities:
                            // Pressing the slot being assigned again unequips its ability;
                            // pressing any equip slot while assigning returns to viewing.
                            if (IsAbilityOnButton() && abilityMenu.GetAssigningSlotNumber() == transform.GetSiblingIndex())
                                abilityMenu.RemoveEquippedAbility(abilityOnButton);

                            abilityMenu.ChangeMenuState(AbilityMenuState.ViewingAbilities);
                            break;
                    }
                }
                break;
        }
    }

    private bool IsAbilityOnButton()
    {
        return abilityOnButton != null;
    }

    private bool MeetsAbilityRequirements()
    {
        // Callers must ensure abilityOnButton is set, since the check reads it without a null
        // test.
        Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        return abilityOnButton.MeetsAllRequirements(character);
    }

    #region Tooltips And Mouse Over Events
    public void OnButtonOver()
    {
        // The hover sound plays even on empty buttons; the tooltip only appears when there is an
        // ability.
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();

        if (IsAbilityOnButton())
        {
            Singleton<TooltipMenu>.Instance.DisplayAbilityTooltip(abilityOnButton, Singleton<MenuManager>.Instance.GetCurrentCharacter());
        }
    }

    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
    #endregion
}
