using System.Collections.Generic;
using UnityEngine;

public class TownManager : Singleton<TownManager> {
    public List<LocationInfo> locationsList;
    public Dictionary<string, LocationInfo> locationDatabaseDictionary;

    public bool onlyDefaultWeather = false;
    public List<TownWeatherData> townWeatherDatabase;
    public List<GameObject> weatherEffectObjects;
    private TownWeatherData currentWeather;

    //Number of allowed upgrades for a town location
    public int maxBuildingLevel = 5;

    private bool hasInitializedBefore = false;

    public Dictionary<string, Inventory> townShopInventories;

    /// <summary>
    /// Runs once; later calls return early. Duplicate location IDs in locationsList make Add throw.
    /// </summary>
    public void InitializeManager() {
        if (hasInitializedBefore) {
            return;
        }

        //Create the location database dictionary for easy parsing
        locationDatabaseDictionary = new Dictionary<string, LocationInfo>();
        foreach (LocationInfo location in locationsList) {
            locationDatabaseDictionary.Add(location.locationID, location);
        }

        townShopInventories = new Dictionary<string, Inventory>();

        hasInitializedBefore = true;
    }


    //Retrieves the location information of the specified ID
    public LocationInfo GetLocation(string locationID) {
        if (locationDatabaseDictionary.ContainsKey(locationID)) {
            return locationDatabaseDictionary[locationID];
        }

        Debug.Log("LOCATION DOES NOT EXIST");
        return null;
    }

    //Increments a location's level in the Player's saveFile
    public void LevelUpLocation(string locationID) {
        LevelUpLocation(GetLocation(locationID));
    }

    /// <summary>
    /// Adds one level, creating the save entry at level 1, then clamps to maxBuildingLevel, so
    /// levels never exceed it through this path.
    /// </summary>
    public void LevelUpLocation(LocationInfo locationToLevelUp) {
        if (Singleton<SaveFile>.Instance.townLocationLevels.ContainsKey(locationToLevelUp.locationID)) { //Already has level, add +1
            Singleton<SaveFile>.Instance.townLocationLevels[locationToLevelUp.locationID]++;
        } else { //No save level yet, +1 means level 1
            Singleton<SaveFile>.Instance.townLocationLevels.Add(locationToLevelUp.locationID, 1);
        }

        // This checks a fixed 5 rather than maxBuildingLevel, so the achievement follows 5 even if
        // the cap is changed.
        if (Singleton<SaveFile>.Instance.townLocationLevels[locationToLevelUp.locationID] >= 5) {
            Singleton<AchievementManager>.Instance.CompleteAchievement("Architect");
        }

        //Cap at maximum level
        if (Singleton<SaveFile>.Instance.townLocationLevels[locationToLevelUp.locationID] >= maxBuildingLevel) {
            Singleton<SaveFile>.Instance.townLocationLevels[locationToLevelUp.locationID] = maxBuildingLevel;
        }

        //Autosave after upgrade
        if (Singleton<SaveFile>.Instance.autosaveOption) {
            Singleton<SaveManager>.Instance.SaveGame();
        }

        // The restock must come before SetWeather, because the restock rolls the currentWeather
        // that SetWeather reads.
        RestockTown(); //Upgrading here because it means player can start seeing new locations in town like marketplace and church
        SetWeather(Singleton<MenuManager>.Instance.GetCurrentMenuInfo());
    }

    //Changes the level of a location to a specified level
    public void SetLevelOfLocation(LocationInfo locationToGetLevelOf, int newLevel) {
        // This only changes locations that already have a saved level; locations that were never
        // levelled stay at 0.
        if (Singleton<SaveFile>.Instance.townLocationLevels.ContainsKey(locationToGetLevelOf.locationID)) {
            Singleton<SaveFile>.Instance.townLocationLevels[locationToGetLevelOf.locationID] = newLevel;
        }
    }

