using UnityEngine;

/// <summary>
/// The roster's, character's and equipment's parts of the main scene, as their inspector sets
/// them: which roster buttons are party slots or change-character picks, the level each ability
/// and perk slot needs, the stats tabs' shared section, the order of the equip-best slots, the
/// acorn that dismantling can give.
/// </summary>
public static class CharacterScene
{
    public static void Add(GameData data, MenuManager menuManager)
    {
        foreach (RosterMenuButton button in menuManager.rosterMenu.partyButtons)
        {
            button.rosterButtonType = RosterMenuButtonType.PartyButton;
        }
        SceneLinker.FillList(menuManager.changeCharacterMenu, "rosterButtons", 20);
        foreach (RosterMenuButton button in menuManager.changeCharacterMenu.rosterButtons)
        {
            button.rosterButtonType = RosterMenuButtonType.ChangeCharacterButton;
        }

        // Three ability slots from the start, the fourth at level 10, the fifth at 20.
        for (int i = 0; i < menuManager.abilityMenu.abilityEquipButtons.Count; i++)
        {
            menuManager.abilityMenu.abilityEquipButtons[i].abilityButtonType = AbilityMenuButtonType.AbilityEquipButton;
            menuManager.abilityMenu.abilityEquipButtons[i].equipSlotLevelEquirement = Mathf.Max(0, i - 2) * 10;
        }
        // The two racial perk slots, then user slots at levels 20, 40, 60 and 80.
        for (int i = 2; i < menuManager.perksMenu.equippedPerkButtons.Count; i++)
        {
            menuManager.perksMenu.equippedPerkButtons[i].requiredLevel = (i - 1) * 20;
        }
        foreach (PerksMenuButton button in menuManager.perksMenu.categoryPerkButtons)
        {
            button.buttonType = PerksMenuButton.PerksButtonType.categoryPerk;
        }
        foreach (PerksMenuButton button in menuManager.perksMenu.perksPerkButtons)
        {
            button.buttonType = PerksMenuButton.PerksButtonType.perkPerk;
        }

        // The main and bonus stats share one section and one list of rows, as in creation.
        CharacterStatsMenu statsMenu = menuManager.characterStatsMenu;
        Object.DestroyImmediate(statsMenu.statSections[3]);
        statsMenu.statSections[3] = statsMenu.statSections[2];

        for (int slot = 0; slot < 8; slot++)
        {
            menuManager.equipmentMenu.equipBestEquipSlotOrder.Add(slot);
            menuManager.equipmentMenu.equipButtons[slot].equipSlot = slot;
        }
        menuManager.dismantlingMenu.goldenAcornItem = data.items[1];

        // An inventory slot is a button with its animator.
        foreach (InventoryButton button in Object.FindObjectsOfType<InventoryButton>(true))
        {
            button.gameObject.AddComponent<UnityEngine.UI.Button>();
            button.gameObject.AddComponent<Animator>();
        }
    }
}
