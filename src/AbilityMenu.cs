/*
 * Drives the ability screen for whichever character MenuManager reports as current. It filters the
 * ability database by weapon or magic category and an optional usable-only toggle, sorts the
 * result, splits it into pages the size of the ability button grid, and repaints the equip slots,
 * the page grid, the weapon buttons and the skill bars. ButtonChangeCategory rebuilds the filtered
 * list and page count, and UpdateMenu repaints from that list, so filter, sort or character
 * changes must rebuild before repainting. TurnOnMenu does this before the first repaint. Equipping
 * takes two steps: an equip slot enters assigning mode with its slot index, then an ability button
 * calls AssignToEquippedAbilities, which writes the ID into that slot and returns to viewing.
 * Equipped slots hold ability IDs, with "none" marking an empty one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityMenu : MainMenu
{
    public List<AbilityMenuButton> abilityEquipButtons;
    public List<AbilityMenuButton> abilityButtons;
    public List<Image> abilityCategoryButtonIcons;
    public List<EquipmentMenuStat> stats;
    public AbilityMenuState menuState;
    public TextMeshProUGUI currentPageText;
    public CharacterDisplayPanel characterDisplayPanel;

    [Space]
    public Color assigningColor;
    public Color idleColor;
    public Color dontMeetRequirementsColor;

    [Space]
    public Image seeUsableButtonImage;
    public Sprite seeAllAbilitiesIcon;
    public Sprite seeUsableAbilitiesIcon;
    public ViewItemButton weaponButton;
    public ViewItemButton offhandButton;
    public Image sortButtonIconImage;
    public GameObject sortAbilitiesPanel;
    public List<Image> sortButtonImages;

    /// <summary>
    /// Index into the character's equippedAbilityIDs, taken from the pressed equip slot's sibling
    /// index; used while menuState is AssigningAbilities.
    /// </summary>
    private int assigningToAbilitySlot;
    /// <summary>
    /// Toggled between ShowReqs and ShowEP; applies only to the page grid, because equip slots are
    /// always drawn with ShowEP.
    /// </summary>
    private AbilityMenuButtonDisplayMode abilityMenuButtonDisplayMode;
    /// <summary>
    /// Filtered and sorted list rebuilt by ButtonChangeCategory; UpdateMenu only reads a page-sized
    /// window of it.
    /// </summary>
    private List<EquippableAbility> abilitiesList;
    private int totalAbilityPages;
    private bool seeUsableOnly;
    /// <summary>
    /// 0 keeps database order and 1 to 6 pick a sort in ButtonChangeCategory; it also indexes
    /// sortButtonImages, so that list needs an entry for each value.
    /// </summary>
    private int currentSortType;
    /// <summary>
    /// Both counters are 1-based; category 1 means "all".
    /// </summary>
    private int currentAbilityPage = 1;
    private int currentCategoryNumber = 1;

    public override void TurnOnMenu()
    {
        // Stats are refreshed first because the EP, delay and requirement checks made while
        // building the list read them.
        Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();

        menuState = AbilityMenuState.ViewingAbilities;
        gameObject.SetActive(true);

        // Rebuilds with the remembered category, which also resets the page to 1.
        ButtonChangeCategory(currentCategoryNumber);
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public override void GoBackOneStep()
    {
        // Closing the sort panel here also restores the previous button mapping before the base
        // class handles the step back.
        if (sortAbilitiesPanel.activeInHierarchy)
            ButtonCloseSortPanel();

        base.GoBackOneStep();
    }

    public override void UpdateLayers()
    {
        // Layer 2 while the sort panel is open, otherwise 1; Update recomputes this every frame.
        currentMenuLayer = 1;

        if (sortAbilitiesPanel.activeInHierarchy)
            currentMenuLayer = 2;
    }

    public void Update()
    {
        UpdateLayers();
    }

    public void UpdateMenu()
    {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        characterDisplayPanel.UpdatePanel(currentCharacter);
        weaponButton.UpdateButton(currentCharacter.equippedEquipment[0]);
        offhandButton.UpdateButton(currentCharacter.equippedEquipment[1]);

        // Assumes abilityEquipButtons has at least as many entries as the character has ability
        // slots.
        for (int slot = 0; slot < currentCharacter.equippedAbilityIDs.Count; slot++)
        {
            string abilityID = currentCharacter.equippedAbilityIDs[slot];

            if (abilityID == "none")
            {
                abilityEquipButtons[slot].SetButtonAsEmpty(this);
            }
            else
            {
                // A fresh wrapper is built on each repaint so the slot's EP reflects the
                // character's current stats.
                EquippableAbility equippedAbility = new EquippableAbility();
                equippedAbility.AddAbility(Singleton<AbilityDatabase>.Instance.GetAbility(abilityID));
                abilityEquipButtons[slot].UpdateButton(this, equippedAbility, AbilityMenuButtonDisplayMode.ShowEP);
            }
        }

        // Clearing every button first leaves the unused tail of a partly filled last page empty.
        foreach (AbilityMenuButton button in abilityButtons)
        {
            button.SetButtonAsEmpty(this);
        }

        int buttonIndex = 0;
        // With 12 buttons and page 3 this covers list indices 24 to 35; if the list holds 30
        // abilities, buttons 0 to 5 are filled and 6 to 11 stay empty.
        int firstAbilityIndex = (currentAbilityPage - 1) * abilityButtons.Count;

        for (int i = firstAbilityIndex; i < firstAbilityIndex + abilityButtons.Count; i++)
        {
            if (i < abilitiesList.Count)
            {
                abilityButtons[buttonIndex].UpdateButton(this, abilitiesList[i], abilityMenuButtonDisplayMode);
                buttonIndex++;
            }
        }

        seeUsableButtonImage.sprite = seeUsableOnly ? seeUsableAbilitiesIcon : seeAllAbilitiesIcon;
        // The sort icon turns green whenever any sort other than 0 is active.
        sortButtonIconImage.color = currentSortType > 0 ? Color.green : Color.white;

        UpdateSortButtons();
        DisplaySkills();
        UpdatePageNumber();
    }

    public void DisplaySkills()
    {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        foreach (EquipmentMenuStat stat in stats)
        {
            stat.SetAsEmpty();
        }

        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
        {
            SkillInfo skill = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];

            // The skill with ID "level" shows a bare number, every other skill is prefixed with
            // "Lv".
            string levelText = skill.skillID == "level"
                ? string.Format("{0}", currentCharacter.GetSkillLevel(skill.skillID, false))
                : string.Format("Lv {0}", currentCharacter.GetSkillLevel(skill.skillID, false));

            float expProgress = (float)currentCharacter.GetSkillExp(skill.skillID) / (float)currentCharacter.GetSkillExpNeeded(skill.skillID);

            // Stats are indexed by database position, so the stats list needs at least as many
            // entries as skillDatabaseList.
            stats[i].UpdateStat(skill.GetName(), levelText, expProgress, false);
        }
    }

    /// <summary>
    /// The repaint lets the slot with this index show its equipping marker.
    /// </summary>
    public void SetAssigningToAbilityMode(int abilitySlot)
    {
        assigningToAbilitySlot = abilitySlot;
        menuState = AbilityMenuState.AssigningAbilities;
        UpdateMenu();
    }

    public void AssignToEquippedAbilities(AbilityInfo abilityToAssign)
    {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        // EP is captured before the change so the panel can show the old and new totals.
        int previousEP = currentCharacter.GetTotalExpeditionPoints();

        // An ability can sit in only one slot: re-equipping it first clears every slot already
        // holding it, so it moves rather than duplicates.
        if (isAbilityEquipped(abilityToAssign))
            RemoveEquippedAbility(abilityToAssign);

        currentCharacter.equippedAbilityIDs[assigningToAbilitySlot] = abilityToAssign.abilityID;
        currentCharacter.UpdateStats();

        // ChangeMenuState also repaints, so the new equip state appears immediately.
        ChangeMenuState(AbilityMenuState.ViewingAbilities);

        Singleton<MenuManager>.Instance.epChangePanel.Display(previousEP, currentCharacter.GetTotalExpeditionPoints());
    }

    public bool isAbilityEquipped(AbilityInfo abilityToCheck)
    {
        foreach (string abilityID in Singleton<MenuManager>.Instance.GetCurrentCharacter().equippedAbilityIDs)
        {
            if (abilityID != "none" && abilityID == abilityToCheck.abilityID)
                return true;
        }

        return false;
    }

    public void RemoveEquippedAbility(AbilityInfo abilityToRemove)
    {
        Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
        int previousEP = currentCharacter.GetTotalExpeditionPoints();

        for (int i = 0; i < currentCharacter.equippedAbilityIDs.Count; i++)
        {
            // Clears every slot holding this ID, not just the first one found.
            if (currentCharacter.equippedAbilityIDs[i] == abilityToRemove.abilityID)
                currentCharacter.equippedAbilityIDs[i] = "none";
        }

        currentCharacter.UpdateStats();

        Singleton<MenuManager>.Instance.epChangePanel.Display(previousEP, currentCharacter.GetTotalExpeditionPoints());
    }

    public void ChangeMenuState(AbilityMenuState newMenuState)
    {
        menuState = newMenuState;
        UpdateMenu();
    }

    public void PageNext()
    {
        currentAbilityPage++;

        // Wraps forward, so with 3 pages, page 3 goes back to 1.
        if (currentAbilityPage > totalAbilityPages)
            currentAbilityPage = 1;

        UpdateMenu();
    }

    public void PageBack()
    {
        currentAbilityPage--;

        // Wraps backward, so page 1 goes to the last page.
        if (currentAbilityPage < 1)
            currentAbilityPage = totalAbilityPages;

        UpdateMenu();
    }

    public void ButtonChangeCategory(int categoryNumber)
    {
        foreach (Image icon in abilityCategoryButtonIcons)
        {
            icon.color = Color.white;
        }

        // categoryNumber is 1-based here, so it must be between 1 and the icon count.
        abilityCategoryButtonIcons[categoryNumber - 1].color = Color.green;

        // Any number outside 2 to 15 leaves the filter at "all".
        string category = "all";

        switch (categoryNumber)
        {
            case 2: category = "handtohand"; break;
            case 3: category = "swords"; break;
            case 4: category = "axes"; break;
            case 5: category = "katanas"; break;
            case 6: category = "clubs"; break;
            case 7: category = "staves"; break;
            case 8: category = "daggers"; break;
            case 9: category = "lances"; break;
            case 10: category = "block"; break;
            case 11: category = "redmagic"; break;
            case 12: category = "purplemagic"; break;
            case 13: category = "greenmagic"; break;
            case 14: category = "whitemagic"; break;
            case 15: category = "blackmagic"; break;
        }

        abilitiesList = new List<EquippableAbility>();

        foreach (AbilityInfo ability in Singleton<AbilityDatabase>.Instance.abilityDatabaseList)
        {
            // The usable-only filter checks every requirement against the current character, so
            // switching character needs a rebuild.
            if (seeUsableOnly && !ability.MeetsAllRequirements(Singleton<MenuManager>.Instance.GetCurrentCharacter()))
                continue;

            if (!ability.AppearsInAbilityMenu)
                continue;

            // Abilities with no skill category get "none" and so appear only under "all".
            string abilityCategory = "none";

            if (ability.skillCategory != null)
                abilityCategory = ability.skillCategory.skillID;

            if (abilityCategory == category || category == "all")
            {
                EquippableAbility equippableAbility = new EquippableAbility();
                equippableAbility.AddAbility(ability);
                abilitiesList.Add(equippableAbility);
            }
        }

        // Odd sort types sort descending and even ones ascending. List.Sort is not stable, so
        // abilities with equal keys may change order between rebuilds.
        switch (currentSortType)
        {
            case 1:
                abilitiesList.Sort((x, y) => y.GetAbilityEP().CompareTo(x.GetAbilityEP()));
                break;
            case 2:
                abilitiesList.Sort((x, y) => x.GetAbilityEP().CompareTo(y.GetAbilityEP()));
                break;
            case 3:
                abilitiesList.Sort((x, y) => y.GetAbilityDelay().CompareTo(x.GetAbilityDelay()));
                break;
            case 4:
                abilitiesList.Sort((x, y) => x.GetAbilityDelay().CompareTo(y.GetAbilityDelay()));
                break;
            case 5:
                abilitiesList.Sort((x, y) => y.GetAbilityLevel().CompareTo(x.GetAbilityLevel()));
                break;
            case 6:
                abilitiesList.Sort((x, y) => x.GetAbilityLevel().CompareTo(y.GetAbilityLevel()));
                break;
        }

        // Ceiling division with a minimum of one page: 25 abilities on 12 buttons gives 25, then
        // 13, then 1, so 3 pages; an empty list still gives 1 page.
        int remainingAbilities = abilitiesList.Count;
        totalAbilityPages = 1;

        while (remainingAbilities > abilityButtons.Count)
        {
            remainingAbilities -= abilityButtons.Count;
            totalAbilityPages++;
        }

        currentCategoryNumber = categoryNumber;
        // Every rebuild returns to page 1, including sort changes and the usable toggle.
        currentAbilityPage = 1;

        UpdateMenu();
    }

    public void ButtonChangeCharacter()
    {
        Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
    }

    public void ButtonNextCharacter()
    {
        List<Character> roster = Singleton<SaveFile>.Instance.characterRoster;
        int nextIndex = 0;

        // The match is by characterID; if the current character isn't in the roster, the index
        // stays 0 and the first character is chosen.
        for (int i = 0; i < roster.Count; i++)
        {
            if (roster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
                nextIndex = i + 1;
        }

        // Stepping past the last character wraps to the first.
        if (nextIndex >= roster.Count)
            nextIndex = 0;

        Singleton<MenuManager>.Instance.SetCurrentCharacter(roster[nextIndex]);
        // TurnOnMenu refreshes stats and rebuilds the list for the new character while keeping the
        // category.
        TurnOnMenu();
    }

    public void ButtonBackCharacter()
    {
        List<Character> roster = Singleton<SaveFile>.Instance.characterRoster;
        int previousIndex = 0;

        for (int i = 0; i < roster.Count; i++)
        {
            if (roster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
                previousIndex = i - 1;
        }

        // Stepping back from the first character (or not finding the current one) wraps to the
        // last.
        if (previousIndex < 0)
            previousIndex = roster.Count - 1;

        Singleton<MenuManager>.Instance.SetCurrentCharacter(roster[previousIndex]);
        TurnOnMenu();
    }

    public void ButtonChangeAbilityButtonDisplayMode()
    {
        // Only these two modes toggle; any other mode is left as it is and no repaint happens.
        if (abilityMenuButtonDisplayMode == AbilityMenuButtonDisplayMode.ShowReqs)
        {
            abilityMenuButtonDisplayMode = AbilityMenuButtonDisplayMode.ShowEP;
            UpdateMenu();
        }
        else if (abilityMenuButtonDisplayMode == AbilityMenuButtonDisplayMode.ShowEP)
        {
            abilityMenuButtonDisplayMode = AbilityMenuButtonDisplayMode.ShowReqs;
            UpdateMenu();
        }
    }

    public void ButtonSeeUsableAbilitiesButton()
    {
        seeUsableOnly = !seeUsableOnly;
        // The filter is applied while building the list, so toggling it needs a full rebuild.
        ButtonChangeCategory(currentCategoryNumber);
    }

    public void ButtonOpenSortPanel()
    {
        sortAbilitiesPanel.SetActive(true);
    }

    public void ButtonCloseSortPanel()
    {
        sortAbilitiesPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    public void ButtonChangeSortType(int newSortType)
    {
        // The panel is closed first, then the list is rebuilt so the new order applies, starting
        // again at page 1.
        currentSortType = newSortType;
        ButtonCloseSortPanel();
        ButtonChangeCategory(currentCategoryNumber);
    }

    private void UpdateSortButtons()
    {
        foreach (Image sortButtonImage in sortButtonImages)
        {
            sortButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
        }

        // Entry 0 stands for the unsorted order, so the images follow the sort type numbers
        // directly.
        sortButtonImages[currentSortType].color = Singleton<MenuManager>.Instance.buttonGreenColor;
    }

    private void UpdatePageNumber()
    {
        // For example page 2 of 5 reads "2/5".
        currentPageText.text = currentAbilityPage.ToString("0") + "/" + totalAbilityPages.ToString("0");
    }

    public int GetAssigningSlotNumber()
    {
        return assigningToAbilitySlot;
    }

    /// <summary>
    /// Wraps an AbilityInfo with the EP and delay worked out for the current character when
    /// AddAbility runs; these stay fixed afterwards, so stat changes need a rebuild to show.
    /// </summary>
    [System.Serializable]
    public class EquippableAbility
    {
        public AbilityInfo ability;
        private bool hasAbility;
        private int abilityEP;
        private float abilityDelay;

        public void AddAbility(AbilityInfo ability)
        {
            this.ability = ability;
            hasAbility = true;

            Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();

            abilityEP = ability.GetEP(currentCharacter);

            // A basic weapon attack takes its EP from the current character's weapon ability
            // instead of its own.
            if (ability.basicWeaponAttack)
                abilityEP = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetWeaponAbility().GetEP(currentCharacter);

            abilityDelay = ability.GetDelay(currentCharacter);
        }

        public bool HasAbility()
        {
            return hasAbility;
        }

        public int GetAbilityEP()
        {
            return abilityEP;
        }

        public float GetAbilityDelay()
        {
            return abilityDelay;
        }

        public int GetAbilityLevel()
        {
            // Sorting by level uses only the first skill requirement's amount; an ability with no
            // requirements counts as 0.
            if (ability.skillRequirements.Count <= 0)
                return 0;

            return ability.skillRequirements[0].requiredAmount;
        }

        public AbilityInfo GetAbility()
        {
            // Returns null until AddAbility has run.
            if (hasAbility)
                return ability;

            return null;
        }
    }
}
