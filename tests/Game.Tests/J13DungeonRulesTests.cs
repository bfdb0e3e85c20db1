using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J13DungeonRulesTests
{
    private static Character Monster(string id)
    {
        return Singleton<CharacterMaker>.Instance.CreateMonster(Singleton<CharacterMaker>.Instance.GetMonsterRace(id), 0);
    }

    [Fact]
    public void DefenceHalvesDamagePerWholeAttackAndHidingLowersTheHitChance()
    {
        GameRun.StartGame();
        Character bat = Monster("bat");
        // Each whole multiple of the attack in defence halves the damage; below one, none.
        Assert.Equal(100, bat.GetDefenseCalculation(100, 99));
        Assert.Equal(50, bat.GetDefenseCalculation(100, 150));
        Assert.Equal(25, bat.GetDefenseCalculation(100, 250));

        AbilityInfo punch = Singleton<AbilityDatabase>.Instance.GetAbility("punch");
        Character hedgehog = Monster("hedgehog");
        float hit = Singleton<AbilityDatabase>.Instance.CalculateHitChance(punch, hedgehog, bat);
        Assert.InRange(hit, 0.05f, 0.99f);
        bat.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("hidden"), 0f);
        Assert.True(Singleton<AbilityDatabase>.Instance.CalculateHitChance(punch, hedgehog, bat) < hit);
        // Help for an ally always lands.
        AbilityInfo heal = Singleton<AbilityDatabase>.Instance.GetAbility("heal");
        Assert.Equal(1f, Singleton<AbilityDatabase>.Instance.CalculateHitChance(heal, hedgehog, bat));
    }

    /// <summary>
    /// The boss, its chest and the abyss checkpoint are never hidden: a missed boss would leave
    /// its dungeon uncleared.
    /// </summary>
    [Fact]
    public void BossFloorEventsAreNeverHidden()
    {
        GameRun.StartGame();
        DungeonManager dungeon = Singleton<DungeonManager>.Instance;
        DungeonEventObject eventObject = Object.Instantiate(dungeon.dungeonEventObject).GetComponent<DungeonEventObject>();
        foreach (DungeonEvent bossFloorEvent in new[] { dungeon.bossEvent, dungeon.bossChest1, dungeon.abyssCheckpointEvent })
        {
            for (int i = 0; i < 10; i++)
            {
                eventObject.InitializeEventObject(bossFloorEvent);
            }
        }
        Assert.False(eventObject.IsAnInvisibleEvent());
    }

    [Fact]
    public void StatusEffectsStackToTheirCapAndFullResistanceRefusesThem()
    {
        GameRun.StartGame();
        StatusEffectInfo burn = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("burn");
        Character slime = Monster("slime");
        for (int i = 0; i < 5; i++)
        {
            slime.AddStatusEffect(burn, 0f, 1f, 1);
        }
        // Three stacks at most, whatever the number of hits that land.
        Assert.InRange(slime.GetCurrentStatusEffect("burn").currentStack, 1, 3);

        // Shed stacks on to the 20 that execute needs, and execute then hits (a slime without defence).
        MonsterInfo slimeInfo = Singleton<CharacterMaker>.Instance.GetMonsterRace("slime");
        slimeInfo.physicalDefenseScale = 0f;
        slime = Singleton<CharacterMaker>.Instance.CreateMonster(slimeInfo, 60);
        StatusEffectInfo shed = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("shed");
        for (int i = 0; i < 40; i++)
        {
            slime.AddStatusEffect(shed, 0f, 1f, 1);
        }
        Assert.Equal(20, slime.GetCurrentStatusEffect("shed").currentStack);
        List<CharacterCard> cards = GameRun.Find<BattleManager>().dungeoningCharacterCards;
        Character hedgehog = Singleton<CharacterMaker>.Instance.CreateMonster(Singleton<CharacterMaker>.Instance.GetMonsterRace("hedgehog"), 60);
        Singleton<DungeonManager>.Instance.SetCurrentDungeon(Singleton<DungeonManager>.Instance.GetDungeon("dungeon1"));
        cards[0].InitializeCard(hedgehog, 0);
        cards[1].InitializeCard(slime, 1);
        int whole = slime.lifeCurrent + slime.barrierCurrent;
        AbilityInfo execute = Singleton<AbilityDatabase>.Instance.GetAbility("execute");
        for (int i = 0; i < 20 && slime.lifeCurrent + slime.barrierCurrent == whole; i++)
        {
            Singleton<AbilityDatabase>.Instance.UseAbility(execute, 0f, cards[0], cards[1]);
        }
        // A tenth of half the maximum life and barrier, about a twentieth; short of 20 stacks it deals 1.
        Assert.True(whole - slime.lifeCurrent - slime.barrierCurrent >= whole / 40);

        // A holder of purplemagic5 can put a stat-down on the foe it hits.
        hedgehog.equippedPerkIDs.Add("purplemagic5");
        AbilityInfo punch = Singleton<AbilityDatabase>.Instance.GetAbility("punch");
        string[] statDowns = { "weak", "vulnerable", "slow" };
        for (int i = 0; i < 400 && !statDowns.Any(slime.HasStatusEffect); i++)
        {
            slime.lifeCurrent = whole;
            Singleton<AbilityDatabase>.Instance.UseAbility(punch, 0f, cards[0], cards[1]);
        }
        Assert.Contains(statDowns, slime.HasStatusEffect);

        MonsterInfo batInfo = Singleton<CharacterMaker>.Instance.GetMonsterRace("bat");
        batInfo.ailmentResistanceScale = 1f;
        Character bat = Monster("bat");
        Assert.False(bat.AddStatusEffect(burn, 0f, 1f, 1));
        Assert.False(bat.HasStatusEffect("burn"));
        // Help is never resisted.
        Assert.True(bat.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("haste"), 0f));
    }

    [Fact]
    public void DamageNumbersEndThemselvesSoTheHundredthStillShowsAndNoneStays()
    {
        GameRun.StartGame();
        BattleManager battle = GameRun.Find<BattleManager>();
        // A number's clip ends it after a second, back to its hidden pool: with a hit every ten
        // frames a few show at once, far below the effect limit, however many hits come.
        for (int i = 0; i < 99; i++)
        {
            battle.CreateNumberDisplay(7, battle.transform, DisplayNumberType.Damage);
            GameRun.Run("frames 10");
        }
        int shown = Object.FindObjectsOfType<DisplayPopupNumber>().Length;
        battle.CreateNumberDisplay(7, battle.transform, DisplayNumberType.Damage);
        Assert.Equal(shown + 1, Object.FindObjectsOfType<DisplayPopupNumber>().Length);
        GameRun.Run("seconds 2");
        Assert.Empty(Object.FindObjectsOfType<DisplayPopupNumber>());
    }

    [Fact]
    public void DropsFollowTheWorldRateAndTheLootFilterSellsFilteredRarities()
    {
        GameRun.StartGame();
        DungeonInfo cave = GameRun.Find<DungeonManager>().GetDungeon("dungeon1");
        Singleton<SaveFile>.Instance.worldDropRate = 0f;
        Assert.Empty(cave.GetDroppableItems(5f));
        Singleton<SaveFile>.Instance.worldDropRate = 100f;
        Assert.Equal(cave.itemDropList.droppableItems.Count, cave.GetDroppableItems(0f).Count);
        // Materials drop with 0.20 more on top of the guild's material bonus (none yet).
        ItemInfo ore = cave.itemDropList.droppableItems.Find(drop => drop.itemInfo.itemType == ItemType.Material).itemInfo;
        Assert.Equal(0.2f, ore.GetSpecificTypeDropChance(), 3);

        EquipItemInfo sword = (EquipItemInfo)cave.itemDropList.droppableItems.Find(drop => drop.itemInfo.itemType == ItemType.Equipment).itemInfo;
        EquipItemObject common = Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(sword);
        LootFilterOptions filter = Singleton<SaveFile>.Instance.lootFilterOptions;
        Assert.False(Singleton<SaveFile>.Instance.CheckEquipFilter(common));
        filter.SetRarityFilter("common", true);
        Assert.True(Singleton<SaveFile>.Instance.CheckEquipFilter(common));
    }

    [Fact]
    public void ExperienceCurvesRiseWithTheLevel()
    {
        GameRun.StartGame();
        SkillInfo swords = Singleton<SkillDatabase>.Instance.GetSkill("swords");
        Assert.Equal(480, swords.GetExpNeeded(10));
        Assert.Equal(8000, swords.GetExpNeeded(100));
        Assert.Equal(10, Singleton<SkillDatabase>.Instance.GetSkill("level").GetExpNeeded(50));

        // Dungeon mastery: level L needs 50 (L + 1); what is left over carries into the next.
        DungeonManager dungeons = GameRun.Find<DungeonManager>();
        Assert.Equal(50, dungeons.GetDungeonExpNeeded("dungeon1"));
        dungeons.GainDungeonExp("dungeon1", ExpGainAmountType.Normal, 60);
        Assert.Equal(1, dungeons.GetDungeonLevel("dungeon1"));
        Assert.Equal(10, dungeons.GetDungeonExp("dungeon1"));
        Assert.Equal(100, dungeons.GetDungeonExpNeeded("dungeon1"));

        // A large grant, as an expedition gives, levels several times at that need and keeps the rest.
        dungeons.GainDungeonExp("dungeon1", ExpGainAmountType.Normal, 400);
        Assert.Equal(5, dungeons.GetDungeonLevel("dungeon1"));
        Assert.Equal(10, dungeons.GetDungeonExp("dungeon1"));
    }
}
