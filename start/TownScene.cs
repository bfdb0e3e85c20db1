using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The town's parts of the main scene, as its inspector lays them out: a map button a location
/// (the home ones on the home map, the market ones in the shopping district), each location
/// window's menu buttons, the overview panel's row a location with a button a location menu, the
/// tavern's tables with a hire button each, the skill training buttons, the sky and the rain, the
/// buttons into the gods shrine.
/// </summary>
public static class TownScene
{
    const int HomeLocations = 5;

    const int WindowButtons = 4;

    public static void Add(GameData data, MenuManager menuManager, TownManager townManager)
    {
        List<LocationInfo> locations = townManager.locationsList;
        for (int i = 0; i < locations.Count; i++)
        {
            bool home = i < HomeLocations;
            MainMenu map = home ? (MainMenu)menuManager.homeMenu : menuManager.shoppingDistrictMenu;
            MapLocationButton mapButton = Child<MapLocationButton>(map.transform, "MapLocationButton (" + locations[i].locationID + ")");
            mapButton.locationInfo = locations[i];
            mapButton.homeMenuButton = home;
            (home ? menuManager.homeMenu.mapLocationButtons : menuManager.shoppingDistrictMenu.mapLocationButtons).Add(mapButton);
            menuManager.overviewPanel.mapLocationButtons.Add(mapButton);

            // The overview row: the location's icon, its upgrade badge and a button a menu.
            GameObject row = new GameObject("OverviewLocation (" + locations[i].locationID + ")");
            row.transform.SetParent(menuManager.overviewPanel.menuPanel.transform);
            menuManager.overviewPanel.locationButtonIconImages.Add(Child<Image>(row.transform, "locationButtonIconImage"));
            menuManager.overviewPanel.locationUpgradeNotifications.Add(Child<Transform>(row.transform, "locationUpgradeNotification").gameObject);
            Transform options = Child<Transform>(row.transform, "locationButtonOptionButtons");
            menuManager.overviewPanel.locationButtonOptionButtons.Add(options);
            foreach (LocationMenu locationMenu in locations[i].locationMenus)
            {
                menuManager.overviewPanel.overviewLocationButtons.Add(Child<OverviewLocationButton>(options, "OverviewLocationButton (" + locationMenu.menuID + ")"));
            }
        }
        WindowButtonsOf(menuManager.homeMenu.locationWindowMenu);
        WindowButtonsOf(menuManager.shoppingDistrictMenu.locationWindowMenu);

        // A table a tavern level, each with its hire button; lower tables seat higher levels.
        for (int table = 1; table <= 5; table++)
        {
            GameObject tavernTable = Child<Transform>(menuManager.tavernMenu.transform, "tavernTable (" + table + ")").gameObject;
            menuManager.tavernMenu.tavernTables.Add(tavernTable);
            TavernMenuButton tavernButton = Child<TavernMenuButton>(tavernTable.transform, "TavernMenuButton");
            tavernButton.tableNumber = table;
            tavernButton.levelScale = 1f - 0.1f * (table - 1);
            SceneLinker.FillList(tavernButton, "bestSkillIcons", 3);
            menuManager.tavernMenu.tavernMenuButtons.Add(tavernButton);
        }

        // A button a skill but "level", and three training amounts.
        SceneLinker.FillList(menuManager.skillTrainingMenu, "characterSkillButtons", data.skills.Count - 1);
        int[] upgrades = { 1, 5, 10 };
        for (int i = 0; i < upgrades.Length; i++)
        {
            SkillTrainingUpgradeButton upgradeButton = Child<SkillTrainingUpgradeButton>(menuManager.skillTrainingMenu.transform, "SkillTrainingUpgradeButton (" + upgrades[i] + ")");
            upgradeButton.buttonNumber = i;
            upgradeButton.upgrades = upgrades[i];
            upgradeButton.extraSkillUpChance = 0.1f * i;
            foreach (GameObject cost in upgradeButton.costs)
            {
                upgradeButton.costTexts.Add(Child<TextMeshProUGUI>(cost.transform, "costText"));
            }
            menuManager.skillTrainingMenu.upgradeButtons.Add(upgradeButton);
        }

        // The shop's sell panel: a button an equipment type to mark for selling.
        foreach (EquipTypeInfo equipType in data.equipTypes)
        {
            InventoryFilterButton filterButton = Child<InventoryFilterButton>(menuManager.barteringMenu.sellItemsPanel.transform, "InventoryFilterButton (" + equipType.subItemType + ")");
            filterButton.mode = InventoryFilterButtonMode.Manual;
            filterButton.subItemTypes.Add(equipType.subItemType);
            menuManager.barteringMenu.sellItemsPanel.inventoryFilterButtons.Add(filterButton);
        }

        // The skies scroll over the town, the market and the world map; rain falls outdoors.
        Child<TownSky>(menuManager.mapObject.transform, "TownSky");
        GameObject rain = Child<Transform>(menuManager.mapObject.transform, "rain").gameObject;
        rain.SetActive(false);
        townManager.weatherEffectObjects.Add(rain);
        data.weathers[1].weatherEffectObjects.Add(rain);

        // The way into the gods shrine from the home map and the world map, shown once the
        // shrines open.
        foreach (MainMenu map in new MainMenu[] { menuManager.homeMenu, menuManager.dungeonSelectMenu })
        {
            HomeButton shrineButton = Child<HomeButton>(map.transform, "GodShrineTownButton");
            shrineButton.menuID = "GodsShrineMenu";
            menuManager.godShrineTownButtons.Add(shrineButton.gameObject);
        }
    }

    /// <summary>
    /// A location window's menu buttons, each with its icon, text and notification.
    /// </summary>
    static void WindowButtonsOf(LocationWindowMenu window)
    {
        for (int i = 0; i < WindowButtons; i++)
        {
            HomeButton homeButton = Child<HomeButton>(window.transform, "HomeButton (" + i + ")");
            window.homeButtons.Add(homeButton);
            window.homeButtonIcons.Add(Child<Image>(homeButton.transform, "homeButtonIcon"));
            window.homeButtonTexts.Add(Child<TextMeshProUGUI>(homeButton.transform, "homeButtonText"));
            window.homeButtonNotifications.Add(Child<Transform>(homeButton.transform, "homeButtonNotification").gameObject);
        }
    }

    static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent);
        T component = typeof(T) == typeof(Transform) ? child.transform as T : child.AddComponent<T>();
        if (typeof(T).Assembly == typeof(MainMenu).Assembly)
        {
            SceneLinker.Link(component);
        }
        return component;
    }
}
