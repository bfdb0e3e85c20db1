using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class J06EquipmentRulesTests
{
    static EquipItemObject Make(string itemID)
    {
        return Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(Singleton<ItemDatabase>.Instance.GetEquipItemInfo(itemID));
    }

    [Fact]
    public void StatTotalsAddTierScaledGearAndPerksThenClampAndCountTowardEP()
    {
        Character hero = J05RosterCharacterTests.NewGameWithGuildHouse();
        StatInfo attack = Singleton<StatDatabase>.Instance.GetStat("meleeattack");
        hero.RemoveEquipment(0);
        float bare = hero.GetTotalStatFloat("meleeattack");

        // A tier 2 sword gives its base stat times the tier.
        hero.EquipEquipment(Make("sword2"));
        Assert.Equal(bare + 10f, hero.GetTotalStatFloat("meleeattack"));

        // A bonus adds on its stat's scale: melee speed, a percent a tier, not a whole 100%
        // (that would cut every delay to a hundredth and the EP would soar).
        int plainEP = hero.GetTotalExpeditionPoints();
        EquipItemObject quick = Make("sword2");
        quick.SetStatsOnEquip(new List<StatBonusOnItem> { new StatBonusOnItem { statID = "meleespeedbonus", statRoll = 1f } });
        hero.EquipEquipment(quick);
        Assert.Equal(0.02f, hero.GetTotalStatFloat("meleespeedbonus"), 3);
        Assert.InRange(hero.GetTotalExpeditionPoints(), plainEP, plainEP * 1.1);

        // A per-level perk adds its amount times the level; a per-sword perk then raises the
        // total by its amount for each sword worn.
        PerkInfo perLevel = Singleton<SkillDatabase>.Instance.GetPerk("swords1");
        perLevel.statsToUpgrade.Add(attack);
        perLevel.perCharacterLevel = true;
        perLevel.statUpgradeAmount = 2f;
        PerkInfo perSword = Singleton<SkillDatabase>.Instance.GetPerk("swords2");
        perSword.statsToUpgrade.Add(attack);
        perSword.perSubType = SubItemType.Sword;
        perSword.statUpgradeAmount = 0.5f;
        hero.equippedPerkIDs[2] = "swords1";
        hero.equippedPerkIDs[3] = "swords2";
        hero.UpdateStats();
        float total = (bare + 10f + 2f * hero.GetSkillLevel("level")) * 1.5f;
        Assert.Equal(total, hero.GetTotalStatFloat("meleeattack"), 3);

        // The stat's maximum caps the total, and the expedition points (from the stat and the
        // abilities it powers) follow the capped value.
        int ep = hero.GetTotalExpeditionPoints();
        attack.maxAmount = 12f;
        hero.UpdateStats();
        Assert.Equal(12f, hero.GetTotalStatFloat("meleeattack"));
        Assert.True(hero.GetTotalExpeditionPoints() <= ep - (Mathf.RoundToInt(total) - 12));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }

    [Fact]
    public void EquipRulesFollowSkillRequirementsAscendsAndEquipBestTypes()
    {
        Character hero = J05RosterCharacterTests.NewGameWithGuildHouse();
        // Tier 2 needs item lore 20: refused at level 1, allowed at 20 or once the skill is ascended.
        EquipItemObject sword2 = Make("sword2");
        Assert.False(sword2.MeetsRequirementsToEquip(hero));
        hero.SetSkillLevel("itemlore", 20);
        Assert.True(sword2.MeetsRequirementsToEquip(hero));
        hero.SetSkillLevel("itemlore", 1);
        hero.skillAscends["itemlore"] = 1;
        Assert.True(sword2.MeetsRequirementsToEquip(hero));

        // The candidates for a slot are the usable items of that slot; equip best also drops the
        // types switched off in the character's settings.
        Inventory inventory = Singleton<SaveFile>.Instance.inventory;
        EquipItemObject sword = Make("sword1");
        inventory.AddItem(sword, 1);
        inventory.AddItem(Make("shield1"), 1);
        GameRun.Run("call MenuManager GoToMenu EquipmentMenu", "seconds 1");
        InventoryMenu menu = GameRun.Find<InventoryMenuManager>().leftInventoryMenu;
        hero.RemoveEquipBestEquipTypes(new List<int> { (int)SubItemType.Sword });
        Assert.Equal(new[] { sword }, menu.GetEquippableItemsOfSlot(hero, EquipSlot.Weapon, false));
        Assert.Empty(menu.GetEquippableItemsOfSlot(hero, EquipSlot.Weapon, true));
        hero.ResetEquipBestEquipTypes();
        Assert.Equal(new[] { sword }, menu.GetEquippableItemsOfSlot(hero, EquipSlot.Weapon, true));
        Assert.Equal(0, ConsolePlayer.ExceptionCount);
    }
}
