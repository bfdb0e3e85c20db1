using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Rewired;
using Assets.SimpleLocalization.Scripts;

public class PerksMenu : MainMenu {

    /// <summary>
    /// Slots 0 and 1 show racial perks; slots 2 and up are user slots, mapped to
    /// equippedPerkIDs[slot - 2].
    /// </summary>
    public List<PerksMenuButton> equippedPerkButtons; // Equipped perk buttons (1 racial, 4 user)
    public List<PerksMenuButton> categoryPerkButtons; // Perk category buttons
    public List<PerksMenuButton> perksPerkButtons; // Perk per category buttons

    public TextMeshProUGUI currentCategoryTitleText; // Info of current category
    public Image currentSelectedPerkImage; // Info of hovered perk
    public TextMeshProUGUI perkInfoText; // Perk info on info panel
    public TextMeshProUGUI requiresInfoText; // Perk category info (ex level 20)
                
    public GameObject equipPerkButton; // Button for Equipping/Unequipping perk
    public Image equipPerkButtonImage; // Button for Equipping/Unequipping perk image
    public TextMeshProUGUI equipPerkButtonText; // Button text

    [Space]
    public CharacterDisplayPanel characterDisplayPanel; // Character display panel

    public Sprite equipPerkSprite; // Equip perk sprite
    public Sprite unequipPerkSprite; // Unequip perk sprite
    public Sprite emptySprite; // Specifically for an empty perk on equipped perks

    Character currentCharacter;

    SkillInfo currentSkillCategory; // Current skill category selected

    PerkInfo currentPerkSelected; // Current perk to place on a perk button

    /// <summary>
    /// 2 is the first user slot, as slots 0 and 1 hold racial perks.
    /// </summary>
    int currentEquippedPerkButton = 2; // Current equipped perk button selected

    /* ---------------------------------------------------------------------------------- */

    // Turns off and on the panel
    public override void TurnOnMenu(){

        gameObject.SetActive(true);

        // Defualt to current skill category being first skill category on load, and current perk being first
        currentSkillCategory = Singleton<SkillDatabase>.Instance.skillDatabaseList[0];
        // Assumes the first skill holds at least one perk, and each skill shown holds at least
        // five.
        currentPerkSelected = currentSkillCategory.perksInSkill[0];
        // The selected slot resets to the first user slot each time the menu opens.
        currentEquippedPerkButton = 2; // Default to first equipped perk slot

        UpdateMenu();

    }

    public void TurnOffMenu(){
        
        gameObject.SetActive(false);

    }

    /* ---------------------------------------------------------------------------------- */

