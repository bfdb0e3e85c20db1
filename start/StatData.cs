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
        // Maximum life, melee attack and physical defense count toward expedition points.
        data.stats[0].amountPerEP = 10f;
        data.stats[8].amountPerEP = 1f;
        data.stats[18].amountPerEP = 1f;
        foreach (string id in PotionStatIDs)
        {
            data.potionStats.Add(Stat(id));
        }
        data.expeditionPowerStat = Stat("expeditionpower");

        foreach (string id in StatusEffectIDs)
        {
            StatusEffectInfo effect = GameData.Asset<StatusEffectInfo>(id);
            effect.effectID = id;
            effect.positiveEffect = System.Array.IndexOf(NegativeEffects, id) < 0;
            effect.obtainable = id != "ko" && id != "okay" && id != "elite";
            effect.allowInRandomLists = effect.obtainable;
            effect.canBeRemoved = true;
            effect.baseDuration = 5f;
            data.statusEffects.Add(effect);
        }

        foreach (string id in SkillIDs)
        {
            SkillInfo skill = GameData.Asset<SkillInfo>(id);
            skill.skillID = id;
            skill.skillName = id;
            skill.overallLevelSkill = id == "level";
            skill.maxLevel = 100;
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
            data.abilities.Add(ability);
        }
    }

    static StatInfo Stat(string id)
    {
        StatInfo stat = GameData.Asset<StatInfo>(id);
        stat.statID = id;
        return stat;
    }
}
