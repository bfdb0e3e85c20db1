/*
 * Describes one guild upgrade: name, ID, icon, description with two fill-in numbers, affected
 * stats, amount per upgrade and total points.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "GuildUpgradeInfo", menuName = "ScriptableObjects/GuildUpgradeInfo")]
public class GuildUpgradeInfo : ScriptableObject
{
    public string upgradeName;
    public string upgradeID;
    public Sprite upgradeIcon;
    public string upgradeDescription;
    public string upgradeDescriptionNumber1;
    public string upgradeDescriptionNumber2;

    public List<StatInfo> upgradeStats;
    public float amountPerUpgrade;

    public int totalPoints;

    public string GetName()
    {
        return LocalizationManager.Localize(upgradeName);
    }

    public string GetDescription()
    {
        // The localized description's {x1} and {x2} are filled with the two stored number strings
        // as written.
        return LocalizationManager.Localize(upgradeDescription).Replace("{x1}", upgradeDescriptionNumber1).Replace("{x2}", upgradeDescriptionNumber2);
    }
}