    // Update main menu
    public void UpdateMenu(){

        currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        // Update character display
        characterDisplayPanel.UpdatePanel(currentCharacter);

        RaceInfo characterRace = Singleton<CharacterMaker>.Instance.GetRace(currentCharacter.characterRaceID);

        // Equipped perk buttons (Order: 0 is racial, 1 is extra empty (for any appended racial perks)
        for (int i = 0; i < 2; i++){ // Before the 2 user perks

            // Every race needs at least two starting perks, as both racial slots are always filled
            // from this list.
            PerkInfo racePerk = characterRace.startingPerks[i];
            equippedPerkButtons[i].UpdateButton(racePerk.perkID, racePerk.perkIcon, "", false, true);

        }

        // User perks
        for (int i = 2; i < equippedPerkButtons.Count; i++){
            
            string requirementText = " ";
            int requiredLevel = equippedPerkButtons[i].requiredLevel;
            // Slot unlocks compare against the "level" skill, which stands for the character
            // level.
            bool meetsPerkRequirements = currentCharacter.GetSkillLevel("level") >= requiredLevel;

            // Ignore perk requirement stuff if we ignore perk requirements (mostly for testing purposes)
            if (Singleton<GameplayManager>.Instance.ignorePerkRequirements){
                meetsPerkRequirements = true;
            }

            // If we meet the requirements, text is blank, otherwise "Lv 20" in red text
            if (!meetsPerkRequirements){
                requirementText = "<color=red>Lv " + requiredLevel.ToString();
            }

            // "none" marks an empty slot, and that slot shows emptySprite.
            if (currentCharacter.equippedPerkIDs[i-2] == "none"){

                equippedPerkButtons[i].UpdateButton("none", emptySprite, requirementText, false, meetsPerkRequirements);

            } else {
                
                // Get the perk icon from the skill database, and mark it as checked if that ID is in the equipped perk list
                PerkInfo perk = Singleton<SkillDatabase>.Instance.GetPerk(currentCharacter.equippedPerkIDs[i-2]);
                equippedPerkButtons[i].UpdateButton(perk.perkID, perk.perkIcon, requirementText, false, meetsPerkRequirements);

            }

        }

        // Set the equip perk button that is selected
        equippedPerkButtons[currentEquippedPerkButton].buttonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;

        // Skill categories

        // Current category name
        currentCategoryTitleText.text = currentSkillCategory.GetName() + "\n" + LocalizationManager.Localize("CharacterStatsMenuPerks");

        // Category button i matches skillDatabaseList[i], and its sibling index is passed to
        // SelectCategory, so the button order must follow the database order.
        for (int i = 0; i < categoryPerkButtons.Count; i++){
            
            // Set the image
            SkillInfo skill = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            
            // If they're at max level (99), act as if they're actually max level to avoid confusion
            int level = currentCharacter.GetSkillLevel(skill.skillID);
            // An ascended skill counts as level 999, which clears every pip threshold.
            if(currentCharacter.GetSkillAscendCount(skill.skillID) > 0){ // Ascended
                level = 999; // Just so that none of the pips are white (unavailable)
            }

            // Set colors to blue and a white or gray check
            Color checkOne = level >= 20 ? Color.white : Color.grey;
            if (currentCharacter.HasPerkEquipped(skill.perksInSkill[0].perkID)){
                checkOne = Color.green;
            }

            Color checkTwo = level >= 40 ? Color.white : Color.grey;
            if (currentCharacter.HasPerkEquipped(skill.perksInSkill[1].perkID)){
                checkTwo = Color.green;
            }

            Color checkThree = level >= 60 ? Color.white : Color.grey;
            if (currentCharacter.HasPerkEquipped(skill.perksInSkill[2].perkID)){
                checkThree = Color.green;
            }

            Color checkFour = level >= 80 ? Color.white : Color.grey;
            if (currentCharacter.HasPerkEquipped(skill.perksInSkill[3].perkID)){
                checkFour = Color.green;
            }

            Color checkFive = level >= 100 ? Color.white : Color.grey;
            if (currentCharacter.HasPerkEquipped(skill.perksInSkill[4].perkID)){
                checkFive = Color.green;
            }

            categoryPerkButtons[i].UpdateCategoryButton(skill.skillIcon, checkOne, checkTwo, checkThree, checkFour, checkFive);

            // Check if it's the currently selected one, change to green if so
            if (currentSkillCategory.skillID == skill.skillID){
                categoryPerkButtons[i].buttonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
            }

        }

        // Perks in specific skills

        for (int i = 0; i < perksPerkButtons.Count; i++){
            
            // Perk i in a category needs skill level (i + 1) times 20: perk 0 needs 20 and perk 4
            // needs 100.
            bool meetsPerkRequirements = CheckPerkLevelRequirement(currentSkillCategory.skillID, Mathf.RoundToInt((i+1) * 20));
            PerkInfo perk = currentSkillCategory.perksInSkill[i];
            perksPerkButtons[i].UpdateButton(perk.perkID, perk.perkIcon, "", currentCharacter.HasPerkEquipped(perk.perkID), meetsPerkRequirements);

            // Check if it's the currently selected one, change to green if so
            if (currentPerkSelected != null && currentPerkSelected.perkID == perk.perkID){
                perksPerkButtons[i].buttonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
            }

        }

        // Perk info

        if (currentPerkSelected == null){ // No Perk

            currentSelectedPerkImage.gameObject.SetActive(false);
            perkInfoText.text = LocalizationManager.Localize("PerksMenuEmptySlot");

        } else { // Yes Perk
            
            currentSelectedPerkImage.gameObject.SetActive(true);
            currentSelectedPerkImage.sprite = currentPerkSelected.perkIcon;
            perkInfoText.text = currentPerkSelected.GetName().ToUpper() + "\n\n" + currentPerkSelected.GetDescription();

        }
        
        // Requirement info
        requiresInfoText.text = "";
        equipPerkButton.SetActive(false);

        // Racial perks have no requirement line and never show the equip button.
        if (currentPerkSelected != null && !currentPerkSelected.racialPerk){

            int requiredLevel = currentPerkSelected.GetSkillLevelRequirement();

            bool meetsPerkRequirements = CheckPerkLevelRequirement(currentPerkSelected.belongsToSkill.skillID, requiredLevel);
            // Ignore perk requirement stuff if we ignore perk requirements
            if (Singleton<GameplayManager>.Instance.ignorePerkRequirements){
                meetsPerkRequirements = true;
            }
            
            bool slotUnlocked = IsCurrentSlotUnlocked();
            string meetsRequirementsColor = meetsPerkRequirements ? "<color=green>" : "<color=red>";
            // The "level" skill is written as a bare number, so its name is not followed by "Lv".
            string levelText = currentPerkSelected.belongsToSkill.skillID == "level" ? " " : " Lv "; // For the "level" skill, or player level, don't say "Lv", just get the level number

            requiresInfoText.text = meetsRequirementsColor + currentPerkSelected.belongsToSkill.GetName() + levelText + requiredLevel.ToString("0");
            // Equipping needs both the skill requirement and an unlocked slot; either one failing
            // hides the button.
            equipPerkButton.SetActive(meetsPerkRequirements && slotUnlocked);

        }

        // Character level requirement if not unlocked
        if (!IsCurrentSlotUnlocked() && currentEquippedPerkButton >= 2){

            string characterLevelRequirement = LocalizationManager.Localize("PerksMenuPerkSlotUnlocksAtLevel");
            characterLevelRequirement = characterLevelRequirement.Replace("{x}", GetSlotLevelRequired(currentEquippedPerkButton).ToString("0"));
            requiresInfoText.text += "\n<color=red>" + characterLevelRequirement;

        }

        // Show the equip/unequip perk button change out icon and text
        if (currentPerkSelected != null){

            // The second argument makes the check return false for racial perks, so the button
            // offers to equip them instead of removing them.
            bool perkEquipped = currentCharacter.HasPerkEquipped(currentPerkSelected.perkID, true); // Need to block if perk is racial
            equipPerkButtonImage.sprite = perkEquipped ? unequipPerkSprite : equipPerkSprite;
            equipPerkButtonText.text = perkEquipped ? LocalizationManager.Localize("PerksMenuUnequipPerkButton") : LocalizationManager.Localize("PerksMenuEquipPerkButton");

        }

    }

