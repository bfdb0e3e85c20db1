/// <summary>
/// Stats, status effects, skills with their perks, and abilities, with the IDs the code names.
/// </summary>
public static class StatData
{
    static readonly string[] StatIDs =
    {
        "maximumlife", "maximumbarrier", "lifebonus", "barrierbonus", "liferegen", "barrierregen", "lifesteal", "barriersteal",
        "meleeattack", "meleeaccuracy", "meleespeedbonus", "meleecritchance", "meleedelay",
        "magicpower", "magicaccuracy", "magicspeedbonus", "magiccritchance", "agility",
        "physicaldefense", "magicaldefense", "physicalblockchance", "magicalblockchance", "thorns",
        "thornsbonusdamage", "reflect", "reflectbonusdamage", "ailmentresistance", "controlresistance",
        "experiencebonus", "magicfind", "securitychance", "itemmastery", "axemastery", "clubmastery",
        "twohandedmastery", "lightarmormastery", "mediumarmormastery", "heavyarmormastery",
        "blackmagicmastery", "greenmagicmastery", "purplemagicmastery",
    };

    static readonly string[] PotionStatIDs = { "liferestoredonuse", "barrierrestoredonuse", "liferestoredonpartymemberonuse", "barrerrestoredonpartymemberonuse", "cooldowntime", "itemeffectiveness", "uses" };

    static readonly string[] StatusEffectIDs =
    {
        "burn", "poison", "toxic", "slow", "weak", "vulnerable", "dizzy", "sleep", "shed", "ko", "okay",
        "haste", "shield", "shell", "focus", "confident", "regenlife", "regenbarrier", "hidden", "lucky",
        "double", "cascade", "guardian", "paladin", "invincibility", "abyssalaegis", "elite",
    };

    static readonly string[] NegativeEffects = { "burn", "poison", "toxic", "slow", "weak", "vulnerable", "dizzy", "sleep", "shed", "ko" };

    static readonly string[] SkillIDs =
    {
        "level", "swords", "axes", "daggers", "clubs", "lances", "katanas", "staves", "handtohand",
        "twohanding", "block", "dodge", "lightarmor", "mediumarmor", "heavyarmor", "redmagic",
        "whitemagic", "greenmagic", "purplemagic", "blackmagic", "itemlore", "sense",
    };

