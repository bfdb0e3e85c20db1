using UnityEngine;

/// <summary>
/// Materials, equipment (two tiers of each kind), equipment types, utilities and rarities.
/// </summary>
public static class ItemData
{
    public static void Add(GameData data)
    {
        SubItemType[] materialTypes = { SubItemType.ChromaticDust, SubItemType.GoldenAcorn, SubItemType.Ore, SubItemType.Hide, SubItemType.Leaf };
        foreach (string id in new[] { "chromaticdust", "goldenacorn", "ore", "hide", "leaf" })
        {
            ItemInfo item = GameData.Asset<ItemInfo>(id);
            item.itemID = id;
            item.displayName = id;
            item.itemType = ItemType.Material;
            item.subItemType = materialTypes[data.items.Count];
            item.tier = 1;
            item.canStack = true;
            item.baseValueMultiplier = 1f;
            data.items.Add(item);
        }

        Equip(data, "sword", EquipSlot.Weapon, SubItemType.Sword);
        Equip(data, "axe", EquipSlot.Weapon, SubItemType.Axe);
        Equip(data, "dagger", EquipSlot.Weapon, SubItemType.Dagger);
        Equip(data, "staff", EquipSlot.Weapon, SubItemType.Staff);
        Equip(data, "shield", EquipSlot.Offhand, SubItemType.Shield);
        Equip(data, "lighthead", EquipSlot.Head, SubItemType.LightArmorHead);
        Equip(data, "lightbody", EquipSlot.Body, SubItemType.LightArmorBody);
        Equip(data, "lighthands", EquipSlot.Hands, SubItemType.LightArmorHands);
        Equip(data, "lightfeet", EquipSlot.Feet, SubItemType.LightArmorFeet);
        Equip(data, "cape", EquipSlot.Back, SubItemType.QuickCape);
        Equip(data, "goldring", EquipSlot.Accessory, SubItemType.GoldRing);
        data.startingUtilities.Add(Equip(data, "restorationpotion", EquipSlot.Utility, SubItemType.RestorationPotion));
        data.startingUtilities.Add(Equip(data, "firebombs", EquipSlot.Utility, SubItemType.Firebombs, "firebomb"));
        data.startingUtilities.Add(Equip(data, "regenerationpotion", EquipSlot.Utility, SubItemType.RegenerationPotion));
        data.startingUtilities.Add(Equip(data, "icebombs", EquipSlot.Utility, SubItemType.Icebombs, "icebomb"));
        data.startingUtilities.Add(Equip(data, "throwingknives", EquipSlot.Utility, SubItemType.ThrowingKnives, "throwingknife"));
        // Thieves' tools in the loadout try the dungeon's traps and locks (the security skill).
        Equip(data, "thievestools", EquipSlot.Utility, SubItemType.ThievesTools);

        string[] rarityIDs = { "common", "uncommon", "rare", "extraordinary", "epic", "legendary" };
        for (int i = 0; i < rarityIDs.Length; i++)
        {
            data.rarities.Add(new EquipRarity
            {
                rarityID = rarityIDs[i], rarityName = rarityIDs[i], rarityColor = new Color32(255, 255, 255, 255), rarityColorTag = "<color=#FFFFFF>",
                statBonuses = i, bonusMultiplier = 1f + i * 0.1f, valueMultiplier = 1f + i, rarity = 60f / (i + 1),
                nextRarityID = i + 1 < rarityIDs.Length ? rarityIDs[i + 1] : "",
            });
        }
        data.uniqueLegendaryRarity = new EquipRarity { rarityID = "uniquelegendary", rarityName = "uniquelegendary", statBonuses = 5, bonusMultiplier = 2f, valueMultiplier = 10f };
        // The loot filter shows it as the seventh rarity; with a chance of 0 no roll gives it.
        data.rarities.Add(data.uniqueLegendaryRarity);
        data.plusModifiers.Add(new EquipPlusModifier { plusValue = 1, rarity = 20f });
        data.plusModifiers.Add(new EquipPlusModifier { plusValue = 2, rarity = 5f });
        for (int tier = 0; tier <= 14; tier++)
        {
            data.valuesPerTier.Add(10 * (tier + 1) * (tier + 1));
        }
    }