    public int GetLevelOfLocation(LocationInfo locationToGetLevelOf) {
        if (Singleton<SaveFile>.Instance.townLocationLevels.ContainsKey(locationToGetLevelOf.locationID)) {
            return Singleton<SaveFile>.Instance.townLocationLevels[locationToGetLevelOf.locationID];
        }
        return 0;
    }

    //Retrieves the level of a location with a specified ID
    public int GetLevelOfLocation(string locationID) {
        if (Singleton<SaveFile>.Instance.townLocationLevels.ContainsKey(locationID)) {
            return Singleton<SaveFile>.Instance.townLocationLevels[locationID];
        }
        return 0;
    }

    //Checks if the player has enough materials and money to upgrade a location
    public bool HasEnoughToUpgradeLocation(LocationInfo location) {
        // The current level indexes the cost list, so a location at level N needs at least N+1
        // entries, or this throws.
        LocationUpgradeCost upgradeCost = location.locationUpgradeCosts[GetLevelOfLocation(location)];

        if (upgradeCost.material1 != null && Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(upgradeCost.material1.itemID) < upgradeCost.material1Cost) {
            return false;
        }
        if (upgradeCost.material2 != null && Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(upgradeCost.material2.itemID) < upgradeCost.material2Cost) {
            return false;
        }
        if (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < upgradeCost.currencyCost) {
            return false;
        }

        return true;
    }

    public bool AreExpeditionsUnlocked() {
        return GetLevelOfLocation("guildhouse") >= GetLocation("guildhouse").GetRequiredLevelOfMenu("ExpeditionsMenu");
    }

    //Returns the roster size limit the company currently has
    public int GetMaxRosterSize() {
        // Four roster slots per guildhouse level, for example level 3 gives 12.
        return Mathf.RoundToInt(GetLevelOfLocation(GetLocation("guildhouse")) * 4);
    }

    public void RestockTown() {
        //Resets the shop for all shop locations
        //Updates the maximum inventory size depending on the storehouse level
        int newMaxSize = Mathf.RoundToInt(GetLevelOfLocation(GetLocation("storehouse")) * 200);
        Singleton<SaveFile>.Instance.inventory.SetMaxInventorySize(newMaxSize);

        Singleton<MenuManager>.Instance.tavernMenu.GenerateCharacters();

        //Clear the town shop inventories and regenerate the items inside of them
        townShopInventories.Clear();

        //The grand vestige chance for each item rarity will change
        Singleton<ItemDatabase>.Instance.UpdateGambleShopItems();

        // Only locations that sell items or run the gamble shop get an inventory, so other IDs
        // return null from GetInventoryOfLocation.
        foreach (LocationInfo town in locationsList) {
            if (town.shopItems.Count > 0 || town.gambleShop) {
                Inventory newShopInventory = new Inventory();
                foreach (ItemObject item in town.GetShopItems(GetLevelOfLocation(town))) {
                    newShopInventory.AddItem(item, 1);
                }
                townShopInventories.Add(town.locationID, newShopInventory); //Add it to the database
            }
        }

        //Rolls for the weather when the user restocks the town
        List<TownWeatherData> possibleWeathers = new List<TownWeatherData>();
        // This is a weighted roll, where each weather appears rollChances times. Weights of 3 and
        // 1 give 75% and 25%. If all weights are zero the list is empty and indexing throws.
        for (int i = 0; i < townWeatherDatabase.Count; i++) {
            for (int j = 0; j < townWeatherDatabase[i].rollChances; j++) { //If rollChances is 10, the item will be added 10x to the list
                possibleWeathers.Add(townWeatherDatabase[i]);
            }
        }
        currentWeather = possibleWeathers[Random.Range(0, possibleWeathers.Count)];

        // The roll still happens first, then it is overridden by the first entry in the database.
        if (onlyDefaultWeather) {
            currentWeather = townWeatherDatabase[0];
        }

        Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers(); //Update stats to make sure any buffs that depend on town still get calculated properly

        CheckIfTownIsFullyUpgraded();
    }