    public static void Add(GameData data)
    {
        foreach (string id in StatIDs)
        {
            data.stats.Add(Stat(id));
        }
        // Maximum life, melee attack and physical defense count toward expedition points, ten a
        // point, so a dungeon's monsters come to the thousands its suggested EP is rounded to.
        data.stats[0].amountPerEP = 0.1f;
        data.stats[8].amountPerEP = 0.1f;
        data.stats[18].amountPerEP = 0.1f;
        // What everyone starts with before level, skills and equipment: 20 life, 10 attack,
        // power and accuracy, 2 agility and defenses, 5% crits; blocks stop at 75%.
        foreach (string id in new[] { "meleeattack", "meleeaccuracy", "magicpower", "magicaccuracy" })
        {
            data.stats.Find(stat => stat.statID == id).baseAmount = 10f;
        }
        foreach (string id in new[] { "agility", "physicaldefense", "magicaldefense" })
        {
            data.stats.Find(stat => stat.statID == id).baseAmount = 2f;
        }
        data.stats[0].baseAmount = 20f;
        data.stats[11].baseAmount = 0.05f;
        data.stats[16].baseAmount = 0.05f;
        data.stats[20].maxAmount = 0.75f;
        data.stats[21].maxAmount = 0.75f;
        foreach (string id in PotionStatIDs)
        {
            data.potionStats.Add(Stat(id));
        }
        data.expeditionPowerStat = Stat("expeditionpower");
        // What a bonus of a stat adds on equipment, a tier at a time: a point a tier, or a
        // hundredth for the stats that start between zero and one (chances).
        foreach (var stats in new[] { data.stats, data.potionStats })
        {
            foreach (StatInfo stat in stats)
            {
                for (int tier = 1; tier <= 15; tier++)
                {
                    stat.statAmountPerEquipTier.Add(stat.baseAmount > 0f && stat.baseAmount < 1f ? 0.01f * tier : tier);
                }
            }
        }

        foreach (string id in StatusEffectIDs)
        {
            StatusEffectInfo effect = GameData.Asset<StatusEffectInfo>(id);
            effect.effectID = id;
            effect.positiveEffect = System.Array.IndexOf(NegativeEffects, id) < 0;
            effect.obtainable = id != "ko" && id != "okay" && id != "elite";
            effect.allowInRandomLists = effect.obtainable;
            effect.canBeRemoved = true;
            effect.baseDuration = 5f;
            // A tenth of an effect (damage, speed, defense...), up to three stacks; sleep, dizzy
            // and slow are resisted by control resistance, the other harms by ailment resistance.
            effect.baseEffect = 0.1f;
            effect.totalStack = 3;
            effect.resistanceStat = id == "sleep" || id == "dizzy" || id == "slow" ? StatusEffectResistanceStat.ControlResistance : StatusEffectResistanceStat.AilmentResistance;
            data.statusEffects.Add(effect);
        }

        foreach (string id in SkillIDs)
        {
            SkillInfo skill = GameData.Asset<SkillInfo>(id);
            skill.skillID = id;
            skill.skillName = id;
            skill.overallLevelSkill = id == "level";
            // Skills rise to 999, where skill training's cost table ends; the overall level to 100.
            skill.maxLevel = id == "level" ? 100 : 999;
            for (int i = 1; i <= 5; i++)
            {
                PerkInfo perk = GameData.Asset<PerkInfo>(id + i);
                perk.perkID = id + i;
                perk.perkName = id + i;
                perk.belongsToSkill = skill;
                perk.statUpgradeAmount = 0.1f;
                skill.perksInSkill.Add(perk);
                data.perks.Add(perk);
            }
            data.skills.Add(skill);
        }

        foreach (string id in new[] { "punch", "shieldblock", "lightning", "fistexplosion", "heal", "haste" })
        {
            AbilityInfo ability = GameData.Asset<AbilityInfo>(id);
            ability.abilityID = id;
            ability.soundEffectID = "hit";
            ability.skillCategory = data.skills[data.abilities.Count + 1];
            // Half to three times the power stat every two seconds: each ability adds its own
            // expedition points.
            ability.basePower = 0.5f * (data.abilities.Count + 1);
            ability.baseDelay = 2f;
            // Every ability aims with the full accuracy of its kind.
            ability.baseAccuracy = 1f;
            data.abilities.Add(ability);
        }
        // The kinds: punch hits one foe; shield block shields its user; lightning is magic and
        // may burn; fist explosion hits every foe and may daze; heal mends an ally; haste
        // speeds the party. An effect's strength grows with a mastery stat (none at the start).
        StatInfo mastery = data.stats.Find(stat => stat.statID == "blackmagicmastery");
        Kind(data.abilities[1], AbilityType.Buff, AbilityTargetType.Self, Inflicted(data, "shield", mastery, 1f));
        Kind(data.abilities[2], AbilityType.MagicAttack, AbilityTargetType.SingleOpponent, Inflicted(data, "burn", mastery, 0.5f));
        data.abilities[2].damageType = DamageType.Magical;
        data.abilities[2].powerScaleStat = PowerScaleStat.MagicPower;
        data.abilities[2].accuracyStat = AccuracyStat.MagicAccuracy;
        data.abilities[2].speedBonusStat = SpeedBonusStat.MagicSpeedBonus;
        Kind(data.abilities[3], AbilityType.MeleeAttack, AbilityTargetType.AllOpponents, Inflicted(data, "dizzy", mastery, 0.3f));
        Kind(data.abilities[4], AbilityType.Heal, AbilityTargetType.SingleAlly, null);
        data.abilities[4].powerScaleStat = PowerScaleStat.MagicPower;
        Kind(data.abilities[5], AbilityType.Buff, AbilityTargetType.AllAllies, Inflicted(data, "haste", mastery, 1f));
    }

    static void Kind(AbilityInfo ability, AbilityType type, AbilityTargetType target, StatusEffectInflicted inflicted)
    {
        ability.abilityType = type;
        ability.targetType = target;
        if (inflicted != null)
        {
            ability.statusEffectsInflicted.Add(inflicted);
        }
    }

    static StatusEffectInflicted Inflicted(GameData data, string effectID, StatInfo statBonus, float chance)
    {
        return new StatusEffectInflicted { statusEffect = data.statusEffects.Find(effect => effect.effectID == effectID), statBonus = statBonus, inflictChance = chance };
    }

    static StatInfo Stat(string id)
    {
        StatInfo stat = GameData.Asset<StatInfo>(id);
        stat.statID = id;
        stat.statName = id;
        return stat;
    }
}
