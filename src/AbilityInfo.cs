using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AbilityInfo", menuName = "ScriptableObjects/AbilityInfo")]
public class AbilityInfo : ScriptableObject
{
    public string abilityID;
    public Sprite abilityIcon;
    public SkillInfo skillCategory;
    public AbilityType abilityType;
    public AbilityTargetType targetType;
    public DamageType damageType;
    public WhenReadyAction whenReadyAction;
    public PlusType plusType;
    public string soundEffectID;
    public GameObject AbilityEffectAnimation;
    public bool AppearsInAbilityMenu = true;

    [Space(20)]
    public float basePower;
    public PowerScaleStat powerScaleStat;
    public StatInfo abilityScalingStat;
    public float baseAccuracy;
    public AccuracyStat accuracyStat;
    public float baseDelay;
    public SpeedBonusStat speedBonusStat;
    public int attemptsPerTarget = 1;
    public float defenderDefenseScale = 1f;
    public float lifeStealScale;
    public float barrierStealScale;

    [Space(20)]
    public bool basicWeaponAttack;
    public bool usableOutsideCombat;
    public bool targetDeadCharacters;
    public bool cannotBeBlocked;
    public bool cannotBeDodged;
    public bool ignoreCounters;
    public bool ignoreThorns;
    public bool ignoreReflect;
    public bool cannotUseOffensiveUtilities;

    public List<StatusEffectInflicted> statusEffectsInflicted;
    public List<UniqueAbilityEffect> uniqueAbilityEffects;
    public List<AbilitySkillIncrease> skillIncreases;

    [Space(20)]
    public List<SkillRequirement> skillRequirements;
    public List<EquipTypeInfo> requiredEquipTypes;
    public RaceInfo requiredRace;

    public string GetName()
    {
        return LocalizationManager.Localize("AbilityName" + abilityID);
    }

    public string GetDescription()
    {
        return LocalizationManager.Localize("AbilityDesc" + abilityID);
    }

    public string GetAbilityTypeName()
    {
        switch (abilityType)
        {
            case AbilityType.MeleeAttack:
                return LocalizationManager.Localize("AbilityTypeMeleeAttack");
            case AbilityType.MagicAttack:
                return LocalizationManager.Localize("AbilityTypeMagicAttack");
            case AbilityType.Buff:
                return LocalizationManager.Localize("AbilityTypeBuff");
            case AbilityType.Heal:
                return LocalizationManager.Localize("AbilityTypeHeal");
            case AbilityType.Charge:
                return LocalizationManager.Localize("AbilityTypeCharge");
            case AbilityType.Imbue:
                return LocalizationManager.Localize("AbilityTypeImbue");
        }
        return "";
    }

    /// <summary>
    /// Base power times the character's power scale stat (the level for Level), raised by the
    /// scaling stat when there is one: 1.5 x 200 melee attack with 0.2 sword mastery gives 360.
    /// </summary>
    public int GetPower(Character character)
    {
        float power = basePower * GetPowerScaleStatAmount(character);
        if (abilityScalingStat != null)
        {
            power *= 1f + character.GetTotalStatFloat(abilityScalingStat.statID);
        }
        return power.ToRoundedCappedInt();
    }

    private float GetPowerScaleStatAmount(Character character)
    {
        switch (powerScaleStat)
        {
            case PowerScaleStat.MeleeAttack:
                return character.GetTotalStatFloat("meleeattack");
            case PowerScaleStat.MagicPower:
                return character.GetTotalStatFloat("magicpower");
            case PowerScaleStat.MaximumLife:
                return character.GetTotalStatFloat("maximumlife");
            case PowerScaleStat.MaximumBarrier:
                return character.GetTotalStatFloat("maximumbarrier");
            case PowerScaleStat.Level:
                return character.GetSkillLevel("level");
            case PowerScaleStat.PhysicalDefense:
                return character.GetTotalStatFloat("physicaldefense");
            case PowerScaleStat.MagicalDefense:
                return character.GetTotalStatFloat("magicaldefense");
            case PowerScaleStat.Agility:
                return character.GetTotalStatFloat("agility");
        }
        return 0f;
    }

