/*
 * Rolls new equipment items: it picks a base item from the item database, rolls a rarity and a
 * plus modifier against 0–100 thresholds from inspector lists, and asks the stat database for
 * bonus stats sized by that rarity. GenerateNewEquip narrows the candidates by slot and tier, then
 * hands off to GenerateNewEquipFromSpecificEquip, which calls the two private roll methods. The
 * lookup helpers map rarity IDs to entries, to list indices or to one-based numbers, and the first
 * rarity serves as the fallback.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Manages equipment generation
/// </summary>
public class EquipMaker : Singleton<EquipMaker> {

    /// <summary>
    /// Order matters: lookups and rolls walk this list from front to back, the first entry is the
    /// fallback and common rarity, and minimumRarity arguments are indices into it.
    /// </summary>
    public List<EquipRarity> equipRarities;
    [Space]
    public int maxTier = 13;
    public float tierUpgradeCostScale = 0.05f;
    public float perRarityUpgradeCostMultiplier = 1f;
    public float perPlusUpgradeCostMultiplier = 1f;
    public float perPerfectModifierCostMultiplier = 1f;

    [Space]
    public List<EquipPlusModifier> equipPlusModifiers;
    public int plusModIntIncrease = 1;
    public float plusModFloatIncrease = 0.1f;

    [Space]
    public EquipRarity uniqueLegendaryRarity;

    public float CommonTierScale;
    public float CommonPlusScale;

    /// <summary>
    /// A database item is a candidate when its slot matches, or any slot when EquipSlot.None is
    /// passed, and its tier is at or below upToTier. One candidate is picked uniformly. An empty
    /// candidate list makes the indexing below throw.
    /// </summary>
    public EquipItemObject GenerateNewEquip(EquipSlot equipSlotToGenerate, int upToTier) {
        List<EquipItemInfo> validItems = new List<EquipItemInfo>();
        foreach (EquipItemInfo equipItemInfo in Singleton<ItemDatabase>.Instance.equipItemDatabaseList) {
            if (equipItemInfo.equipSlot == equipSlotToGenerate || equipSlotToGenerate == EquipSlot.None) {
                if (equipItemInfo.tier <= upToTier) {
                    validItems.Add(equipItemInfo);
                }
            }
        }
        EquipItemInfo equipItemInfoToGenerate = validItems[Random.Range(0, validItems.Count)];
        return GenerateNewEquipFromSpecificEquip(equipItemInfoToGenerate, true);
    }

    public EquipItemObject GenerateNewEquipFromSpecificEquip(EquipItemInfo equipItemInfo, bool canBeUniqueLegendary, float additionalMagicFind = 0f, int overrideTier = 0, int minimumRarity = 0) {
        EquipItemObject newEquipItemObject = new EquipItemObject();
        EquipRarity randomRarity = GetRandomRarity(additionalMagicFind, minimumRarity);
        EquipPlusModifier randomPlusModifier = GetRandomPlusModifier(additionalMagicFind);
        newEquipItemObject.itemID = equipItemInfo.itemID;
        // An overrideTier of 0 or less keeps the item's own tier.
        newEquipItemObject.tier = overrideTier > 0 ? overrideTier : equipItemInfo.tier;
        // The swap needs a non-Utility slot, a rolled "legendary" rarity and a further 10% roll.
        // With a 5% legendary chance, that is about 0.5% of eligible drops. Rarity and bonus stats
        // below still come from the passed-in equipItemInfo.
        if (canBeUniqueLegendary && equipItemInfo.equipSlot != EquipSlot.Utility
            && randomRarity.rarityID == "legendary" && Random.value <= 0.1f)
        {
            newEquipItemObject.itemID = Singleton<ItemDatabase>.Instance.GetRandomUniqueLegendary().itemID; //UNIQUE LEGENDARY ASSIGNMENT
        }
        // Items already flagged as unique legendary are always legendary, whatever was rolled.
        newEquipItemObject.rarityID = equipItemInfo.isUniqueLegendary ? "legendary" : randomRarity.rarityID;
        newEquipItemObject.plusModifier = randomPlusModifier.plusValue;
        newEquipItemObject.SetStatsOnEquip(Singleton<StatDatabase>.Instance.GenerateBonusStatsForEquip(GetRarity(newEquipItemObject.rarityID).statBonuses, equipItemInfo)); //magic find not applied anymore
        return newEquipItemObject;
    }

    //makes an equip item with zero stats and common rarity
    public EquipItemObject GenerateGenericSpecificEquip(EquipItemInfo equipItemInfo) {
        EquipItemObject newEquipItemObject = new EquipItemObject();
        newEquipItemObject.itemID = equipItemInfo.itemID;
        newEquipItemObject.tier = equipItemInfo.tier;
        newEquipItemObject.rarityID = equipItemInfo.isUniqueLegendary ? "legendary" : equipRarities[0].rarityID;
        return newEquipItemObject;
    }

    /// <summary>
    /// An unknown ID falls back to the first rarity instead of returning null.
    /// </summary>
    public EquipRarity GetRarity(string rarityID) {
        foreach (EquipRarity equipRarity in equipRarities) {
            if (equipRarity.rarityID == rarityID) {
                return equipRarity;
            }
        }
        return equipRarities[0];
    }

    /// <summary>
    /// Zero-based index, or -1 when the ID is not listed, unlike GetRarityNumber, which is
    /// one-based and returns 0 when the ID is missing.
    /// </summary>
    public int GetRarityIndex(string rarityID) {
        for (int i = 0; i < equipRarities.Count; i++) {
            if (equipRarities[i].rarityID == rarityID) {
                return i;
            }
        }
        return -1;
    }

    public EquipRarity GetUniqueLegendaryRarity() {
        return uniqueLegendaryRarity;
    }

    public int GetRarityNumber(string rarityID) {
        for (int i = 0; i < equipRarities.Count; i++) {
            if (equipRarities[i].rarityID == rarityID) {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Rolls once in 0–100 and keeps the last rarity, in list order, whose chance covers the roll
    /// and whose index is at least minimumRarity. The chance is scaled by 1 + additionalMagicFind,
    /// and legendary also by the guild bonus. Example: chances 100, 30, 10, 2 and a roll of 7.5
    /// give the third entry, while magic find 3.0 lifts the last chance to 8 and gives it. If
    /// nothing qualifies, equipRarities[minimumRarity] is returned.
    /// </summary>
    private EquipRarity GetRandomRarity(float additionalMagicFind = 0f, int minimumRarity = 0) {
        float chanceTotal = 100f;
        EquipRarity rarityToReturn = equipRarities[minimumRarity];
        float magicFindModifier = 1f + additionalMagicFind;
        float randomValue = Random.Range(0f, chanceTotal);
        foreach (EquipRarity equipRarity in equipRarities) {
            float realRarity = equipRarity.rarity;
            if (equipRarity.rarityID == "legendary") {
                realRarity *= 1f + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("legendarydroprate"); //Guild upgrade adjustment
            }
            // GetRarityNumber is index + 1, so this test means index >= minimumRarity.
            if (randomValue <= realRarity * magicFindModifier
                && GetRarityNumber(equipRarity.rarityID) > minimumRarity) {
                rarityToReturn = equipRarity;
            }
        }
        return rarityToReturn;
    }

    /// <summary>
    /// Uses the same last-match scheme as GetRandomRarity, without a minimum or guild bonus. For
    /// example, chances 100 and 20 with a roll of 15 pick the second entry.
    /// </summary>
    private EquipPlusModifier GetRandomPlusModifier(float additionalMagicFind = 0f) {
        float chanceTotal = 100f;
        EquipPlusModifier modifierToReturn = equipPlusModifiers[0];
        float magicFindModifier = 1f + additionalMagicFind;
        float randomValue = Random.Range(0f, chanceTotal);
        foreach (EquipPlusModifier modifier in equipPlusModifiers) {
            float realRarity = modifier.rarity;
            if (randomValue <= realRarity * magicFindModifier) {
                modifierToReturn = modifier;
            }
        }
        return modifierToReturn;
    }
}

[System.Serializable()]
public class EquipRarity {
    public string rarityID;
    public string rarityName;
    public Color32 rarityColor;
    public string rarityColorTag; //the Unity stupid RGBA float format to change the colors of text in text fields
    public int statBonuses;
    public float bonusMultiplier;
    public float valueMultiplier;
    /// <summary>
    /// Chance out of 100 compared against a uniform roll; a higher value makes this rarity qualify
    /// more often.
    /// </summary>
    public float rarity;
    public string nextRarityID;

    /// <summary>
    /// rarityName is used as a localization key.
    /// </summary>
    public string GetName() {
        return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(rarityName);
    }
}

[System.Serializable()]
public class EquipPlusModifier {
    public int plusValue;
    public float rarity;
}
