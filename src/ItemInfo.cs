/*
 * Defines an item definition asset with display, type, tier, value and drop-location data, and
 * turns it into localized names, descriptions, IDs, sale values and guild-boosted drop chances.
 * The text methods fill the "{x}" placeholder in localized strings with the tier, or with a
 * localized tier word for material names, and GetID fills "{t}" in the stored ID. The value and
 * drop-chance methods read shared state from the ItemDatabase and GuildManager singletons, so
 * those must exist before either method is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;

[CreateAssetMenu(fileName = "ItemInfo", menuName = "ScriptableObjects/ItemInfo")]
public class ItemInfo : ScriptableObject
{
    public string displayName;
    public string itemID;
    public Sprite itemIcon;
    public ItemType itemType;
    public SubItemType subItemType;
    public int tier;
    public string description;
    public float baseValueMultiplier;
    public bool canStack;
    public List<DungeonInfo> dropLocations;

    public virtual string GetName()
    {
        // localize the DISPLAYNAME, since the itemID is used for looking this up in the DB
        string locName = ItemDatabase.GetItemNameLocalized(displayName);

        if (itemType == ItemType.Material)
        {
            // Materials replace "{x}" with a localized tier word looked up by key, so tier 3 reads
            // key "ItemUtilityTierName3". The "0" format keeps the tier a whole number.
            locName = locName.Replace("{x}", ItemDatabase.GetItemNameLocalized("ItemUtilityTierName" + tier.ToString("0")));
        }
        else
        {
            // All other types get the bare number, so tier 2 puts "2" in place of "{x}".
            locName = locName.Replace("{x}", tier.ToString("0"));
        }

        return locName;
    }

    public virtual string GetID()
    {
        // An ID without "{t}" comes back unchanged, and tier 4 turns "{t}" into "4".
        return itemID.Replace("{t}", tier.ToString("0"));
    }

    public string GetDescription()
    {
        // This local variable shadows the field. The field keeps the localization key, and only
        // the returned string has "{x}" replaced.
        string description = LocalizationManager.Localize(this.description);
        description = description.Replace("{x}", tier.ToString("0"));

        return description;
    }

    public string GetDropLocationDescription()
    {
        // An empty list gives an empty string with no heading.
        if (dropLocations.Count <= 0)
        {
            return "";
        }

        // The heading comes first, then each drop location's name on its own line. If localization
        // returns null, "" is used instead so the concatenation still works.
        string str = LocalizationManager.Localize("WordLocation") ?? "";

        for (int i = 0; i < dropLocations.Count; i++)
        {
            str += "\n" + dropLocations[i].GetName();
        }


        return str;
    }

    public int GetValue()
    {
        // The tier indexes a 0-based table, so tier 1 reads entry 0. For example, multiplier 1.5
        // with entry 40 gives 60. RoundToInt rounds .5 to the even number, and tier 0 or a tier
        // past the table's length throws an index error.
        return Mathf.RoundToInt(baseValueMultiplier * Singleton<ItemDatabase>.Instance.baseItemValuesPerTier[tier - 1]);
    }

    /// <summary>
    /// Returns the guild-upgrade drop bonus for the item's weapon, armor or utility group, or for
    /// materials that bonus plus 0.20; subtypes not listed keep 0.
    /// </summary>
    public float GetSpecificTypeDropChance()
    {
        float specificTypeDropChance = 0f;

        // Grouped case labels fall through to one shared body, so each of the seven weapon
        // subtypes reads the same "weapondroprate" bonus.
        switch (subItemType)
        {
            case SubItemType.Sword:
            case SubItemType.Katana:
            case SubItemType.Dagger:
            case SubItemType.Club:
            case SubItemType.Staff:
            case SubItemType.Lance:
            case SubItemType.Axe:
                {
                    specificTypeDropChance = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("weapondroprate");
                    break;
                }
            case SubItemType.LightArmorBody:
            case SubItemType.MediumArmorBody:
            case SubItemType.HeavyArmorBody:
            case SubItemType.LightArmorHead:
            case SubItemType.MediumArmorHead:
            case SubItemType.HeavyArmorHead:
            case SubItemType.LightArmorHands:
            case SubItemType.MediumArmorHands:
            case SubItemType.HeavyArmorHands:
            case SubItemType.LightArmorFeet:
            case SubItemType.MediumArmorFeet:
            case SubItemType.HeavyArmorFeet:
                {
                    specificTypeDropChance = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("armordroprate");
                    break;
                }
            case SubItemType.RegenerationPotion:
            case SubItemType.RejuvinationPotion:
            case SubItemType.ResurrectionPotion:
            case SubItemType.RestorationPotion:
            case SubItemType.ThievesTools:
                {
                    specificTypeDropChance = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("utilitydroprate");
                    break;
                }
        }

        // Materials get 0.20 on top of the "materialdroprate" bonus.
        if (itemType == ItemType.Material)
        {
            // For example, a "materialdroprate" bonus of 0.05 gives 0.25 in total. If the subtype
            // also matched a case above, that bonus is added as well.
            specificTypeDropChance += 0.20f;
            specificTypeDropChance += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("materialdroprate");
        }

        return specificTypeDropChance;
    }
}
