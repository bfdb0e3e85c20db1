/*
 * Keeps an on/off flag per item subtype for the inventory filter, plus a separate equippable-only
 * toggle, and shows that state on a set of filter buttons. InitializeMenu builds the flag map
 * once, lazily, from a fixed master list of subtypes, with the inspector defaults turned on.
 * TurnOn, GetFilter and IsOnDefaultSettings call it first. FilterPress, ButtonAllOn and
 * ButtonAllOff change the map without calling it, so they need one of those three to have run
 * before them. Every change ends in UpdateMenu, which redraws the buttons from the map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryFilterSettingsMenu : MonoBehaviour
{
    /// <summary>
    /// Subtypes switched on when the map is first built; also the only subtypes that All On, All
    /// Off and IsOnDefaultSettings touch.
    /// </summary>
    public List<SubItemType> defaultInventoryFilters;
    public List<InventoryFilterButton> inventoryFilterButtons;

    public GameObject seeEquippableOnlyButtonObject;
    public Image seeEquippableOnlyButtonImage;

    public bool showSeeEquippableOnlyButton = false;

    List<SubItemType> defaultSubTypeList;
    Dictionary<SubItemType, bool> currentInventoryFilter;

    bool seeEquippableOnly;
    bool hasInitialized = false;

    /// <summary>
    /// Overwrites the inspector default list with every subtype in the master list; once the map is
    /// built this no longer changes current flags.
    /// </summary>
    void SetDefaultFiltersButton()
    {
        InitializeDefaultSubTypeList();
        defaultInventoryFilters.Clear();
        defaultInventoryFilters.AddRange(defaultSubTypeList);
    }

    /// <summary>
    /// Master list of subtypes given a map key; a subtype used by a button must appear here, or the
    /// lookups below throw.
    /// </summary>
    void InitializeDefaultSubTypeList()
    {
        defaultSubTypeList = new List<SubItemType>();
        defaultSubTypeList.Add(SubItemType.Sword);
        defaultSubTypeList.Add(SubItemType.Knuckle);
        defaultSubTypeList.Add(SubItemType.Katana);
        defaultSubTypeList.Add(SubItemType.Dagger);
        defaultSubTypeList.Add(SubItemType.Club);
        defaultSubTypeList.Add(SubItemType.Staff);
        defaultSubTypeList.Add(SubItemType.Lance);
        defaultSubTypeList.Add(SubItemType.Axe);
        defaultSubTypeList.Add(SubItemType.Buckler);
        defaultSubTypeList.Add(SubItemType.Shield);
        defaultSubTypeList.Add(SubItemType.Lantern);
        defaultSubTypeList.Add(SubItemType.Tome);
        defaultSubTypeList.Add(SubItemType.Orb);
        defaultSubTypeList.Add(SubItemType.LightArmorHead);
        defaultSubTypeList.Add(SubItemType.MediumArmorHead);
        defaultSubTypeList.Add(SubItemType.HeavyArmorHead);
        defaultSubTypeList.Add(SubItemType.LightArmorBody);
        defaultSubTypeList.Add(SubItemType.MediumArmorBody);
        defaultSubTypeList.Add(SubItemType.HeavyArmorBody);
        defaultSubTypeList.Add(SubItemType.LightArmorHands);
        defaultSubTypeList.Add(SubItemType.MediumArmorHands);
        defaultSubTypeList.Add(SubItemType.HeavyArmorHands);
        defaultSubTypeList.Add(SubItemType.LightArmorFeet);
        defaultSubTypeList.Add(SubItemType.MediumArmorFeet);
        defaultSubTypeList.Add(SubItemType.HeavyArmorFeet);
        defaultSubTypeList.Add(SubItemType.QuickCape);
        defaultSubTypeList.Add(SubItemType.ProtectiveMantle);
        defaultSubTypeList.Add(SubItemType.MagicCloak);
        defaultSubTypeList.Add(SubItemType.GoldRing);
        defaultSubTypeList.Add(SubItemType.CrystalRing);
        defaultSubTypeList.Add(SubItemType.IvoryRing);
        defaultSubTypeList.Add(SubItemType.RegenerationPotion);
        defaultSubTypeList.Add(SubItemType.RestorationPotion);
        defaultSubTypeList.Add(SubItemType.RejuvinationPotion);
        defaultSubTypeList.Add(SubItemType.ResurrectionPotion);
        defaultSubTypeList.Add(SubItemType.RevitalizationPotion);
        defaultSubTypeList.Add(SubItemType.ThrowingKnives);
        defaultSubTypeList.Add(SubItemType.Firebombs);
        defaultSubTypeList.Add(SubItemType.Icebombs);
        defaultSubTypeList.Add(SubItemType.ThievesTools);
        defaultSubTypeList.Add(SubItemType.Ore);
        defaultSubTypeList.Add(SubItemType.Hide);
        defaultSubTypeList.Add(SubItemType.Leaf);
    }

    void InitializeMenu()
    {
        // Guard so later calls keep the player's choices instead of rebuilding the map.
        if(hasInitialized)
        {
            return;
        }
        InitializeDefaultSubTypeList();

        currentInventoryFilter = new Dictionary<SubItemType, bool>();
        foreach(SubItemType i in defaultSubTypeList)
        {
            currentInventoryFilter.Add(i, false);
        }
        // The indexer setter adds a key if a default is not in the master list, so this cannot
        // throw.
        foreach(SubItemType i in defaultInventoryFilters)
        {
            currentInventoryFilter[i] = true;
        }

        // Button visibility is decided only here: a button is shown if any of its subtypes starts
        // on, and later toggles never hide or reveal it.
        for(int i = 0; i < inventoryFilterButtons.Count; i++)
        {
            inventoryFilterButtons[i].gameObject.SetActive(false);
            foreach(SubItemType j in inventoryFilterButtons[i].subItemTypes)
            {
                if(currentInventoryFilter[j])
                {
                    inventoryFilterButtons[i].gameObject.SetActive(true);
                }
            }
        }
        hasInitialized = true;
    }
    public void TurnOn()
    {
        // Runs before activation so UpdateMenu finds the map already built.
        InitializeMenu();
        gameObject.SetActive(true);
        UpdateMenu();
    }
    public void TurnOff()
    {
        gameObject.SetActive(false);
    }
    void UpdateMenu()
    {
        for(int i = 0; i < inventoryFilterButtons.Count; i++)
        {
            // Each button is first reset to inactive, then marked active if any of its subtypes is
            // on; a button covering Sword and Katana with only Katana on shows as active.
            inventoryFilterButtons[i].InitializeButton(this, false);
            foreach(SubItemType j in inventoryFilterButtons[i].subItemTypes)
            {
                if(currentInventoryFilter[j])
                {
                    inventoryFilterButtons[i].SetAsActive(true);
                }
            }
        }

        seeEquippableOnlyButtonObject.SetActive(showSeeEquippableOnlyButton);
        // Green marks the equippable-only toggle as set, blue as unset.
        seeEquippableOnlyButtonImage.color = seeEquippableOnly ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;
    }
    public List<SubItemType> GetFilter()
    {
        InitializeMenu();
        // Builds a new list of the keys whose flag is true, in the dictionary's enumeration order.
        List<SubItemType> currentFilter = new List<SubItemType>();
        foreach(var item in currentInventoryFilter)
        {
            if(item.Value)
            {
                currentFilter.Add(item.Key);
            }
        }
        return currentFilter;
    }
    public bool SeeEquippableOnly()
    {
        return seeEquippableOnly;
    }

    /// <summary>
    /// Gives every listed subtype the same state; a subtype missing from the map is added rather
    /// than rejected.
    /// </summary>
    public void FilterPress(List<SubItemType> subItemsToActivate, bool activate)
    {
        for(int i = 0; i < subItemsToActivate.Count; i++)
        {
            currentInventoryFilter[subItemsToActivate[i]] = activate;
        }

        UpdateMenu();
    }

    public bool IsOnDefaultSettings()
    {
        InitializeMenu();
        // Only checks that every default is on; extra non-default subtypes being on still counts
        // as default. With defaults {Sword} and both Sword and Ore on, this returns true.
        bool isOnDefault = true;
        for(int i = 0; i < defaultInventoryFilters.Count; i++)
        {
            if(!currentInventoryFilter[defaultInventoryFilters[i]])
            {
                isOnDefault = false;
            }
        }
        if(seeEquippableOnly)
        {
            isOnDefault = false;
        }

        return isOnDefault;
    }

    public void ButtonAllOn()
    {
        // Leaves non-default subtypes in whatever state they are.
        for(int i = 0; i < defaultInventoryFilters.Count; i++)
        {
            currentInventoryFilter[defaultInventoryFilters[i]] = true;
        }
        UpdateMenu();
    }
    public void ButtonAllOff()
    {
        for(int i = 0; i < defaultInventoryFilters.Count; i++)
        {
            currentInventoryFilter[defaultInventoryFilters[i]] = false;
        }
        UpdateMenu();
    }
    public void ButtonReset()
    {
        // Turns the defaults back on but keeps the equippable-only toggle, so IsOnDefaultSettings
        // can still return false afterwards.
        ButtonAllOn();
    }

    public void ButtonSeeEquippableOnly()
    {
        // Flips only the toggle; the subtype map is unchanged, and UpdateMenu refreshes the button
        // colour.
        seeEquippableOnly = !seeEquippableOnly;
        UpdateMenu();
    }
}