    /// <summary>
    /// An equipment type and its item in tiers 1 and 2, the first leading to the second; an
    /// offensive utility throws the ability named.
    /// </summary>
    static EquipItemInfo Equip(GameData data, string id, EquipSlot slot, SubItemType subItemType, string abilityID = null)
    {
        EquipTypeInfo equipType = GameData.Asset<EquipTypeInfo>(id + "type");
        equipType.displayName = id;
        equipType.subItemType = subItemType;
        equipType.equippableOnCharacter = true;
        equipType.gamblePrice = 100;
        // Ore upgrades and comes from tier 1, hide from tier 2.
        equipType.upgradeMaterialList = GameData.Asset<UpgradeMaterialListInfo>(id + "materials");
        equipType.upgradeMaterialList.upgradeMaterials.AddRange(new[] { data.items[2], data.items[3] });
        data.equipTypes.Add(equipType);
        EquipItemInfo next = null;
        for (int tier = 2; tier >= 1; tier--)
        {
            EquipItemInfo equip = GameData.Asset<EquipItemInfo>(id + tier);
            equip.itemID = id + tier;
            equip.displayName = id;
            equip.itemType = ItemType.Equipment;
            equip.subItemType = subItemType;
            equip.equipSlot = slot;
            equip.equipType = equipType;
            equip.tier = tier;
            equip.baseValueMultiplier = 1f;
            equip.canStack = slot == EquipSlot.Utility;
            equip.nextTierEquip = next;
            // Weapons give melee attack, the rest physical defense, more at tier 2, which asks for
            // item lore 20: a new character can't use it. A utility holds three uses, ten seconds
            // apart (less at a better rarity), of an effect of ten a tier: a potion's regeneration
            // a second, or a throw's extra power in thousandths.
            if (slot != EquipSlot.Utility)
            {
                equip.equipBaseStats.Add(new EquipBaseStat { stat = data.stats[slot == EquipSlot.Weapon ? 8 : 18], statAmount = 5f, multipliesByTier = true });
            }
            // A weapon swings every two seconds, as a bare hand does.
            if (slot == EquipSlot.Weapon)
            {
                equip.equipBaseStats.Add(new EquipBaseStat { stat = data.stats.Find(stat => stat.statID == "meleedelay"), statAmount = 2f });
            }
            else
            {
                equip.equipBaseStats.Add(new EquipBaseStat { stat = data.potionStats.Find(stat => stat.statID == "uses"), statAmount = 3f });
                equip.equipBaseStats.Add(new EquipBaseStat { stat = data.potionStats.Find(stat => stat.statID == "cooldowntime"), statAmount = 10f, decreasedByQuality = true });
                equip.equipBaseStats.Add(new EquipBaseStat { stat = data.potionStats.Find(stat => stat.statID == "itemeffectiveness"), statAmount = 10f, multipliesByTier = true });
                equip.abilityOnEquip = data.abilities.Find(ability => ability.abilityID == abilityID);
            }
            // A weapon first asks for its own skill, the one its use trains (the code reads the
            // first requirement as the weapon's skill).
            if (slot == EquipSlot.Weapon)
            {
                equip.skillRequirements.Add(new SkillRequirement { requiredSkill = data.skills.Find(skill => skill.skillID == (id == "staff" ? "staves" : id + "s")), requiredAmount = 1 });
            }
            if (tier == 2)
            {
                equip.skillRequirements.Add(new SkillRequirement { requiredSkill = data.skills[20], requiredAmount = 20 });
            }
            data.equipment.Add(equip);
            next = equip;
        }
        return next;
    }
}
