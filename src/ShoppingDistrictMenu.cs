using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shopping district: the map buttons of the market locations and the window of the location
/// selected among them, with its menus and its upgrade.
/// </summary>
public class ShoppingDistrictMenu : MainMenu
{
    public List<MapLocationButton> mapLocationButtons;
    public LocationWindowMenu locationWindowMenu;

    /// <summary>
    /// Opens with no location selected, each map button showing its current level.
    /// </summary>
    public override void TurnOnMenu()
    {
        base.TurnOnMenu();
        gameObject.SetActive(true);
        locationWindowMenu.gameObject.SetActive(false);

        foreach (MapLocationButton mapLocationButton in mapLocationButtons)
        {
            mapLocationButton.UpdateLocation();
            mapLocationButton.SetAsDeselected();
            mapLocationButton.TurnOffEffects();
        }

        Singleton<MenuManager>.Instance.UpdateGodShrineTownButtons();
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public override void UpdateLayers()
    {
        // Layer 2 while a location window is open, so going back closes it first.
        currentMenuLayer = 1;
        if (locationWindowMenu.gameObject.activeInHierarchy)
        {
            currentMenuLayer = 2;
        }
    }

    public void Update()
    {
        UpdateLayers();
    }

    public override void GoBackOneStep()
    {
        if (currentMenuLayer >= 2)
        {
            CloseLocationWindow();
            return;
        }

        base.GoBackOneStep();
    }

    /// <summary>
    /// Called by a map button before it marks itself selected, so the others are deselected here.
    /// The location is kept in the MenuManager for the menus its window opens.
    /// </summary>
    public void ButtonSelectLocation(LocationInfo location)
    {
        foreach (MapLocationButton mapLocationButton in mapLocationButtons)
        {
            mapLocationButton.SetAsDeselected();
        }

        Singleton<MenuManager>.Instance.SetCurrentLocation(location);
        locationWindowMenu.gameObject.SetActive(true);
        locationWindowMenu.UpdateWindow(location);
        Singleton<AudioManager>.Instance.PlaySound("menupress");
    }

    void CloseLocationWindow()
    {
        locationWindowMenu.gameObject.SetActive(false);
        foreach (MapLocationButton mapLocationButton in mapLocationButtons)
        {
            mapLocationButton.SetAsDeselected();
        }
        Singleton<MenuManager>.Instance.ClearCurrentLocation();
    }

    /// <summary>
    /// After a location is built or upgraded: every map button is refreshed (costs may now be out
    /// of reach) and the upgraded one plays its build effect.
    /// </summary>
    public void UpgradeLocationButton(LocationInfo location)
    {
        foreach (MapLocationButton mapLocationButton in mapLocationButtons)
        {
            mapLocationButton.UpdateLocation();
            if (mapLocationButton.locationInfo == location)
            {
                mapLocationButton.UpgradeLocationEffect();
            }
        }
    }
}