    // Helper for checking perk requirement unlocks
    bool CheckPerkLevelRequirement(string id, int value){

        // Ascension in the skill unlocks every perk in it, whatever the value asked for.
        if (currentCharacter.GetSkillAscendCount(id) > 0){ // If ascended, all perks in the category is unlocked
            
            return true;

        } else {

            return (currentCharacter.GetSkillLevel(id) >= value);

        }

    }

    /* ---------------------------------------------------------------------------------- */

    // Set the current perk
    public void SetCurrentPerk(string perkID){

        // "none" keeps the last selected perk, so choosing an empty slot still shows that perk's
        // info.
        if (perkID != "none"){
            currentPerkSelected = Singleton<SkillDatabase>.Instance.GetPerk(perkID);
        }

        UpdateMenu();

    }

    public void SetCurrentEquippedPerkButton(int number){

        currentEquippedPerkButton = number;

    }

    public void AddPerk(string perkToAdd){

        // The slot index is shifted by 2 because the first two buttons are racial slots.
        Singleton<MenuManager>.Instance.GetCurrentCharacter().AddPerkToSlot(perkToAdd, currentEquippedPerkButton-2);

        Singleton<AudioManager>.Instance.PlaySound("equip", 1f);

        UpdateMenu();

    }

    public void RemovePerk(string perkToRemove){

        Singleton<MenuManager>.Instance.GetCurrentCharacter().RemovePerk(perkToRemove);

        UpdateMenu();

    }

    // Select category of perks in the middle
    public void SelectCategory(int category){

        currentSkillCategory = Singleton<SkillDatabase>.Instance.skillDatabaseList[category];
        currentPerkSelected = currentSkillCategory.perksInSkill[0];

        UpdateMenu();

    }

    /* ---------------------------------------------------------------------------------- */
    
    // Checks if the current slot is unlocked according to level
    bool IsCurrentSlotUnlocked(){

        // Only indices 2 and up are user slots; the racial slots 0 and 1 always count as locked.
        if (currentEquippedPerkButton > 1){ // The user perks

            return currentCharacter.GetSkillLevel("level") >= GetSlotLevelRequired(currentEquippedPerkButton);

        }

        return false;

    }

    // Multiplier is 20 because order 2,3,4,5 are 20,40,60,80
    int GetSlotLevelRequired(int slotNumber){

        int levelMultiplier = 20;

        // Gives (slot - 1) times 20: slot 2 needs level 20 and slot 5 needs level 80.
        return (slotNumber * levelMultiplier) - levelMultiplier;

    }

    /* ---------------------------------------------------------------------------------- */

    public void ButtonEquipPerk(){

        // Equipped perks are removed and others are added, so one button handles both. A perk must
        // be selected first.
        if (currentCharacter.HasPerkEquipped(currentPerkSelected.perkID, true)){

            RemovePerk(currentPerkSelected.perkID);

        } else {

            AddPerk(currentPerkSelected.perkID);

        }

    }

    public void ButtonChangeCharacter(){

        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();

    }
    
    public void ButtonNextCharacter(){

        int index = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++){
            
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID){

                // index is one past the current character; going past the end wraps to 0. Without
                // a match, index stays 0 and the first character is picked.
                index = i+1;

            }

        }

        if (index >= Singleton<SaveFile>.Instance.characterRoster.Count){

            index = 0;
            
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[index]);
        UpdateMenu();

    }
    
    public void ButtonBackCharacter(){

        int index = 0;
        for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++){
            
            if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID){

                // index is one before the current character; going below 0 wraps to the last one,
                // which is also the result when nothing matches.
                index = i-1;

            }

        }

        if (index < 0){

            index = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
            
        }

        Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[index]);
        UpdateMenu();

    }

}