    /// <summary>
    /// Base accuracy times the character's melee or magic accuracy; 0 for abilities without
    /// accuracy.
    /// </summary>
    public int GetAccuracy(Character character)
    {
        string accuracyStatID = accuracyStat == AccuracyStat.MeleeAccuracy ? "meleeaccuracy" : "magicaccuracy";
        return (baseAccuracy * character.GetTotalStatFloat(accuracyStatID)).ToRoundedCappedInt();
    }

    /// <summary>
    /// The delay before the speed bonus. A basic weapon attack adds the wielded weapon's delay.
    /// </summary>
    public float GetBaseDelay(Character character)
    {
        float delay = baseDelay;
        if (basicWeaponAttack)
        {
            delay += character.GetTotalStatFloat("meleedelay");
        }
        return delay;
    }

    /// <summary>
    /// The base delay cut by the melee or magic speed bonus, held to 0..0.99 so the delay never
    /// reaches zero: 2.5 seconds with a 0.2 bonus gives 2.
    /// </summary>
    public float GetDelay(Character character)
    {
        string speedStatID = speedBonusStat == SpeedBonusStat.MeleeSpeedBonus ? "meleespeedbonus" : "magicspeedbonus";
        float speedBonus = Mathf.Clamp(character.GetTotalStatFloat(speedStatID), 0f, 0.99f);
        return GetBaseDelay(character) * (1f - speedBonus);
    }

    /// <summary>
    /// Expedition points: the power the ability gives per second of delay, rounded.
    /// </summary>
    public int GetEP(Character character)
    {
        float delay = GetDelay(character);
        if (delay <= 0f)
        {
            return 0;
        }
        return (GetPower(character) / delay).ToRoundedCappedInt();
    }

    /// <summary>
    /// The skill exp one use gives, before bonuses: the normal amount of 10, or 5 when halved.
    /// </summary>
    public int GetExp(bool halfExpGain)
    {
        return halfExpGain ? 5 : 10;
    }

    /// <summary>
    /// The skill exp one use gives this character in this skill, with its exp bonuses.
    /// </summary>
    public int GetExp(Character character, string skillID, bool halfExpGain)
    {
        return character.GetClampedBoostedEXPAmount(skillID, GetExp(halfExpGain));
    }

    public bool HasUniqueAbilityEffect(UniqueAbilityEffect effect)
    {
        return uniqueAbilityEffects.Contains(effect);
    }

    public bool CanDealDamage()
    {
        return basePower > 0;
    }

    /// <summary>
    /// Counterattacks are the abilities that wait to be attacked.
    /// </summary>
    public bool IsACounterAttackAbility()
    {
        return whenReadyAction == WhenReadyAction.WaitUntilAnyAttack
            || whenReadyAction == WhenReadyAction.WaitUntilPhysicallyAttacked
            || whenReadyAction == WhenReadyAction.WaitUntilMagicallyAttacked;
    }

    /// <summary>
    /// Monsters use their abilities without requirements.
    /// </summary>
    public bool MeetsAllRequirements(Character character)
    {
        if (character.IsMonster())
        {
            return true;
        }
        return MeetsSkillRequirements(character) && MeetsWeaponRequirements(character) && MeetsRaceRequirements(character);
    }

    public bool MeetsSkillRequirements(Character character)
    {
        foreach (SkillRequirement requirement in skillRequirements)
        {
            if (character.GetSkillLevel(requirement.requiredSkill.skillID, false) < requirement.requiredAmount)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Met when no equip type is required, or when an equipped item is of one of the required
    /// types; an empty weapon hand counts as the type with no subtype (the fist).
    /// </summary>
    public bool MeetsWeaponRequirements(Character character)
    {
        if (requiredEquipTypes.Count <= 0)
        {
            return true;
        }

        foreach (EquipTypeInfo equipType in requiredEquipTypes)
        {
            if (equipType.subItemType == SubItemType.NONE && !character.HasEquipInSlot(EquipSlot.Weapon))
            {
                return true;
            }
            foreach (EquipItemObject equip in character.equippedEquipment)
            {
                if (equip != null && equip.GetSubItemType() == equipType.subItemType)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool MeetsRaceRequirements(Character character)
    {
        if (requiredRace == null)
        {
            return true;
        }
        return character.characterRaceID == requiredRace.GetID();
    }
}
