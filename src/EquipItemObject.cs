/*
 * Holds one equipment item's rolled data (tier, rarity id, plus level, bonus stat rolls and a
 * reroll count) and computes everything else on demand from the item's shared definition, which
 * each method fetches from ItemDatabase by itemID. Stat totals come from GetTotalStat: a base part
 * from the definition, scaled by tier, rarity multiplier and plus level, plus bonus parts from the
 * matching StatBonusOnItem rolls, each scaled by a per-tier table and the rarity's bonus
 * multiplier. Value, upgrade-cost, requirement, naming and utility-item helpers read the same
 * definition and EquipMaker settings. Nothing is cached, so changing tier, rarity or rolls takes
 * effect on the next call. LoadFromXml and SaveToXml store the instance fields as attributes after
 * the base item data, and each roll becomes a "statbonus" child element.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public class EquipItemObject : ItemObject
{
    /// <summary>
    /// Used directly as a multiplier in base stats and legendary effects, and through GetTier() as
    /// a 1-based index into per-tier tables; zero or less makes GetTier() fall back to the base
    /// item's tier.
    /// </summary>
    public int tier;
    /// <summary>
    /// Key passed to EquipMaker.GetRarity for multipliers and colour; the value "legendary" is what
    /// IsLegendary checks.
    /// </summary>
    public string rarityID;
    /// <summary>
    /// Upgrade level: scaled by tier/3 in base stats, summed triangularly in value, and applied
    /// linearly in upgrade cost and utility effectiveness.
    /// </summary>
    public int plusModifier;
    /// <summary>
    /// Created in the constructor so the Count checks and loops below and LoadFromXml always have a
    /// list to work with.
    /// </summary>
    public List<StatBonusOnItem> bonusStatsOnEquip;
    /// <summary>
    /// Only read and written by the XML methods here.
    /// </summary>
    public int timesModsRerolled;

    public EquipItemObject()
    {
        bonusStatsOnEquip = new List<StatBonusOnItem>();
    }

    public void SetStatsOnEquip(List<StatBonusOnItem> newStats)
    {
        // Keeps the caller's list reference itself, so later edits to that list change this item's
        // bonuses.
        bonusStatsOnEquip = newStats;
    }

    public bool CheckIfHasSkillRequirements()
    {
        // True as soon as the definition lists at least one skill requirement.
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        if(equipInfo.skillRequirements.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public List<StatBonusOnItem> GetStatBonuses()
    {
        return bonusStatsOnEquip;
    }

    /// <summary>
    /// Gets the base stat amount after applying all of the modifiers to it
    /// </summary>
    public float GetBaseStat(string statID)
    {
        // Stays 0 when the definition has no base entry for statID; if several entries match, the
        // last one wins because each match overwrites it.
        float retVal = 0;
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        float raritybonus = EquipMaker.Instance.GetRarity(rarityID).bonusMultiplier;

        // The float cast avoids integer division: tier 5 with plusModifier 2 gives 2 × 1.667 =
        // 3.33, whereas 5 / 3 in ints would give 2.
        float plusAmount = plusModifier * ((float)tier / 3);

        if (equipInfo.equipBaseStats.Count > 0)
        {
            for (int i = 0; i < equipInfo.equipBaseStats.Count; i++)
            {
                if (equipInfo.equipBaseStats[i].stat.statID == statID)
                {
                    float statAmount = equipInfo.equipBaseStats[i].statAmount;

                    if (equipInfo.equipBaseStats[i].multipliesByTier)
                    {
                        statAmount *= tier;
                    }

                    // Stats flagged decreasedByQuality run the rarity and plus effects in reverse,
                    // dividing by the rarity multiplier and subtracting the plus term, so better
                    // items push them lower.
                    if(equipInfo.equipBaseStats[i].decreasedByQuality)
                    {
                        if(equipInfo.equipBaseStats[i].stat.statDisplayType == StatDisplayType.Float ||
                            equipInfo.equipBaseStats[i].stat.statDisplayType == StatDisplayType.Percent)
                        {
                            // Example: statAmount 10 multiplied by tier 3 is 30; with rarity 1.2
                            // that becomes 25, then plusModifier 3 at tier 3 (plusAmount 3) with
                            // plusModFloatIncrease 0.5 subtracts 1.5, giving 23.5.
                            retVal = (statAmount / raritybonus) - (plusAmount * EquipMaker.Instance.plusModFloatIncrease);
                        }
                        else
                        {
                            // Stats displayed as integers are rounded after the arithmetic;
                            // Mathf.RoundToInt sends exact halves to the even neighbour.
                            retVal = Mathf.RoundToInt((statAmount / raritybonus) - (plusAmount * EquipMaker.Instance.plusModIntIncrease));
                        }
                    }
                    else
                    {
                        if(equipInfo.equipBaseStats[i].stat.statDisplayType == StatDisplayType.Float ||
                            equipInfo.equipBaseStats[i].stat.statDisplayType == StatDisplayType.Percent)
                        {
                            // Example: the same 30 times rarity 1.2 is 36, and plusAmount 3 with
                            // plusModFloatIncrease 0.5 adds 1.5, giving 37.5.
                            retVal = (statAmount * raritybonus) + (plusAmount * EquipMaker.Instance.plusModFloatIncrease);
                        }
                        else
                        {
                            retVal = Mathf.RoundToInt((statAmount * raritybonus) + (plusAmount * EquipMaker.Instance.plusModIntIncrease));
                        }
                    }
                }
            }
        }

        return retVal;
    }

    public List<EquipBaseStat> GetEquipBaseStats()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.equipBaseStats;
    }

    public float GetBonusStat(string name)
    {
        // Matching bonus entries are not summed: each match overwrites retVal, so with duplicate
        // statIDs only the last entry counts, and 0 is returned when none match.
        float retVal = 0;

        if (bonusStatsOnEquip.Count > 0)
        {
            for(int i = 0; i < bonusStatsOnEquip.Count; i++)
            {
                if(bonusStatsOnEquip[i].statID == name)
                {
                    retVal = bonusStatsOnEquip[i].GetStatAmount(this);
                }
            }
        }

        return retVal;
    }

    public List<UniqueLegendaryEffect> GetUniqueLegendaryEffects()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.uniqueLegendaryEffects;
    }

    public float GetTotalStat(string statID)
    {
        float retVal = 0;
        // The total is the base part plus the rolled bonus part; each half does its own rounding
        // for integer stats.
        retVal += GetBaseStat(statID);
        retVal += GetBonusStat(statID);
        return retVal;
    }


    public bool MeetsRequirementsToEquip(Character character)
    {
        // Starts true, so an item with no requirements is always equippable; any single failing
        // requirement makes it false.
        bool retVal = true;
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        foreach (SkillRequirement requirement in equipInfo.skillRequirements)
        {
            //if the character hasn't used the associated skill books on this skill then we can check if they meet the requirement
            //right now if they've used skill books they get to use the skill no matter what level it is
            if (character.GetSkillAscendCount(requirement.requiredSkill.skillID) == 0)
            {
                // The required level goes through GetRequirementLevel, so unique legendaries ask
                // for tier × 10 instead of the listed amount.
                if (character.GetSkillLevel(requirement.requiredSkill.skillID, false) < GetRequirementLevel(requirement.requiredAmount))
                {
                    retVal = false;
                }
            }
        }

        return retVal;
    }

    public string GetRequiredSkillsForEquipInfo(bool hideLevel = false)
    {
        string retVal = "";
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        if (equipInfo.skillRequirements.Count <= 0)
        {
            // With no requirements the text is just "None", and the loop below adds nothing.
            retVal += "None";
        }

        foreach (SkillRequirement requirement in equipInfo.skillRequirements)
        {
            // hideLevel replaces the number with "??"; otherwise the level is printed as a whole
            // number.
            string levelNumAmount = hideLevel ? "??" : GetRequirementLevel(requirement.requiredAmount).ToString("0");
            retVal += requirement.requiredSkill.GetName() + " Lv " + levelNumAmount;
        }

        return retVal;
    }

    public string GetDisplayName()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        string retVal = "";
        
        // The suffix appears only for positive plus levels, e.g. plusModifier 3 gives " +3".
        string modifier = plusModifier > 0 ? " +" + plusModifier.ToString("0") : "";
        string rarityColor = EquipMaker.Instance.GetRarity(rarityID).rarityColorTag;

        if(IsUniqueLegendary())
        {
            // Unique legendaries take their colour from EquipMaker's dedicated unique-legendary
            // rarity, whatever rarityID says.
            rarityColor = EquipMaker.Instance.GetUniqueLegendaryRarity().rarityColorTag;
        }

        // The colour tag opens the rich-text span and "</color>" closes it, so the name and plus
        // suffix are tinted together.
        retVal += rarityColor + equipInfo.GetName() + modifier + "</color>";

        return retVal;
    }

    public EquipSlot GetEquipSlot()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.equipSlot;
    }

    public string GetEquipSlotName() 
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        // The localization key is "EquipSlotName" followed by the enum member's name, so each slot
        // value needs a matching key.
        return LocalizationManager.Localize("EquipSlotName" + equipInfo.equipSlot.ToString());
    }

    public bool CanBlock()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        // Either kind of blocking is enough for CanBlock to return true.
        if(equipInfo.canBlockPhysical)
        {
            return true;
        }

        if (equipInfo.canBlockMagical)
        {
            return true;
        }

        return false;
    }

    public bool CanBlockPhysical()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.canBlockPhysical;
    }

    public bool CanBlockMagical()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.canBlockMagical;
    }

    public string GetEquipTypeID()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        // Sub-types not listed in the switch keep their enum name as the id; NONE gives an empty
        // string.
        string retVal = equipInfo.subItemType.ToString();

        switch (equipInfo.subItemType)
        {
            case SubItemType.NONE: retVal = "";
                break;
            case SubItemType.LightArmorBody:
            case SubItemType.LightArmorHead:
            case SubItemType.LightArmorHands:
            case SubItemType.LightArmorFeet:
                // All four pieces of one armor weight share an id, so body, head, hands and feet
                // map to the same group.
                retVal = "LightArmor";
                break;
            case SubItemType.MediumArmorBody:
            case SubItemType.MediumArmorHead:
            case SubItemType.MediumArmorHands:
            case SubItemType.MediumArmorFeet:
                retVal = "MediumArmor";
                break;
            case SubItemType.HeavyArmorBody:
            case SubItemType.HeavyArmorHead:
            case SubItemType.HeavyArmorHands:
            case SubItemType.HeavyArmorFeet:
                retVal = "HeavyArmor";
                break;

            case SubItemType.GoldRing: retVal = "GoldRing";
                break;
            case SubItemType.CrystalRing: retVal = "CrystalRing";
                break;
            case SubItemType.IvoryRing: retVal = "IvoryRing";
                break;

            case SubItemType.QuickCape: retVal = "QuickCape";
                break;
            case SubItemType.ProtectiveMantle: retVal = "ProtectiveMantle";
                break;
            case SubItemType.MagicCloak: retVal = "MagicCloak";
                break;

            // Potions are identified by colour rather than by their sub-type name.
            case SubItemType.RestorationPotion: retVal = "BluePotion";
                break;
            case SubItemType.RejuvinationPotion: retVal = "PurplePotion";
                break;
            case SubItemType.ResurrectionPotion: retVal = "WhitePotion";
                break;
            case SubItemType.RegenerationPotion: retVal = "RedPotion";
                break;
            case SubItemType.RevitalizationPotion: retVal = "GreenPotion";
                break;
        }

        return retVal;
    }

    public string GetEquipTypeName()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        // Sub-types missing from the switch fall back to their raw enum name, which is not
        // localized.
        string retVal = equipInfo.subItemType.ToString();

        switch (equipInfo.subItemType)
        {
            case SubItemType.NONE:
                retVal = "";
                break;
            case SubItemType.Sword: retVal = LocalizationManager.Localize("EquipTypeNameSword");
                break;
            case SubItemType.Katana: retVal = LocalizationManager.Localize("EquipTypeNameKatana");
                break;
            case SubItemType.Dagger: retVal = LocalizationManager.Localize("EquipTypeNameDagger");
                break;
            case SubItemType.Club: retVal = LocalizationManager.Localize("EquipTypeNameClub");
                break;
            case SubItemType.Staff: retVal = LocalizationManager.Localize("EquipTypeNameStaff");
                break;
            case SubItemType.Lance: retVal = LocalizationManager.Localize("EquipTypeNameLance");
                break;
            case SubItemType.Axe: retVal = LocalizationManager.Localize("EquipTypeNameAxe");
                break;
            case SubItemType.Knuckle: retVal = LocalizationManager.Localize("EquipTypeNameKnuckle");
                break;
            case SubItemType.Buckler: retVal = LocalizationManager.Localize("EquipTypeNameBuckler");
                break;
            case SubItemType.Shield: retVal = LocalizationManager.Localize("EquipTypeNameShield");
                break;
            case SubItemType.Lantern: retVal = LocalizationManager.Localize("EquipTypeNameLantern");
                break;
            case SubItemType.Tome: retVal = LocalizationManager.Localize("EquipTypeNameTome");
                break;
            case SubItemType.Orb: retVal = LocalizationManager.Localize("EquipTypeNameOrb");
                break;
            case SubItemType.LightArmorBody:
            case SubItemType.LightArmorHead:
            case SubItemType.LightArmorHands:
            case SubItemType.LightArmorFeet:
                retVal = LocalizationManager.Localize("EquipTypeNameLightArmor");
                break;
            case SubItemType.MediumArmorBody:
            case SubItemType.MediumArmorHead:
            case SubItemType.MediumArmorHands:
            case SubItemType.MediumArmorFeet:
                retVal = LocalizationManager.Localize("EquipTypeNameMediumArmor");
                break;
            case SubItemType.HeavyArmorBody:
            case SubItemType.HeavyArmorHead:
            case SubItemType.HeavyArmorHands:
            case SubItemType.HeavyArmorFeet:
                retVal = LocalizationManager.Localize("EquipTypeNameHeavyArmor");
                break;

            case SubItemType.GoldRing: retVal = LocalizationManager.Localize("EquipTypeNameGoldRing");
                break;
            case SubItemType.CrystalRing: retVal = LocalizationManager.Localize("EquipTypeNameCrystalRing");
                break;
            case SubItemType.IvoryRing: retVal = LocalizationManager.Localize("EquipTypeNameIvoryRing");
                break;

            case SubItemType.QuickCape: retVal = LocalizationManager.Localize("EquipTypeNameQuickCape");
                break;
            case SubItemType.ProtectiveMantle: retVal = LocalizationManager.Localize("EquipTypeNameProtectiveMantle");
                break;
            case SubItemType.MagicCloak: retVal = LocalizationManager.Localize("EquipTypeNameMagicCloak");
                break;

            case SubItemType.RestorationPotion: retVal = LocalizationManager.Localize("EquipTypeNameBluePotion");
                break;
            // Each potion's display name comes from the colour-based key that GetEquipTypeID also
            // uses.
            case SubItemType.RejuvinationPotion: retVal = LocalizationManager.Localize("EquipTypeNamePurplePotion");
                break;
            case SubItemType.ResurrectionPotion: retVal = LocalizationManager.Localize("EquipTypeNameWhitePotion");
                break;
            case SubItemType.RegenerationPotion: retVal = LocalizationManager.Localize("EquipTypeNameRedPotion");
                break;
            case SubItemType.RevitalizationPotion: retVal = LocalizationManager.Localize("EquipTypeNameGreenPotion");
                break;
            case SubItemType.ThievesTools: retVal = LocalizationManager.Localize("EquipTypeNameThievesTools");
                break;
            case SubItemType.Firebombs: retVal = LocalizationManager.Localize("EquipTypeNameFireBombs");
                break;
            case SubItemType.Icebombs: retVal = LocalizationManager.Localize("EquipTypeNameIceBombs");
                break;
            case SubItemType.ThrowingKnives: retVal = LocalizationManager.Localize("EquipTypeNameThrowingKnives");
                break;
        }

        return retVal;
    }

    public ArmorType GetEquipArmorType()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        // Only the twelve armor sub-types map to a weight class; everything else, weapons and
        // rings included, gives ArmorType.NONE.
        switch (equipInfo.subItemType)
        {
            case SubItemType.LightArmorBody:
            case SubItemType.LightArmorHead:
            case SubItemType.LightArmorHands:
            case SubItemType.LightArmorFeet:
                return ArmorType.LightArmor;
            case SubItemType.MediumArmorBody:
            case SubItemType.MediumArmorHead:
            case SubItemType.MediumArmorHands:
            case SubItemType.MediumArmorFeet:
                return ArmorType.MediumArmor;
            case SubItemType.HeavyArmorBody:
            case SubItemType.HeavyArmorHead:
            case SubItemType.HeavyArmorHands:
            case SubItemType.HeavyArmorFeet:
                return ArmorType.HeavyArmor;
            default: return ArmorType.NONE;
        }
    }

    public string GetSkillIDAssociatedWithEquip()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        // Takes the first listed requirement as the item's skill; an empty requirement list makes
        // the indexer throw ArgumentOutOfRangeException.
        return equipInfo.skillRequirements[0].requiredSkill.skillID;
    }

    public override int GetTier()
    {
        // A tier of zero or less is treated as unset and the base item's tier is used instead.
        if (tier <= 0)
        {
            return base.GetTier();
        }

        return tier;
    }

    public override int GetValue()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        EquipRarity rarity = EquipMaker.Instance.GetRarity(rarityID);
        // GetTier() - 1 turns the 1-based tier into a table index, so a tier below 1 or beyond the
        // table makes the lookup throw.
        float retVal = equipInfo.baseValueMultiplier *
                    ItemDatabase.Instance.baseEquipmentValuesPerTier[GetTier() - 1] *
                    (rarity.valueMultiplier);

        int plusSum = 0;
        // Triangular sum 1 + 2 + … + plusModifier, so each plus level is worth more than the one
        // before: plusModifier 3 gives 6.
        for (int i = 1; i <= plusModifier; i++)
        {
            plusSum += i;
        }

        // Example: base 1.0 × 100 × rarity value 1.5 = 150; plusSum 6 multiplies by 1 + 1.2 = 2.2,
        // giving 330.
        retVal *= (1 + 0.2f * plusSum);

        foreach (StatBonusOnItem stat in bonusStatsOnEquip)
        {
            // Each bonus stat adds a flat amount that depends on the stat and the rarity but not
            // on its roll: two stats worth 10 at rarity bonus 1.2 add 24, so 330 becomes 354.
            retVal += StatDatabase.Instance.GetStat(stat.statID).valueOnEquips * rarity.bonusMultiplier;
        }

        return Mathf.RoundToInt(retVal);
    }

    public int GetGambleValue()
    {
        // The gamble price depends only on the item definition, not on this instance's tier,
        // rarity or rolls.
        return ItemDatabase.Instance.GetGambleItemPrice(itemID);
    }

    public EquipItemInfo GetNextTierEquip()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.nextTierEquip;
    }

    public AbilityInfo GetAbility()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.abilityOnEquip;
    }

    public string GetSpecialEffectDescription(int effectNumber1, int effectNumber2)
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        // Both numbers are formatted as whole-number strings before being placed into the
        // definition's description.
        return equipInfo.GetSpecialEffectDescription(effectNumber1.ToString("0"), effectNumber2.ToString("0"));
    }

    public string GetUseCondition()
    {
        // Sub-types without a use condition return an empty string.
        string retVal = "";
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        switch (equipInfo.subItemType)
        {
            case SubItemType.RegenerationPotion: retVal = LocalizationManager.Localize("ItemRegenerationPotionUseCondition"); break;
            case SubItemType.RestorationPotion: retVal = LocalizationManager.Localize("ItemRestorationPotionUseCondition"); break;
            case SubItemType.RejuvinationPotion: retVal = LocalizationManager.Localize("ItemRejuvinationPotionUseCondition"); break;
            case SubItemType.ResurrectionPotion: retVal = LocalizationManager.Localize("itemResurrectionPotionUseCondition"); break;
            case SubItemType.RevitalizationPotion: retVal = LocalizationManager.Localize("itemRevitalizationPotionUseCondition"); break;
            case SubItemType.ThievesTools: retVal = LocalizationManager.Localize("itemThievesToolsUseCondition"); break;
            case SubItemType.Firebombs:
            case SubItemType.Icebombs:
            case SubItemType.ThrowingKnives:
                // Bombs and throwing knives share one generic throwing-weapon condition.
                retVal = LocalizationManager.Localize("ItemThrowingWeaponUseCondition"); break;
        }

        return retVal;
    }

    public int GetUtilityItemEffectiveness()
    {
        // The base effectiveness is rounded before the plus bonus, and again after it: base 20
        // with plusModifier 2 gives 20 × 1.2 = 24.
        int retVal = Mathf.RoundToInt(GetBaseStat("itemeffectiveness"));
        retVal = Mathf.RoundToInt(retVal * (1 + (plusModifier * 0.1f)));

        if (bonusStatsOnEquip.Count > 0)
        {
            // GetStatBonuses returns this same list, so indexing it with bonusStatsOnEquip.Count
            // stays in range.
            List<StatBonusOnItem> boniesOnEquip = GetStatBonuses();
            for (int i = 0; i < bonusStatsOnEquip.Count; i++)
            {
                if (boniesOnEquip[i].statID == "effectivenessbonus")
                {
                    // Each "effectivenessbonus" entry multiplies in turn, so several compound: 24
                    // with a 0.25 bonus becomes 30.
                    retVal = Mathf.RoundToInt(retVal * (1 + boniesOnEquip[i].GetStatAmount(this)));
                }
            }
        }

        return retVal;
    }

    public float GetUtilityCooldown()
    {
        float retVal = GetBaseStat("cooldowntime");

        if (bonusStatsOnEquip.Count > 0)
        {
            List<StatBonusOnItem> boniesOnEquip = GetStatBonuses();
            for (int i = 0; i < bonusStatsOnEquip.Count; i++)
            {
                if (boniesOnEquip[i].statID == "cooldownreduction")
                {
                    // Reductions multiply rather than add: 10 seconds with 0.2 gives 8, and a
                    // second 0.2 gives 6.4.
                    retVal = retVal * (1 - boniesOnEquip[i].GetStatAmount(this));
                }
            }
        }

        return retVal;
    }

    public int GetUtilityItemUses()
    {
        // The cast drops the fraction of the base value before any bonus uses are added.
        int retVal = (int)GetBaseStat("uses");

        if (bonusStatsOnEquip.Count > 0)
        {
            List<StatBonusOnItem> boniesOnEquip = GetStatBonuses();
            for (int i = 0; i < bonusStatsOnEquip.Count; i++)
            {
                if (boniesOnEquip[i].statID == "uses")
                {
                    // Bonus uses are added to the running total, so several "uses" entries
                    // accumulate.
                    retVal = Mathf.RoundToInt(retVal + boniesOnEquip[i].GetStatAmount(this));
                }
            }
        }

        return retVal;
    }

    public List<StatusEffectInfo> GetUtilityStatusEffects()
    {
        List<StatusEffectInfo> retVal = new List<StatusEffectInfo>();

        if (bonusStatsOnEquip.Count > 0)
        {
            List<StatBonusOnItem> boniesOnEquip = GetStatBonuses();
            for (int i = 0; i < bonusStatsOnEquip.Count; i++)
            {
                // Every bonus stat whose definition carries a status effect contributes it, so two
                // such stats give two entries, duplicates included.
                if (StatDatabase.Instance.GetStat(boniesOnEquip[i].statID).statusEffectGiven != null)
                {
                    retVal.Add(StatDatabase.Instance.GetStat(boniesOnEquip[i].statID).statusEffectGiven);
                }
            }
        }

        return retVal;
    }

    public float GetUpgradeCostModifier()
    {
        float tierSum = 0;
        // Triangular sum of the tier: tier 3 gives 1 + 2 + 3 = 6, which is then scaled by
        // tierUpgradeCostScale.
        for (int i = 1; i <= tier; i++)
        {
            tierSum += i;
        }
        tierSum *= EquipMaker.Instance.tierUpgradeCostScale;

        // The rarity factor grows linearly with the rarity's index in EquipMaker, so index 0 gives
        // a factor of 1.
        float rarityMod = 1 + (EquipMaker.Instance.GetRarityIndex(rarityID) * EquipMaker.Instance.perRarityUpgradeCostMultiplier);

        float plusMod = 1 + (plusModifier * EquipMaker.Instance.perPlusUpgradeCostMultiplier);

        // Each bonus stat rolled at the maximum raises the cost by another
        // perPerfectModifierCostMultiplier step.
        float perfectMod = 1 + (GetNumberOfPerfectStatModifiers() * EquipMaker.Instance.perPerfectModifierCostMultiplier);

        return tierSum * rarityMod * plusMod * perfectMod;
    }

    /// <summary>
    /// Gives the same tier and rarity product as GetUpgradeCostModifier, but with the plus and
    /// perfect-roll factors left at 1.
    /// </summary>
    public float GetUpgradeCostModifierWithoutPlusAndPerfects()
    {
        float tierSum = 0;
        for (int i = 1; i <= tier; i++)
        {
            tierSum += i;
        }
        tierSum *= EquipMaker.Instance.tierUpgradeCostScale;

        float rarityMod = 1 + (EquipMaker.Instance.GetRarityIndex(rarityID) * EquipMaker.Instance.perRarityUpgradeCostMultiplier);

        return tierSum * rarityMod;
    }

    /// <summary>
    /// Only the roll values change; the stat ids stay the same and timesModsRerolled is not
    /// incremented here.
    /// </summary>
    public void RerollAllBonusStatNumbers(bool perfectRolls)
    {
        foreach(StatBonusOnItem statBonues in bonusStatsOnEquip)
        {
            if(perfectRolls)
            {
                // 1.5 is the top of the roll range and the threshold IsAPerfectRoll checks, so
                // every roll set here counts as perfect.
                statBonues.statRoll = 1.5f;
            }
            else
            {
                // Unity's float Random.Range includes both ends, so a random roll can land exactly
                // on 1.5 and count as perfect.
                statBonues.statRoll = Random.Range(0.5f, 1.5f);
            }
        }
    }

    public bool HasBonusStat(string statID)
    {
        foreach(StatBonusOnItem stat in bonusStatsOnEquip)
        {
            if(stat.statID == statID)
            {
                return true;
            }
        }

        return false;
    }

    public int GetNumberOfPerfectStatModifiers()
    {
        int retVal = 0;

        for(int i = 0; i < bonusStatsOnEquip.Count; i++)
        {
            if(bonusStatsOnEquip[i].IsAPerfectRoll())
            {
                retVal++;
            }
        }

        return retVal;
    }

    public bool AreBonusStatRollsPerfect()
    {
        // Starts true, so an item with no bonus stats counts as having all perfect rolls.
        bool retVal = true;

        for(int i = 0; i < bonusStatsOnEquip.Count; i++)
        {
            if(bonusStatsOnEquip[i].IsAPerfectRoll() == false)
            {
                retVal = false;
            }
        }

        return retVal;
    }

    public bool IsLegendary()
    {
        // Depends only on the rarity id, independently of the definition's isUniqueLegendary flag.
        if(rarityID == "legendary")
        {
            return true;
        }

        return false;
    }

    public bool IsUniqueLegendary()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);
        return equipInfo.isUniqueLegendary;
    }

    public int GetRequirementLevel(int normalRequirementLevel)
    {
        if(IsUniqueLegendary())
        {
            // Unique legendaries ignore the listed level and require tier × 10, e.g. 40 at tier 4.
            return tier * 10;
        }

        return normalRequirementLevel;
    }

    public bool HasUniqueLegendaryEffect(string effectID)
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        if(equipInfo.uniqueLegendaryEffects.Count <= 0)
        {
            return false;
        }

        // Matching is by effectID only; finding one match is enough.
        for(int i = 0; i < equipInfo.uniqueLegendaryEffects.Count; i++)
        {
            if(equipInfo.uniqueLegendaryEffects[i].effectID == effectID)
            {
                return true;
            }
        }

        return false;
    }

    public float GetUniqueLegendaryEffectAmount(string effectID)
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        if (equipInfo.uniqueLegendaryEffects.Count <= 0)
        {
            return 0;
        }

        for (int i = 0; i < equipInfo.uniqueLegendaryEffects.Count; i++)
        {
            if (equipInfo.uniqueLegendaryEffects[i].effectID == effectID)
            {
                // The first effect whose id matches is scaled by the raw tier field, not
                // GetTier(), and 0 is returned when nothing matches.
                return equipInfo.uniqueLegendaryEffects[i].GetStatAmount(tier);
            }
        }

        return 0;
    }

    public int GetUniqueLegendaryEffectEPTotal()
    {
        EquipItemInfo equipInfo = ItemDatabase.Instance.GetEquipItemInfo(itemID);

        if (equipInfo.uniqueLegendaryEffects.Count <= 0)
        {
            return 0;
        }

        int retVal = 0;
        for (int i = 0; i < equipInfo.uniqueLegendaryEffects.Count; i++)
        {
            // The result sums every unique legendary effect's EP amount at this item's tier.
            retVal += equipInfo.uniqueLegendaryEffects[i].GetEPAmount(tier);
        }

        return retVal;
    }

    public override void LoadFromXml(XElement element)
    {
        // Base item fields load first; missing attributes then default to tier 0, empty rarity,
        // plus 0 and no rerolls.
        base.LoadFromXml(element);

        tier = XmlHelper.LoadIntAttribute(element, "tier", 0);
        rarityID = XmlHelper.LoadStringAttribute(element, "rarityid", "");
        plusModifier = XmlHelper.LoadIntAttribute(element, "plusmodifier", 0);
        timesModsRerolled = XmlHelper.LoadIntAttribute(element, "timesmodsrerolled", 0);
        // Bonus stats are read from the "bonusstats" element into the list created by the
        // constructor.
        XmlHelper.LoadIXmlList(element, bonusStatsOnEquip, "bonusstats");
    }

    public override XElement SaveToXml()
    {
        // The attribute names written here must match the ones LoadFromXml reads.
        XElement retVal = base.SaveToXml();
        XmlHelper.AddNewAttribute(retVal, tier, "tier");
        XmlHelper.AddNewAttribute(retVal, rarityID, "rarityid");
        XmlHelper.AddNewAttribute(retVal, plusModifier, "plusmodifier");
        XmlHelper.AddNewAttribute(retVal, timesModsRerolled, "timesmodsrerolled");
        XmlHelper.AddIXmlList(retVal, bonusStatsOnEquip, "bonusstats");
        return retVal;
    }
}

/// <summary>
/// One rolled bonus on an item: which stat it raises and the roll multiplier, which
/// RerollAllBonusStatNumbers sets between 0.5 and 1.5.
/// </summary>
[System.Serializable]
public class StatBonusOnItem : IXml
{
    public string statID;
    public float statRoll;

    public float GetStatAmount(EquipItemObject equipObject)
    {
        float retVal = 0;
        // The amount is the stat's per-tier table value × roll × rarity bonus multiplier; e.g.
        // table value 10, roll 1.2 and rarity 1.5 give 18.
        StatInfo stat = StatDatabase.Instance.GetStat(statID);
        EquipRarity rarity = EquipMaker.Instance.GetRarity(equipObject.rarityID);
        if (stat.statDisplayType == StatDisplayType.Float || stat.statDisplayType == StatDisplayType.Percent)
        {
            retVal = stat.statAmountPerEquipTier[equipObject.GetTier() - 1] * statRoll * rarity.bonusMultiplier;
        }
        else
        {
            // Any display type other than Float or Percent is rounded to a whole number.
            retVal = Mathf.RoundToInt(stat.statAmountPerEquipTier[equipObject.GetTier() - 1] * statRoll * rarity.bonusMultiplier);
        }

        return retVal;
    }

    public string GetStatRange(EquipItemObject equipObject)
    {
        StatInfo stat = StatDatabase.Instance.GetStat(statID);
        EquipRarity rarity = EquipMaker.Instance.GetRarity(equipObject.rarityID);

        // The range spans roll 0.5 to roll 1.5, the same limits RerollAllBonusStatNumbers uses.
        float statMinAmount = stat.statAmountPerEquipTier[equipObject.GetTier() - 1] * 0.5f * rarity.bonusMultiplier;

        if (stat.statDisplayType == StatDisplayType.Int)
        {
            statMinAmount = Mathf.RoundToInt(statMinAmount);
        }

        if (stat.statDisplayType == StatDisplayType.Percent)
        {
            // Percent stats are stored as fractions and shown ×100: a table value of 0.05 at
            // rarity 1 gives a range of 2.5 to 7.5.
            statMinAmount *= 100f;
        }

        if (stat.statDisplayType == StatDisplayType.Float || stat.statDisplayType == StatDisplayType.Percent)
        {
            // Float and Percent values are cut to two decimals for display.
            statMinAmount = Mathf.Round(statMinAmount * 100f) / 100f;
        }

        float statMaxAmount = stat.statAmountPerEquipTier[equipObject.GetTier() - 1] * 1.5f * rarity.bonusMultiplier;

        if (stat.statDisplayType == StatDisplayType.Int)
        {
            statMaxAmount = Mathf.RoundToInt(statMaxAmount);
        }

        if (stat.statDisplayType == StatDisplayType.Percent)
        {
            statMaxAmount *= 100f;
        }

        if (stat.statDisplayType == StatDisplayType.Float || stat.statDisplayType == StatDisplayType.Percent)
        {
            statMaxAmount = Mathf.Round(statMaxAmount * 100f) / 100f;
        }

        // Produces grey rich text such as "[2.5-7.5]".
        return string.Format("<color=grey>[{0}-{1}]</color>",statMinAmount,statMaxAmount);
    }

    public bool IsAPerfectRoll()
    {
        // Any roll at or above 1.5 counts as perfect.
        return statRoll >= 1.5f;
    }


    #region Save/Load
    public void LoadFromXml(XElement element)
    {
        // A null element leaves both fields unchanged.
        if(element == null)
        {
            return;
        }

        statID = XmlHelper.LoadStringAttribute(element, "statid", "");
        // A missing roll attribute loads as 0, which gives the bonus an amount of 0.
        statRoll = XmlHelper.LoadFloatAttribute(element, "statroll", 0);
    }

    public XElement SaveToXml()
    {
        // Each roll is written as its own "statbonus" element with id and roll attributes, the
        // names LoadFromXml reads back.
        XElement element = new XElement("statbonus");

        XmlHelper.AddNewAttribute(element, statID, "statid");
        XmlHelper.AddNewAttribute(element, statRoll, "statroll");

        return element;
    }

    #endregion

}
