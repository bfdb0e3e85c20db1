using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The inventory's and loot filter's parts of the main scene, as their inspector sets them: the
/// item types each filter button stands for, the tier buttons, the page buttons of the inventory
/// grids, the click mode buttons, the utility slots and the equip-best type buttons.
/// </summary>
public static class InventoryScene
{
    public static void Add(GameData data, MenuManager menuManager)
    {
        List<SubItemType> utilityTypes = new List<SubItemType>();
        List<SubItemType> equipTypes = new List<SubItemType>();
        foreach (EquipItemInfo equip in data.equipment)
        {
            List<SubItemType> types = equip.equipSlot == EquipSlot.Utility ? utilityTypes : equipTypes;
            if (!types.Contains(equip.subItemType))
            {
                types.Add(equip.subItemType);
            }
        }

        // Every loot filter: a button an item type, a button a type group, a button a tier.
        foreach (ChangeLootFilterMenu filterMenu in Object.FindObjectsOfType<ChangeLootFilterMenu>(true))
        {
            List<SubItemType> allTypes = new List<SubItemType>(equipTypes);
            allTypes.AddRange(utilityTypes);
            SceneLinker.FillList(filterMenu, "inventoryFilterButtons", allTypes.Count);
            for (int i = 0; i < allTypes.Count; i++)
            {
                filterMenu.inventoryFilterButtons[i].mode = InventoryFilterButtonMode.Manual;
                filterMenu.inventoryFilterButtons[i].subItemTypes = new List<SubItemType> { allTypes[i] };
            }
            SceneLinker.FillList(filterMenu, "groupFilterButtons", 4);
            for (int i = 0; i < 4; i++)
            {
                filterMenu.groupFilterButtons[i].mode = InventoryFilterButtonMode.Groups;
                filterMenu.groupFilterButtons[i].group = (SubItemTypeGroup)i;
            }
            SceneLinker.FillList(filterMenu, "tierButtonImages", Singleton<EquipMaker>.Instance.maxTier);
        }

        // The utility menu's grid shows the utilities; its five buttons are the loadout's slots.
        menuManager.itemUtilityEquipMenu.inventoryFilterSettingsMenu.defaultInventoryFilters.AddRange(utilityTypes);
        for (int i = 0; i < menuManager.itemUtilityEquipMenu.equipButtons.Count; i++)
        {
            menuManager.itemUtilityEquipMenu.equipButtons[i].equipSlot = i;
        }

        // Equip best: a button an equipment type.
        SceneLinker.FillList(menuManager.equipmentMenu, "equipBestEquipTypeSettingButtons", equipTypes.Count);
        for (int i = 0; i < equipTypes.Count; i++)
        {
            menuManager.equipmentMenu.equipBestEquipTypeSettingButtons[i].subItemTypes = new List<int> { (int)equipTypes[i] };
        }

        // Each grid has its page buttons (with their animators) and a click mode button.
        InventoryMenuManager inventoryMenuManager = Object.FindObjectOfType<InventoryMenuManager>(true);
        foreach (InventoryMenu inventoryMenu in new[] { inventoryMenuManager.leftInventoryMenu, inventoryMenuManager.rightInventoryMenu, inventoryMenuManager.bigInventoryMenu })
        {
            SceneLinker.FillList(inventoryMenu, "inventoryPageButtons", 2);
            foreach (Button pageButton in inventoryMenu.inventoryPageButtons)
            {
                pageButton.gameObject.AddComponent<Animator>();
            }
            GameObject clickModeObject = new GameObject("inventoryClickModeButton");
            clickModeObject.transform.SetParent(inventoryMenu.transform);
            InventoryClickModeButton clickModeButton = clickModeObject.AddComponent<InventoryClickModeButton>();
            SceneLinker.Link(clickModeButton);
            for (int i = 0; i < 3; i++)
            {
                clickModeButton.middleIcons.Add(new Sprite());
            }
        }
    }
}
