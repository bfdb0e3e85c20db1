/*
 * Extends item data with equipment details: slot, type, base stats, block flags, skill
 * requirements, an ability granted on equip, the next tier and unique legendary effects. Names for
 * back, accessory and utility slots take a tier-specific localized word, and upgrade materials
 * come from the equipment type's list for this tier.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "EquipItemInfo", menuName = "ScriptableObjects/EquipItemInfo")]
public class EquipItemInfo : ItemInfo
{
    public EquipSlot equipSlot;
    public EquipTypeInfo equipType;

    public List<EquipBaseStat> equipBaseStats;

    public bool canBlockPhysical;
    public bool canBlockMagical;

    public List<SkillRequirement> skillRequirements;

    public AbilityInfo abilityOnEquip;

    public EquipItemInfo nextTierEquip;

    public string specialEffectDescription;

    public bool isUniqueLegendary;
    public List<UniqueLegendaryEffect> uniqueLegendaryEffects;

    public int gambleShopLevel = 1;

    /// <summary>
    /// For Back, Accessory and Utility slots the localized name's {x1} is replaced by a tier word,
    /// so tier 3 in the Accessory slot looks up ItemRingsTierName3; other slots keep the name as
    /// localized.
    /// </summary>
    public override string GetName()
    {
        string calculatedName = ItemDatabase.GetItemNameLocalized(displayName);

        switch (equipSlot)
        {
            case EquipSlot.Back:
                calculatedName = calculatedName.Replace("{x1}", ItemDatabase.GetItemNameLocalized(string.Format("ItemCapesTierName{0}", tier)));
                break;
            case EquipSlot.Accessory:
                calculatedName = calculatedName.Replace("{x1}", ItemDatabase.GetItemNameLocalized(string.Format("ItemRingsTierName{0}", tier)));
                break;
            case EquipSlot.Utility:
                calculatedName = calculatedName.Replace("{x1}", ItemDatabase.GetItemNameLocalized(string.Format("ItemUtilityTierName{0}", tier)));
                break;
            default:
                break;
        }

        return calculatedName;
    }

    /// <summary>
    /// Fills {x1} and {x2} in the localized special-effect text with the caller's numbers.
    /// </summary>
    public string GetSpecialEffectDescription(string effectNumber1, string effectNumber2)
    {
        return LocalizationManager.Localize(specialEffectDescription).Replace("{x1}", effectNumber1).Replace("{x2}", effectNumber2);
    }

    /// <summary>
    /// Delegates to the equipment type's upgrade-material list, keyed by this item's tier, so
    /// equipType must be set.
    /// </summary>
    public ItemInfo GetUpgradeMaterial()
    {
        return equipType.upgradeMaterialList.GetUpgradeMaterial(tier);
    }
}

[System.Serializable]
public class SkillRequirement
{
    public SkillInfo requiredSkill;
    public int requiredAmount;
}

[System.Serializable]
public class EquipBaseStat
{
    public StatInfo stat;
    public float statAmount;
    public bool multipliesByTier;
    public bool decreasedByQuality;
}
