/*
 * Models one combatant, whether adventurer, ally or monster, and owns its skills, equipment,
 * perks, status effects, life, barrier and lifetime statistics. Most combat values are read from
 * statAmountsWithEquipBonuses. UpdateStats rebuilds that dictionary in a fixed order from the
 * skill, stat, race, item, guild and god databases, so any change to skills, gear or perks must be
 * followed by UpdateStats. The equip and perk-slot methods call it themselves, while status
 * changes only set isStatDirty for Update to consume. A new character needs characterType and
 * characterRaceID set before SetUpCharacter, which builds levels, runs UpdateStats and only then
 * fills life and barrier. In battle, TakeDamage drains barrier before life and calls KillCharacter
 * at zero, the DataAdd methods feed personal and guild counters, and SaveToXml and LoadFromXml
 * persist the character, with loading ending in UpdateStats.
 */
using UnityEngine;
using Assets.SimpleLocalization.Scripts;
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using Sirenix.Utilities;
using Unity.VisualScripting;

/// <summary>
/// Persisted through IXml by SaveToXml and LoadFromXml; characterType decides which branches of
/// setup, stat building, exp gain and data tracking apply to an instance.
/// </summary>
public class Character : IXml
{
    public string characterName;
    public int characterID;
    public string characterNotes = "";

    /// <summary>
    /// Per-stat base values: database base amounts plus skill-level increases, race per-level life
    /// and barrier, and monster scaling; cleared and refilled by every UpdateStats.
    /// </summary>
    public Dictionary<string, float> statAmounts;
    /// <summary>
    /// Final stat values read by GetTotalStatFloat and GetTotalStatInt; built from statAmounts plus
    /// equipment and perks, then adjusted step by step in UpdateStats and finally clamped to each
    /// stat's minimum and maximum.
    /// </summary>
    public Dictionary<string, float> statAmountsWithEquipBonuses;
    /// <summary>
    /// Keyed by skill ID, including "level"; for non-monsters the "level" entry is derived by
    /// RecalculateLevel from the other entries rather than gained directly.
    /// </summary>
    public Dictionary<string, int> skillLevels;
    /// <summary>
    /// Exp gathered toward each skill's next level; for "level" on non-monsters RecalculateLevel
    /// overwrites it with the remainder of the level sum.
    /// </summary>
    public Dictionary<string, int> skillExps;
    /// <summary>
    /// Exp multiplier per skill, 1.0 plus the race bonusExpRate; only UpdateStats fills it, and
    /// GetClampedBoostedEXPAmount reads it with the indexer, so UpdateStats must have run before
    /// exp is gained on a non-level skill.
    /// </summary>
    public Dictionary<string, float> skillExpBonuses;
    /// <summary>
    /// Times each skill has been ascended; RecalculateLevel counts each ascension as a block of
    /// levels and GetAscendancyLevel sums them for god bonuses.
    /// </summary>
    public Dictionary<string, int> skillAscends;
    /// <summary>
    /// Skill IDs that AscendSkill refuses to ascend; maintained without duplicates by SetSkillLock.
    /// </summary>
    public List<string> skillLocks;
    public string characterRaceID;
    /// <summary>
    /// TakeDamage takes damage from barrierCurrent first and only the overflow from lifeCurrent;
    /// both are reset to full from totals by SetLifeToFull and SetBarrierToFull.
    /// </summary>
    public int lifeCurrent;
    public int barrierCurrent;
    /// <summary>
    /// Starts with five "none" slots; EquipAbility grows it by five when asked for a slot past the
    /// end.
    /// </summary>
    public List<string> equippedAbilityIDs;
    /// <summary>
    /// Eight slots, null meaning empty; the slot helpers index it by EquipSlot value minus one,
    /// while GetDelayStat, GetWeaponAbility and IsUsingFists read index 0 and IsTwoHanding reads
    /// index 1.
    /// </summary>
    public List<EquipItemObject> equippedEquipment;
    /// <summary>
    /// Eight stat IDs, defaulting to "expeditionpower"; GetEquipBestStat reads them by position.
    /// </summary>
    public List<string> wearBestStats;
    /// <summary>
    /// SubItemType values stored as ints so they save as a plain list.
    /// </summary>
    public List<int> wearBestEquipTypes;
    /// <summary>
    /// Active effects; every remove path adds "okay" back when the list empties, and adding any
    /// other effect removes "okay".
    /// </summary>
    public List<CurrentStatusEffect> currentStatusEffects;
    /// <summary>
    /// Eight perk slots, "none" marking a free one; AddPerk fills the first free slot.
    /// </summary>
    public List<string> equippedPerkIDs;
    /// <summary>
    /// Rebuilt from worn unique legendaries by UpdateUniqueLegendaryEffectsEquipped during
    /// UpdateStats; HasUniqueLegendaryEffectEquipped reads this list, so until that rebuild checks
    /// see the effects from the previous update.
    /// </summary>
    public List<string> equippedUniqueLegendaryEffectIDs;
    public CharacterType characterType;

    /// <summary>
    /// Recomputed at the very end of UpdateStats from final totals, abilities and legendary
    /// effects.
    /// </summary>
    public int totalExpeditionPoints;

    //Total block chances, cached after each stat update.
    public float totalPhysicalBlockChance;
    public float totalMagicalBlockChance;

    //DATA
    public long totalDungeonTime;
    /// <summary>
    /// Lifetime counters; each DataAdd method skips monsters, adds the amount and clamps the result
    /// to between 0 and maxDataAmount.
    /// </summary>
    public long totalKills;
    public long totalDeaths;
    public long totalDamageDealt;
    public long highestDamageDealt;
    /// <summary>
    /// Reset by OnDungeonStart and divided by battle seconds in OnDungeonEndsForGood to produce one
    /// DPS entry.
    /// </summary>
    public long damageDealtThisDungeon { get; private set; }
    public long totalDamageTaken;
    public long highestDamageTaken;
    public long totalCrits;
    public long highestCrit;
    public long totalHealing;
    public long highestHeal;
    public long totalBlocks;
    public long totalDodges;
    public long totalMisses;
    public long totalStatusesGained;
    public long totalSkillLevelUps;
    public long totalSkillExp;
    public Dictionary<string, long> totalAbilityUses;

    //Overall DPS data. List is long to remove the bottom instance when it reaches a certain length.
    public List<float> dpsList;

    //Party position and appearance.
    public int partyPosition;
    /// <summary>
    /// Set only during SetUpCharacter by a random elite roll; raises the monster stat multiplier
    /// from 1.4 to 2.6 and the mastery exp on death.
    /// </summary>
    public bool isElite;
    /// <summary>
    /// Set by SetAsBoss; IsBoss also answers true for characters holding any boss perk.
    /// </summary>
    public bool isBoss;
    public int characterFaceNumber; //Index of a list of sprites.
    /// <summary>
    /// Picked from customizationColorDatabase by CreateRandomFace; only r, g and b are saved, and
    /// the three-argument Color used on load gives alpha 1.
    /// </summary>
    public Color faceColorA;
    public Color faceColorB;
    public Color faceColorC;
    public string customFaceID = "";

    /// <summary>
    /// Set by SetCard; GetRacialPerkBonus and the faekin2 path of RestoreBarrier read it, and both
    /// behave differently while it is null.
    /// </summary>
    public CharacterCard card { get; private set; }
    /// <summary>
    /// When true, UpdateStats skips the legendary-equipment achievement check.
    /// </summary>
    public bool isEPClone;

    /// <summary>
    /// Makes RestoreLife and RestoreBarrier do nothing; set only by KillCharacter and cleared by
    /// SetLifeToFull, SetLifeToOne and ResurrectAndSetLifeAndBarrierTo.
    /// </summary>
    bool isDead;

    /// <summary>
    /// Set when an effect flagged recalculatestats is added or removed; Update then runs
    /// UpdateStats once and clears it, so such effects change totals only after the next Update.
    /// </summary>
    protected bool isStatDirty;

    //Tracks hits received during a battle.
    public long timesHitThisBattle { get; private set; }

    /// <summary>
    /// Cached result of UpdateAbilitySpeedModifier, recomputed after every status add or remove.
    /// </summary>
    float abilitySpeedModifier = 1;

    /// <summary>
    /// Upper bound used by ClampLongData for every lifetime counter.
    /// </summary>
    long maxDataAmount = 999999999999999999L;

    /// <summary>
    /// Shared by every character and filled once on first access to _statdowndict.
    /// </summary>
    static Dictionary<string, string> _backingstatdowndict;

    //Maps each stat ID to the ID of the status effect that lowers it.
    static Dictionary<string, string> _statdowndict
    {
        // Built on first use from the stat database and then reused for the rest of the run; each
        // stat maps to its ID with "_down" appended, so "agility" pairs with "agility_down". A
        // duplicate stat ID in the database would make Add throw.
        get
        {
            if (_backingstatdowndict == null)
            {
                _backingstatdowndict = new Dictionary<string, string>();
                foreach (StatInfo statInfo in Singleton<StatDatabase>.Instance.statDatabaseList)
                {
                    _backingstatdowndict.Add(statInfo.statID, statInfo.statID + "_down");
                }
            }
            return _backingstatdowndict;
        }
    }

    /// <summary>
    /// Creates the collections and fixed slot counts: five ability slots, eight perk slots, eight
    /// empty equipment slots and the wear-best defaults. ResetEquipBestEquipTypes reads the item
    /// database, so that singleton must exist before any Character is constructed.
    /// </summary>
    public Character()
    {
        statAmounts = new Dictionary<string, float>();
        statAmountsWithEquipBonuses = new Dictionary<string, float>();
        skillLevels = new Dictionary<string, int>();
        skillExps = new Dictionary<string, int>();
        skillExpBonuses = new Dictionary<string, float>();
        skillAscends = new Dictionary<string, int>();
        skillLocks = new List<string>();
        equippedAbilityIDs = new List<string>();
        equippedEquipment = new List<EquipItemObject>();
        wearBestStats = new List<string>();
        wearBestEquipTypes = new List<int>();
        equippedPerkIDs = new List<string>();
        equippedUniqueLegendaryEffectIDs = new List<string>();

        currentStatusEffects = new List<CurrentStatusEffect>();
        totalAbilityUses = new Dictionary<string, long>();

        dpsList = new List<float>();

        for (int t = 0; t < 5; t++)
        {
            equippedAbilityIDs.Add("none");
        }

        for (int s = 0; s < 8; s++)
        {
            equippedPerkIDs.Add("none");
        }

        ResetEquipment();
        ResetEquipBestStats();
        ResetEquipBestEquipTypes();
    }

    /// <summary>
    /// Per skill, the number of levels one ascension is worth in RecalculateLevel: 998 minus the
    /// race's increase for that skill.
    /// </summary>
    Dictionary<string, int> _baseraceskilllevels;
    /// <summary>
    /// Per skill, the exp needed to climb from the race's starting level to 999; AscendSkill
    /// divides leftover exp by it.
    /// </summary>
    Dictionary<string, int> _skillexprequiredtoascend;
    /// <summary>
    /// Static because it does not depend on race: per skill, the total exp needed to reach each
    /// level from level 1.
    /// </summary>
    static Dictionary<string, Dictionary<int, int>> _skillexprequiredforeachlevel;

    /// <summary>
    /// Race ID the two race-dependent caches were built for; a change forces a rebuild.
    /// </summary>
    string _lastrace;
    /// <summary>
    /// Builds the race-dependent caches when missing or when characterRaceID has changed, and the
    /// race-independent cumulative table once; RecalculateLevel calls it, and AscendSkill relies on
    /// it having run.
    /// </summary>
    void CheckRacialCachedData()
    {
        if (_baseraceskilllevels == null || _lastrace != characterRaceID)
        {
            _baseraceskilllevels = new Dictionary<string, int>();
            RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);
            foreach (var skillinfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if (skillinfo.skillID == "level") continue;
                // A race increase of 4 makes the skill start at 5, so climbing to 999 is 994
                // levels, which is 998 minus 4; only the first matching race increase is used.
                int total = 998;

                foreach (var skillincrease in race.skillIncreases)
                {
                    if (skillincrease.skillThatIncreases.skillID == skillinfo.skillID)
                    {
                        total -= skillincrease.increaseAmount;
                        break;
                    }
                }

                _baseraceskilllevels.Add(skillinfo.skillID, total);
            }
        }

