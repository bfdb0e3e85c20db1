/*
 * Defines a god as a Unity asset: names, color, icons, statue textures, stat upgrades,
 * plus-upgrade costs and a god ability. Statue texture and upgrade cost are both indexed by the
 * god's current plus-upgrade level, read from the gods manager by godID, so those lists need an
 * entry for every reachable level. The affordability checks compare that cost against the save
 * file's inventory.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GodInfo", menuName = "ScriptableObjects/GodInfo")]
public class GodInfo : ScriptableObject
{
    public string displayName;
    public string howToGainFavorString;
    public string godID;

    public Color mainColor;

    public Sprite icon;
    public Sprite iconLong;
    public Texture plusUpgradeOutlineGlow;

    public List<Texture> statueTextures;
    public List<int> pedestalUpgradeStates;

    public List<GodStatUpgrade> statUpgrades;
    public List<GodPlusUpgradeCost> plusUpgradeCosts;

    public GodAbilityInfo godAbility;

    public string GetDisplayName()
    {
        return LocalizationManager.Localize(displayName);
    }

    public string GetHowToGainFavor()
    {
        return LocalizationManager.Localize(howToGainFavorString);
    }

    public Texture GetStatueTexture()
    {
        return statueTextures[Singleton<GodsManager>.Instance.GetGodPlusUpgrade(godID)];
    }

    /// <summary>
    /// Returns the first upgrade whose stat matches statID, falling back to the first entry when
    /// none match, so the list must not be empty.
    /// </summary>
    public GodStatUpgrade GetStatUpgrade(string statID)
    {
        for (int i = 0; i < statUpgrades.Count; i++)
        {
            if(statUpgrades[i].stat.statID == statID)
            {
                return statUpgrades[i];
            }
        }

        return statUpgrades[0];
    }

    public GodPlusUpgradeCost GetCurrentPlusUpgradeCost()
    {
        return plusUpgradeCosts[Singleton<GodsManager>.Instance.GetGodPlusUpgrade(godID)];
    }

    /// <summary>
    /// Negative levels are treated as 0; there is no upper clamp, so the list must cover every
    /// level passed.
    /// </summary>
    public int GetPedestalUpgradeState(int plusUpgrade)
    {
        int actualPlusLevel = plusUpgrade;
        if (actualPlusLevel < 0)
        {
            actualPlusLevel = 0;
        }

        return pedestalUpgradeStates[actualPlusLevel];
    }

    public bool CanAffordPlusUpgradeCosts()
    {
        // The material check runs only when the currency check passes.
        return CanAffordPlusUpgradeCurrencyCost() && CanAffordPlusUpgradeMaterialCost();
    }

    public bool CanAffordPlusUpgradeMaterialCost()
    {
        GodPlusUpgradeCost upgradeCost = GetCurrentPlusUpgradeCost();

        // Compares the inventory's total of the cost's material, found by itemID, against the
        // required amount.
        return Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(upgradeCost.material.itemID) >= GetCurrentPlusUpgradeCost().materialAmount;
    }

    public bool CanAffordPlusUpgradeCurrencyCost()
    {
        return Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(GetCurrentPlusUpgradeCost().currencyCost);
    }
}