    public void CheckIfTownIsFullyUpgraded() {
        if (Singleton<AchievementManager>.Instance.HasCompletedAchievement("Mayor")) {
            return;
        }

        bool isFullyUpgraded = true;
        for (int i = 0; i < locationsList.Count; i++) {
            // A fixed 5 marks a location as fully upgraded; every entry in locationsList counts,
            // including non-buildings.
            if (GetLevelOfLocation(locationsList[i].locationID) < 5) {
                isFullyUpgraded = false;
            }
        }

        if (isFullyUpgraded) {
            Singleton<AchievementManager>.Instance.CompleteAchievement("Mayor");
        }
    }

    //Returns an inventory of items that the shop sells (items are 'restocked' when restock happens)
    public Inventory GetInventoryOfLocation(string locationID) {
        if (townShopInventories.ContainsKey(locationID)) {
            return townShopInventories[locationID];
        }
        Debug.Log("null inventory: " + locationID);
        return null;
    }

    public TownWeatherData GetCurrentWeather() {
        return currentWeather;
    }

    public bool IsMenuUnlocked(string menuID) {
        bool isMenuUnlocked = false;
        foreach (LocationInfo location in locationsList) {
            foreach (LocationMenu locationMenu in location.locationMenus) {
                if (locationMenu.menuID == menuID && GetLevelOfLocation(location) >= locationMenu.requiredLevel) {
                    isMenuUnlocked = true;
                }
            }
        }
        return isMenuUnlocked;
    }

    public int GetTotalTownLevel() {
        int highestLevel = 0;

        for (int i = 0; i < locationsList.Count; i++) {
            if (locationsList[i].townBuilding) {
                highestLevel += GetLevelOfLocation(locationsList[i].locationID);
            }
        }
        return highestLevel;
    }

    public int GetTotalMarketLevel() {
        int highestLevel = 0;

        for (int i = 0; i < locationsList.Count; i++) {
            if (locationsList[i].marketBuilding) {
                highestLevel += GetLevelOfLocation(locationsList[i].locationID);
            }
        }
        return highestLevel;
    }

    public void SetBuildingLevelsTo(int level) {
        for (int i = 0; i < locationsList.Count; i++) {
            SetLevelOfLocation(locationsList[i], level);
        }
    }

    /// <summary>
    /// All effects are cleared first so that only the current weather's objects stay active. A menu
    /// can be both indoor and outdoor, and then the outdoor ambience is the one that plays.
    /// </summary>
    public void SetWeather(MenuInfo menuInfo) {
        for (int i = 0; i < weatherEffectObjects.Count; i++) {
            weatherEffectObjects[i].SetActive(false);
        }

        //Change which ambience plays depending on indoor/outdoors
        if (menuInfo.indoorTownLocation) {
            Singleton<AudioManager>.Instance.PlayAmbience(currentWeather.indoorAmbienceID);
        }
        if (menuInfo.outdoorTownLocation) {
            for (int i = 0; i < currentWeather.weatherEffectObjects.Count; i++) {
                currentWeather.weatherEffectObjects[i].SetActive(true);
            }
            Singleton<AudioManager>.Instance.PlayAmbience(currentWeather.outdoorAmbienceID);
            Singleton<GameplayManager>.Instance.ChangeEnvironmentLighting(currentWeather.lightingColor, Color.black, Color.black);
        }
        if (!menuInfo.outdoorTownLocation && !menuInfo.indoorTownLocation) {
            Singleton<AudioManager>.Instance.PlayAmbience("");
        }
    }
}

[System.Serializable]
public class TownWeatherData {
    public TownWeather townWeather;
    public Color lightingColor;
    public string outdoorAmbienceID;
    public string indoorAmbienceID;
    public int rollChances;
    public List<GameObject> weatherEffectObjects;
}