        if (_skillexprequiredtoascend == null || _lastrace != characterRaceID)
        {
            _skillexprequiredtoascend = new Dictionary<string, int>();
            RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);
            foreach (var skillinfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if (skillinfo.skillID == "level") continue;
                // Starting level of the skill for this race: 1 plus the race increase, matching
                // what SetUpCharacter gives an adventurer.
                int skillBonus = 1;
                foreach (var skillincrease in race.skillIncreases)
                {
                    if (skillincrease.skillThatIncreases.skillID == skillinfo.skillID)
                    {
                        skillBonus += skillincrease.increaseAmount;
                        break;
                    }
                }

                int total = 0;
                // Adds the exp cost of each level-up from the starting level through 998; with a
                // starting level of 5 that sums GetExpNeeded(5) to GetExpNeeded(998).
                for (int i = skillBonus; i < 999; i++)
                {
                    total += skillinfo.GetExpNeeded(i);
                }

                _skillexprequiredtoascend.Add(skillinfo.skillID, total);
            }
        }

        if (_skillexprequiredforeachlevel == null)
        {
            _skillexprequiredforeachlevel = new Dictionary<string, Dictionary<int, int>>();
            foreach (var skillinfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if (skillinfo.skillID == "level") continue;

                var leveltotalreq = new Dictionary<int, int>();
                // Level 1 needs no exp; each later level adds the cost of the step below it. If
                // GetExpNeeded(1) is 100 and GetExpNeeded(2) is 150, level 2 maps to 100 and level
                // 3 to 250.
                leveltotalreq.Add(1, 0);
                for (int i = 2; i <= skillinfo.maxLevel; i++)
                {
                    int past = leveltotalreq[i - 1];
                    leveltotalreq.Add(i, skillinfo.GetExpNeeded(i - 1) + past);
                }

                _skillexprequiredforeachlevel.Add(skillinfo.skillID, leveltotalreq);
            }
        }

        // Recorded after both caches so the next call with the same race skips the rebuild.
        _lastrace = characterRaceID;
    }

    /// <summary>
    /// Restores exactly eight empty slots; LoadEquipment relies on this before writing items by
    /// index.
    /// </summary>
    void ResetEquipment()
    {
        equippedEquipment.Clear();
        for (int i = 0; i < 8; i++)
        {
            equippedEquipment.Add(null);
        }
    }

    //overrideLevel, when above 0, sets the character's level directly.
    public void SetUpCharacter(int overrideLevel = 0)
    {
        skillLevels.Clear();
        skillAscends.Clear();

        // Monsters start every skill at 0, so only their race increases decide their levels,
        // "level" included.
        int startingValue = 1;
        if (characterType == CharacterType.Monster)
            startingValue = 0;

        foreach (var skillInfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
        {
            skillLevels.Add(skillInfo.skillID, startingValue);
        }

        if (characterRaceID != "")
        {
            foreach (var skillincrease in Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).skillIncreases)
            {
                skillLevels[skillincrease.skillThatIncreases.skillID] += skillincrease.increaseAmount;
            }
            //Deal with the Monster Rank.
            if (characterType == CharacterType.Monster && Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy)
            {
                if (UnityEngine.Random.value <= Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat("elitespawnrate"))
                {
                    isElite = true;
                    AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("elite"), 0, 1, 1);
                    skillLevels["level"] = Mathf.Clamp((skillLevels["level"] * 2f).ToRoundedCappedInt(), 1, Singleton<CharacterMaker>.Instance.MaxLevel);
                }
            }
        }

        // Applied after elite doubling, so a positive override replaces it; for adventurers and
        // allies RecalculateLevel in the following UpdateStats recomputes "level" anyway, so the
        // override holds only for monsters.
        if (overrideLevel > 0)
            SetSkillLevel("level", overrideLevel);
        UpdateRacePerks(false);
        // Added before starting gear; any later non-"okay" effect removes it again.
        AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("okay"), 0, 1, 1); // Start off healthy!
        // Allies and monsters receive starting abilities and equipment here; ApplyStartingStuff
        // ends with its own UpdateStats, which the next line repeats.
        if (characterType != CharacterType.Adventurer)
        {
            ApplyStartingStuff();
        }
        UpdateStats();
        SetLifeToFull();
        SetBarrierToFull();
    }

    /// <summary>
    /// Only monsters gain perks here: their race's starting perks, then random endless-dungeon
    /// perks when CanRandomizeAbilities allows. AddPerk skips perks already held and stops once all
    /// eight slots are taken, so extra perks are dropped. With resetstats the totals are rebuilt
    /// and life and barrier refilled.
    /// </summary>
    public void UpdateRacePerks(bool resetstats)
    {
        if (characterType == CharacterType.Monster)
        {
            //Deal with the monsters' starting perks.
            RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);
            for (int i = 0; i < race.startingPerks.Count; i++)
            {
                AddPerk(race.startingPerks[i].perkID);
            }

            if (CanRandomizeAbilities())
            {
                List<PerkInfo> randomlists = new List<PerkInfo>();
                randomlists = Singleton<DungeonManager>.Instance.GetRandomEndlessDungeonPerks();

                for (int i = 0; i < randomlists.Count; i++)
                {
                    AddPerk(randomlists[i].perkID);
                }
            }
        }

        if (resetstats)
        {
            UpdateStats();
            SetLifeToFull();
            SetBarrierToFull();
        }
    }

    public void SetAsBoss()
    {
        isBoss = true;
    }

    /// <summary>
    /// Must be called regularly by the owner for deferred recomputes from status effects to take
    /// effect.
    /// </summary>
    public void Update()
    {
        if (isStatDirty)
        {
            UpdateStats();
            isStatDirty = false;
        }
    }

    /// <summary>
    /// Rebuilds skill exp bonuses, base stats and final totals from scratch. The order matters:
    /// flat sources are summed first, then multipliers, percent perks, god bonuses, derived
    /// conversions, status reductions, and the final clamp, with expedition points computed last
    /// from the clamped values.
    /// </summary>
    public void UpdateStats()
    {
        //Clear and repopulate the exp bonuses dictionary. It is used when monsters
        //get defeated and gain exp.
        //Recalculate levels as procedurally as possible based on total sum of skill
        //levels.
        skillExpBonuses.Clear();
        statAmounts.Clear();
        statAmountsWithEquipBonuses.Clear();
        // Clamps skills before RecalculateLevel so the level sum uses values between 1 and 999.
        CapSkills();
        RecalculateLevel();

        foreach (var skillInfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
        {
            // Every skill, "level" included, starts at a multiplier of 1.0 before race bonuses are
            // added.
            skillExpBonuses.Add(skillInfo.skillID, 1.0f);
        }
        foreach (var skillincrease in Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).skillIncreases)
        {
            // A race bonusExpRate of 0.25 turns the skill's multiplier into 1.25.
            skillExpBonuses[skillincrease.skillThatIncreases.skillID] += skillincrease.bonusExpRate;
        }

        foreach (var statInfo in Singleton<StatDatabase>.Instance.statDatabaseList)
        {
            // Every database stat gets a key here, which the later steps index directly.
            statAmounts.Add(statInfo.statID, statInfo.baseAmount);
        }
        foreach (var skillInfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
        {
            foreach (var statincrease in skillInfo.statIncreases)
            {
                // Per-level increase times skill level; an increase of 2 per level at skill 50
                // adds 100. The true flag inserts any missing skill at its race starting level,
                // but that call still returns 0, so the skill adds nothing on this pass.
                statAmounts[statincrease.statThatIncreases.statID] += statincrease.increaseAmountPerLevel * GetSkillLevel(skillInfo.skillID, true);
            }
        }

        if (characterRaceID != "")
        {
            // Race life and barrier per level scale with "level"; 10 life per level at level 30
            // adds 300.
            statAmounts["maximumlife"] += Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).maximumLifePerLevel * skillLevels["level"];
            statAmounts["maximumbarrier"] += Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).maximumBarrierPerLevel * skillLevels["level"];
        }

        // Monster stats grow with the scaled level, the race scale, the elite multiplier and the
        // world strength. A normal monster at level 50 with a life scale of 1 and strength 1 gains
        // 16 × 50 × 1.4 = 1120 life.
        if (characterType == CharacterType.Monster)
        {
            MonsterInfo monster = Singleton<CharacterMaker>.Instance.GetMonsterRace(characterRaceID);

            int worldLevel = GetScaledLevel(skillLevels["level"]);
            float eliteModifier = isElite ? 2.6f : 1.4f; // Elites get an additional multiplier on top of their stats.
            float worldMonsterStrength = Singleton<SaveFile>.Instance.worldMonsterStrength;

            // Reduce monster base life and barrier by the ascendancy bonus; both stay at least 1.
            int lessMonsterLifeBarrier = Singleton<GodsManager>.Instance.GetTotalAscendancyStatBonus("goddeath", "lessmonsterlifebarrier").ToRoundedCappedInt();

            statAmounts["maximumlife"] += 16 * worldLevel * monster.maximumLifeScale * eliteModifier * worldMonsterStrength;
            statAmounts["maximumlife"] -= lessMonsterLifeBarrier;
            // Clamped to at least 1 so the reduction can never leave a monster with zero or
            // negative maximum life.
            statAmounts["maximumlife"] = Mathf.Clamp(statAmounts["maximumlife"], 1, 1e+19f);

            statAmounts["maximumbarrier"] += 16 * worldLevel * monster.maximumBarrierScale * eliteModifier * worldMonsterStrength; ;
            statAmounts["maximumbarrier"] -= lessMonsterLifeBarrier;
            statAmounts["maximumbarrier"] = Mathf.Clamp(statAmounts["maximumbarrier"], 1, 1e+19f);

            statAmounts["meleeattack"] += 3 * worldLevel * monster.meleeAttackScale * eliteModifier * worldMonsterStrength;
            statAmounts["meleeaccuracy"] += 5 * worldLevel * monster.meleeAccuracyScale * eliteModifier * worldMonsterStrength;
            // Crit chances grow with level and elite status but, unlike the other scaled stats,
            // not with world monster strength.
            statAmounts["meleecritchance"] += 0.0025f * worldLevel * monster.meleeCritChanceScale * eliteModifier;
            statAmounts["meleespeedbonus"] += 0.0025f * worldLevel * monster.meleeSpeedBonusScale * eliteModifier * worldMonsterStrength;
            statAmounts["magicpower"] += 3 * worldLevel * monster.magicPowerScale * eliteModifier * worldMonsterStrength;
            statAmounts["magicaccuracy"] += 5 * worldLevel * monster.magicAccuracyScale * eliteModifier * worldMonsterStrength;
            statAmounts["magicspeedbonus"] += 0.0025f * worldLevel * monster.magicSpeedBonusScale * eliteModifier * worldMonsterStrength;
            statAmounts["magiccritchance"] += 0.0025f * worldLevel * monster.magicCritChanceScale * eliteModifier;
            statAmounts["agility"] += 4 * worldLevel * monster.agilityScale * eliteModifier * worldMonsterStrength;
            statAmounts["physicaldefense"] += 4 * worldLevel * monster.physicalDefenseScale * eliteModifier * worldMonsterStrength;
            statAmounts["magicaldefense"] += 4 * worldLevel * monster.magicalDefenseScale * eliteModifier * worldMonsterStrength;
            statAmounts["lifesteal"] += 5 * worldLevel * monster.lifeStealScale * eliteModifier * worldMonsterStrength;
            statAmounts["barriersteal"] += 5 * worldLevel * monster.barrierStealScale * eliteModifier * worldMonsterStrength;
            // Monster thorns and reflect are forced to 0, and the two resistances are replaced
            // outright by the race's scale values instead of added to.
            statAmounts["thorns"] = 0;
            statAmounts["reflect"] = 0;

            statAmounts["ailmentresistance"] = monster.ailmentResistanceScale;
            statAmounts["controlresistance"] = monster.controlResistanceScale;
        }

        //Apply several bonuses.
        if (HasPerkEquipped("level5", false))
        {
            float bonus = 0.1f;

            foreach (StatIncrease statIncrease in Singleton<SkillDatabase>.Instance.GetSkill("level").statIncreases)
            {
                statAmounts[statIncrease.statThatIncreases.statID] = statAmounts[statIncrease.statThatIncreases.statID] * (1 + bonus);
            }
            statAmounts["maximumlife"] *= 1 + bonus;
            statAmounts["maximumbarrier"] *= 1 + bonus;
        }

        // Refreshes the list read by all later HasUniqueLegendaryEffectEquipped checks, including
        // those made inside HasPerkEquipped.
        UpdateUniqueLegendaryEffectsEquipped();

        //Add bonus stats from equipment and perks. Adventurers also get guild upgrade bonuses.
        foreach (StatInfo statInfo in Singleton<StatDatabase>.Instance.statDatabaseList)
        {
            string statID = statInfo.statID;
            // Base value plus all equipment stats plus flat and per-level perk bonuses.
            float statToCheck = statAmounts[statID] + GetStatFromAllEquipment(statID) + GetStatPerLevelFromEquippedPerks(statID);

            if (IsAdventurer())
            {
                // Adventurers and allies multiply the sum by the guild upgrade factor and then add
                // the defeated-monster bonus; 100 with a factor of 1.1 and a bonus of 5 becomes
                // 115.
                statToCheck = statToCheck * Singleton<GuildManager>.Instance.GetStatBonusFromGuildUpgrades(statID) + Singleton<GuildManager>.Instance.GetStatUpgradeFromDefeatedMonsters(statID);
            }

            statAmountsWithEquipBonuses.Add(statID, statToCheck);
        }

        // Each worn armor piece multiplies defense by a share of its armor mastery.
        statAmountsWithEquipBonuses["physicaldefense"] = AddArmorBonuses(statAmountsWithEquipBonuses["physicaldefense"]);
        statAmountsWithEquipBonuses["magicaldefense"] = AddArmorBonuses(statAmountsWithEquipBonuses["magicaldefense"]);

        // Block Healer - GainBlockChanceAsLifeAndBarrier
        if (HasUniqueLegendaryEffectEquipped("GainBlockChanceAsLifeAndBarrier"))
        {
            // Half of each block chance moves into the life or barrier bonus before those bonuses
            // are applied below.
            float block = statAmountsWithEquipBonuses["physicalblockchance"] * 0.5f;
            statAmountsWithEquipBonuses["lifebonus"] += block;
            float blockMagic = statAmountsWithEquipBonuses["magicalblockchance"] * 0.5f;
            statAmountsWithEquipBonuses["barrierbonus"] += blockMagic;
        }

        //Apply life and barrier bonus to maximumlife and maximumbarrier.
        float lifeBonus = 1 + statAmountsWithEquipBonuses["lifebonus"];
        statAmountsWithEquipBonuses["maximumlife"] = statAmountsWithEquipBonuses["maximumlife"] * lifeBonus;
        float barrierBonus = 1 + statAmountsWithEquipBonuses["barrierbonus"];
        statAmountsWithEquipBonuses["maximumbarrier"] = statAmountsWithEquipBonuses["maximumbarrier"] * barrierBonus;

        // Replaces whatever equipment and perks summed for meleedelay with the weapon's own delay,
        // or 2 when no weapon is worn.
        statAmountsWithEquipBonuses["meleedelay"] = GetDelayStat();

        //Apply perks that are a percent of a total amount stat.
        foreach (var statInfo in Singleton<StatDatabase>.Instance.statDatabaseList)
        {
            // Percent perks use the total reached so far; a perk giving 0.05 per matching item,
            // with three items worn and a stat of 200, adds 30.
            float perkBonus = GetStatPerEquipTypeFromEquippedPerks(statInfo.statID, statAmountsWithEquipBonuses[statInfo.statID]);
            float armorBonus = GetStatPerArmorTypeFromEquippedPerks(statInfo.statID, statAmountsWithEquipBonuses[statInfo.statID]);
            statAmountsWithEquipBonuses[statInfo.statID] += perkBonus + armorBonus;
        }

        //Add bonus from total number of ascendancies spent, modified by Gods.
        if (characterType != CharacterType.Monster)
        {
            // Non-monsters gain each god's upgraded stat plus its per-ascendancy bonus times total
            // ascensions; lessmonsterlifebarrier is skipped here because it lowers monster life
            // and barrier in the monster branch.
            int ascendancyLevel = GetAscendancyLevel();
            for (int i = 0; i < Singleton<GodsManager>.Instance.godDatabaseList.Count; i++)
            {
                GodInfo god = Singleton<GodsManager>.Instance.godDatabaseList[i];
                for (int j = 0; j < god.statUpgrades.Count; j++)
                {
                    StatInfo stat = god.statUpgrades[j].stat;
                    if (stat.statID == "lessmonsterlifebarrier")
                        continue;
                    float statFromGods = Singleton<GodsManager>.Instance.GetTotalUpgradedStat(god.godID, stat.statID);
                    float ascendancyPerLevelFromGods = Singleton<GodsManager>.Instance.GetTotalAscendancyStatBonus(god.godID, stat.statID);
                    statAmountsWithEquipBonuses[stat.statID] += statFromGods + (ascendancyPerLevelFromGods * (float)ascendancyLevel);
                }
            }
        }

        //These perks add bonuses based on current total stats, so they go at the end.
        if (HasPerkEquipped("redmagic4", false))
        {
            // Adds a quarter of current maximum barrier to magic power.
            float increase = statAmountsWithEquipBonuses["maximumbarrier"] * 0.25f;
            statAmountsWithEquipBonuses["magicpower"] += increase;
        }

        //Block chance over the stat's maximum multiplies the matching defense.
        if (statAmountsWithEquipBonuses["physicalblockchance"] > Singleton<StatDatabase>.Instance.GetStat("physicalblockchance").maxAmount)
        {
            // Block chance above the stat maximum multiplies the matching defense; with a maximum
            // of 0.75 and a chance of 0.9 the defense is multiplied by 1.15, while the chance
            // itself is clamped in the final loop.
            float over = statAmountsWithEquipBonuses["physicalblockchance"] - Singleton<StatDatabase>.Instance.GetStat("physicalblockchance").maxAmount;
            statAmountsWithEquipBonuses["physicaldefense"] = statAmountsWithEquipBonuses["physicaldefense"] * (1 + over);
        }
        if (statAmountsWithEquipBonuses["magicalblockchance"] > Singleton<StatDatabase>.Instance.GetStat("magicalblockchance").maxAmount)
        {
            float over = statAmountsWithEquipBonuses["magicalblockchance"] - Singleton<StatDatabase>.Instance.GetStat("magicalblockchance").maxAmount;
            statAmountsWithEquipBonuses["magicaldefense"] = statAmountsWithEquipBonuses["magicaldefense"] * (1 + over);
        }

        // Cached before status reductions and the final clamp, so these fields can exceed the
        // maximum that the dictionary values are later clamped to.
        totalPhysicalBlockChance = statAmountsWithEquipBonuses["physicalblockchance"];
        totalMagicalBlockChance = statAmountsWithEquipBonuses["magicalblockchance"];

        // MagicalDefenseAddedToAgility add a percentage of Magical Defense to agility
        if (HasUniqueLegendaryEffectEquipped("MagicalDefenseAddedToAgility"))
        {
            // Effect amounts are percentages; a total of 20 with magical defense 500 adds 100
            // agility.
            float magicalDefToAgility = statAmountsWithEquipBonuses["magicaldefense"] * (GetUniqueLegendaryEffectAmount("MagicalDefenseAddedToAgility") / 100);
            statAmountsWithEquipBonuses["agility"] += magicalDefToAgility;
        }

        // ThornsIsAddedToReflect add a percentage of thorns to reflect
        if (HasUniqueLegendaryEffectEquipped("ThornsIsAddedToReflect"))
        {
            // Adds the percentage of thorns given by the effect amount to reflect; 50 with thorns
            // 80 adds 40.
            float reflectbthorns = statAmountsWithEquipBonuses["thorns"] * (GetUniqueLegendaryEffectAmount("ThornsIsAddedToReflect") / 100);
            statAmountsWithEquipBonuses["reflect"] += reflectbthorns;
        }

        float twoHandedMeleeMult = 1f;
        float twoHandedMagicMult = 1f;
        float mcMeleeAttackPerPhysicalDefense = 0f;
        float mcMeleeAttackPerAgility = 0f;

        float mcMagicPowerPerMaximumBarrier = 0f;

        // IsTwoHanding is true when equipment index 1 is empty; mastery is added to a base
        // multiplier of 1.
        if (IsTwoHanding()) 
        {
            twoHandedMeleeMult = twoHandedMeleeMult + this.GetTotalStatFloat("twohandedmastery");
            twoHandedMagicMult = twoHandedMagicMult + this.GetTotalStatFloat("twohandedmastery");
        }

        if (HasPerkEquipped("clubs5", false))
        {
            // clubs5 converts a tenth of physical defense into melee attack.
            mcMeleeAttackPerPhysicalDefense = statAmountsWithEquipBonuses["physicaldefense"] * .1f;
        }
        if (HasPerkEquipped("daggers5", false))
        {
            // daggers5 converts a quarter of agility into melee attack.
            mcMeleeAttackPerAgility = statAmountsWithEquipBonuses["agility"] * .25f;
        }
        if (HasPerkEquipped("redmagic4", false))
        {
            // This value is read through GetTotalStatInt from the dictionary being built, so it
            // reflects the magic power step above.
            mcMagicPowerPerMaximumBarrier = GetTotalStatInt("maximumbarrier") * .25f;
        }

        //finally add flat value bonuses
        statAmountsWithEquipBonuses["meleeattack"] += mcMeleeAttackPerPhysicalDefense + mcMeleeAttackPerAgility;
        statAmountsWithEquipBonuses["magicpower"] += mcMagicPowerPerMaximumBarrier;

        //and then add multipliers
        statAmountsWithEquipBonuses["meleeattack"] = statAmountsWithEquipBonuses["meleeattack"] * twoHandedMeleeMult; 
        statAmountsWithEquipBonuses["magicpower"] = statAmountsWithEquipBonuses["magicpower"] * twoHandedMagicMult;

        // Depowerer - PhysicalDefenseIsAlwaysZero
        if (HasUniqueLegendaryEffectEquipped("PhysicalDefenseIsAlwaysZero"))
        {
            // Zeroing comes after every defense multiplier, but the final clamp can still lift the
            // value back to the stat's minimum.
            statAmountsWithEquipBonuses["physicaldefense"] = 0;
        }

        // Depowerer - MagicalDefenseIsAlwaysZero
        if (HasUniqueLegendaryEffectEquipped("MagicalDefenseIsAlwaysZero"))
        {
            statAmountsWithEquipBonuses["magicaldefense"] = 0;
        }

        //Add steam achievements for certain level milestones.
        if (IsAdventurer() && Singleton<MenuManager>.Instance.IsInASaveFile())
        {
            // Level thresholds are checked on every UpdateStats for adventurers and allies while a
            // save file is open.
            int level = GetSkillLevel("level", false);
            if (level >= 10)
            {
                Singleton<AchievementManager>.Instance.CompleteAchievement("LearnedMortal");
            }
            if (level >= 100)
            {
                Singleton<AchievementManager>.Instance.CompleteAchievement("VeteranSoul");
            }
            if (level >= 1000)
            {
                Singleton<AchievementManager>.Instance.CompleteAchievement("PerfectBeing");
            }
        }
        if (IsAdventurer() && !IsEPClone())
        {
            for (int i = 0; i < equippedEquipment.Count; i++)
            {
                if (equippedEquipment[i] != null)
                {
                    if (equippedEquipment[i].rarityID == "legendary")
                    {
                        Singleton<AchievementManager>.Instance.CompleteAchievement("WithGreatPower");
                    }
                }
            }
        }

        // StatusEffects that decrease a stat by a percent.
        // We turn down the stat amount listed in the dict key by the percentage in the status effect listed in the value under the effect ID.
        foreach (var key in _statdowndict)
        {
            // Only the first matching effect per stat is used; an effect value of 0.3 multiplies
            // the stat by 0.7.
            foreach (var currentEffect in currentStatusEffects)
            {
                if (currentEffect.statusEffectInfo.effectID == key.Value)
                {
                    float current = statAmountsWithEquipBonuses[key.Key];
                    current *= 1f - currentEffect.currentEffect;
                    statAmountsWithEquipBonuses[key.Key] = current;
                    break;
                }
            }
        }

        // Abyssal Aegis status effect
        if (HasStatusEffect("abyssalaegis"))
        {
            // A flat 0.5 control resistance added after percent reductions and before the clamp.
            statAmountsWithEquipBonuses["controlresistance"] += 0.5f;
        }

        //Clamp stats to the minimum and maximum values set in the stat info.
        foreach (StatInfo statInfo in Singleton<StatDatabase>.Instance.statDatabaseList)
        {
            // The minimum always applies; a maximum of 0 or less means the stat has no upper
            // bound.
            float minimum = Singleton<StatDatabase>.Instance.GetStat(statInfo.statID).minAmount;
            if (statAmountsWithEquipBonuses[statInfo.statID] < minimum)
                statAmountsWithEquipBonuses[statInfo.statID] = minimum;
            float maximum = Singleton<StatDatabase>.Instance.GetStat(statInfo.statID).maxAmount;
            if (maximum > 0)
            {
                if (statAmountsWithEquipBonuses[statInfo.statID] > maximum)
                    statAmountsWithEquipBonuses[statInfo.statID] = maximum;
            }
        }

        //Last thing: update total expedition points.
        CalculateTotalExpeditionPoints();
    }

    /// <summary>
    /// Scratch lists shared by all instances and cleared on each call; collecting keys first keeps
    /// skillLevels unchanged while it is being enumerated.
    /// </summary>
    private static List<string> _skillidstocapto1 = new List<string>();
    private static List<string> _skillidstocapto999 = new List<string>();

    /// <summary>
    /// Every skill except "level" is forced into 1 to 999, whatever the skill's own maxLevel.
    /// </summary>
    void CapSkills()
    {
        _skillidstocapto1.Clear();
        _skillidstocapto999.Clear();
        foreach (var skillPair in skillLevels)
        {
            if (skillPair.Key == "level")
                continue;
            if (skillPair.Value < 1)
                _skillidstocapto1.Add(skillPair.Key);
            else if (skillPair.Value > 999)
                _skillidstocapto999.Add(skillPair.Key);
        }

        foreach (var item in _skillidstocapto1)
        {
            skillLevels[item] = 1;
        }
        foreach (var item in _skillidstocapto999)
        {
            skillLevels[item] = 999;
        }
    }

    //Recalculate level based on the total sum of values in skillLevels.
    void RecalculateLevel()
    {
        //Only do this for Adventurers.
        if (characterType == CharacterType.Monster)
            return;

        long levels = 0;
        int maxlevel = 9999;
        // 99990, the sum above which the level is pinned at 9999 with exp 10.
        long maxorig = maxlevel * 10;
        int statcount = 44;
        levels -= statcount;
        foreach (var skillPair in skillLevels)
        {
            if (skillPair.Key == "level")
                continue;
            levels += skillPair.Value - 1;
        }
        CheckRacialCachedData();
        foreach (var skillPair in skillAscends)
        {
            if (skillPair.Key == "level")
                continue;
            levels += skillPair.Value * _baseraceskilllevels[skillPair.Key];
        }

        //Do some magic math so that we get decent levels from the skill levels we have.
        int newLevel = (int)(levels / 10);
        int newExp = (int)(levels - (newLevel * 10));
        // A sum below 10 after the subtraction rounds to level 0 or less here and is lifted to
        // level 1 with exp 0 below.
        newLevel += 1;


        if (levels > maxorig)
        {
            newLevel = maxlevel;
            newExp = 10;
        }
        else
        {
            if (newLevel < 1)
            {
                newLevel = 1;
                newExp = 0;
            }
            if (newLevel > maxlevel)
            {
                newLevel = maxlevel;
                newExp = 10;
            }
        }

        SetSkillLevelAndExp("level", newLevel, newExp);
    }

    /// <summary>
    /// Levels up to 10000 are returned unchanged; above that they are damped by 0.99 to the power
    /// of level / 10000, so 20000 becomes 20000 × 0.9801 = 19602.
    /// </summary>
    static int GetScaledLevel(int level)
    {
        const int threshold = 10000;

        if (level <= threshold)
            return level;
        else
        {
            float overMultiples = (float)level / threshold;
            return (int)Math.Round((double)level * (Math.Pow(0.99f, overMultiples)));
        }
    }

    public void SetCard(CharacterCard characterCard)
    {
        card = characterCard;
    }

    /// <summary>
    /// Equips starting abilities in slots 0 upward, either random endless-dungeon abilities or the
    /// race's list, then generates and equips the race's starting equipment. Adventurers also get
    /// starting items in the shared inventory and characterID 1. Each EquipAbility and
    /// EquipEquipment call runs UpdateStats.
    /// </summary>
    public void ApplyStartingStuff()
    {
        RaceInfo race = null;
        if (characterRaceID.Length > 0)
            race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);

        //Add starting abilities.
        List<AbilityInfo> startingAbilities = new List<AbilityInfo>();

        if (CanRandomizeAbilities())
        {
            startingAbilities = Singleton<DungeonManager>.Instance.GetRandomEndlessDungeonAbilities();
        }
        else
        {
            foreach (StartingAbility item in race.startingAbilities)
            {
                startingAbilities.Add(item.abilityInfo);
            }
        }

        for (int i = 0; i < startingAbilities.Count; i++)
        {
            EquipAbility(startingAbilities[i], i);
        }

        //Add starting equipment.
        List<EquipItemInfo> startingEquipment = new List<EquipItemInfo>();
        foreach (StartingEquip item in race.startingEquipment)
        {
            startingEquipment.Add(item.equipInfo);
        }
        foreach (EquipItemInfo equip in startingEquipment)
        {
            // An override of 0 places each generated item in the slot given by its own EquipSlot.
            EquipEquipment(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(equip), 0);
        }

        //Give this character items to play with if it's an Adventurer.
        if (characterType == CharacterType.Adventurer)
        {
            foreach (StartingItem item in race.startingItems)
            {
                for (int i = 0; i < item.amount; i++)
                {
                    // Items are created and added one at a time, so an amount of 3 makes three
                    // separate AddItem calls.
                    Singleton<SaveFile>.Instance.inventory.AddItem(Singleton<ItemDatabase>.Instance.CreateItem(item.itemInfo.itemID), 1);
                }
            }

            characterID = 1;
        }

        UpdateStats();
    }

    public void CreateRandomFace()
    {
        // The integer overload of Random.Range excludes its maximum, so face indices are 0 to 5.
        characterFaceNumber = UnityEngine.Random.Range(0, 6);

        // Races other than woolkin, shellkin and impkin draw the first color from the first 13
        // palette entries only; those three draw from the whole palette.
        if (characterRaceID != "woolkin" && characterRaceID != "shellkin" && characterRaceID != "impkin")
        {
            faceColorA = Singleton<CharacterMaker>.Instance.customizationColorDatabase[(int)UnityEngine.Random.Range(0, 13)];
        }
        else
        {
            faceColorA = Singleton<CharacterMaker>.Instance.customizationColorDatabase[(int)UnityEngine.Random.Range(0, Singleton<CharacterMaker>.Instance.customizationColorDatabase.Count)];
        }

        faceColorB = Singleton<CharacterMaker>.Instance.customizationColorDatabase[(int)UnityEngine.Random.Range(0, Singleton<CharacterMaker>.Instance.customizationColorDatabase.Count)];
        faceColorC = Singleton<CharacterMaker>.Instance.customizationColorDatabase[(int)UnityEngine.Random.Range(0, Singleton<CharacterMaker>.Instance.customizationColorDatabase.Count)];
    }

    /// <summary>
    /// Reads the current total, so stats must be up to date; also clears the dead flag and removes
    /// "ko".
    /// </summary>
    public void SetLifeToFull()
    {
        isDead = false;
        lifeCurrent = GetTotalStatInt("maximumlife");
        RemoveStatusEffect("ko");
    }

    public void SetLifeToRatio(float ratio)
    {
        // Scales current life, not maximum life; 400 life at a ratio of 0.5 becomes 200.
        lifeCurrent = Extensions.ToRoundedCappedInt(lifeCurrent * ratio);
    }

    public void SetBarrierToFull()
    {
        barrierCurrent = GetTotalStatInt("maximumbarrier");
    }

    public void SetBarrierToZero()
    {
        barrierCurrent = 0;
    }

    public void SetLifeToOne()
    {
        // Revives at exactly 1 life without touching barrier.
        isDead = false;
        lifeCurrent = 1;
        RemoveStatusEffect("ko");
    }

    /// <summary>
    /// The dead flag is cleared first because RestoreLife and RestoreBarrier do nothing while dead;
    /// after KillCharacter both values start at 0, so each ends at the amount capped at its
    /// maximum.
    /// </summary>
    public void ResurrectAndSetLifeAndBarrierTo(int amount)
    {
        isDead = false;
        RestoreLife(amount);
        RestoreBarrier(amount);
        RemoveStatusEffect("ko");
        Singleton<AchievementManager>.Instance.CompleteAchievement("WelcomeBack");
    }

    /// <summary>
    /// Uses the larger of maximum life and maximum barrier so both fill, since each restore is
    /// capped at its own maximum; the amount used is returned.
    /// </summary>
    public int ResurrectAndSetLifeAndBarrierToFull()
    {
        int amount = GetTotalStatInt("maximumlife");
        if (amount < GetTotalStatInt("maximumbarrier"))
            amount = GetTotalStatInt("maximumbarrier");

        ResurrectAndSetLifeAndBarrierTo(amount);

        return amount;
    }

    /// <summary>
    /// Ignored while dead or while "toxic" is active; the result is capped at maximum life, and
    /// adventurers and allies gain a little god exp unless told not to.
    /// </summary>
    public void RestoreLife(int amount, bool increaseGodExp = true)
    {
        if (isDead)
            return;

        if (HasStatusEffect("toxic"))
            return;

        lifeCurrent += amount;

        int maxAmount = GetTotalStatInt("maximumlife");
        if (lifeCurrent > maxAmount)
            lifeCurrent = maxAmount;
        if (IsAdventurer() && increaseGodExp)
            Singleton<GodsManager>.Instance.GainGodExp("godlife", ExpGainAmountType.Little);
    }

    /// <summary>
    /// Same rules as RestoreLife, applied to barrier.
    /// </summary>
    public void RestoreBarrier(int amount, bool increaseGodExp = true)
    {
        if (isDead)
            return;

        if (HasStatusEffect("toxic"))
            return;

        barrierCurrent += amount;

        int maxAmount = GetTotalStatInt("maximumbarrier");
        if (barrierCurrent > maxAmount)
            barrierCurrent = maxAmount;
        if (IsAdventurer() && increaseGodExp)
            Singleton<GodsManager>.Instance.GainGodExp("godlife", ExpGainAmountType.Little);
        // The faekin2 perk also shortens the delay of a random ability on the card by 5% times the
        // racial perk multiplier, and it needs the card to be set.
        if (HasPerkEquipped("faekin2", false))
        {
            if (card == null)
            {
                Debug.Log("Wot in tarnation? The card shouldn't be null. Report this to Lanvoto.");
                return;
            }
            card.LowerDelayOfRandomAbilityByPercent(0.05f * GetRacialPerkBonus());
        }
    }

    /// <summary>
    /// Monsters gain nothing and get 0 back. The base is 5, 10 or 15 by type, a positive override
    /// replaces it, a legendary may double it, and it is scaled by iterations and
    /// powerlevelingscale. Normal exp with three iterations gives 30. Non-level skills then pass
    /// through GetClampedBoostedEXPAmount. The boosted amount is added and returned.
    /// </summary>
    public int GainSkillExp(string skillID, ExpGainAmountType expAmountType, int expAmountOverride = 0, int iterations = 1, float powerlevelingscale = 1f, bool updatestats = true)
    {
        if (characterType == CharacterType.Monster)
        {
            return 0;
        }

        float expToGain = 10;

        //Figure out how much exp to gain.
        switch (expAmountType)
        {
            case ExpGainAmountType.Little:
                expToGain = 5;
                break;
            case ExpGainAmountType.Normal:
                expToGain = 10;
                break;
            case ExpGainAmountType.High:
                expToGain = 15;
                break;
        }
        if (expAmountOverride > 0)
        {
            expToGain = expAmountOverride;
        }

        // The effect amount is a percentage, so 25 means a 0.25 chance to double.
        if (HasUniqueLegendaryEffectEquipped("ChanceToGainDoubleExp") && UnityEngine.Random.value <= GetUniqueLegendaryEffectAmount("ChanceToGainDoubleExp") / 100)
        {
            expToGain *= 2;
        }

        expToGain *= iterations;
        expToGain *= powerlevelingscale;

        int amountAsInt = expToGain.ToRoundedCappedInt();
        if (skillID != "level")
            amountAsInt = GetClampedBoostedEXPAmount(skillID, amountAsInt);

        SkillInfo skill = Singleton<SkillDatabase>.Instance.skillDatabaseDictionary[skillID];

        AddSkillExp(skillID, amountAsInt);

        bool wasLevelIncreased = false;
        // Levels repeatedly while exp covers the next level and the skill is below max, so one
        // large gain can give several levels; 250 exp with 100 needed per level gives two levels
        // and leaves 50.
        while (skillExps[skillID] >= GetSkillExpNeeded(skillID) && GetSkillLevel(skillID, false) < skill.maxLevel)
        {
            RemoveSkillExp(skillID, GetSkillExpNeeded(skillID));
            AddSkillLevel(skillID, 1);

            //Skill leveling up gives bonus level exp. No recursion.
            if (skillID != "level")
                GainSkillExp("level", ExpGainAmountType.Normal, 1, 1, 1, false);

            wasLevelIncreased = true;
        }

        if (wasLevelIncreased && updatestats)
            UpdateStats();

        return amountAsInt;
    }

    // Applies racial, stat, dungeon, guild and elite exp bonuses, then clamps the result.
    public int GetClampedBoostedEXPAmount(string skillID, int expAmount)
    {
        float racialbonus = skillExpBonuses[skillID];
        float expBonus = GetTotalStatFloat("experiencebonus");
        float duExpBonus = 0f;
        // Dungeon exp bonuses count only while the dungeoning menu is active.
        if (Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy)
        {
            duExpBonus = Singleton<DungeonManager>.Instance.GetCurrentDungeon().expBonus + Singleton<DungeonManager>.Instance.GetDungeonUpgradeEffectStat("exprate");
        }
        float alcoholExpBonus = 0f;
        if (Singleton<GuildManager>.Instance != null)
        {
            alcoholExpBonus = Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("skillexp");
        }
        float eliteExpBonus = 0f;
        if (Singleton<BattleManager>.Instance != null)
        {
            // Every character in an encounter containing an elite gets +0.5.
            eliteExpBonus = Singleton<BattleManager>.Instance.DoesEncounterHaveAnElite() ? 0.50f : 0;
        }
        float totalexpbonus = racialbonus + alcoholExpBonus + duExpBonus + expBonus + eliteExpBonus;
        expAmount = Mathf.Clamp((expAmount * (totalexpbonus * Singleton<SaveFile>.Instance.worldExperienceRate)).ToRoundedCappedInt(), 1, 999999999);
        return expAmount;
    }

    /// <summary>
    /// Unknown stat IDs read as 0.
    /// </summary>
    public int GetBaseStatInt(string id)
    {
        if (statAmounts.ContainsKey(id))
            return statAmounts[id].ToCappedInt();
        else
            return 0;
    }

    public float GetBaseStatFloat(string id)
    {
        if (statAmounts.ContainsKey(id))
            return statAmounts[id];
        else
            return 0;
    }

    /// <summary>
    /// Weapon delay comes from the item in index 0; with no weapon the delay is 2.
    /// </summary>
    public float GetDelayStat()
    {
        float delay = 0f;
        if (equippedEquipment[0] == null)
        {
            delay = 2;
        }
        else
        {
            delay = equippedEquipment[0].GetBaseStat("meleedelay");
        }

        return delay;
    }

    public float GetTotalStatFloat(string id)
    {
        if (statAmountsWithEquipBonuses.ContainsKey(id))
            return statAmountsWithEquipBonuses[id];
        else
            return 0;
    }

    /// <summary>
    /// Rounded through ToRoundedCappedInt; unknown stat IDs read as 0.
    /// </summary>
    public int GetTotalStatInt(string id)
    {
        if (statAmountsWithEquipBonuses.ContainsKey(id))
            return statAmountsWithEquipBonuses[id].ToRoundedCappedInt();
        else
            return 0;
    }

    /// <summary>
    /// Missing skills read as 0; with addIfDoesntExist the race starting level is inserted, but
    /// this call still returns 0 and the inserted value is seen on the next read.
    /// </summary>
    public int GetSkillLevel(string skillID, bool addIfDoesntExist = false)
    {
        if (skillLevels.ContainsKey(skillID))
            return skillLevels[skillID];
        else
        {
            if (addIfDoesntExist)
            {
                RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);
                skillLevels.Add(skillID, race.GetStartingSkillLevelOfSkill(skillID));
            }
        }

        return 0;
    }

    /// <summary>
    /// The full levelAmount is counted in the level-up statistics even when clamping cuts it, so
    /// skill 997 plus 5 with a maximum of 999 ends at 999 yet records 5. A new entry is also
    /// clamped to at least 1.
    /// </summary>
    public void AddSkillLevel(string skillID, int levelAmount)
    {
        DataAddSkillLevelUps(levelAmount);
        if (skillLevels.ContainsKey(skillID))
        {
            int oldvalue = skillLevels[skillID];
            skillLevels.Remove(skillID);
            var value = oldvalue + levelAmount;
            value = Mathf.Clamp(value, 1, Singleton<SkillDatabase>.Instance.GetSkill(skillID).maxLevel);
            skillLevels.Add(skillID, value);
        }
        else
        {
            levelAmount = Mathf.Clamp(levelAmount, 1, Singleton<SkillDatabase>.Instance.GetSkill(skillID).maxLevel);
            skillLevels.Add(skillID, levelAmount);
        }
    }

    /// <summary>
    /// Picks uniformly among skills below 999, skipping index 0 of the skill database list; returns
    /// false when none qualify.
    /// </summary>
    public bool AddRandomNonLevelSkillLevel()
    {
        List<string> validChoices = new List<string>();
        for (int i = 1; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; ++i)
        {
            if (GetSkillLevel(Singleton<SkillDatabase>.Instance.skillDatabaseList[i].skillID) < 999)
                validChoices.Add(Singleton<SkillDatabase>.Instance.skillDatabaseList[i].skillID);
        }

        if (validChoices.Count <= 0)
        {
            return false;
        }

        AddSkillLevel(validChoices[(int)UnityEngine.Random.Range(0, validChoices.Count)], 1);
        return true;
    }
    /// <summary>
    /// Writes the level as given, with no clamp, unlike AddSkillLevel; CapSkills and
    /// CheckAndLimitSkillLevels bound it later.
    /// </summary>
    public void SetSkillLevel(string skillID, int levelAmount)
    {
        if (skillLevels.ContainsKey(skillID))
            skillLevels.Remove(skillID);
        skillLevels.Add(skillID, levelAmount);
    }

    public void SetSkillEXP(string skillID, int expAmount)
    {
        if (skillExps.ContainsKey(skillID))
            skillExps.Remove(skillID);
        skillExps.Add(skillID, expAmount);
    }

    public void SetSkillLevelAndExp(string skillid, int level, int exp)
    {
        SetSkillLevel(skillid, level);
        SetSkillEXP(skillid, exp);
    }

    /// <summary>
    /// Negative stored exp reads as 0 and missing entries read as 0.
    /// </summary>
    public int GetSkillExp(string skillID)
    {
        if (skillExps.ContainsKey(skillID))
        {
            int exp = skillExps[skillID];
            if (exp < 0)
                exp = 0;
            return exp;
        }
        else
            return 0;
    }

    /// <summary>
    /// Only lowers levels above each skill's maxLevel; LoadFromXml calls it after reading skill
    /// levels.
    /// </summary>
    public void CheckAndLimitSkillLevels()
    {
        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
        {
            SkillInfo skillinfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            if (GetSkillLevel(skillinfo.skillID) > skillinfo.maxLevel)
            {
                SetSkillLevel(skillinfo.skillID, skillinfo.maxLevel);
            }
        }
    }

    /// <summary>
    /// Ascends every non-level skill that is at max, without updating stats, then runs a single
    /// UpdateStats at the end.
    /// </summary>
    public void AscendAllSkills()
    {
        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
        {
            SkillInfo skillinfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            if (skillinfo.skillID == "level")
                continue;
            if (GetSkillLevel(skillinfo.skillID) >= skillinfo.maxLevel)
            {
                AscendSkill(skillinfo.skillID, false);
            }
        }
        UpdateStats();
    }

    /// <summary>
    /// Only works on a skill at its max level that is not locked. It reads
    /// _skillexprequiredtoascend directly, so CheckRacialCachedData must already have run for the
    /// current race, as RecalculateLevel does inside UpdateStats for non-monsters.
    /// </summary>
    public void AscendSkill(string skillID, bool updatestats = true)
    {
        int maxlevel = Singleton<SkillDatabase>.Instance.GetSkill(skillID).maxLevel;

        if (GetSkillLevel(skillID) < maxlevel)
        {
            return;
        }

        if (IsSkillLocked(skillID))
        {
            return;
        }

        //Do some math to get the needed exp necessary to bring down the skill from current exp.
        int expNeededToAscend = _skillexprequiredtoascend[skillID];
        int skillexp = Mathf.Max(GetSkillExp(skillID), 0);

        // Each full block of leftover exp adds an extra ascension; with 10,000 needed and 25,000
        // held, two extra ascensions are added, 5,000 remains, and the count rises by three with
        // the base one.
        int ascendLevels = Mathf.Max(skillexp / expNeededToAscend, 0);
        int remainingExp = skillexp - (expNeededToAscend * ascendLevels);

        //Add to skill ascendancy level; may already have levels in it if the skill's been ascended.
        int oldLevels = 0;
        if (skillAscends.ContainsKey(skillID))
        {
            oldLevels = skillAscends[skillID];
            skillAscends.Remove(skillID);
        }
        
        oldLevels += ascendLevels + 1;

        skillAscends.Add(skillID, oldLevels);

        //One more thing, reset skill level and exp back to normal levels.
        int finallevel = 1;
        int finalexp = remainingExp;
        Dictionary<int, int> expForLevels = _skillexprequiredforeachlevel[skillID];

        // Places the remaining exp back on the level curve; with level 5 at 4,800 total and level
        // 6 at 5,200, 5,000 exp gives level 5 with 200 exp. If no total exceeds it, the loop ends
        // without a match and the skill stays at level 1 holding all remaining exp.
        for (int i = 2; i <= maxlevel; i++)
        {
            var exptotal = expForLevels[i];
            if (remainingExp < exptotal)
            {
                finallevel = i - 1;
                finalexp = remainingExp - expForLevels[(i-1)];
                break;
            }
        }

        SetSkillLevelAndExp(skillID, finallevel, finalexp);
        Singleton<AchievementManager>.Instance.CompleteAchievement("Ascended");
        if (updatestats)
            UpdateStats();
    }

    /// <summary>
    /// True if any non-level skill is at or above its max; skill locks are not considered.
    /// </summary>
    public bool CanAscendAnySkill()
    {
        for (int i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
        {
            SkillInfo skillinfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
            if (skillinfo.skillID == "level")
                continue;
            if (GetSkillLevel(skillinfo.skillID) >= skillinfo.maxLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks only the level against maxLevel; neither "level" nor locks are excluded here.
    /// </summary>
    public bool CanAscendSkill(string skillID)
    {
        int maxlevel = Singleton<SkillDatabase>.Instance.GetSkill(skillID).maxLevel;
        return GetSkillLevel(skillID) >= maxlevel;
    }

    /// <summary>
    /// Total ascensions over every entry; UpdateStats multiplies god per-ascendancy bonuses by it.
    /// </summary>
    public int GetAscendancyLevel()
    {
        int total = 0;
        foreach (var skillPair in skillAscends)
        {
            total += skillPair.Value;
        }
        return total;
    }

    public int GetSkillAscendCount(string id)
    {
        if (!skillAscends.ContainsKey(id))
            return 0;
        return skillAscends[id];
    }

    /// <summary>
    /// Starts at 1 and adds the guild racial-perk upgrade only when a card is attached and it is
    /// not an opponent's card, so a character without a card always gets 1.
    /// </summary>
    public float GetRacialPerkBonus(bool includeguildupgrade = true)
    {
        float multiplier = 1f;

        if (card != null)
        {
            if (includeguildupgrade && (!card.opponentCard))
            {
                multiplier += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("racialperkseffectincrease");
            }
        }

        return multiplier;
    }

    /// <summary>
    /// Counts the gain in lifetime statistics, then adds it; the sum is computed as a float and
    /// converted with ToCappedInt.
    /// </summary>
    void AddSkillExp(string skillID, int expAmount)
    {
        DataAddSkillExp(expAmount);
        if (skillExps.ContainsKey(skillID))
        {
            float oldValue = skillExps[skillID];
            skillExps.Remove(skillID);
            skillExps.Add(skillID, (oldValue + expAmount).ToCappedInt());
        }
        else
        {
            skillExps.Add(skillID, expAmount);
        }
    }

    /// <summary>
    /// Does nothing when the skill has no entry; the stored value may go below zero, which
    /// GetSkillExp reports as 0.
    /// </summary>
    public void RemoveSkillExp(string skillID, int expAmount)
    {
        if (skillExps.ContainsKey(skillID))
        {
            int oldValue = skillExps[skillID];
            skillExps.Remove(skillID);
            skillExps.Add(skillID, oldValue - expAmount);
        }
    }

    /// <summary>
    /// Exp for the next level from the skill's current level; a missing skill is looked up at level
    /// 0.
    /// </summary>
    public int GetSkillExpNeeded(string skillID)
    {
        return Singleton<SkillDatabase>.Instance.skillDatabaseDictionary[skillID].GetExpNeeded(GetSkillLevel(skillID));
    }

    // Vector2.x is the final amount of damage taken, Vector2.y is the amount of damage prevented by defense and boss perks.
    public Vector2 TakeDamage(int damageAmount, DamageType damageType, float defenseScale = 1.0f, bool ignoresBarrier = false)
    {
        // Invincibility takes nothing and reports the whole amount as prevented.
        if (HasStatusEffect("invincibility"))
        {
            return new Vector2(0, damageAmount);
        }

        //Some statuses reduce damage taken before anything else.
        if (HasStatusEffect("abyssalaegis"))
        {
            // abyssalaegis cuts damage to a tenth, never below 1, before any other step.
            damageAmount = Mathf.Max((int)(damageAmount * 0.1f), 1);
        }

        if (damageType == DamageType.Physical && HasStatusEffect("guardian"))
        {
            damageAmount = damageAmount / 2;
        }

        if (damageType == DamageType.Magical && HasStatusEffect("paladin"))
        {
            damageAmount = damageAmount / 2;
        }

        // Each shell stack removes 1% of the damage and each hit consumes one stack; 20 stacks
        // turn 1000 into 800.
        int shieldStacks = 0;
        CurrentStatusEffect statusEffect = GetCurrentStatusEffect("shell");
        if (statusEffect != null)
        {
            shieldStacks = statusEffect.currentStack;
        }
        if (shieldStacks > 0)
        {
            damageAmount = (damageAmount * (1f - 0.01f * shieldStacks)).ToRoundedCappedInt();
            RemoveStacksOfStatusEffect("shell");
        }

        int cap = 999999999; //Damage dealt is capped at 999999999.

        // A scale of 0 removes defense entirely, and GetDefenseCalculation then treats that
        // defense as 1.
        defenseScale = Mathf.Clamp(defenseScale, 0, 9999);

        //Calculate how much damage ultimately gets through barrier.
        int leftOverDamage = 0;

        //Add variability to damage taken.
        damageAmount = (damageAmount * UnityEngine.Random.Range(0.9f, 1.1f)).ToRoundedCappedInt();

        //Keep track of total and final damage before doing balance stuff.
        int startDamage = damageAmount;

        //Take off some damage based on defense and damage type.
        switch (damageType)
        {
            case DamageType.Physical:
                int defense = (GetTotalStatInt("physicaldefense") * defenseScale).ToRoundedCappedInt();

                // CurseShield increases defense
                if (HasStatusEffect("shield"))
                {
                    // The "shield" effect value raises defense by that fraction; 0.5 turns defense
                    // 400 into 600.
                    defense = (defense * (1 + GetCurrentStatusEffect("shield").currentEffect)).ToRoundedCappedInt();
                }
                damageAmount = GetDefenseCalculation(damageAmount, defense);
                break;
            case DamageType.Magical:
                int magicalDef = (GetTotalStatInt("magicaldefense") * defenseScale).ToRoundedCappedInt();

                // CurseShield increases magical defense
                if (HasStatusEffect("shield"))
                {
                    magicalDef = (magicalDef * (1 + GetCurrentStatusEffect("shield").currentEffect)).ToRoundedCappedInt();
                }
                damageAmount = GetDefenseCalculation(damageAmount, magicalDef);
                break;
        }

        // At least 1 damage survives defense before boss perks reduce it further.
        damageAmount = Mathf.Clamp(damageAmount, 1, cap);

        damageAmount = ReduceDamageFromBossPerks(damageAmount);

        int finalDamage = damageAmount;

        //Finally, apply damage.
        if (ignoresBarrier)
        {
            leftOverDamage = damageAmount;
        }
        else if (barrierCurrent > damageAmount)
        {
            barrierCurrent -= damageAmount;
        }
        else
        {
            leftOverDamage = damageAmount - barrierCurrent;
            barrierCurrent = 0;
        }
        barrierCurrent = Mathf.Clamp(barrierCurrent, 0, cap);

        lifeCurrent -= leftOverDamage;
        if (lifeCurrent <= 0)
        {
            lifeCurrent = 0;
            lifeCurrent = Mathf.Clamp(lifeCurrent, 0, 999999);
            // KillCharacter runs only on the transition to death, so repeated hits on a dead
            // character do not recount deaths.
            if (!isDead)
                KillCharacter();
        }

        // Damage prevented by defense and boss perks.
        int inverseLeftOverDamage = startDamage - finalDamage;
        inverseLeftOverDamage = Mathf.Clamp(inverseLeftOverDamage, 0, cap);

        // Every call that passes the invincibility check counts as a hit, including hits on a dead
        // character.
        RegisterHitTaken();

        return new Vector2(damageAmount, inverseLeftOverDamage);
    }

    /// <summary>
    /// Zeroes barrier and life, marks death, counts it and grants death god exp for any character
    /// type. Clearing statuses adds "okay", which the "ko" effect then replaces. Monster deaths are
    /// also reported to quests, guild, expedition data and dungeon mastery.
    /// </summary>
    public void KillCharacter()
    {
        barrierCurrent = 0;
        barrierCurrent = Mathf.Clamp(barrierCurrent, 0, 999999);
        lifeCurrent = 0;
        lifeCurrent = Mathf.Clamp(lifeCurrent, 0, 999999);
        isDead = true;
        DataAddDeaths(1);
        Singleton<AudioManager>.Instance.PlaySound("characterdeath", 1);
        Singleton<GodsManager>.Instance.GainGodExp("goddeath", ExpGainAmountType.High);
        RemoveAllStatusEffects();
        AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("ko"), 0, 1, 1);

        //If this character is a monster, report their defeat to both the quest manager/dungeon manager/guild manager and shut down the card.
        if (characterType == CharacterType.Monster)
        {
            RaceInfo race = Singleton<CharacterMaker>.Instance.GetRace(characterRaceID);
            Singleton<QuestManager>.Instance.IncrementQuest(race as MonsterInfo);
            Singleton<GuildManager>.Instance.ReportMonsterDefeat(characterRaceID);
            Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddMonsterKilledData(characterRaceID);
            if (isBoss)
            {
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddBossKill();
            }
            if (isElite)
            {
                Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddEliteKill();
            }

            // Bosses and elites give high mastery exp; other monsters give normal.
            if (isBoss || isElite)
            {
                Singleton<DungeonManager>.Instance.GetMasteryExp(ExpGainAmountType.High);
            }
            else
            {
                Singleton<DungeonManager>.Instance.GetMasteryExp(ExpGainAmountType.Normal);
            }
        }
    }

    /// <summary>
    /// Both inputs are raised to at least 1, and the ratio is the whole-number quotient of defense
    /// by attack. Damage is halved once per whole multiple: attack 100 against defense 250 gives 2,
    /// so 0.25 of the attack, or 25. Defense below attack gives 0 and the full attack.
    /// </summary>
    public int GetDefenseCalculation(int attack, int defense)
    {
        if (attack <= 0) attack = 1;
        if (defense <= 0) defense = 1;
        float ratio = defense / attack;

        float finalMult = Mathf.Pow(0.5f, ratio);

        finalMult = Extensions.ToRoundedCappedInt(attack * finalMult);
        return (int)finalMult;
    }

    /// <summary>
    /// The three boss perks stack multiplicatively; with all three, 1000 becomes 750, then 375,
    /// then about 94.
    /// </summary>
    private int ReduceDamageFromBossPerks(int damage)
    {
        int d = damage;

        // Boss 1 lowers damage taken by 25%
        if (HasPerkEquipped("boss1", false))
        {
            d = (d * 0.75f).ToRoundedCappedInt();
        }

        // Boss 2 halves the remaining damage
        if (HasPerkEquipped("boss2", false))
        {
            d = (d * 0.5f).ToRoundedCappedInt();
        }

        // Boss 3 cuts the remaining damage to a quarter
        if (HasPerkEquipped("boss3", false))
        {
            d = (d * 0.25f).ToRoundedCappedInt();
        }

        return d;
    }

    public bool IsDead()
    {
        return isDead;
    }

    /// <summary>
    /// A character with no weapon or with knuckles counts as unarmed.
    /// </summary>
    public bool IsUnarmed()
    {
        if (!HasEquipInSlot(EquipSlot.Weapon))
            return true;
        if (GetEquipInSlot(EquipSlot.Weapon).GetSubItemType() == SubItemType.Knuckle)
            return true;
        return false;
    }

    /// <summary>
    /// Haste is capped at 0.5 and slow is not capped; haste 0.3 with slow 0.1 gives 1.2. Sleep or
    /// dizzy sets the modifier to 0.
    /// </summary>
    public void UpdateAbilitySpeedModifier()
    {
        float hasteEffect = 0f;
        float slowEffect = 0f;
        if (HasStatusEffect("haste"))
        {
            hasteEffect = GetCurrentStatusEffect("haste").currentEffect;
        }
        if (HasStatusEffect("slow"))
        {
            slowEffect = GetCurrentStatusEffect("slow").currentEffect;
        }

        hasteEffect = Mathf.Clamp(hasteEffect, 0f, 0.5f);
        abilitySpeedModifier = 1f + hasteEffect - slowEffect;
        if (HasStatusEffect("sleep") || HasStatusEffect("dizzy"))
            abilitySpeedModifier = 0;
    }

    public float GetAbilitySpeedModifier()
    {
        return abilitySpeedModifier;
    }

    public string GetName()
    {
        return characterName;
    }

    public string GetNameAndPartyPosition()
    {
        // partyPosition is zero-based and shown one-based, so position 0 reads as "Name (1)".
        return $"{characterName} ({partyPosition + 1})";
    }

    /// <summary>
    /// A positive overrideSlot writes that list index directly, so index 0 cannot be chosen through
    /// the override; with 0 the slot is the item's EquipSlot value minus one. The previous item in
    /// the slot is simply replaced, and stats are rebuilt.
    /// </summary>
    public void EquipEquipment(EquipItemObject newEquip, int overrideSlot = 0)
    {
        if (overrideSlot > 0)
        {
            equippedEquipment[overrideSlot] = newEquip;
        }
        else
        {
            equippedEquipment[(int)newEquip.GetEquipSlot() - 1] = newEquip;
        }

        UpdateStats();
    }

    /// <summary>
    /// Takes a raw list index, not an EquipSlot, and rebuilds stats.
    /// </summary>
    public void RemoveEquipment(int slotToRemoveEquipFrom)
    {
        equippedEquipment[slotToRemoveEquipFrom] = null;
        UpdateStats();
    }

    public bool HasEquipInSlot(EquipSlot slotToCheck)
    {
        return (equippedEquipment[(int)slotToCheck - 1] != null);
    }

    public EquipItemObject GetEquipInSlot(EquipSlot slotToGetFrom)
    {
        return equippedEquipment[(int)slotToGetFrom - 1];
    }

    //Returns a float that typically gets added to cached/equipment stats to be displayed while
    //adventuring.
    float GetStatFromAllEquipment(string statID)
    {
        ///Add up stats from base equipment first.
        float statToAdd = 0;
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null)
            {
                float statSelected = equippedEquipment[i].GetBaseStat(statID);

                //When getting a non-stat, skip this step.
                if (statID != "meleedelay")
                {
                    //Armor mastery perks on matching armor, or the two-handing perk on a two-handed weapon, multiply the base stat by 1.5.
                    if ((HasPerkEquipped("lightarmor5", false) && equippedEquipment[i].GetEquipTypeID() == "LightArmor")
                        || HasPerkEquipped("mediumarmor5", false) && equippedEquipment[i].GetEquipTypeID() == "MediumArmor"
                        || HasPerkEquipped("heavyarmor5", false) && equippedEquipment[i].GetEquipTypeID() == "HeavyArmor"
                        || (HasPerkEquipped("twohanding5", false) && IsTwoHanding() && equippedEquipment[i].GetEquipSlot() == EquipSlot.Weapon))
                    {
                        statSelected *= 1.5f;
                    }
                }
                statToAdd += statSelected;
                statToAdd += equippedEquipment[i].GetBonusStat(statID);
            }
        }
        return statToAdd;
    }

    /// <summary>
    /// Returns 0 when maximum life is 0, so callers never divide by zero.
    /// </summary>
    public float GetLifeToMaxLifeRatio()
    {
        float total = GetTotalStatFloat("maximumlife");
        if (Mathf.Approximately(total, 0))
            return 0;
        return (float)lifeCurrent / total;
    }

    public float GetBarrierToMaxBarrierRatio()
    {
        float total = GetTotalStatFloat("maximumbarrier");
        // A maximum barrier of 1 or less reports a full ratio of 1.
        if (total <= 1) return 1f;
        if (Mathf.Approximately(total, 0))
            return 0;
        return (float)barrierCurrent / total;
    }

    //Used to check if the character is hurt an in need of healing in Walk events.
    public bool IsCharacterInjured()
    {
        // Compares against the unrounded total, so any fraction below it counts as injured.
        return lifeCurrent < GetTotalStatFloat("maximumlife");
    }

    //Used to check if the character is at full life and barrier.
    public bool IsCharacterPerfectlyHealthy()
    {
        // Exact comparison against the rounded totals for both life and barrier.
        bool lifecheck = lifeCurrent == GetTotalStatInt("maximumlife");
        bool barriercheck = barrierCurrent == GetTotalStatInt("maximumbarrier");

        return (lifecheck && barriercheck);
    }

    //Used to get sprite, name, and Ability for the weapon slot in the Main Menu battle.
    public AbilityInfo GetWeaponAbility()
    {
        // Falls back to the "punch" ability when index 0 is empty.
        AbilityInfo abilityToGrab = Singleton<AbilityDatabase>.Instance.GetAbility("punch");

        if (equippedEquipment[0] != null)
        {
            abilityToGrab = equippedEquipment[0].GetAbility();
        }

        return abilityToGrab;
    }

    public Sprite GetWeaponIcon()
    {
        Sprite sprite = Singleton<AbilityDatabase>.Instance.GetAbility("punch").abilityIcon;
        if (equippedEquipment[0] != null)
        {
            sprite = equippedEquipment[0].GetIcon();
        }
        return sprite;
    }

    /// <summary>
    /// Appends five "none" ability slots; EquipAbility calls it once, so a requested slot must be
    /// less than the current count plus five.
    /// </summary>
    void AddMoreEquipSlots()
    {
        for (int i = 0; i < 5; i++)
        {
            equippedAbilityIDs.Add("none");
        }
    }

    /// <summary>
    /// Stores only the ability ID and rebuilds stats, since abilities feed expedition points.
    /// </summary>
    public void EquipAbility(AbilityInfo newAbility, int slot)
    {
        if (equippedAbilityIDs.Count < slot + 1)
        {
            AddMoreEquipSlots();
        }
        equippedAbilityIDs[slot] = newAbility.abilityID;
        UpdateStats();
    }

    /// <summary>
    /// Every worn armor piece adds a quarter of its weight class mastery to a multiplier; two heavy
    /// pieces with mastery 0.4 multiply the stat by 1.2.
    /// </summary>
    float AddArmorBonuses(float statAmount)
    {
        float statToAdd = 0;

        foreach (EquipItemObject item in equippedEquipment)
        {
            if (item != null)
            {
                switch (item.GetSubItemType())
                {
                    case SubItemType.HeavyArmorBody:
                    case SubItemType.HeavyArmorHead:
                    case SubItemType.HeavyArmorHands:
                    case SubItemType.HeavyArmorFeet:
                        statToAdd += GetTotalStatFloat("heavyarmormastery") / 4;
                        break;
                    case SubItemType.MediumArmorBody:
                    case SubItemType.MediumArmorHead:
                    case SubItemType.MediumArmorHands:
                    case SubItemType.MediumArmorFeet:
                        statToAdd += GetTotalStatFloat("mediumarmormastery") / 4;
                        break;
                    case SubItemType.LightArmorBody:
                    case SubItemType.LightArmorHead:
                    case SubItemType.LightArmorHands:
                    case SubItemType.LightArmorFeet:
                        statToAdd += GetTotalStatFloat("lightarmormastery") / 4;
                        break;
                }
            }
        }

        return statAmount * (1 + statToAdd);
    }

    /// <summary>
    /// Skips a perk HasPerkEquipped already reports, racial and legendary-granted perks included,
    /// otherwise fills the first "none" slot; when every slot is taken nothing happens, and stats
    /// are not rebuilt here.
    /// </summary>
    public void AddPerk(string perkToAdd)
    {
        if (HasPerkEquipped(perkToAdd))
            return;

        for (int i = 0; i < equippedPerkIDs.Count; i++)
        {
            if (equippedPerkIDs[i] == "none")
            {
                equippedPerkIDs[i] = perkToAdd;
                return;
            }
        }
    }

    /// <summary>
    /// Clears every other copy of the perk before writing it, so it ends in exactly this slot,
    /// overwriting whatever was there, and stats are rebuilt.
    /// </summary>
    public void AddPerkToSlot(string perkToAdd, int slot)
    {
        for (int i = 0; i < equippedPerkIDs.Count; i++)
        {
            if (equippedPerkIDs[i] == perkToAdd)
            {
                equippedPerkIDs[i] = "none";
            }
        }

        equippedPerkIDs[slot] = perkToAdd;
        UpdateStats();
    }

    /// <summary>
    /// Every matching slot becomes "none", and stats are rebuilt.
    /// </summary>
    public void RemovePerk(string perkToRemove)
    {
        //Loop through all of the equipped perks and turn any of them that match to
        //a "none".
        for (int i = 0; i < equippedPerkIDs.Count; i++)
        {
            if (equippedPerkIDs[i] == perkToRemove)
            {
                equippedPerkIDs[i] = "none";
            }
        }

        UpdateStats();
    }

    /// <summary>
    /// A perk counts as held when it is a racial starting perk of the race, any racial perk while
    /// AllRacialPassivesAreActive is worn, in an equipped slot, or, unless legendary effects are
    /// ignored, any ID containing "handtohand" while AllocatesHandToHandPerks is worn.
    /// </summary>
    public bool HasPerkEquipped(string perkID, bool ignoreLegendaryEffects = false)
    {
        //First check if the character's race has this perk.
        if (!characterRaceID.IsNullOrWhitespace())
        {
            foreach (PerkInfo item in Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).startingPerks)
            {
                if (item.perkID == perkID && item.racialPerk)
                    return true;
            }
        }

        if (HasUniqueLegendaryEffectEquipped("AllRacialPassivesAreActive"))
        {
            // Looks the perk up in the database, so this branch needs perkID to exist there.
            if (Singleton<SkillDatabase>.Instance.GetPerk(perkID).racialPerk)
            {
                return true;
            }
        }

        //Then loop through the character's equipped perks and check if any of them match.
        foreach (string id in equippedPerkIDs)
        {
            if (id == perkID)
            {
                return true;
            }
        }

        if (!ignoreLegendaryEffects)
        {
            if (HasUniqueLegendaryEffectEquipped("AllocatesHandToHandPerks"))
            {
                if (perkID.Contains("handtohand"))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// True when at least one of the perk slots reads "none".
    /// </summary>
    public bool HasFreePerkSlots()
    {
        for (int i = 0; i < equippedPerkIDs.Count; i++)
        {
            if (equippedPerkIDs[i] == "none")
            {
                return true;
            }
        }

        return false;
    }

    //Returns float that adds to stat listed, for use in Main Menu and during Dungeons. Also used to calculate EP.
    public float GetStatPerLevelFromEquippedPerks(string statID)
    {
        float result = 0;
        int statMultiplierFromLevel = GetSkillLevel("level");

        if (!characterRaceID.IsNullOrWhitespace())
        {
            foreach (PerkInfo item in Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).startingPerks)
            {
                foreach (StatInfo statInfo in item.statsToUpgrade)
                {
                    if (statInfo.statID == statID && item.racialPerk && item.perCharacterLevel)
                    {
                        result += item.statUpgradeAmount * statMultiplierFromLevel;
                        result *= GetRacialPerkBonus();
                    }
                }
            }
        }

        List<string> listToCheck = new List<string>();
        for (int i = 0; i < equippedPerkIDs.Count; i++)
        {
            listToCheck.Add(equippedPerkIDs[i]);
        }

        // AllocatesHandToHandPerks adds handtohand3 to the checked list once, even when it is not
        // slotted.
        if (HasUniqueLegendaryEffectEquipped("AllocatesHandToHandPerks"))
        {
            if (!listToCheck.Contains("handtohand3"))
            {
                listToCheck.Add("handtohand3");
            }
        }

        foreach (string id in listToCheck)
        {
            if (id != "none")
            {
                PerkInfo perk = Singleton<SkillDatabase>.Instance.GetPerk(id);
                foreach (StatInfo statInfo in perk.statsToUpgrade)
                {
                    if (statInfo.statID == statID)
                    {
                        if (perk.perCharacterLevel)
                        {
                            result += perk.statUpgradeAmount * statMultiplierFromLevel;
                        }
                        if (!perk.perCharacterLevel && perk.perSubType == SubItemType.Null)
                        {
                            result += perk.statUpgradeAmount;
                        }
                    }
                }
            }
        }

        return result;
    }

    //Returns float that multiplies amount of stat listed by amount, for use in Main Menu and during Dungeons.
    public float GetStatPerEquipTypeFromEquippedPerks(string statID, float statAmount)
    {
        float result = 0;

        foreach (string id in equippedPerkIDs)
        {
            if (id != "none")
            {
                PerkInfo perk = Singleton<SkillDatabase>.Instance.GetPerk(id);
                foreach (StatInfo statInfo in perk.statsToUpgrade)
                {
                    if (statInfo.statID == statID)
                    {
                        if (perk.perSubType != SubItemType.Null) ///First do some checks to see if we need this perk at all.
                        {
                            int statMultiplierFromGearType = 0;
                            //Count the equipped items of the perk's equipment type.

                            foreach (EquipItemObject item in equippedEquipment)
                            {
                                if (item != null && item.GetSubItemType() == perk.perSubType)
                                {
                                    statMultiplierFromGearType++;
                                }
                            }

                            float statMultiplierAmount = perk.statUpgradeAmount * statMultiplierFromGearType;
                            float statAmountFromGearType = statMultiplierAmount * statAmount;
                            Debug.Log($"statMultiplierFromGearType: {statMultiplierAmount} statAmountFromGearType: {statAmountFromGearType} stat: {statInfo.statID}");
                            result += statAmountFromGearType;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same scheme keyed on armor type: amount × number of worn items of that armor type × the
    /// current stat.
    /// </summary>
    public float GetStatPerArmorTypeFromEquippedPerks(string statID, float statAmount)
    {
        float result = 0;

        foreach (string id in equippedPerkIDs)
        {
            if (id != "none")
            {
                PerkInfo perk = Singleton<SkillDatabase>.Instance.GetPerk(id);
                foreach (StatInfo statInfo in perk.statsToUpgrade)
                {
                    if (statInfo.statID == statID)
                    {
                        if (perk.perArmorType != ArmorType.Null)
                        {
                            int statMultiplierFromGearType = 0;
                            //Count the equipped items of the perk's armor type.

                            foreach (EquipItemObject item in equippedEquipment)
                            {
                                if (item != null && item.GetEquipArmorType() == perk.perArmorType)
                                {
                                    statMultiplierFromGearType++;
                                }
                            }

                            float statMultiplierAmount = perk.statUpgradeAmount * statMultiplierFromGearType;
                            float statAmountFromGearType = statMultiplierAmount * statAmount;
                            result += statAmountFromGearType;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when the effect lands. Immunity and "toxic" block non-okay effects first. The
    /// chance is then cut by the guild upgrade and by resistance, so a resistance of 0.3 turns
    /// chance 1 into 0.7, and one roll decides. Impkins get a second roll to resist negatives.
    /// Landed negatives lose length and bonus to resistance. The effect merges with an existing one
    /// of the same ID or is added new.
    /// </summary>
    public bool AddStatusEffect(StatusEffectInfo statusEffectToAdd, float bonus, float chance = 1f, int stacks = 1, Character effectGiver = null)
    {
        if (statusEffectToAdd.recalculatestats)
        {
            isStatDirty = true;
        }

        if (statusEffectToAdd.effectID != "okay" && statusEffectToAdd.effectID != "ko")
        {
            // If this character has an EffectImmunity unique legendary, no
            // status effects can be gained
            if (HasUniqueLegendaryEffectEquipped("CannotGainStatusEffects"))
            {
                return false;
            }

            // Positive status effects can't overwrite toxic status effect
            if (statusEffectToAdd.positiveEffect && HasStatusEffect("toxic"))
            {
                return false;
            }
        }

        bool updatedStatus = false;
        float effectLength = 1f;
        int statusDamage = 10;

        if (effectGiver != null)
        {
            // Effects given by a greenmagic1 holder last 25% longer.
            if (effectGiver.HasPerkEquipped("greenmagic1", false))
                effectLength += 0.25f;

            if (statusEffectToAdd.stackDamageStat != null)
            {
                // Stack damage is 1% of the giver's chosen stat, so 500 magic power gives 5;
                // without a giver or stat it stays 10.
                statusDamage = (effectGiver.GetTotalStatInt(statusEffectToAdd.stackDamageStat.statID) * 0.01f).ToRoundedCappedInt();
            }
        }

        //Get effect length and chance changes from guild upgrades if this character isn't a Monster.
        if (characterType != CharacterType.Monster)
        {
            if (statusEffectToAdd.positiveEffect)
            {
                // Non-monster targets get effect length from guild upgrades, positive effects
                // lasting longer and negative ones shorter.
                effectLength = 1f + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("positivestatuseffectslength");
            }
            else
            {
                chance -= Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("negativestatuseffectchance");
                effectLength = 1f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("negativestatuseffectslength");
            }
        }

        //If negative, lower the chance of the effect being gained based on ailment/ control resistance.
        //Then also cut the effect length down based on the damage mult.
        if (!statusEffectToAdd.positiveEffect)
        {
            if (statusEffectToAdd.resistanceStat == StatusEffectResistanceStat.AilmentResistance)
            {
                float resistanceChance = 1f - GetTotalStatFloat("ailmentresistance");
                chance *= resistanceChance;
            }
            if (statusEffectToAdd.resistanceStat == StatusEffectResistanceStat.ControlResistance)
            {
                float resistanceChance = 1f - GetTotalStatFloat("controlresistance");
                chance *= resistanceChance;
            }
        }

        //Now do an RNG roll to see if the effect is actually gained.
        if (UnityEngine.Random.value > chance)
            return false;

        //Impkins also have a 50% chance to resist a negative status.
        if (HasPerkEquipped("impkin1", false) && !statusEffectToAdd.positiveEffect && UnityEngine.Random.value <= 0.50f * GetRacialPerkBonus())
        {
            // The impkin1 roll uses 0.5 times the racial perk multiplier.
            return false;
        }

        if (!statusEffectToAdd.positiveEffect)
        {
            if (effectGiver != null)
            {
                if (effectGiver.HasPerkEquipped("blackmagic1", false))
                {
                    // A blackmagic1 giver doubles the stacks of negative effects.
                    stacks *= 2;
                }
            }

            if (statusEffectToAdd.resistanceStat == StatusEffectResistanceStat.AilmentResistance)
            {
                float resistanceChance = GetTotalStatFloat("ailmentresistance");
                // The resistance value is subtracted from both length and bonus, so 0.3 resistance
                // turns a length of 1 into 0.7.
                effectLength -= resistanceChance;
                bonus -= resistanceChance;
            }
            if (statusEffectToAdd.resistanceStat == StatusEffectResistanceStat.ControlResistance)
            {
                float resistanceChance = GetTotalStatFloat("controlresistance");
                effectLength -= resistanceChance;
                bonus -= resistanceChance;
            }
        }

        //Add to an existing status effect if it has the same ID.
        foreach (var item in currentStatusEffects)
        {
            // Every matching entry is refreshed and logged; "okay" refreshes are not written to
            // the dungeon log.
            if (item.statusEffectInfo.effectID == statusEffectToAdd.effectID)
            {
                item.ActivateEffect(statusEffectToAdd, bonus, effectLength, statusDamage, stacks);
                updatedStatus = true;

                if (statusEffectToAdd.effectID != "okay")
                {
                    Singleton<DungeonManager>.Instance.DrawGainStatusEffectToDungeonLog(this, statusEffectToAdd, bonus, item.currentDuration);
                }
            }
        }

        //Create a new status effect in currentStatusEffects if it doesn't.
        if (!updatedStatus)
        {
            CurrentStatusEffect newStatus = new CurrentStatusEffect();
            newStatus.ActivateEffect(statusEffectToAdd, bonus, effectLength, statusDamage, stacks);
            currentStatusEffects.Add(newStatus);

            //Cross off "okay" status from dictionary.
            if (statusEffectToAdd.effectID != "okay")
            {
                // Any new effect other than "okay" replaces the "okay" placeholder.
                RemoveStatusEffect("okay");

                Singleton<DungeonManager>.Instance.DrawGainStatusEffectToDungeonLog(this, statusEffectToAdd, bonus, newStatus.currentDuration);
            }
        }

        //Register a status as gained, excluding okay and ko statuses.
        if (statusEffectToAdd.effectID != "okay" && statusEffectToAdd.effectID != "ko")
        {
            DataAddStatusesGained(1);
        }

        UpdateAbilitySpeedModifier();

        return true;
    }

    //Only used for dungeon events.
    public void AddStatusEffectWithSpecificNumbers(StatusEffectInfo statusEffectToAdd, int effect, float duration)
    {
        bool updatedStatus = false;
        if (statusEffectToAdd.recalculatestats)
        {
            isStatDirty = true;
        }

        //Add to an existing status effect if it has the same ID.
        foreach (var item in currentStatusEffects)
        {
            if (item.statusEffectInfo.effectID == statusEffectToAdd.effectID)
            {
                item.ActivateEffectWithSpecificStats(statusEffectToAdd, effect, duration, 1);
                updatedStatus = true;
                break;
            }
        }

        //Create a new status effect in currentStatusEffects if it doesn't.
        if (!updatedStatus)
        {
            CurrentStatusEffect newStatus = new CurrentStatusEffect();
            newStatus.ActivateEffectWithSpecificStats(statusEffectToAdd, effect, duration, 1);
            currentStatusEffects.Add(newStatus);

            //Cross off "okay" status from dictionary.
            if (statusEffectToAdd.effectID != "okay")
                RemoveStatusEffect("okay");
        }

        UpdateAbilitySpeedModifier();
    }

    /// <summary>
    /// Flags a stat recompute when the removed effect affects stats, and adds "okay" back when the
    /// list ends up empty.
    /// </summary>
    public void RemoveStatusEffect(string statusEffectID)
    {
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.effectID == statusEffectID)
            {
                if (currentStatusEffects[i].statusEffectInfo.recalculatestats)
                {
                    isStatDirty = true;
                }
                currentStatusEffects.RemoveAt(i);
            }
        }

        //Add "okay" if there are no statuses.
        if (currentStatusEffects.Count <= 0)
            AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("okay"), 0, 1, 1);

        UpdateAbilitySpeedModifier();
    }

    /// <summary>
    /// Removes only positive effects flagged canBeRemoved; "okay" returns if nothing is left.
    /// </summary>
    public void RemoveAllPositiveStatusEffects()
    {
        int numLoops = 10; //Repeat the pass, since removing during the loop skips the next entry.

        for (int i = 0; i < numLoops; i++)
        {
            for (int j = 0; j < currentStatusEffects.Count; j++)
            {
                if (currentStatusEffects[j].statusEffectInfo.positiveEffect && currentStatusEffects[j].statusEffectInfo.canBeRemoved)
                {
                    if (currentStatusEffects[j].statusEffectInfo.recalculatestats)
                    {
                        isStatDirty = true;
                    }
                    currentStatusEffects.RemoveAt(j);
                }
            }
        }

        //Add "okay" if there are no statuses.
        if (currentStatusEffects.Count <= 0)
            AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("okay"), 0, 1, 1);

        UpdateAbilitySpeedModifier();
    }

    /// <summary>
    /// Removes only negative effects flagged canBeRemoved; "okay" returns if nothing is left.
    /// </summary>
    public void RemoveAllNegativeStatusEffects()
    {
        int numLoops = 10; //Repeat the pass, since removing during the loop skips the next entry.

        for (int i = 0; i < numLoops; i++)
        {
            for (int j = 0; j < currentStatusEffects.Count; j++)
            {
                if (!currentStatusEffects[j].statusEffectInfo.positiveEffect && currentStatusEffects[j].statusEffectInfo.canBeRemoved)
                {
                    if (currentStatusEffects[j].statusEffectInfo.recalculatestats)
                    {
                        isStatDirty = true;
                    }
                    currentStatusEffects.RemoveAt(j);
                }
            }
        }

        //Add "okay" if there are no statuses.
        if (currentStatusEffects.Count <= 0)
            AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("okay"), 0, 1, 1);

        UpdateAbilitySpeedModifier();
    }

    /// <summary>
    /// Clears every effect, "ko" and non-removable ones included, then adds "okay"; a recompute is
    /// flagged if any cleared effect affected stats.
    /// </summary>
    public void RemoveAllStatusEffects()
    {
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.recalculatestats)
            {
                isStatDirty = true;
                break;
            }
        }
        currentStatusEffects.Clear();
        //Add "okay" if there are no statuses.
        if (currentStatusEffects.Count <= 0)
            AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("okay"), 0, 1, 1);

        UpdateAbilitySpeedModifier();
    }

    // Used for dungeon events.
    public void GiveNegativeStatusEffectsToCharacter(Character characterToReceive)
    {
        List<CurrentStatusEffect> statusesToGive = new List<CurrentStatusEffect>();
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.effectID != "ko" && !currentStatusEffects[i].statusEffectInfo.positiveEffect)
            {
                statusesToGive.Add(currentStatusEffects[i]);
            }
        }

        for (int i = 0; i < statusesToGive.Count; i++)
        {
            float dur = statusesToGive[i].currentDuration;
            if (HasPerkEquipped("greenmagic1", false))
            {
                dur *= 1.25f;
            }
            characterToReceive.AddStatusEffectWithSpecificNumbers(statusesToGive[i].statusEffectInfo, statusesToGive[i].currentEffect.ToRoundedCappedInt(), dur);
            RemoveStatusEffect(statusesToGive[i].statusEffectInfo.effectID);
        }
    }

    /// <summary>
    /// Picks uniformly among negative effects other than "ko"; does nothing when there are none.
    /// </summary>
    public void RemoveRandomNegativeStatusEffect()
    {
        List<CurrentStatusEffect> statusesToRemove = new List<CurrentStatusEffect>();
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.effectID != "ko" && !currentStatusEffects[i].statusEffectInfo.positiveEffect)
            {
                statusesToRemove.Add(currentStatusEffects[i]);
            }
        }

        if (statusesToRemove.Count <= 0)
        {
            return;
        }

        RemoveStatusEffect(statusesToRemove[UnityEngine.Random.Range(0, statusesToRemove.Count)].statusEffectInfo.effectID);
    }

    /// <summary>
    /// "ko" is negative yet ignored here and in the other negative-effect helpers.
    /// </summary>
    public bool HasNegativeStatusEffect()
    {
        foreach (var item in currentStatusEffects)
        {
            if (item.statusEffectInfo.effectID != "ko" && !item.statusEffectInfo.positiveEffect)
            {
                return true;
            }
        }

        return false;
    }

    public int GetNumberOfNegativeStatusEffects()
    {
        int total = 0;
        foreach (var item in currentStatusEffects)
        {
            if (item.statusEffectInfo.effectID != "ko" && !item.statusEffectInfo.positiveEffect)
            {
                total++;
            }
        }

        return total;
    }

    public bool HasStatusEffect(string statusEffectID)
    {
        foreach (var item in currentStatusEffects)
        {
            if (item.statusEffectInfo.effectID == statusEffectID)
            {
                return true;
            }
        }
        return false;
    }

    public CurrentStatusEffect GetCurrentStatusEffect(string statusEffectID)
    {
        foreach (var item in currentStatusEffects)
        {
            if (item.statusEffectInfo.effectID == statusEffectID)
            {
                return item;
            }
        }
        return null;
    }

    public List<CurrentStatusEffect> GetAllNegativeStatusEffects()
    {
        List<CurrentStatusEffect> statusesToSend = new List<CurrentStatusEffect>();
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.effectID != "ko" && !currentStatusEffects[i].statusEffectInfo.positiveEffect)
            {
                statusesToSend.Add(currentStatusEffects[i]);
            }
        }

        return statusesToSend;
    }

    /// <summary>
    /// Removes the whole effect once its stack count reaches zero or less.
    /// </summary>
    public void RemoveStacksOfStatusEffect(string statusEffectID, int stacksToRemove = 1)
    {
        for (int i = 0; i < currentStatusEffects.Count; i++)
        {
            if (currentStatusEffects[i].statusEffectInfo.effectID == statusEffectID)
            {
                currentStatusEffects[i].currentStack -= stacksToRemove;
                if (currentStatusEffects[i].currentStack <= 0)
                {
                    RemoveStatusEffect(statusEffectID);
                }
            }
        }
    }

    /// <summary>
    /// Effects without duration are skipped; others lose one tick. Expired IDs are collected and
    /// removed after the loop so the list is not changed while being enumerated.
    /// </summary>
    public void TickDownAllStatusEffects()
    {
        List<string> removalList = new List<string>();
        foreach (var item in currentStatusEffects)
        {
            if (item.noDuration)
                continue;

            item.currentDuration--;
            if (item.currentDuration <= 0)
            {
                removalList.Add(item.statusEffectInfo.effectID);
                if (item.statusEffectInfo.effectID == "doom")
                {
                    killCharacterFromDoom = true;
                }
            }
        }
        foreach (var item in removalList)
        {
            RemoveStatusEffect(item);
        }

        if (killCharacterFromDoom)
        {
            // Doom deals a quarter of maximum life and barrier to bosses instead of killing them.
            if (IsBoss())
            {
                int halfDamage = (GetTotalStatInt("maximumlife") / 4f + GetTotalStatInt("maximumbarrier") / 4f).ToRoundedCappedInt();
                TakeDamage(halfDamage, DamageType.StatusEffect, 0f, false);
            }
            else
            {
                KillCharacter();
            }

            killCharacterFromDoom = false;
        }
    }

    /// <summary>
    /// Set when doom expires during TickDownAllStatusEffects and cleared once the doom result is
    /// applied.
    /// </summary>
    bool killCharacterFromDoom;

    /// <summary>
    /// Sums stacks over every active effect, "okay" included.
    /// </summary>
    public int GetTotalNumberOfStatusesAndStacks()
    {
        int result = 0;
        if (currentStatusEffects.Count > 0)
        {
            foreach (var item in currentStatusEffects)
            {
                result += item.currentStack;
            }
        }
        return result;
    }

    //Used at the end of battles to display what the heroes' most powerful skills were.
    public List<SkillInfo> GetBestSkills()
    {
        List<SkillInfo> result = new List<SkillInfo>();

        //Temporarily get a list of the skills from skillDatabaseList, then remove from there
        //and perform a comparison if needed.
        while (result.Count < 6)
        {
            SkillInfo skillToCompare = null;
            foreach (SkillInfo skillInfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if (!skillInfo.overallLevelSkill)
                {
                    if (!result.Contains(skillInfo))
                    {
                        if (skillToCompare == null)
                        {
                            skillToCompare = skillInfo;
                        }
                        else if (GetSkillLevel(skillInfo.skillID) > GetSkillLevel(skillToCompare.skillID))
                        {
                            skillToCompare = skillInfo;
                        }
                    }
                }
            }
            result.Add(skillToCompare);
        }

        return result;
    }

    public List<Sprite> GetBestSkillIcons()
    {
        List<Sprite> results = new List<Sprite>();
        List<SkillInfo> bestSkills = new List<SkillInfo>();
        bestSkills = GetBestSkills();
        foreach (var item in bestSkills)
        {
            results.Add(item.skillIcon);
        }

        return results;
    }

    /// <summary>
    /// Empty index 0 means fists.
    /// </summary>
    public bool IsUsingFists()
    {
        return equippedEquipment[0] == null;
    }

    /// <summary>
    /// Empty index 1 counts as two-handing, which includes a character with no weapon and no
    /// offhand.
    /// </summary>
    public bool IsTwoHanding()
    {
        return equippedEquipment[1] == null;
    }

    public bool IsWearingHeavyArmor()
    {
        foreach (var equip in equippedEquipment)
        {
            if (equip != null && equip.GetEquipTypeID() == "HeavyArmor")
                return true;
        }
        return false;
    }

    /// <summary>
    /// An offhand that can block physical attacks, or a race with innate physical block, is enough.
    /// </summary>
    public bool CanBlockPhysical()
    {
        if (HasEquipInSlot(EquipSlot.Offhand) && GetEquipInSlot(EquipSlot.Offhand).CanBlockPhysical())
        {
            return true;
        }

        if (Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).innatePhysicalBlock)
        {
            return true;
        }

        return false;
    }

    public bool CanBlockMagical()
    {
        if (HasEquipInSlot(EquipSlot.Offhand) && GetEquipInSlot(EquipSlot.Offhand).CanBlockMagical())
        {
            return true;
        }

        if (Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).innateMagicalBlock)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Allies count as adventurers here, so they share guild bonuses, achievements and god exp.
    /// </summary>
    public bool IsAdventurer()
    {
        return characterType == CharacterType.Adventurer || characterType == CharacterType.Ally;
    }

    public bool IsMonster()
    {
        return characterType == CharacterType.Monster;
    }

    public bool IsBoss()
    {
        if (isBoss) return true;
        if (HasPerkEquipped("boss1", false)) return true;
        if (HasPerkEquipped("boss2", false)) return true;
        if (HasPerkEquipped("boss3", false)) return true;

        return false;
    }

    public bool IsEPClone()
    {
        return isEPClone;
    }

    /// <summary>
    /// Each stat with a positive amountPerEP contributes its total divided by that amount, rounded;
    /// maximum life 1234 at 10 per point gives 123. Integer stats are rounded before dividing.
    /// Equipped abilities add their own EP, the basic weapon attack being replaced by the weapon's
    /// ability, and legendary effects add theirs; the double sum is converted with ToCappedInt.
    /// </summary>
    void CalculateTotalExpeditionPoints()
    {
        double points = 0;

        for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
        {
            var statInfo = Singleton<StatDatabase>.Instance.statDatabaseList[i];

            if (statInfo.amountPerEP <= 0)
                continue;

            int statAmount = 0;
            if (statInfo.statDisplayType == StatDisplayType.Integer)
            {
                statAmount = (GetTotalStatInt(statInfo.statID) / statInfo.amountPerEP).ToRoundedCappedInt();
            }
            else
            {
                statAmount = (GetTotalStatFloat(statInfo.statID) / statInfo.amountPerEP).ToRoundedCappedInt();
            }
            points += statAmount;
        }

        for (int i = 0; i < equippedAbilityIDs.Count; i++)
        {
            string id = equippedAbilityIDs[i];
            if (id == "none")
                continue;
            AbilityInfo ability = Singleton<AbilityDatabase>.Instance.GetAbility(id);
            if (ability.basicWeaponAttack)
                ability = GetWeaponAbility();
            points += ability.GetEP(this);
        }

        //Unique legendary effects also add to EP.
        points += GetEPFromUniqueLegendaryEffects();

        totalExpeditionPoints = points.ToCappedInt();
    }

    /// <summary>
    /// Only monsters in an endless dungeon, with the dungeoning menu active and a race that allows
    /// it, get random abilities and perks.
    /// </summary>
    bool CanRandomizeAbilities()
    {
        if (!Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy)
            return false;
        if (Singleton<DungeonManager>.Instance.GetCurrentDungeon() == null)
            return false;
        if (!Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon)
            return false;
        return IsMonster() && !Singleton<CharacterMaker>.Instance.GetRace(characterRaceID).disallowRandomization;
    }

    public int GetTotalExpeditionPoints()
    {
        return totalExpeditionPoints;
    }

    public int GetLetterCountFromAllEquipmentNames()
    {
        int result = 0;
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null)
            {
                result += equippedEquipment[i].GetName().Length;
            }
        }
        return result;
    }

    /// <summary>
    /// Indices above 7 fall back to the first entry.
    /// </summary>
    public StatInfo GetEquipBestStat(int statNumber)
    {
        if (statNumber > 7)
        {
            statNumber = 0;
        }
        return Singleton<StatDatabase>.Instance.GetStat(wearBestStats[statNumber]);
    }

    public bool HasEquipTypeInEquipBestSettings(SubItemType subItemType)
    {
        return wearBestEquipTypes.Contains((int)subItemType);
    }

    /// <summary>
    /// True when every listed type is present; an empty list returns true.
    /// </summary>
    public bool HasEquipTypesInEquipBestSettings(List<int> equipTypesToCheck)
    {
        int totalMatches = 0;
        for (int i = 0; i < equipTypesToCheck.Count; i++)
        {
            if (wearBestEquipTypes.Contains(equipTypesToCheck[i]))
            {
                totalMatches += 1;
            }
        }

        return totalMatches >= equipTypesToCheck.Count;
    }

    /// <summary>
    /// Adds only types not already present, so the list stays free of duplicates.
    /// </summary>
    public void AddEquipBestEquipTypes(List<int> equipTypesToAdd)
    {
        for (int i = 0; i < equipTypesToAdd.Count; i++)
        {
            if (!wearBestEquipTypes.Contains(equipTypesToAdd[i]))
                wearBestEquipTypes.Add(equipTypesToAdd[i]);
        }
    }

    public void RemoveEquipBestEquipTypes(List<int> equipTypesToRemove)
    {
        for (int i = 0; i < equipTypesToRemove.Count; i++)
        {
            if (wearBestEquipTypes.Contains(equipTypesToRemove[i]))
                wearBestEquipTypes.Remove(equipTypesToRemove[i]);
        }
    }

    public void ResetEquipBestStats()
    {
        wearBestStats.Clear();
        for (int i = 0; i < 8; i++)
        {
            wearBestStats.Add("expeditionpower");
        }
    }

    /// <summary>
    /// Adds every subtype equippable on a character to the existing list without clearing it first.
    /// </summary>
    public void ResetEquipBestEquipTypes()
    {
        List<int> allTypes = new List<int>();
        for (int i = 0; i < Singleton<ItemDatabase>.Instance.equipTypeDatabaseList.Count; i++)
        {
            if (Singleton<ItemDatabase>.Instance.equipTypeDatabaseList[i].equippableOnCharacter)
            {
                allTypes.Add((int)Singleton<ItemDatabase>.Instance.equipTypeDatabaseList[i].subItemType);
            }
        }
        AddEquipBestEquipTypes(allTypes);
    }

    public void SetNotes(string newNotes)
    {
        characterNotes = newNotes;
    }

    public string GetNotes()
    {
        return characterNotes;
    }

    /// <summary>
    /// Collects effect IDs from each worn unique legendary; UpdateStats calls it before its first
    /// legendary check on the new gear.
    /// </summary>
    public void UpdateUniqueLegendaryEffectsEquipped()
    {
        equippedUniqueLegendaryEffectIDs.Clear();
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null && equippedEquipment[i].IsUniqueLegendary())
            {
                foreach (var item in equippedEquipment[i].GetUniqueLegendaryEffects())
                {
                    equippedUniqueLegendaryEffectIDs.Add(item.effectID);
                }
            }
        }
    }

    public bool HasUniqueLegendaryEffectEquipped(string effectID)
    {
        for (int i = 0; i < equippedUniqueLegendaryEffectIDs.Count; i++)
        {
            if (equippedUniqueLegendaryEffectIDs[i] == effectID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the amount from every worn item that has the effect; callers treat the sum as a
    /// percentage.
    /// </summary>
    public float GetUniqueLegendaryEffectAmount(string effectID)
    {
        float total = 0;
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null && equippedEquipment[i].HasUniqueLegendaryEffect(effectID))
            {
                total += equippedEquipment[i].GetUniqueLegendaryEffectAmount(effectID);
            }
        }
        return total;
    }

    public int GetEPFromUniqueLegendaryEffects()
    {
        int total = 0;
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null)
            {
                total += equippedEquipment[i].GetUniqueLegendaryEffectEPTotal();
            }
        }
        return total;
    }

    public List<string> GetAllUniqueLegendaryEffectsAsStrings()
    {
        List<string> list = new List<string>();

        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            if (equippedEquipment[i] != null && equippedEquipment[i].IsUniqueLegendary())
            {
                foreach (var item in equippedEquipment[i].GetUniqueLegendaryEffects())
                {
                    list.Add(item.GetDisplay(equippedEquipment[i].tier) ?? "");
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Keeps counters between 0 and maxDataAmount.
    /// </summary>
    public long ClampLongData(long dataAmount)
    {
        return Math.Clamp(dataAmount, 0, maxDataAmount);
    }

    public void DataAddDungeonTime(int amount = 1)
    {
        if (IsMonster())
            return;
        totalDungeonTime += amount;
        totalDungeonTime = ClampLongData(totalDungeonTime);
    }

    /// <summary>
    /// Monsters are skipped; the guild receives the same amount, and the personal total is clamped
    /// after adding.
    /// </summary>
    public void DataAddKills(int amount = 1)
    {
        if (IsMonster())
            return;
        totalKills += amount;
        Singleton<GuildManager>.Instance.DataAddKills(amount);
        totalKills = ClampLongData(totalKills);
    }

    public void DataAddDeaths(int amount = 1)
    {
        if (IsMonster())
            return;
        totalDeaths += amount;
        Singleton<GuildManager>.Instance.DataAddDeaths(amount);
        totalDeaths = ClampLongData(totalDeaths);
    }

    public void DataAddDamageDealt(int amount)
    {
        if (IsMonster())
            return;
        // The record is checked before totals are raised. damageDealtThisDungeon is left unclamped
        // and feeds the dungeon DPS entry, and the damage title is only told when it exists.
        if (highestDamageDealt < amount)
            highestDamageDealt = amount;
        damageDealtThisDungeon += amount;
        totalDamageDealt += amount;
        Singleton<GuildManager>.Instance.DataAddDamageDealt(amount);
        totalDamageDealt = ClampLongData(totalDamageDealt);
        if (Singleton<TotalDamageTitle>.Instance != null)
        {
            Singleton<TotalDamageTitle>.Instance.AddDamage(amount);
        }
    }

    public void DataAddDamageTaken(int amount)
    {
        if (IsMonster())
            return;
        if (highestDamageTaken < amount)
            highestDamageTaken = amount;
        totalDamageTaken += amount;
        Singleton<GuildManager>.Instance.DataAddDamageTaken(amount);
        totalDamageTaken = ClampLongData(totalDamageTaken);
    }

    public void DataAddCrits(int amount = 1)
    {
        if (IsMonster())
            return;
        totalCrits += amount;
        Singleton<GuildManager>.Instance.DataAddCrits(amount);
        totalCrits = ClampLongData(totalCrits);
    }

    public void DataAddHighestCrit(int amount)
    {
        if (IsMonster())
            return;
        if (highestCrit < amount)
            highestCrit = amount;
        highestCrit = ClampLongData(highestCrit);
    }

    public void DataAddHealing(int amount)
    {
        if (IsMonster())
            return;
        totalHealing += amount;
        Singleton<GuildManager>.Instance.DataAddHealing(amount);
        totalHealing = ClampLongData(totalHealing);
    }

    public void DataAddHighestHealing(int amount)
    {
        if (IsMonster())
            return;
        if (highestHeal < amount)
            highestHeal = amount;
        highestHeal = ClampLongData(highestHeal);
    }

    public void DataAddBlocks(int amount = 1)
    {
        if (IsMonster())
            return;
        totalBlocks += amount;
        Singleton<GuildManager>.Instance.DataAddBlocks(amount);

        totalBlocks = ClampLongData(totalBlocks);
    }

    public void DataAddDodges(int amount = 1)
    {
        if (IsMonster())
            return;
        totalDodges += amount;
        Singleton<GuildManager>.Instance.DataAddDodges(amount);
        totalDodges = ClampLongData(totalDodges);
    }

    public void DataAddMisses(int amount = 1)
    {
        if (IsMonster())
            return;
        totalMisses += amount;
        Singleton<GuildManager>.Instance.DataAddMisses(amount);
        totalMisses = ClampLongData(totalMisses);
    }

    public void DataAddStatusesGained(int amount = 1)
    {
        if (IsMonster())
            return;
        totalStatusesGained += amount;
        Singleton<GuildManager>.Instance.DataAddStatusesGained(amount);
        totalStatusesGained = ClampLongData(totalStatusesGained);
    }

    public void DataAddSkillLevelUps(int amount = 1)
    {
        if (IsMonster())
            return;
        totalSkillLevelUps += amount;
        Singleton<GuildManager>.Instance.DataAddSkillLevelUps(amount);
        totalSkillLevelUps = ClampLongData(totalSkillLevelUps);
    }

    public void DataAddSkillExp(int amount = 1)
    {
        if (IsMonster())
            return;
        totalSkillExp += amount;
        Singleton<GuildManager>.Instance.DataAddSkillExpGained(amount);
        totalSkillExp = ClampLongData(totalSkillExp);
    }

    /// <summary>
    /// Use counts are kept for monsters too; only the guild total skips them.
    /// </summary>
    public void DataAddAbilityUse(string abilityID, int amount)
    {
        if (totalAbilityUses.ContainsKey(abilityID))
        {
            totalAbilityUses[abilityID] += amount;
        }
        else
        {
            totalAbilityUses.Add(abilityID, amount);
        }

        if (!IsMonster())
            Singleton<GuildManager>.Instance.DataAddAbilityUses(amount);

        totalAbilityUses[abilityID] = ClampLongData(totalAbilityUses[abilityID]);
    }

    /// <summary>
    /// Dungeon time is stored in seconds and shown as hours, minutes and seconds separated by grey
    /// colons, without zero padding, so 3725 seconds reads 1:2:5.
    /// </summary>
    public string DataGetTotalDungeonTime()
    {
        TimeSpan span = TimeSpan.FromSeconds(totalDungeonTime);
        return (int)span.TotalHours + "<color=grey>:</color>" + span.Minutes + "<color=grey>:</color>" + span.Seconds;
    }

    public string DataGetTotalKills()
    {
        // "N0" adds thousands separators for the current culture, so 1234567 shows as 1,234,567 in
        // English.
        return totalKills.ToString("N0");
    }

    public string DataGetTotalDeaths()
    {
        return totalDeaths.ToString("N0");
    }

    public string DataGetHighestDamageDealt()
    {
        return highestDamageDealt.ToString("N0");
    }

    public string DataGetTotalDamageDealt()
    {
        return totalDamageDealt.ToString("N0");
    }

    public string DataGetHighestDamageTaken()
    {
        return highestDamageTaken.ToString("N0");
    }

    public string DataGetTotalDamageTaken()
    {
        return totalDamageTaken.ToString("N0");
    }

    public string DataGetTotalCrits()
    {
        return totalCrits.ToString("N0");
    }

    public string DataGetHighestCrit()
    {
        return highestCrit.ToString("N0");
    }

    public string DataGetTotalHeals()
    {
        return totalHealing.ToString("N0");
    }

    public string DataGetHighestHeal()
    {
        return highestHeal.ToString("N0");
    }

    /// <summary>
    /// The ability with the strictly highest use count wins, the first one enumerated on ties; with
    /// no uses the localized "WordNone" is returned.
    /// </summary>
    public string DataGetFavoriteAbility()
    {
        long highestValue = 0;
        string favoriteID = "";
        foreach (var item in totalAbilityUses)
        {
            if (item.Value > highestValue)
            {
                highestValue = item.Value;
                favoriteID = item.Key;
            }
        }

        if (highestValue > 0)
            return Singleton<AbilityDatabase>.Instance.GetAbility(favoriteID).GetName();
        else
            return LocalizationManager.Localize("WordNone");
    }

    public string DataGetFavoriteAbilityUses()
    {
        long highestValue = 0;

        foreach (var item in totalAbilityUses)
        {
            if (item.Value > highestValue)
            {
                highestValue = item.Value;
            }
        }

        return highestValue.ToString("N0");
    }

    public long DataGetTotalAbilityUsesInt()
    {
        long total = 0;

        foreach (var item in totalAbilityUses)
        {
            total += item.Value;
        }

        total = ClampLongData(total);

        return total;
    }

    public string DataGetTotalAbilityUses()
    {
        long total = 0;

        foreach (var item in totalAbilityUses)
        {
            total += item.Value;
        }

        total = ClampLongData(total);

        return total.ToString("N0");
    }

    public string DataGetTotalBlocks()
    {
        return totalBlocks.ToString("N0");
    }

    public string DataGetTotalDodges()
    {
        return totalDodges.ToString("N0");
    }

    public string DataGetTotalMisses()
    {
        return totalMisses.ToString("N0");
    }

    public string DataGetStatusesGained()
    {
        return totalStatusesGained.ToString("N0");
    }

    public string DataGetTotalSkillLevelUps()
    {
        return totalSkillLevelUps.ToString("N0");
    }

    public string DataGetTotalSkillExpGained()
    {
        return totalSkillExp.ToString("N0");
    }

    /// <summary>
    /// Static collections shared by every instance that calls ApplyClone.
    /// </summary>
    static readonly Dictionary<string, float> cachedStatAmounts = new Dictionary<string, float>();
    static readonly Dictionary<string, float> cachedStatAmountsWithEquipBonuses = new Dictionary<string, float>();
    static readonly Dictionary<string, int> cachedSkillLevels = new Dictionary<string, int>();
    static readonly List<string> cachedEquippedAbilityIDs = new List<string>();
    static readonly List<EquipItemObject> cachedEquippedEquipment = new List<EquipItemObject>();
    static readonly List<string> cachedEquippedPerkIDs = new List<string>();
    //Copies another character's stats, skills, race, abilities, equipment and perks into shared cached collections,
    //for use by expeditions.
    public void ApplyClone(Character other)
    {
        cachedStatAmounts.Clear();
        statAmounts = cachedStatAmounts;
        statAmounts.AddRange(other.statAmounts);
        cachedStatAmountsWithEquipBonuses.Clear();
        statAmountsWithEquipBonuses = cachedStatAmountsWithEquipBonuses;
        statAmountsWithEquipBonuses.AddRange(other.statAmountsWithEquipBonuses);
        cachedSkillLevels.Clear();
        skillLevels = cachedSkillLevels;
        skillLevels.AddRange(other.skillLevels);
        characterRaceID = other.characterRaceID;
        cachedEquippedAbilityIDs.Clear();
        equippedAbilityIDs = cachedEquippedAbilityIDs;
        equippedAbilityIDs.AddRange(other.equippedAbilityIDs);
        cachedEquippedEquipment.Clear();
        equippedEquipment = cachedEquippedEquipment;
        equippedEquipment.AddRange(other.equippedEquipment);
        cachedEquippedPerkIDs.Clear();
        equippedPerkIDs = cachedEquippedPerkIDs;
        equippedPerkIDs.AddRange(other.equippedPerkIDs);
    }

    /// <summary>
    /// Adds MaxLevel to "level" and 999 to every skill, with AddSkillLevel clamping each to its
    /// maxLevel; stats are not rebuilt here.
    /// </summary>
    public void CheatCharacter()
    {
        //Cheat a single character into a god.
        AddSkillLevel("level", Singleton<CharacterMaker>.Instance.MaxLevel);
        foreach (var skillInfo in Singleton<SkillDatabase>.Instance.skillDatabaseList)
        {
            AddSkillLevel(skillInfo.skillID, 999);
        }
    }

    /// <summary>
    /// Counted by TakeDamage; OnBattleStart and OnBattleEnd reset it.
    /// </summary>
    public void RegisterHitTaken()
    {
        timesHitThisBattle += 1;
    }

    public void OnBattleStart()
    {
        timesHitThisBattle = 0;
    }

    public void OnBattleEnd()
    {
        timesHitThisBattle = 0;
    }

    public void OnDungeonStart()
    {
        damageDealtThisDungeon = 0;
    }

    /// <summary>
    /// One DPS entry is added per dungeon as damage this dungeon divided by battle seconds, so
    /// 12,000 damage over 60 seconds gives 200. Nothing is recorded when either value is zero, and
    /// only the newest ten entries are kept.
    /// </summary>
    public void OnDungeonEndsForGood()
    {
        int seconds = Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.totalBattleSeconds;
        if (seconds == 0)
        {
            return;
        }
        if (damageDealtThisDungeon == 0)
        {
            return;
        }

        float dps = (float)damageDealtThisDungeon / (float)seconds;
        dpsList.Add(dps);
        while (dpsList.Count > NumOfDPSEntries)
        {
            dpsList.RemoveAt(0);
        }
    }

    private const int NumOfDPSEntries = 10;
    private const string DPSFormat = "F1";

    float GetLastDPS()
    {
        if (dpsList.Count == 0)
        {
            return 0;
        }

        return dpsList[dpsList.Count - 1];
    }

    public string GetLastDPSString()
    {
        return GetLastDPS().ToString(DPSFormat);
    }

    /// <summary>
    /// Each entry is divided by the count before summing, so entries of 100 and 200 average to 150;
    /// an empty list gives 0.
    /// </summary>
    float GetAverageDPS()
    {
        if (dpsList.Count == 0)
        {
            return 0;
        }

        float totalDps = 0;
        float divideBy = dpsList.Count;
        foreach (var item in dpsList)
        {
            totalDps += item / divideBy;
        }
        return totalDps;
    }

    public string GetAverageDPSString()
    {
        return GetAverageDPS().ToString(DPSFormat);
    }

    public bool IsSkillLocked(string skillid)
    {
        return skillLocks.Contains(skillid);
    }

    /// <summary>
    /// Removing first and then adding keeps at most one copy of each skill ID.
    /// </summary>
    public void SetSkillLock(string skillid, bool value)
    {
        skillLocks.Remove(skillid);
        if (value)
            skillLocks.Add(skillid);
    }

    public void ToggleSkillLock(string skillid)
    {
        SetSkillLock(skillid, !IsSkillLocked(skillid));
    }

    /// <summary>
    /// Writes identity, base stats, skills, locks, race, abilities, perks, type, wear-best
    /// settings, lifetime data, DPS history, equipment and face. Final totals, exp bonuses, status
    /// effects, life and barrier are not written, since totals are rebuilt by UpdateStats on load.
    /// </summary>
    public XElement SaveToXml()
    {
        XElement characterMainElement = new XElement("character");
        characterMainElement.AddNewAttribute(characterName, "charactername");
        characterMainElement.AddNewAttribute(characterID, "characterid");
        characterMainElement.AddNewAttribute(characterNotes, "notes");

        characterMainElement.SaveDictionaryToXml(statAmounts, "statamounts");

        characterMainElement.SaveDictionaryToXml(skillLevels, "skilllevels");
        characterMainElement.SaveDictionaryToXml(skillExps, "skillexps");
        characterMainElement.SaveDictionaryToXml(skillAscends, "skillascends");
        characterMainElement.AddBuiltInList(skillLocks, "skilllocks");
        characterMainElement.AddNewAttribute(characterRaceID, "racename");
        characterMainElement.AddBuiltInList(equippedAbilityIDs, "equippedabilityids");
        characterMainElement.AddBuiltInList(equippedPerkIDs, "equippedperkids");
        characterMainElement.AddNewAttribute((int)characterType, "charactertype");

        characterMainElement.AddBuiltInList(wearBestStats, "wearbeststats");
        characterMainElement.AddBuiltInList(wearBestEquipTypes, "wearbestequiptypes");

        //Save Data
        characterMainElement.AddNewAttribute(totalDungeonTime, "totaldungeontime");
        characterMainElement.AddNewAttribute(totalKills, "totalkills");
        characterMainElement.AddNewAttribute(totalDeaths, "totaldeaths");
        characterMainElement.AddNewAttribute(totalDamageDealt, "totaldamagedealt");
        characterMainElement.AddNewAttribute(highestDamageDealt, "highestdamagedealt");
        characterMainElement.AddNewAttribute(totalDamageTaken, "totaldamagetaken");
        characterMainElement.AddNewAttribute(highestDamageTaken, "highestdamagetaken");
        characterMainElement.SaveDictionaryToXml(totalAbilityUses, "totalabilityuses");

        characterMainElement.AddBuiltInList(dpsList, "dpslist");

        characterMainElement.AddNewAttribute(totalCrits, "totalcrits");
        characterMainElement.AddNewAttribute(highestCrit, "highestcrit");
        characterMainElement.AddNewAttribute(totalHealing, "totalhealing");
        characterMainElement.AddNewAttribute(highestHeal, "highestheal");
        characterMainElement.AddNewAttribute(totalBlocks, "totalblocks");
        characterMainElement.AddNewAttribute(totalDodges, "totaldodges");
        characterMainElement.AddNewAttribute(totalMisses, "totalmisses");
        characterMainElement.AddNewAttribute(totalStatusesGained, "totalstatusesgained");
        characterMainElement.AddNewAttribute(totalSkillLevelUps, "totalskilllevelups");
        characterMainElement.AddNewAttribute(totalSkillExp, "totalskillexp");

        SaveEquipment(characterMainElement);

        //Save face numbers
        characterMainElement.AddNewAttribute(characterFaceNumber, "characterfacenumber");
        characterMainElement.AddNewAttribute(customFaceID, "customfaceid");
        characterMainElement.AddNewAttribute(faceColorA.r, "facecolorar");
        characterMainElement.AddNewAttribute(faceColorA.g, "facecolorag");
        characterMainElement.AddNewAttribute(faceColorA.b, "facecolorab");
        characterMainElement.AddNewAttribute(faceColorB.r, "facecolorbr");
        characterMainElement.AddNewAttribute(faceColorB.g, "facecolorbg");
        characterMainElement.AddNewAttribute(faceColorB.b, "facecolorbb");
        characterMainElement.AddNewAttribute(faceColorC.r, "facecolorcr");
        characterMainElement.AddNewAttribute(faceColorC.g, "facecolorcg");
        characterMainElement.AddNewAttribute(faceColorC.b, "facecolorcb");

        return characterMainElement;
    }

    /// <summary>
    /// Writes one child per slot, a "null" element with isnull set for an empty slot, and stores
    /// the slot index so loading can put each item back by position.
    /// </summary>
    void SaveEquipment(XElement parentelement)
    {
        XElement equipmentMainElement = new XElement("equipment");
        parentelement.Add(equipmentMainElement);
        for (int i = 0; i < equippedEquipment.Count; i++)
        {
            XElement equipmentElement = null;
            if (equippedEquipment[i] == null)
            {
                equipmentElement = new XElement("null");
                equipmentElement.AddNewAttribute(true, "isnull");
            }
            else
            {
                equipmentElement = equippedEquipment[i].SaveToXml();
                equipmentElement.AddNewAttribute(false, "isnull");
            }

            equipmentElement.AddNewAttribute(i, "equipindex");
            equipmentMainElement.Add(equipmentElement);
        }
    }

    /// <summary>
    /// A null element is ignored and a non-character node throws. Collections are loaded into the
    /// existing instances, short or empty wear-best settings fall back to defaults, and skills are
    /// limited to their max. Type is read before the final UpdateStats, which depends on it.
    /// </summary>
    public void LoadFromXml(XElement element)
    {
        if (element == null) return;
        if (!element.NameEquals("character"))
        {
            throw new Exception("Node is not a character node.");
        }

        characterName = element.LoadStringAttribute("charactername");
        characterID = element.LoadIntAttribute("characterid");
        characterNotes = element.LoadStringAttribute("notes", "");

        element.LoadStringFloatDictionary(statAmounts, "statamount");

        element.LoadStringIntDictionary(skillLevels, "skilllevels");
        element.LoadStringIntDictionary(skillExps, "skillexps");
        element.LoadStringIntDictionary(skillAscends, "skillascends");
        element.LoadStringList(skillLocks, "skilllocks");
        characterRaceID = element.LoadStringAttribute("racename");
        element.LoadStringList(equippedAbilityIDs, "equippedabilityids");
        element.LoadStringList(equippedPerkIDs, "equippedperkids");

        element.LoadStringList(wearBestStats, "wearbeststats");
        element.LoadIntList(wearBestEquipTypes, "wearbestequiptypes");

        CheckAndLimitSkillLevels();

        // Fewer than eight stats resets all eight to the default.
        if (wearBestStats.Count < 8)
        {
            ResetEquipBestStats();
        }

        if (wearBestEquipTypes.Count <= 0)
        {
            ResetEquipBestEquipTypes();
        }

        //Load Save Data
        totalDungeonTime = element.LoadLongAttribute("totaldungeontime");
        totalKills = element.LoadLongAttribute("totalkills");
        totalDeaths = element.LoadLongAttribute("totaldeaths");
        totalDamageDealt = element.LoadLongAttribute("totaldamagedealt");
        highestDamageDealt = element.LoadLongAttribute("highestdamagedealt");
        totalDamageTaken = element.LoadLongAttribute("totaldamagetaken");
        highestDamageTaken = element.LoadLongAttribute("highestdamagetaken");
        element.LoadStringLongDictionary(totalAbilityUses, "totalabilityuses");

        element.LoadFloatList(dpsList, "dpslist");

        totalCrits = element.LoadLongAttribute("totalcrits");
        highestCrit = element.LoadLongAttribute("highestcrit");
        totalHealing = element.LoadLongAttribute("totalhealing");
        highestHeal = element.LoadLongAttribute("highestheal");
        totalBlocks = element.LoadLongAttribute("totalblocks");
        totalDodges = element.LoadLongAttribute("totaldodges");
        totalMisses = element.LoadLongAttribute("totalmisses");
        totalStatusesGained = element.LoadLongAttribute("totalstatusesgained");
        totalSkillLevelUps = element.LoadLongAttribute("totalskilllevelups");
        totalSkillExp = element.LoadLongAttribute("totalskillexp");

        LoadEquipment(element);

        characterType = (CharacterType)element.LoadIntAttribute("charactertype");

        characterFaceNumber = element.LoadIntAttribute("characterfacenumber");
        customFaceID = element.LoadStringAttribute("customfaceid");
        faceColorA = new Color(element.LoadFloatAttribute("facecolorar"), element.LoadFloatAttribute("facecolorag"), element.LoadFloatAttribute("facecolorab"));
        faceColorB = new Color(element.LoadFloatAttribute("facecolorbr"), element.LoadFloatAttribute("facecolorbg"), element.LoadFloatAttribute("facecolorbb"));
        faceColorC = new Color(element.LoadFloatAttribute("facecolorcr"), element.LoadFloatAttribute("facecolorcg"), element.LoadFloatAttribute("facecolorcb"));

        UpdateStats();
    }

    /// <summary>
    /// Leaves current slots untouched when there is no equipment element; otherwise resets to eight
    /// empty slots and fills each by its saved index.
    /// </summary>
    void LoadEquipment(XElement parentelement)
    {
        XElement equipmentMainElement = parentelement.Element("equipment");
        if (equipmentMainElement == null)
            return;

        ResetEquipment();
        foreach (var equipmentElement in equipmentMainElement.Elements())
        {
            bool isnull = equipmentElement.LoadBoolAttribute("isnull");
            int equipindex = equipmentElement.LoadIntAttribute("equipindex");

            if (isnull)
            {
                equippedEquipment[equipindex] = null;
            }
            else
            {
                EquipItemObject equip = new EquipItemObject();
                equip.LoadFromXml(equipmentElement);
                equippedEquipment[equipindex] = equip;
            }
        }
    }
}
