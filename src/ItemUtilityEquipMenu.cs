/*
 * Shows and edits the current utility loadout. On opening, it sets the left inventory panel to the
 * player's inventory in Equipment mode with inspect clicks, then mirrors each loadout slot onto an
 * equip button. Slots change through EquipItemToSlot and RemoveEquipFromSlot, and the Next and
 * Back buttons cycle through the save file's loadouts with wraparound. Each change calls
 * UpdateMenu, which also awards the loadout achievements.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;

public class ItemUtilityEquipMenu : MainMenu
{
    public TextMeshProUGUI currentUtilityLoadoutText;
    public List<EquipmentMenuEquipButton> equipButtons;
    public InventoryFilterSettingsMenu inventoryFilterSettingsMenu;

    public override void TurnOnMenu()
    {
        gameObject.SetActive(true);

        Singleton<InventoryMenuManager>.Instance.ResetCurrentPages();
        Singleton<InventoryMenuManager>.Instance.SetUpLeftInventoryMenu(LocalizationManager.Localize("UtilityLoadoutMenuYourUtilities"), InventoryMode.Equipment, InventoryBottomNumberDisplayMode.Value, true, false, inventoryFilterSettingsMenu.defaultInventoryFilters,  Singleton<SaveFile>.Instance.inventory);
        Singleton<InventoryMenuManager>.Instance.SetInventoryClickMode(InventoryClickModeType.Inspect);

        UpdateMenu();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void UpdateMenu()
    {
        UtilityLoadout currentUtilityLoadout = Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout();

        int numOfEquips = 0;

        for (int i = 0; i < equipButtons.Count; i++)
        {
            // utilityItems is indexed by button position, so the loadout needs at least as many
            // slots as there are buttons.
            if (currentUtilityLoadout.utilityItems[i] == null)
            {
                equipButtons[i].SetButtonAsEmpty();
            }
            else
            {
                equipButtons[i].UpdateButton(currentUtilityLoadout.utilityItems[i]);
                // Requested once for each filled slot on every refresh.
                Singleton<AchievementManager>.Instance.CompleteAchievement("JustInCase");
                numOfEquips++;
            }
        }

        // Awarded only when every button's slot is filled.
        if (numOfEquips >= equipButtons.Count) Singleton<AchievementManager>.Instance.CompleteAchievement("ReadyForAnything");

        int currentUtilityLoadoutNumber = 1;

        for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
        {
            // Loadouts are matched by reference. If none matches, the label keeps 1.
            if (Singleton<SaveFile>.Instance.utilityLoadouts[i] == Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout())
            {
                currentUtilityLoadoutNumber = i + 1;
            }

        }

        // Shown 1-based against a fixed total, so index 2 displays "3 / 10".
        currentUtilityLoadoutText.text = LocalizationManager.Localize("UtilityLoadoutMenuTitle") + " " + currentUtilityLoadoutNumber.ToString("0") + " / 10";
    }

    public void EquipItemToSlot(EquipItemObject equipItem, int slot = 0)
    {
        // Writes straight into the current loadout; no inventory change happens here.
        Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[slot] = equipItem;
        UpdateMenu();
    }

    public void RemoveEquipFromSlot(int slot)
    {
        // An empty slot has nothing to return.
        if (Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[slot] == null) return;

        // The item goes back to the inventory and the panels refresh before the slot is emptied.
        Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[slot], 1);
        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[slot] = null;

        UpdateMenu();
    }

    public void ButtonClearLoadout()
    {
        // Clears slots 0 to 4, and each filled one returns its item through RemoveEquipFromSlot.
        for (int i = 0; i < 5; i++)
        {
            RemoveEquipFromSlot(i);
        }
    }

    public void ButtonChangeLoadout()
    {
        Singleton<MenuManager>.Instance.changeUtilityPackMenu.TurnOnMenu();
    }

    public void ButtonChangeLoadoutNext()
    {
        int currentLoadoutIndex = 0;

        for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.utilityLoadouts[i] == Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout())
            {
                // The target is the loadout after the match. If nothing matches, the target stays
                // 0, which selects the first loadout.
                currentLoadoutIndex = i + 1;
            }
        }

        // Wraps past the end: with 10 loadouts, index 9 moves to 0.
        if (currentLoadoutIndex >= Singleton<SaveFile>.Instance.utilityLoadouts.Count) currentLoadoutIndex = 0;

        Singleton<MenuManager>.Instance.SetCurrentUtilityLoadout(currentLoadoutIndex);

        UpdateMenu();
    }

    public void ButtonChangeLoadoutBack()
    {
        int currentLoadoutIndex = 0;

        for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
        {
            if (Singleton<SaveFile>.Instance.utilityLoadouts[i] == Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout())
            {
                currentLoadoutIndex = i - 1;
            }
        }

        // Wraps before the start: index 0 moves to Count - 1. If nothing matches, the 0 is kept.
        if (currentLoadoutIndex < 0) currentLoadoutIndex = Singleton<SaveFile>.Instance.utilityLoadouts.Count - 1;

        Singleton<MenuManager>.Instance.SetCurrentUtilityLoadout(currentLoadoutIndex);

        UpdateMenu();
    }
}
