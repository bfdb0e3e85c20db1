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

    // The character's main stats tab; the rest are bonus stats.
    static readonly string[] MainStatIDs =
    {
        "maximumlife", "maximumbarrier", "meleeattack", "meleeaccuracy", "meleespeedbonus", "meleecritchance", "meleedelay",
        "magicpower", "magicaccuracy", "magicspeedbonus", "magiccritchance", "agility", "physicaldefense", "magicaldefense",
        "physicalblockchance", "magicalblockchance",
    };

    // Chances, ratios and masteries: fractions shown as percentages. Delays and cooldowns are
    // seconds (decimals); everything else is a whole number.
    static readonly string[] PercentStatIDs =
    {
        "lifebonus", "barrierbonus", "meleespeedbonus", "meleecritchance", "magicspeedbonus", "magiccritchance",
        "physicalblockchance", "magicalblockchance", "thorns", "reflect", "ailmentresistance", "controlresistance",
        "experiencebonus", "magicfind", "securitychance", "itemmastery", "axemastery", "clubmastery", "twohandedmastery",
        "lightarmormastery", "mediumarmormastery", "heavyarmormastery", "blackmagicmastery", "greenmagicmastery",
        "purplemagicmastery", "effectivenessbonus", "cooldownreduction", "chancetogainuseblock", "chancetogainusecrit",
        "chancetogainusedamagetaken",
    };

    static readonly string[] PotionStatIDs =
    {
        "liferestoredonuse", "barrierrestoredonuse", "liferestoredonpartymemberonuse", "barrerrestoredonpartymemberonuse", "cooldowntime",
        "itemeffectiveness", "uses", "effectivenessbonus", "cooldownreduction", "chancetogainuseblock", "chancetogainusecrit",
        "chancetogainusedamagetaken",
    };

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
        "whitemagic", "greenmagic", "purplemagic", "blackmagic", "itemlore", "sense", "security",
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
        // What a bonus of a stat adds on equipment, a tier at a time, on its scale: a point, five
        // for life and barrier (which grow 50 a level), a tenth of a second, or a percent.
        foreach (var stats in new[] { data.stats, data.potionStats })
        {
            foreach (StatInfo stat in stats)
            {
                float perTier = stat.statDisplayType == StatDisplayType.Percent ? 0.01f : stat.statDisplayType == StatDisplayType.Float ? 0.1f : stat.statID.StartsWith("maximum") ? 5f : 1f;
                for (int tier = 1; tier <= 15; tier++)
                {
                    stat.statAmountPerEquipTier.Add(perTier * tier);
                }
            }
        }

        foreach (string id in StatusEffectIDs)
        {
            StatusEffectInfo effect = GameData.Asset<StatusEffectInfo>(id);
            effect.effectID = id;
            effect.effectName = id;
            effect.description = id + "Description";
            effect.positiveEffect = System.Array.IndexOf(NegativeEffects, id) < 0;
            effect.obtainable = id != "ko" && id != "okay" && id != "elite";
            effect.allowInRandomLists = effect.obtainable;
            effect.canBeRemoved = true;
            // The abyss's aegis and the elite status are states put on at spawn: no duration.
            effect.baseDuration = id == "abyssalaegis" || id == "elite" ? 0f : 5f;
            // A tenth of an effect (damage, speed, defense...), up to three stacks (shed up to the
            // 20 that execute needs); sleep, dizzy and slow are resisted by control resistance,
            // the other harms by ailment resistance. Weak, vulnerable and slow lower a stat.
            effect.baseEffect = 0.1f;
            effect.totalStack = id == "shed" ? 20 : 3;
            effect.statDownEffect = id == "weak" || id == "vulnerable" || id == "slow";
            effect.resistanceStat = id == "sleep" || id == "dizzy" || id == "slow" ? StatusEffectResistanceStat.ControlResistance : StatusEffectResistanceStat.AilmentResistance;
            data.statusEffects.Add(effect);
        }

        // The perks that no code names by ID (handtohand3 only for a legendary effect) raise one
        // or two stats: a share of the stat for each equipped item of the weapon sub type or
        // armor type named, else the amount flat.
        var perkStats = new (string perkID, string statIDs, float amount, string per)[]
        {
            ("level1", "lifebonus", 0.05f, ""), ("level2", "barrierbonus", 0.05f, ""),
            ("level3", "experiencebonus", 0.05f, ""), ("level4", "ailmentresistance controlresistance", 0.05f, ""),
            ("swords3", "meleeattack", 0.1f, "Sword"), ("axes3", "meleeattack", 0.1f, "Axe"),
            ("daggers3", "agility", 0.1f, "Dagger"), ("clubs3", "physicaldefense", 0.1f, "Club"),
            ("lances3", "meleeattack", 0.1f, "Lance"), ("katanas3", "meleeaccuracy", 0.1f, "Katana"),
            ("staves3", "magicpower", 0.1f, "Staff"), ("handtohand2", "meleeattack", 0.1f, "Knuckle"),
            ("handtohand3", "meleeattack", 5f, ""), ("twohanding2", "twohandedmastery", 0.05f, ""),
            ("twohanding3", "meleecritchance magiccritchance", 0.05f, ""),
            ("block3", "physicalblockchance magicalblockchance", 0.05f, ""), ("dodge3", "agility", 2f, ""),
            ("lightarmor1", "agility", 0.05f, "LightArmor"), ("lightarmor2", "magicaldefense", 0.05f, "LightArmor"),
            ("lightarmor3", "maximumbarrier", 0.05f, "LightArmor"), ("lightarmor4", "magicpower", 0.05f, "LightArmor"),
            ("mediumarmor1", "physicaldefense", 0.05f, "MediumArmor"), ("mediumarmor2", "magicaldefense", 0.05f, "MediumArmor"),
            ("mediumarmor3", "maximumlife", 0.05f, "MediumArmor"), ("mediumarmor4", "meleeaccuracy", 0.05f, "MediumArmor"),
            ("heavyarmor1", "physicaldefense", 0.05f, "HeavyArmor"), ("heavyarmor2", "magicaldefense", 0.05f, "HeavyArmor"),
            ("heavyarmor3", "maximumlife", 0.05f, "HeavyArmor"), ("heavyarmor4", "meleeattack", 0.05f, "HeavyArmor"),
            ("redmagic3", "magiccritchance", 0.05f, ""), ("whitemagic3", "lifebonus", 0.05f, ""),
            ("greenmagic3", "greenmagicmastery", 0.05f, ""), ("purplemagic3", "purplemagicmastery", 0.05f, ""),
            ("blackmagic3", "blackmagicmastery", 0.05f, ""), ("itemlore3", "itemmastery", 0.05f, ""),
            ("sense3", "magicfind", 0.05f, ""), ("security3", "securitychance", 0.05f, ""),
        };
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
                perk.perkDescription = id + i + "Description";
                perk.belongsToSkill = skill;
                perk.statUpgradeAmount = 0.1f;
                int row = System.Array.FindIndex(perkStats, p => p.perkID == perk.perkID);
                if (row >= 0)
                {
                    var (_, statIDs, amount, per) = perkStats[row];
                    foreach (string statID in statIDs.Split(' '))
                    {
                        perk.statsToUpgrade.Add(data.stats.Find(stat => stat.statID == statID));
                    }
                    perk.statUpgradeAmount = amount;
                    System.Enum.TryParse(per, out perk.perSubType);
                    System.Enum.TryParse(per, out perk.perArmorType);
                    // {x1}: a percent for a share per item or a percent stat, else the amount.
                    bool percent = per != "" || perk.statsToUpgrade[0].statDisplayType == StatDisplayType.Percent;
                    perk.perkDescriptionNumber1 = (percent ? amount * 100 : amount).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
                }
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

        // The abilities the code names by ID, each of the kind its code implies: the thief's steals
        // (an item, two, currency) and hiding, the finishers against elites and shed foes, the
        // roar, magic reflection readied until a spell comes, the barrier breaker, the bloodbath.
        Named(data, "steal", "daggers", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "stealplus", "daggers", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "mug", "daggers", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "hide", "daggers", AbilityType.Buff, AbilityTargetType.Self, Inflicted(data, "hidden", mastery, 1f));
        Named(data, "hideplus", "daggers", AbilityType.Buff, AbilityTargetType.Self, Inflicted(data, "hidden", mastery, 1f));
        Named(data, "eliteslash", "swords", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "eliteslashplus", "swords", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "execute", "axes", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        Named(data, "roarplus", "clubs", AbilityType.MeleeAttack, AbilityTargetType.AllOpponents, null);
        Named(data, "reflectmagic", "block", AbilityType.Buff, AbilityTargetType.Self, null).whenReadyAction = WhenReadyAction.WaitUntilMagicallyAttacked;
        Named(data, "reflectmagicplus", "block", AbilityType.Buff, AbilityTargetType.Self, null).whenReadyAction = WhenReadyAction.WaitUntilMagicallyAttacked;
        AbilityInfo barrierEnd = Named(data, "barrierend", "purplemagic", AbilityType.MagicAttack, AbilityTargetType.SingleOpponent, null);
        barrierEnd.damageType = DamageType.Magical;
        barrierEnd.powerScaleStat = PowerScaleStat.MagicPower;
        barrierEnd.accuracyStat = AccuracyStat.MagicAccuracy;
        barrierEnd.speedBonusStat = SpeedBonusStat.MagicSpeedBonus;
        barrierEnd.uniqueAbilityEffects.Add(UniqueAbilityEffect.DestroyBarrierComplety);
        Named(data, "bloodbath", "axes", AbilityType.Heal, AbilityTargetType.SingleAlly, null);
        Named(data, "bloodbathplus", "axes", AbilityType.Heal, AbilityTargetType.SingleAlly, null);

        // The throws of the offensive utilities (ItemData): kept out of the ability menu, and a
        // throw sets off no further utility.
        Named(data, "firebomb", "itemlore", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, Inflicted(data, "burn", mastery, 0.5f));
        Named(data, "icebomb", "itemlore", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, Inflicted(data, "slow", mastery, 0.5f));
        Named(data, "throwingknife", "itemlore", AbilityType.MeleeAttack, AbilityTargetType.SingleOpponent, null);
        foreach (AbilityInfo ability in data.abilities.GetRange(data.abilities.Count - 3, 3))
        {
            ability.AppearsInAbilityMenu = false;
            ability.cannotUseOffensiveUtilities = true;
        }
    }

    /// <summary>
    /// An ability of the given kind in its skill's category, at half the power stat every two
    /// seconds.
    /// </summary>
    static AbilityInfo Named(GameData data, string id, string skillID, AbilityType type, AbilityTargetType target, StatusEffectInflicted inflicted)
    {
        AbilityInfo ability = GameData.Asset<AbilityInfo>(id);
        ability.abilityID = id;
        ability.soundEffectID = "hit";
        ability.skillCategory = data.skills.Find(skill => skill.skillID == skillID);
        ability.basePower = 0.5f;
        ability.baseDelay = 2f;
        ability.baseAccuracy = 1f;
        Kind(ability, type, target, inflicted);
        data.abilities.Add(ability);
        return ability;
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
        stat.statGroup = System.Array.IndexOf(MainStatIDs, id) >= 0 ? StatInfo.StatGroup.MainStat : StatInfo.StatGroup.BonusStat;
        stat.statDisplayType = System.Array.IndexOf(PercentStatIDs, id) >= 0 ? StatDisplayType.Percent : id == "meleedelay" || id == "cooldowntime" ? StatDisplayType.Float : StatDisplayType.Normal;
        return stat;
    }
}
