/*
 * Resolves one use of an ability in battle, turning a base power into damage, healing, buffs or
 * side effects on the attacking and defending character cards, and keeps the lookup from ability
 * ID to ability data. InitializeAbilities has to run before GetAbility can find anything, because
 * the dictionary is only built there. UseAbility first adds every flat bonus and percentage bonus
 * into one boosted power, then repeats a per-activation step chosen by ability type, and finally
 * fires once-per-use effects such as stat-down statuses, delay resets, effect animations and
 * offensive utility items. The hit chance formula, the dodge and crit rolls, status effect
 * application and skill and armor experience are helpers it calls along the way. UseAbility also
 * calls itself for block retaliation and for the extra lightning cast.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Rewired;

/// <summary>
/// Reached through Singleton&lt;AbilityDatabase&gt;.Instance, which UseAbility itself uses to look
/// up the "lightning" and "fistexplosion" entries.
/// </summary>
public class AbilityDatabase : Singleton<AbilityDatabase>
{
    /// <summary>
    /// Source list that InitializeAbilities indexes by abilityID. Entries added after the first
    /// successful call never reach the dictionary, because the guard stops it from being rebuilt.
    /// </summary>
    public List<AbilityInfo> abilityDatabaseList;
    /// <summary>
    /// Stays null until InitializeAbilities runs. A GetAbility call before that throws a
    /// NullReferenceException instead of returning nothing.
    /// </summary>
    public Dictionary<string, AbilityInfo> abilityDatabaseDictionary;

    /// <summary>
    /// Set only after every list entry has been added, so a call that throws partway through leaves
    /// it false.
    /// </summary>
    private bool hasInitializedBefore;
    
    private int abilityResultNumber;

    /// <summary>
    /// The same static list object is passed to GetRandomUniqueItems on every use of
    /// LowerMultipleRandomStatStatusEffects, shared by all callers.
    /// </summary>
    private static List<StatusEffectInfo> _tempstatuseffectlist = new List<StatusEffectInfo>();


    public void InitializeAbilities()
    {
        // Repeat calls return at once, so the dictionary is built from the list only once.
        if (hasInitializedBefore == true)
        {
            return;
        }
        // A fresh dictionary is created on each attempt that gets past the guard. Dictionary.Add
        // throws ArgumentException on a duplicate abilityID, which ends the loop early and leaves
        // the flag false, so a later call starts over with an empty dictionary.
        abilityDatabaseDictionary = new Dictionary<string, AbilityInfo>();
        foreach (AbilityInfo ability in abilityDatabaseList)
        {
            abilityDatabaseDictionary.Add(ability.abilityID, ability);
        }
        hasInitializedBefore = true;
    }

    //=================
    // Using Abilities
    //=================
    public void UseAbility(AbilityInfo ability, float abilityPowerBonus, CharacterCard attackingCharacterCard, CharacterCard defendingCharacterCard)
    {
        // UseAbility resolves one use of ability from the attacking card onto the defending card.
        // The two cards can be the same card, as in the block4 retaliation below.
        // abilityPowerBonus is a fraction added to 1 before it multiplies power, so 0.2 means
        // +20%. Both characters are read once here and used for the whole use, including every
        // activation of the loop below.
        Character attackingCharacter = attackingCharacterCard.GetCharacterOnCard();
        Character defendingCharacter = defendingCharacterCard.GetCharacterOnCard();

        bool usedOffensiveUtilityItem = false;

        //Get the Weapon Subtype of the attacking character equipped Weapon (if any) for various passives
        SubItemType attackerEquippedWeapon = SubItemType.NONE;
        // The weapon subtype stays NONE when the weapon slot is empty. It is read once here and
        // passed to CalculateHitChance and to the perk checks, so each sees the same value.
        if (attackingCharacter.HasEquipInSlot(EquipSlot.Weapon))
        {
            attackerEquippedWeapon = attackingCharacter.GetEquipInSlot(EquipSlot.Weapon).GetSubItemType();
        }

        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.GainStacksOfShellBeforeAbilityActivates))
        {
            // Runs before any power or shell stack count is read. An ability that also scales with
            // shell stacks below therefore counts the stacks added here.
            attackingCharacter.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("shell"), 0, 1f, 2);
        }

        // powerResult is the ability's base power for this attacker. finalPowerResult collects the
        // flat additions that come before the single percentage multiply further down.
        int powerResult = ability.GetPower(attackingCharacter);
        int finalPowerResult = powerResult;

        //If using a damaging ability on an enemy, check if the player has the pow pow ability to add damage
        if (attackingCharacterCard.opponentCard != defendingCharacterCard.opponentCard)
        {
            if (ability.abilityType == AbilityType.MeleeAttack || ability.abilityType == AbilityType.MagicAttack)
            {
                if (attackingCharacter.HasPerkEquipped("purplemagic2"))
                {
                    // Adds the defender's level as flat power, capped at 9999. For example, a
                    // level 40 defender turns 100 power into 140.
                    finalPowerResult += Mathf.Min(defendingCharacter.GetSkillLevel("level"), 9999);
                }
            }
        }
        
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.DealQuarterCurrentLifeAndBarrierAsDamage))
        {
            // Replaces the base power with a quarter of the defender's current life plus a quarter
            // of their barrier. For example, 400 life and 200 barrier gives 100 + 50 = 150. A boss
            // takes a tenth of that (integer division gives 15), and the clamp keeps the result at
            // least 1. This also throws away any flat addition made above.
            powerResult = (defendingCharacter.lifeCurrent / 4f + defendingCharacter.barrierCurrent / 4f).ToRoundedCappedInt();
            if (defendingCharacter.isBoss)
            {
                powerResult /= 10;
            }
            powerResult = Mathf.Clamp(powerResult, 1, 999999999);
            finalPowerResult = powerResult;
        }

        //If ability scales with the attackers shell stacks, add damage based on their shell stacks
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.StrikeLightningDependingOnShellStacks))
        {
            int shellStacks = 0;
            CurrentStatusEffect cse = attackingCharacter.GetCurrentStatusEffect("shell");
            if (cse != null)
            {
                shellStacks = cse.currentStack;
            }
            // Each shell stack adds 1% to the power gathered so far. For example, 30 stacks turn
            // 150 into 150 × 1.30 = 195.
            finalPowerResult = (finalPowerResult * (1f + 0.01f * shellStacks)).ToRoundedCappedInt();
        }

        if (attackingCharacter.HasPerkEquipped("axes4") && attackerEquippedWeapon == SubItemType.Axe)
        {
            // With axes4 and an axe equipped, the attacker's lifesteal stat is added as flat
            // power.
            finalPowerResult += attackingCharacter.GetTotalStatInt("lifesteal");
        }

        //Adding percentages from the guild upgrades
        if (attackingCharacterCard.opponentCard == false)
        {
            int partySize = Singleton<DungeonManager>.Instance.GetCurrentPartySize();

            // A solo party gets the "alone" upgrade once. A larger party gets the "party" upgrade
            // multiplied by party size. For example, a 0.05 upgrade with 3 members adds 0.15.
            if (partySize == 1)
            {
                abilityPowerBonus += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("increasedabilitypoweralone");
            }
            else
            {
                abilityPowerBonus += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("increasedabilitypowerparty") * partySize;
            }
        }

        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.DoubleDamageIfEnemyFullLifeOrBarrier))
        {
            // Adds a full +1 to the bonus. With no other bonuses, 100 power becomes 200, as long
            // as either life or barrier is at or above its maximum.
            if (defendingCharacter.GetLifeToMaxLifeRatio() >= 1f || defendingCharacter.GetBarrierToMaxBarrierRatio() >= 1f)
            {
                abilityPowerBonus += 1f;
            }
        }


        //Bonus For Stacks and Status Effects on the Opponent
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.BonusPowerFromTargetStatusesAndStacks))
        {
            int totalAmount = defendingCharacter.GetTotalNumberOfStatusesAndStacks();
            // Each status and each stack on the target adds 2%. For example, 15 in total adds
            // 0.30.
            abilityPowerBonus += totalAmount * 0.02f;
        }
        if (attackingCharacter.HasStatusEffect("weak"))
        {
            // weak lowers the bonus by its currentEffect. The checks below raise it by their own
            // currentEffect, and burn and shed only count for magic and melee attacks
            // respectively. All of these add together before the single multiply.
            abilityPowerBonus -= attackingCharacter.GetCurrentStatusEffect("weak").currentEffect;
        }
        if (defendingCharacter.HasStatusEffect("vulnerable"))
        {
            abilityPowerBonus += defendingCharacter.GetCurrentStatusEffect("vulnerable").currentEffect;
        }
        if (defendingCharacter.HasStatusEffect("burn") && ability.abilityType == AbilityType.MagicAttack)
        {
            abilityPowerBonus += defendingCharacter.GetCurrentStatusEffect("burn").currentEffect;
        }
        if (defendingCharacter.HasStatusEffect("shed") && ability.abilityType == AbilityType.MeleeAttack)
        {
            abilityPowerBonus += defendingCharacter.GetCurrentStatusEffect("shed").currentEffect;
        }
        if (attackingCharacter.HasStatusEffect("confident"))
        {
            abilityPowerBonus += attackingCharacter.GetCurrentStatusEffect("confident").currentEffect;
        }


        // The summed bonus is applied once. For example, 100 power with vulnerable 0.25 and weak
        // 0.10 gives 100 × 1.15 = 115. Charge, Imbue and Heal activations start from this value.
        finalPowerResult = (finalPowerResult * (1f + abilityPowerBonus)).ToRoundedCappedInt();


        //Hit Calulcations
        powerResult = finalPowerResult;

        // Hit chance is worked out once per use, so every activation of the loop is measured
        // against the same number, even if statuses change in between.
        float hitChance = CalculateHitChance(ability, attackingCharacter, defendingCharacter, attackerEquippedWeapon);


        bool attackWasDodged = false;

        if (ability.abilityID == "roarplus")
        {
            // roarplus spreads weak before any activation runs, so it takes effect even when every
            // activation is later dodged.
            Singleton<DungeonManager>.Instance.AddStatusEffectsOnAll(attackingCharacter.IsMonster(), "weak", attackingCharacter.GetTotalStatFloat("clubmastery"), 1, attackingCharacter);
        }

        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.GiveRandomPositiveStatusEffect))
        {
            // The side flag here is the negation of the one in the roarplus call above. The random
            // positive status is scaled by the attacker's greenmagicmastery.
            Singleton<DungeonManager>.Instance.AddStatusEffectOnRandomAlly(!attackingCharacter.IsMonster(), Singleton<StatusEffectDatabase>.Instance.GetRandomPositiveStatusEffect().effectID, attackingCharacter.GetTotalStatFloat("greenmagicmastery"), 1, attackingCharacter);
        }

        // The ability use is recorded once per call, not once per activation.
        attackingCharacter.DataAddAbilityUse(ability.abilityID, 1);

        // This multiplier scales every racial perk chance and amount below, such as woolkin,
        // kitkin, purrkin, drakin and squeakin.
        float racialperkbonus = attackingCharacter.GetRacialPerkBonus(true);
        bool usedfist = false;

        // The activation count starts at the ability's attemptsPerTarget and gains one each for
        // cascade, for lightning with MagicAbilitiesHaveLightning, and for a defender whose effect
        // makes enemy magic target them twice. For example, 2 attempts with cascade gives 3.
        int numberOfTimesToActivateAbility = ability.attemptsPerTarget;
        if (attackingCharacter.HasStatusEffect("cascade"))
        {
            numberOfTimesToActivateAbility++;
        }
        if (attackingCharacter.HasUniqueLegendaryEffectEquipped("MagicAbilitiesHaveLightning") && ability.abilityID == "lightning")
        {
            numberOfTimesToActivateAbility++;
        }

        if (defendingCharacter.HasUniqueLegendaryEffectEquipped("EnemyMagicAbilitiesTargetYouTwice") && ability.damageType == DamageType.Magical && ability.abilityType == AbilityType.MagicAttack)
        {
            numberOfTimesToActivateAbility++;
        }

        // The loop below counts the working variable down to zero, so the starting count is kept
        // here for the animation count after the loop.
        int maximumAttempts = numberOfTimesToActivateAbility;
        for (; numberOfTimesToActivateAbility > 0; numberOfTimesToActivateAbility--)
        {
            abilityResultNumber = 0;
            switch (ability.abilityType)
            {
                case AbilityType.MeleeAttack:
                case AbilityType.MagicAttack:
                    {
                        // canDealDamage only controls whether TakeDamage is called. With it false,
                        // the activation still rolls dodge, block and crit, applies status effects
                        // and gives armor experience.
                        bool canDealDamage = ability.CanDealDamage();

                        if (attackingCharacter.HasUniqueLegendaryEffectEquipped("YouCannotDealDirectDamage"))
                        {
                            canDealDamage = false;
                        }

                        if (ability.damageType == DamageType.Magical)
                        {
                            // A ready reflectmagic or reflectmagicplus ability on the defender
                            // cancels direct damage from magical abilities only.
                            if (defendingCharacterCard.CheckIfSpecificAbilityIsReady("reflectmagic") == true)
                            {
                                canDealDamage = false;
                            }
                            if (defendingCharacterCard.CheckIfSpecificAbilityIsReady("reflectmagicplus") == true)
                            {
                                canDealDamage = false;
                            }
                        }

                        // Taken before any damage is dealt, so the Flyswatter check after a kill
                        // sees the defender's state as it was before this hit.
                        bool isCharacterPerfectlyHealthy = defendingCharacter.IsCharacterPerfectlyHealthy();

                        // From here on, abilityPowerBonus is a per-activation multiplier reset to
                        // 1 on every attack activation. It no longer holds the summed bonus used
                        // above. After this point, the block4 retaliation, counterattacks and the
                        // lightning cast after the loop receive this multiplier. For example,
                        // against an elite, swords2 plus eliteslash gives 1 + guild bonus + 0.25 +
                        // 0.25.
                        abilityPowerBonus = 1f;
                        if (defendingCharacter.isElite == true || defendingCharacter.isBoss == true)
                        {
                            abilityPowerBonus += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("droprateelitesandbosses");
                            if (attackingCharacter.HasPerkEquipped("swords2"))
                            {
                                abilityPowerBonus += 0.25f;
                            }
                            if (ability.abilityID == "eliteslash")
                            {
                                abilityPowerBonus += 0.25f;
                            }
                            if (ability.abilityID == "eliteslashplus")
                            {
                                abilityPowerBonus += 0.50f;
                            }
                        }

                        // swords4 adds 0.25 only with a sword equipped and only against an injured
                        // defender.
                        if (attackingCharacter.HasPerkEquipped("swords4") && attackerEquippedWeapon == SubItemType.Sword && defendingCharacter.IsCharacterInjured() == true)
                        {
                            abilityPowerBonus += 0.25f;
                        }


                        // woolkin1 gives melee attacks a 10% × racial chance of +0.25 × racial.
                        // For example, a racial bonus of 1.2 gives a 12% chance of +0.30.
                        if (ability.abilityType == AbilityType.MeleeAttack && attackingCharacter.HasPerkEquipped("woolkin1") && UnityEngine.Random.value <= 0.10f * racialperkbonus)
                        {
                            abilityPowerBonus += 0.25f * racialperkbonus;
                        }


                        // The per-activation multiplier applies to the already boosted power. A
                        // crit below multiplies this result further.
                        finalPowerResult = (powerResult * abilityPowerBonus).ToRoundedCappedInt();
                        //Adventurer has dodged, stop performing the attack
                        float dodgeRoll = GetDodgeRoll(defendingCharacter);

                        // The defender dodges when the roll is at or above hitChance. Since
                        // Random.value can return 1, a hitChance of 1 still leaves a dodge on a
                        // roll of exactly 1.
                        bool didDodge = false;
                        if (dodgeRoll >= hitChance)
                        {
                            didDodge = true;
                        }
                        // When CanDodgeWithGhostlyRags returns true, the activation is dodged
                        // whatever the roll was.
                        if (defendingCharacterCard.CanDodgeWithGhostlyRags())
                        {
                            didDodge = true;
                        }

                        if (defendingCharacter.HasPerkEquipped("faekin1"))
                        {
                            bool hasBarrier = defendingCharacter.barrierCurrent > 0;
                            int hitInterval = 2;
                            if (hasBarrier)
                            {
                                hitInterval = 3;
                            }
                            // faekin1 forces a dodge on every second hit of the battle, or every
                            // third while the defender has barrier. For example, with
                            // timesHitThisBattle at 2 and barrier up, (2 + 1) % 3 == 0 is a dodge.
                            // RegisterHitTaken is only called here, on the forced dodge.
                            if ((defendingCharacter.timesHitThisBattle + 1L) % hitInterval == 0L)
                            {
                                didDodge = true;
                                defendingCharacter.RegisterHitTaken();
                            }
                        }

                        // Set only when a block chance roll succeeds. blockedAttack below only
                        // decides whether that roll is made.
                        bool blockableAttack = false;

                        bool isCritting = false;
                        // Stays zero when the activation is dodged. The number displays and damage
                        // statistics below then show 0.
                        Vector2 finalDamageCalculation = Vector3.zero;

                        //Do Critical?
                        float critBonus = ability.damageType == DamageType.Physical ? attackingCharacter.GetTotalStatFloat("meleecritchance") : attackingCharacter.GetTotalStatFloat("magiccritchance");

                        // The dodge-crit flag is set on a card when it dodges (the Miss branch
                        // below) and is used up here the next time that card attacks. A critBonus
                        // of 1 always wins the roll, because Random.value never goes above 1.
                        if (attackingCharacterCard.CritAfterDodging())
                        {
                            critBonus = 1;
                            attackingCharacterCard.SetDodgeCrit(false);
                        }
                        // With lucky, GetCritRoll keeps the lower of two rolls, which makes the
                        // critBonus comparison easier to pass.
                        float critRoll = GetCritRoll(attackingCharacter);

                        if (critRoll <= critBonus)
                        {
                            isCritting = true;
                        }
                        else
                        {
                            // These guaranteed-crit sources are only checked when the roll fails.
                            // Any card methods such as CanCritWithDaggerPerk are therefore not
                            // called on a rolled crit.
                            if (defendingCharacter.IsCharacterInjured() && attackingCharacter.HasPerkEquipped("swords1") && UnityEngine.Random.value <= 0.25f)
                            {
                                isCritting = true;
                            }
                            if (attackingCharacterCard.CanCritWithDaggerPerk())
                            {
                                isCritting = true;
                            }
                            if (attackingCharacterCard.CanCritWithRedMagicPerk())
                            {
                                isCritting = true;
                            }

                            if (attackingCharacter.HasUniqueLegendaryEffectEquipped("AlwaysCrit"))
                            {
                                isCritting = true;
                            }

                            if (ability.damageType == DamageType.Magical || ability.damageType == DamageType.StatusEffect)
                            {
                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("MagicAbilitiesAlwaysCrit"))
                                {
                                    isCritting = true;
                                }
                            }

                            if (ability.IsACounterAttackAbility() == true && attackingCharacter.HasUniqueLegendaryEffectEquipped("CounterattacksCrit"))
                            {
                                isCritting = true;
                            }

                            if (attackingCharacter.HasStatusEffect("hidden"))
                            {
                                isCritting = true;
                            }
                        }
                        if (isCritting == true)
                        {
                            // The multiplier is 2, or 3 with CritsDoTripleDamage. It applies after
                            // the elite, sword and woolkin multipliers.
                            int critMultiplier = 2;
                            if (attackingCharacter.HasUniqueLegendaryEffectEquipped("CritsDoTripleDamage"))
                            {
                                critMultiplier = 3;
                            }
                            // Crit damage is computed from finalPowerResult, so the elite, sword
                            // and woolkin multipliers above are kept on a crit. Example: 100 power
                            // with a 1.25 multiplier gives 125, and a crit gives 250.
                            finalPowerResult = ((float)finalPowerResult * critMultiplier).ToRoundedCappedInt();

                            if (attackingCharacterCard.opponentCard == false)
                            {
                                // A crit from the player side rolls for regaining uses on
                                // utilities with the crit stat.
                                Singleton<DungeonManager>.Instance.RollToGainUseOnUtilitiesWithStat("chancetogainusecrit");
                            }
                        }

                        //Kitkin/Woolkin Perks
                        if (defendingCharacter.HasPerkEquipped("woolkin2") && UnityEngine.Random.value <= 0.10f * racialperkbonus)
                        {
                            // woolkin2 cuts the hit to exactly 1 with a 10% × racial chance. This
                            // happens after the crit multiplier, so it overrides crits as well.
                            finalPowerResult = 1;
                        }

                        if (defendingCharacter.barrierCurrent >= 1 && defendingCharacter.HasPerkEquipped("kitkin2") && UnityEngine.Random.value <= 0.25f * racialperkbonus)
                        {
                            // kitkin2 halves the power with a 25% × racial chance while the
                            // defender has barrier. Integer division turns 251 into 125, and the
                            // clamp keeps at least 1.
                            finalPowerResult /= 2;
                            finalPowerResult = Mathf.Clamp(finalPowerResult, 1, 999999999);
                        }

                        if (didDodge == true)
                        {
                            // Every dodged activation trains the defender's dodge skill and, for
                            // adventurers, the protection god. It also writes a zero-power Miss
                            // entry to the log.
                            GainSkillExp("dodge", ExpGainAmountType.Normal, defendingCharacterCard);
                            if (defendingCharacter.IsAdventurer())
                            {
                                Singleton<GodsManager>.Instance.GainGodExp("godprotection", ExpGainAmountType.Normal);
                            }

                            Singleton<DungeonManager>.Instance.DrawUseAbilityToDungeonLog(attackingCharacter, defendingCharacter, ability, 0, DungeonManager.DungeonLogAbilityHitEffect.Miss);

                            if (defendingCharacter.HasPerkEquipped("dodge1"))
                            {
                                int restoreAmount = defendingCharacter.GetSkillLevel("level");
                                // dodge1 restores the defender's level as both life and barrier.
                                // For example, a level 30 defender regains 30 of each.
                                defendingCharacterCard.RestoreLife(restoreAmount);
                                defendingCharacterCard.RestoreBarrier(restoreAmount);
                            }

                            if (defendingCharacter.HasPerkEquipped("dodge2"))
                            {
                                defendingCharacter.AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("haste"), defendingCharacter.GetTotalStatFloat("greenmagicmastery"));
                            }

                            if (defendingCharacter.HasPerkEquipped("dodge5"))
                            {
                                AddStatusEffect(defendingCharacter, defendingCharacter, "double", "greenmagicmastery", 1, 1f);
                            }

                            // Records that any activation was dodged. The dodge4 check after the
                            // loop uses this flag.
                            attackWasDodged = true;
                        }
                        else
                        {
                            //Remove Double Status Effect upon just Blocking or getting Hit (Was originally repeat attacks)
                            if (defendingCharacter.HasStatusEffect("double"))
                            {
                                // A defender's double status absorbs the hit. It zeroes power,
                                // cancels damage and uses one stack. The block check below still
                                // runs, so a block on this activation can still trigger block
                                // effects.
                                finalPowerResult = 0;
                                canDealDamage = false;
                                defendingCharacter.RemoveStacksOfStatusEffect("double", 1);

                            }

                            //Determine whether the attack is blocked or not
                            bool blockedAttack = false;
                            // These checks are applied in order and each later one overrides the
                            // earlier. twohanding1 forces a block attempt, and then lances4 with a
                            // lance, CannotBlock, or an unblockable ability each cancel it.
                            if (defendingCharacter.CanBlockPhysical() == true && ability.damageType == DamageType.Physical)
                            {
                                blockedAttack = true;
                            }
                            if (defendingCharacter.CanBlockMagical() == true && ability.damageType == DamageType.Magical)
                            {
                                blockedAttack = true;
                            }

                            if (defendingCharacter.HasPerkEquipped("twohanding1"))
                            {
                                blockedAttack = true;
                            }

                            if (attackingCharacter.HasPerkEquipped("lances4") && attackerEquippedWeapon == SubItemType.Lance)
                            {
                                blockedAttack = false;
                            }

                            if (defendingCharacter.HasUniqueLegendaryEffectEquipped("CannotBlock"))
                            {
                                blockedAttack = false;
                            }

                            if (ability.cannotBeBlocked == true)
                            {
                                blockedAttack = false;
                            }

                            if (blockedAttack == true)
                            {
                                //Barrier Blocking
                                float damageScale = defendingCharacterCard.CheckOnBlockAbilities() ? 2 : 1;
                                // Block chance is the matching stat, doubled when
                                // CheckOnBlockAbilities returns true. For example, 0.3 becomes
                                // 0.6. block5 replaces it with 0.9 once life is at or below 25%.
                                // StatusEffect damage never reaches either roll.
                                if (ability.damageType == DamageType.Physical)
                                {
                                    float physicalBlockChance = defendingCharacter.GetTotalStatFloat("physicalblockchance") * damageScale;
                                    if (defendingCharacter.HasPerkEquipped("block5") && defendingCharacter.GetLifeToMaxLifeRatio() <= 0.25f)
                                    {
                                        physicalBlockChance = 0.9f;
                                    }
                                    if (UnityEngine.Random.value <= physicalBlockChance)
                                    {
                                        blockableAttack = true;
                                        // A successful block keeps a quarter of the power, using
                                        // integer division, so 250 becomes 62.
                                        finalPowerResult /= 4;
                                        GainSkillExp("block", ExpGainAmountType.Normal, defendingCharacterCard);
                                        if (defendingCharacter.HasPerkEquipped("block2"))
                                        {
                                            // block2 restores 10% of maximum life on a physical
                                            // block. block1 does the same with maximum barrier on
                                            // a magical block.
                                            int restoreAmount = (defendingCharacter.GetTotalStatInt("maximumlife") * 0.10f).ToRoundedCappedInt();
                                            defendingCharacterCard.RestoreLife(restoreAmount);
                                        }
                                    }
                                }
                                if (ability.damageType == DamageType.Magical)
                                {
                                    float magicalBlockChance = defendingCharacter.GetTotalStatFloat("magicalblockchance") * damageScale;
                                    if (defendingCharacter.HasPerkEquipped("block5") && defendingCharacter.GetLifeToMaxLifeRatio() <= 0.25f)
                                    {
                                        magicalBlockChance = 0.9f;
                                    }
                                    if (UnityEngine.Random.value <= magicalBlockChance)
                                    {
                                        blockableAttack = true;
                                        finalPowerResult /= 4;
                                        GainSkillExp("block", ExpGainAmountType.Normal, defendingCharacterCard);
                                        if (defendingCharacter.HasPerkEquipped("block1"))
                                        {
                                            int restoreAmount = (defendingCharacter.GetTotalStatInt("maximumbarrier") * 0.10f).ToRoundedCappedInt();
                                            defendingCharacterCard.RestoreBarrier(restoreAmount);
                                        }
                                    }
                                }
                            }

                            //If we have blocked the ability, reduce the rest of the effects of the ability
                            if (blockableAttack)
                            {
                                // Only a successful block reaches this point. It fires on-block
                                // abilities, the block utility roll for the player side, and
                                // protection god experience for adventurers.
                                defendingCharacterCard.ActivateOnBlockAbilities();
                                if (defendingCharacterCard.opponentCard == false)
                                {
                                    Singleton<DungeonManager>.Instance.RollToGainUseOnUtilitiesWithStat("chancetogainuseblock");
                                }
                                if (defendingCharacter.IsAdventurer())
                                {
                                    Singleton<GodsManager>.Instance.GainGodExp("godprotection", ExpGainAmountType.Normal);
                                }
                            }
                            //Otherwise, apply the full effects of the ability
                            else
                            {
                                //Apply status effects
                                if(ability.statusEffectsInflicted.Count > 0)
                                {
                                    // Each inflicted status goes to the defender unless its entry
                                    // is flagged inflictSelfInstead, in which case it goes to the
                                    // attacker. The helper applies the entry's chance and stacks
                                    // and scales the status by the attacker's stat.
                                    for(int i = 0; i < ability.statusEffectsInflicted.Count; i++)
                                    {
                                        Character characterToReceiveEffect = defendingCharacter;
                                        if(ability.statusEffectsInflicted[i].inflictSelfInstead == true)
                                        {
                                            characterToReceiveEffect = attackingCharacter;
                                            
                                        }
                                        AddStatusEffect(attackingCharacter, characterToReceiveEffect, ability.statusEffectsInflicted[i].statusEffect.effectID, ability.statusEffectsInflicted[i].statBonus.statID, ability.statusEffectsInflicted[i].stacks, ability.statusEffectsInflicted[i].inflictChance);
                                    }
                                }
                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.RemoveAllPositiveStatusEffects))
                                {
                                    defendingCharacter.RemoveAllPositiveStatusEffects();
                                }

                                if (attackingCharacter.IsUnarmed() == true && attackingCharacter.HasPerkEquipped("handtohand4"))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, "dizzy", "fistmastery", 1, 0.25f);
                                }

                                // The legendary effect amount is read as a percentage, so an
                                // amount of 15 gives a 15% chance.
                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("RandomNegativeStatusEffect") && UnityEngine.Random.value <= attackingCharacter.GetUniqueLegendaryEffectAmount("RandomNegativeStatusEffect") / 100)
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, Singleton<StatusEffectDatabase>.Instance.GetRandomNegativeStatusEffect().effectID, "daggermastery", 1, 1f);
                                }

                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.GiveRandomNegativeStatusEffect))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, Singleton<StatusEffectDatabase>.Instance.GetRandomNegativeStatusEffect().effectID, "blackmagicmastery", 1, 1f);
                                }

                                if ((ability.abilityType == AbilityType.MeleeAttack && attackingCharacter.IsUnarmed() == true && attackingCharacter.HasPerkEquipped("purrkin2")))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, "shed", "fistmastery", 1, 0.20f * racialperkbonus);
                                }

                                if (attackingCharacter.HasPerkEquipped("axes2"))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, "shed", "axemastery", 1, 1f);
                                }

                                //Check if attacking club AND specific chance is met
                                if (attackingCharacter.HasPerkEquipped("clubs4") && attackerEquippedWeapon == SubItemType.Club && UnityEngine.Random.value <= 0.25f)
                                {
                                    // clubs4 resets the delay of one random defender ability with
                                    // a 25% chance, only while a club is equipped.
                                    defendingCharacterCard.ResetDelayOfRandomAbility();
                                }

                                if (attackingCharacter.HasPerkEquipped("blackmagic4"))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, "poison", "blackmagicmastery", 1, 1f);
                                }

                                if (ability.abilityType == AbilityType.MagicAttack && attackingCharacter.HasPerkEquipped("blackmagic5"))
                                {
                                    AddStatusEffect(attackingCharacter, defendingCharacter, Singleton<StatusEffectDatabase>.Instance.GetRandomNegativeStatusEffect().effectID, "blackmagicmastery", 1, 1f);
                                }

                                //Execute has bonus power scalable to shed stacks
                                if (ability.abilityID == "execute")
                                {
                                    // Execute deals nothing unless the target has at least 20 shed
                                    // stacks. In that case power is half of maximum life plus half
                                    // of maximum barrier, then divided by 10. For example, 1000
                                    // life and 600 barrier gives 800, then 80. This replaces any
                                    // crit or elite scaling from above.
                                    finalPowerResult = 0;
                                    if (defendingCharacter.HasStatusEffect("shed") && defendingCharacter.GetCurrentStatusEffect("shed").currentStack >= 20)
                                    {
                                        finalPowerResult = (defendingCharacter.GetTotalStatFloat("maximumlife") / 2 + defendingCharacter.GetTotalStatFloat("maximumbarrier") / 2).ToRoundedCappedInt();
                                        finalPowerResult /= 10;
                                    }
                                }

                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("OffensiveAbilitiesTargetAllEnemies") && defendingCharacter.HasStatusEffect("shed") && defendingCharacter.GetCurrentStatusEffect("shed").currentStack >= 20)
                                {
                                    // With at least 20 shed stacks on the target, power rises by
                                    // the effect amount read as a percentage. For example, an
                                    // amount of 50 turns 80 into 120.
                                    finalPowerResult = (finalPowerResult * (1f + attackingCharacter.GetUniqueLegendaryEffectAmount("OffensiveAbilitiesTargetAllEnemies") / 100)).ToRoundedCappedInt();
                                }

                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ActivateMeleeAbilityOnUse))
                                {
                                    attackingCharacterCard.ActivateARandomAbilityByType(AbilityType.MeleeAttack, ability.abilityID);
                                }

                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ActivateMagicAbilityOnUse))
                                {
                                    attackingCharacterCard.ActivateARandomMagicAbility(ability.abilityID);
                                }

                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.DestroyBarrierComplety))
                                {
                                    if (ability.abilityID == "barrierend")
                                    {
                                        // The barrier is read before SetBarrierToZero. For
                                        // barrierend, the amount destroyed is given back to the
                                        // whole party as barrier.
                                        int totalBarrierShatteredToEveryone = defendingCharacter.barrierCurrent;
                                        if (totalBarrierShatteredToEveryone > 0)
                                        {
                                            Singleton<DungeoningMenu>.Instance.RestoreBarrierToEntireParty(totalBarrierShatteredToEveryone);
                                        }
                                    }
                                    defendingCharacter.SetBarrierToZero();

                                }

                                if (defendingCharacter.HasStatusEffect("hidden"))
                                {
                                    // An unblocked hit strips hidden from the defender.
                                    defendingCharacter.RemoveStatusEffect("hidden");
                                }

                            }
                            // The defense scale starts from the ability's value minus the guild
                            // penetration upgrade, and then takes perk reductions. For example,
                            // 1.0 − 0.1 − 0.25 (lances2) = 0.65, and lances5 on a crit halves that
                            // to 0.325.
                            float defenderDefenseAfterReduction = ability.defenderDefenseScale - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("damagepenetration");

                            if (ability.abilityType == AbilityType.MagicAttack)
                            {
                                if (attackingCharacter.HasPerkEquipped("staves4") && attackerEquippedWeapon == SubItemType.Staff)
                                {
                                    defenderDefenseAfterReduction -= 0.25f;
                                }

                                // When the card's staff check passes, magic defense is ignored
                                // completely.
                                if (attackingCharacterCard.CanIgnoreMagidDefenseWithStaffPerk())
                                {
                                    defenderDefenseAfterReduction = 0f;
                                }
                            }

                            if (ability.damageType == DamageType.Physical)
                            {
                                if (attackingCharacter.HasPerkEquipped("lances2"))
                                {
                                    defenderDefenseAfterReduction -= 0.25f;
                                }
                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("AbilitiesHavePhysicalPierce"))
                                {
                                    defenderDefenseAfterReduction -= attackingCharacter.GetUniqueLegendaryEffectAmount("AbilitiesHavePhysicalPierce") / 100;
                                }

                                if (isCritting == true && attackingCharacter.HasPerkEquipped("lances5"))
                                {
                                    defenderDefenseAfterReduction /= 2f;
                                }
                            }


                            //Apply the ability power to the entity's life/barrier
                            if (canDealDamage == true)
                            {
                                // Damage is dealt only when canDealDamage survived the reflect,
                                // legendary and double checks above. Blocked hits still take this
                                // path with quarter power.
                                if (defendingCharacter.IsAdventurer())
                                {
                                    Singleton<GodsManager>.Instance.GainGodExp("godprotection", ExpGainAmountType.Little);
                                }

                                bool ignoreBarrier = false;
                                // Any one of the three sources sets ignoreBarrier: lances1 with a
                                // 50% chance, ChanceToIgnoreBarrier at its amount read as a
                                // percentage, or the ability's own IgnoreBarrier effect.
                                if (attackingCharacter.HasPerkEquipped("lances1") && UnityEngine.Random.value <= 0.5f)
                                {
                                    ignoreBarrier = true;
                                }
                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("ChanceToIgnoreBarrier") && UnityEngine.Random.value <= attackingCharacter.GetUniqueLegendaryEffectAmount("ChanceToIgnoreBarrier") / 100f)
                                {
                                    ignoreBarrier = true;
                                }
                                if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.IgnoreBarrier))
                                {
                                    ignoreBarrier = true;
                                }

                                // The life ratio is compared directly with the effect amount,
                                // without dividing by 100. This check sits outside the Physical
                                // test, so it zeroes defense for any damage type.
                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("IgnorePhysicalDefenseIfEnemyAlmostDead") && defendingCharacter.GetLifeToMaxLifeRatio() < attackingCharacter.GetUniqueLegendaryEffectAmount("IgnorePhysicalDefenseIfEnemyAlmostDead"))
                                {
                                    defenderDefenseAfterReduction = 0f;
                                }

                                int defenderBarrierBeforeHit = defendingCharacter.barrierCurrent;
                                // TakeDamage returns a Vector2. Its x is what the log, number
                                // displays, statistics and steal use, and its y is what thorns and
                                // reflect test and scale from.
                                finalDamageCalculation = defendingCharacter.TakeDamage(finalPowerResult, ability.damageType, defenderDefenseAfterReduction, ignoreBarrier);
                                int defenderBarrierAfterHit = defendingCharacter.barrierCurrent;
                                // Barrier damage is the drop in barrier across the call, clamped
                                // so it never goes below 0.
                                int barrierDamageDealt = Mathf.Clamp(defenderBarrierBeforeHit - defenderBarrierAfterHit, 0, 999999999);
                                Singleton<DungeonManager>.Instance.DrawUseAbilityToDungeonLog(attackingCharacter, defendingCharacter, ability, finalDamageCalculation.x.ToCappedInt(), blockableAttack ? DungeonManager.DungeonLogAbilityHitEffect.Blocked : DungeonManager.DungeonLogAbilityHitEffect.Hit);

                                if (barrierDamageDealt > 0 && attackingCharacter.HasPerkEquipped("clubs2"))
                                {
                                    // clubs2 heals the attacker by a quarter of the barrier this
                                    // hit removed. For example, 80 barrier lost gives 20 life.
                                    int restoreAmount = (barrierDamageDealt * 0.25f).ToRoundedCappedInt();
                                    attackingCharacterCard.RestoreLife(restoreAmount);
                                }
                            }
                            else
                            {
                                finalDamageCalculation = Vector2.zero;
                            }
                            // Armor experience is given on every activation that was not dodged,
                            // including blocked hits and hits that dealt no damage.
                            GainArmorExp(defendingCharacterCard);

                            //Steal/Revenge Of The Swole
                            if (blockableAttack == false)
                            {
                                int lifeStolen = 0;
                                if (ability.lifeStealScale > 0)
                                {
                                    // Life stolen is damage × lifeStealScale plus the flat
                                    // lifesteal stat. For example, 200 × 0.1 + 5 = 25, and
                                    // blackmagic2 doubles it to 50. Blocked hits steal nothing.
                                    lifeStolen += ((finalDamageCalculation.x.ToCappedInt() * ability.lifeStealScale).ToRoundedCappedInt());
                                }
                                lifeStolen += attackingCharacter.GetTotalStatInt("lifesteal");
                                if (lifeStolen > 0)
                                {
                                    if (attackingCharacter.HasPerkEquipped("blackmagic2"))
                                    {
                                        lifeStolen = (lifeStolen * 2f).ToRoundedCappedInt();
                                    }
                                    attackingCharacterCard.RestoreLife(lifeStolen);
                                }
                                int barrierStolen = 0;
                                if (ability.barrierStealScale > 0)
                                {
                                    // Barrier steal follows the same rule as life steal, using
                                    // barrierStealScale and the barriersteal stat.
                                    barrierStolen += ((finalDamageCalculation.x.ToCappedInt() * ability.barrierStealScale).ToRoundedCappedInt());
                                }
                                barrierStolen += attackingCharacter.GetTotalStatInt("barriersteal");
                                if (barrierStolen > 0)
                                {

                                    if (attackingCharacter.HasPerkEquipped("blackmagic2"))
                                    {
                                        barrierStolen = (barrierStolen * 2f).ToRoundedCappedInt();
                                    }
                                    attackingCharacterCard.RestoreBarrier(barrierStolen);
                                }
                            }


                        }


                        //Deal Thorns Damage and Reflect Damage
                        if (didDodge == false)
                        {
                            // Thorns and reflect are skipped when the attacker is already dead, so
                            // a killing counter-hit is not applied twice.
                            if (!attackingCharacter.IsDead())
                            {
                                float thornsPercentage = defendingCharacter.GetTotalStatFloat("thorns");
                                float reflectPercentage = defendingCharacter.GetTotalStatFloat("reflect");

                                if (defendingCharacter.HasUniqueLegendaryEffectEquipped("ReflectAlsoActsAsThorns"))
                                {
                                    // ReflectAlsoActsAsThorns replaces the thorns percentage with
                                    // the reflect percentage. The ignore flags below are checked
                                    // afterwards, so an ability's ignoreThorns still wins.
                                    thornsPercentage = reflectPercentage;
                                }

                                if (ability.ignoreThorns)
                                {
                                    thornsPercentage = 0f;
                                }
                                if (ability.ignoreReflect)
                                {
                                    reflectPercentage = 0f;
                                }

                                int totalThornsDamageDealt = 0;

                                // Thorns only answer melee attacks and need a positive y from the
                                // hit. An unblocked hit with canDealDamage false leaves y at zero,
                                // so no thorns are dealt.
                                if (ability.abilityType == AbilityType.MeleeAttack && thornsPercentage > float.Epsilon && finalDamageCalculation.y > float.Epsilon)
                                {
                                    // The attacker's double status absorbs thorns. It logs a
                                    // zero-damage thorns entry and uses one stack.
                                    if (attackingCharacter.HasStatusEffect("double"))
                                    {
                                        Singleton<DungeonManager>.Instance.DrawThornsReflectToDungeonLog(defendingCharacter, attackingCharacter, 0, DungeonManager.DungeonLogAbilityHitEffect.Thorns);
                                        attackingCharacter.RemoveStacksOfStatusEffect("double", 1);
                                    }
                                    else
                                    {
                                        int defenderBarrier = defendingCharacter.barrierCurrent;
                                        // Thorns damage is y × thorns plus the defender's flat
                                        // thornsbonusdamage. For example, 200 × 0.1 + 5 = 25.
                                        int rawThornsValue = (finalDamageCalculation.y * thornsPercentage).ToRoundedCappedInt();
                                        rawThornsValue += defendingCharacter.GetTotalStatInt("thornsbonusdamage");

                                        //Unique Thorns Modification

                                        if (defendingCharacter.HasUniqueLegendaryEffectEquipped("MaximumLifeAddedToThorns"))
                                        {
                                            // MaximumLifeAddedToThorns adds its amount, read as a
                                            // percentage, of the defender's equip-adjusted maximum
                                            // life. For example, 5 with 1000 life adds 50. The
                                            // direct dictionary index throws KeyNotFoundException
                                            // if "maximumlife" is missing.
                                            int additionalAmount = (defendingCharacter.statAmountsWithEquipBonuses["maximumlife"] * (defendingCharacter.GetUniqueLegendaryEffectAmount("MaximumLifeAddedToThorns") / 100f)).ToRoundedCappedInt();
                                            rawThornsValue += additionalAmount;
                                        }

                                        Vector2 thornsDamageDealt = attackingCharacter.TakeDamage(rawThornsValue, DamageType.Physical, 1f);
                                        int defenderBarrierAfterThorns = defendingCharacter.barrierCurrent;
                                        int totalBarrierDamage = Mathf.Clamp(defenderBarrier - defenderBarrierAfterThorns, 0, 999999999);
                                        totalThornsDamageDealt += totalBarrierDamage;
                                        attackingCharacterCard.PlayAnimation(CharacterCardAnimationType.Hurt);
                                        Singleton<BattleManager>.Instance.CreateNumberDisplay(thornsDamageDealt.x.ToCappedInt(), attackingCharacterCard.transform, DisplayNumberType.Damage);
                                        Singleton<DungeonManager>.Instance.DrawThornsReflectToDungeonLog(defendingCharacter, attackingCharacter, thornsDamageDealt.x.ToCappedInt(), DungeonManager.DungeonLogAbilityHitEffect.Thorns);
                                        // An attacker killed by thorns or reflect completes
                                        // IronMaiden, and the kill is credited to the defender.
                                        if (attackingCharacter.IsDead())
                                        {
                                            Singleton<AchievementManager>.Instance.CompleteAchievement("IronMaiden");
                                            defendingCharacter.DataAddKills(1);
                                        }
                                    }
                                }
                                // Reflect is the magical counterpart of thorns and only answers
                                // magic attacks.
                                if (ability.abilityType == AbilityType.MagicAttack && reflectPercentage > 0f && finalDamageCalculation.y > 0f)
                                {
                                    if (attackingCharacter.HasStatusEffect("double"))
                                    {
                                        Singleton<DungeonManager>.Instance.DrawThornsReflectToDungeonLog(defendingCharacter, attackingCharacter, 0, DungeonManager.DungeonLogAbilityHitEffect.Reflect);
                                        attackingCharacter.RemoveStacksOfStatusEffect("double", 1);
                                    }
                                    else
                                    {
                                        int defenderBarrier = defendingCharacter.barrierCurrent;
                                        int rawReflectValue = (finalDamageCalculation.y * reflectPercentage).ToRoundedCappedInt();
                                        rawReflectValue += defendingCharacter.GetTotalStatInt("reflectbonusdamage");
                                        if (defendingCharacter.HasPerkEquipped("drakin2") && UnityEngine.Random.value <= Singleton<SkillDatabase>.Instance.GetPerk("drakin2").statUpgradeAmount * racialperkbonus)
                                        {
                                            // drakin2 doubles the reflect damage with a chance
                                            // equal to the perk's statUpgradeAmount × racial.
                                            rawReflectValue *= 2;
                                        }
                                        Vector2 reflectDamageDealt = attackingCharacter.TakeDamage(rawReflectValue, DamageType.Magical, 1f);
                                        int defenderBarrierAfterReflect = defendingCharacter.barrierCurrent;
                                        int totalBarrierDamage = Mathf.Clamp(defenderBarrier - defenderBarrierAfterReflect, 0, 999999999);
                                        totalThornsDamageDealt += totalBarrierDamage;
                                        attackingCharacterCard.PlayAnimation(CharacterCardAnimationType.Hurt);
                                        Singleton<BattleManager>.Instance.CreateNumberDisplay(reflectDamageDealt.x.ToCappedInt(), attackingCharacterCard.transform, DisplayNumberType.Damage);
                                        Singleton<DungeonManager>.Instance.DrawThornsReflectToDungeonLog(defendingCharacter, attackingCharacter, reflectDamageDealt.x.ToCappedInt(), DungeonManager.DungeonLogAbilityHitEffect.Reflect);
                                        if (attackingCharacter.IsDead())
                                        {
                                            Singleton<AchievementManager>.Instance.CompleteAchievement("IronMaiden");
                                            defendingCharacter.DataAddKills(1);
                                        }
                                    }
                                }
                                // clubs2 on the defender restores a quarter of
                                // totalThornsDamageDealt as life.
                                if (totalThornsDamageDealt > 0 && defendingCharacter.HasPerkEquipped("clubs2"))
                                {
                                    totalThornsDamageDealt = (totalThornsDamageDealt * 0.25f).ToRoundedCappedInt();
                                    defendingCharacterCard.RestoreLife(totalThornsDamageDealt);
                                }
                            }

                        }

                        // The attack animation plays on every attack activation, whether it hit,
                        // was blocked or was dodged.
                        attackingCharacterCard.PlayAnimation(CharacterCardAnimationType.Attack);

                        if (didDodge == false)
                        {
                            if (isCritting == true)
                            {
                                if (!attackingCharacterCard.opponentCard)
                                {
                                    // A player-side crit that was not dodged marks the use for the
                                    // offensive utility item step after the loop.
                                    usedOffensiveUtilityItem = true;
                                }
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(finalDamageCalculation.x.ToCappedInt(), defendingCharacterCard.transform, DisplayNumberType.Crit);
                                attackingCharacter.DataAddCrits(1);
                                attackingCharacter.DataAddHighestCrit(finalDamageCalculation.x.ToCappedInt());

                                if (attackingCharacter.HasUniqueLegendaryEffectEquipped("ChanceToKillOnCrit"))
                                {
                                    float chanceToKill = attackingCharacter.GetUniqueLegendaryEffectAmount("ChanceToKillOnCrit");
                                    // ChanceToKillOnCrit reads its amount as a percentage, for
                                    // example 5 gives 5%, and never affects bosses.
                                    if (UnityEngine.Random.value <= chanceToKill / 100 && defendingCharacter.isBoss == false)
                                    {
                                        Singleton<AudioManager>.Instance.PlaySound("uniquekillchance");
                                        Singleton<BattleManager>.Instance.CreateNumberDisplay(0, defendingCharacterCard.transform, DisplayNumberType.Kill);
                                        defendingCharacter.KillCharacter();
                                    }
                                }

                                if (attackingCharacter.IsAdventurer())
                                {
                                    Singleton<GodsManager>.Instance.GainGodExp("godwarfare", ExpGainAmountType.Normal);
                                }
                            }
                            else
                            {
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(finalDamageCalculation.x.ToCappedInt(), defendingCharacterCard.transform, DisplayNumberType.Damage);
                            }

                            defendingCharacter.DataAddDamageTaken(finalDamageCalculation.x.ToCappedInt());
                            attackingCharacter.DataAddDamageDealt(finalDamageCalculation.x.ToCappedInt());

                            if (attackingCharacter.HasPerkEquipped("handtohand5"))
                            {
                                // handtohand5 adds an extra physical hit of a quarter of the
                                // attacker's meleeattack stat at full defense scale. For example,
                                // 200 gives 50. It also marks usedfist, which adds an explosion
                                // animation later.
                                int finalDamageExplosion = attackingCharacter.GetTotalStatInt("meleeattack") / 4;
                                Vector2 explosionDamageResult = defendingCharacter.TakeDamage(finalDamageExplosion, DamageType.Physical, 1f);

                                Singleton<AudioManager>.Instance.PlaySound("explosion1");
                                usedfist = true;
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(explosionDamageResult.x.ToCappedInt(), defendingCharacterCard.transform, DisplayNumberType.Damage);
                            }
                            if (defendingCharacter.IsDead() == false)
                            {
                                defendingCharacterCard.PlayAnimation(CharacterCardAnimationType.Hurt);
                                // The hurt animation and the block or hit sound only play while
                                // the defender is alive.
                                if (blockableAttack == true)
                                {
                                    Singleton<AudioManager>.Instance.PlaySound("blockattack");
                                    Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(GetAbility("shieldblock").AbilityEffectAnimation, defendingCharacterCard.transform);
                                    defendingCharacter.DataAddBlocks(1);
                                    bool retaliateProc = false;
                                    if (defendingCharacter.HasPerkEquipped("block4"))
                                    {
                                        retaliateProc = true;
                                    }
                                    if (retaliateProc && UnityEngine.Random.value <= 0.50f)
                                    {
                                        // block4 gives a 50% chance to repeat the same ability
                                        // with the attacking card as both attacker and defender.
                                        // That call passes the per-activation multiplier set
                                        // above, and its own counterattack step is skipped because
                                        // the two cards are the same.
                                        UseAbility(ability, abilityPowerBonus, attackingCharacterCard, attackingCharacterCard);
                                    }
                                }
                                else
                                {
                                    Singleton<AudioManager>.Instance.PlaySound("hit");
                                }
                                if (finalDamageCalculation.x > 0)
                                {
                                    // Only a hit with positive damage wakes the defender from
                                    // sleep.
                                    defendingCharacter.RemoveStatusEffect("sleep");
                                }

                            }

                            // Below 25% life, non-boss targets that are still alive are killed
                            // outright.
                            if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.KillIfLessThanQuarterLife) && defendingCharacter.GetLifeToMaxLifeRatio() <= 0.25f && defendingCharacter.IsDead() == false && defendingCharacter.isBoss == false)
                            {
                                Singleton<AudioManager>.Instance.PlaySound("uniquekillchance");
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(0, defendingCharacterCard.transform, DisplayNumberType.Kill);
                                defendingCharacter.KillCharacter();
                            }

                            //Stealing
                            if (attackingCharacter.HasPerkEquipped("daggers1") && UnityEngine.Random.value <= 0.50f ||
                                ability.abilityID == "steal")
                            {
                                // && binds tighter than ||, so "steal" always steals one item,
                                // while daggers1 adds a 50% chance to do so on any hit.
                                Singleton<BattleManager>.Instance.StealItem(defendingCharacterCard, 1);
                            }
                            if (ability.abilityID == "stealplus")
                            {
                                Singleton<BattleManager>.Instance.StealItem(defendingCharacterCard, 2);
                            }
                            if (ability.abilityID == "mug")
                            {
                                Singleton<BattleManager>.Instance.StealCurrency(defendingCharacterCard);
                            }

                            if (attackingCharacter.HasPerkEquipped("purplemagic5") && (ability.abilityType == AbilityType.MeleeAttack || ability.abilityType == AbilityType.MagicAttack))
                            {
                                // purplemagic5 gives a 5% chance to add a random stat-down status
                                // scaled by purplemagicmastery.
                                if (UnityEngine.Random.value <= 0.05f)
                                {
                                    StatusEffectInfo info = Singleton<StatusEffectDatabase>.Instance.GetRandomStatDownStatusEffect();
                                    AddStatusEffect(attackingCharacter, defendingCharacter, info.effectID, "purplemagicmastery", 1, 1f);
                                }
                            }

                            if (defendingCharacterCard.opponentCard == false)
                            {
                                // A player-side defender rolls for utility uses whenever it takes
                                // a hit that was not dodged, even when the hit was blocked.
                                Singleton<DungeonManager>.Instance.RollToGainUseOnUtilitiesWithStat("chancetogainusedamagetaken");
                            }

                            if (attackingCharacter.HasPerkEquipped("greenmagic5"))
                            {
                                attackingCharacter.GiveNegativeStatusEffectsToCharacter(defendingCharacter);
                            }

                            if(attackingCharacter.HasUniqueLegendaryEffectEquipped("AbilitiesInflictShedChance"))
                            {
                                // The shed chance is the effect amount read as a percentage,
                                // scaled by fistmastery.
                                AddStatusEffect(attackingCharacter, defendingCharacter, "shed", "fistmastery", 1, attackingCharacter.GetUniqueLegendaryEffectAmount("AbilitiesInflictShedChance") / 100f);
                            }
                        }
                        else
                        {
                            // A miss sets the dodge-crit flag on the defending card, so that
                            // card's next attack is a guaranteed crit.
                            Singleton<BattleManager>.Instance.CreateNumberDisplay(0, defendingCharacterCard.transform, DisplayNumberType.Miss);
                            defendingCharacterCard.SetDodgeCrit(true);

                            if (defendingCharacter.HasPerkEquipped("daggers2"))
                            {
                                // daggers2 makes the dodging defender hidden. The helper refuses
                                // this while they wear heavy armor.
                                AddStatusEffect(defendingCharacter, defendingCharacter, "hidden", "daggermastery", 1, 1f);
                            }

                            defendingCharacter.DataAddDodges(1);
                            attackingCharacter.DataAddMisses(1);
                        }
                        // The kill check runs on every activation, even a dodged one. A defender
                        // who dies on an earlier activation is counted again on later ones.
                        if (defendingCharacter.IsDead())
                        {
                            attackingCharacter.DataAddKills(1);
                            if (attackingCharacter.HasPerkEquipped("handtohand1"))
                            {
                                // handtohand1 deals a quarter of the dead defender's maximum life,
                                // for example 800 gives 200, as physical damage to every living
                                // card that GetEnemyCharacterCards returns.
                                int finalDamageExplosion = defendingCharacter.GetTotalStatInt("maximumlife") / 4;

                                foreach (CharacterCard card in Singleton<BattleManager>.Instance.GetEnemyCharacterCards())
                                {
                                    if (card.ExistsAndIsAlive() == true)
                                    {
                                        Vector2 explosionDamageResult = card.GetCharacterOnCard().TakeDamage(finalDamageExplosion, DamageType.Physical, 1f);
                                        usedfist = true;
                                        card.UpdateCard();
                                        Singleton<BattleManager>.Instance.CreateNumberDisplay(explosionDamageResult.x.ToCappedInt(), card.transform, DisplayNumberType.Damage);
                                    }
                                }
                                Singleton<AudioManager>.Instance.PlaySound("explosion1");
                                usedfist = true;
                            }
                            if (defendingCharacter.IsMonster())
                            {
                                // Flyswatter uses the health captured before the hit, so it counts
                                // a monster killed from full health in this activation.
                                if (isCharacterPerfectlyHealthy)
                                {
                                    Singleton<AchievementManager>.Instance.CompleteAchievement("Flyswatter");
                                }
                                // Nope completes when the killed monster had recorded no ability
                                // uses.
                                if (defendingCharacter.DataGetTotalAbilityUsesInt() <= 0)
                                {
                                    Singleton<AchievementManager>.Instance.CompleteAchievement("Nope");
                                }
                            }
                        }
                        else
                        {
                            // A surviving defender counterattacks unless the ability ignores
                            // counters or the attacker is hitting their own card.
                            if (ability.ignoreCounters == false)
                            {
                                if (attackingCharacterCard != defendingCharacterCard)
                                {
                                    defendingCharacterCard.CheckAndActivateCounterAttackAbilities(ability, abilityPowerBonus, attackingCharacterCard);
                                }
                            }
                        }

                    }
                    break;
                case AbilityType.Buff:
                case AbilityType.Charge:
                case AbilityType.Imbue:
                    // In this branch every inflicted status goes to the defender.
                    // inflictSelfInstead is not checked here.
                    if (ability.statusEffectsInflicted.Count > 0)
                    {
                        for (int i = 0; i < ability.statusEffectsInflicted.Count; i++)
                        {
                            AddStatusEffect(attackingCharacter, defendingCharacter, ability.statusEffectsInflicted[i].statusEffect.effectID, ability.statusEffectsInflicted[i].statBonus.statID, ability.statusEffectsInflicted[i].stacks, ability.statusEffectsInflicted[i].inflictChance);
                        }
                    }
                    if (ability.abilityType == AbilityType.Charge)
                    {
                        // Charge and Imbue pass the boosted power as the amount to apply to every
                        // ability on the attacker's card.
                        attackingCharacterCard.ChargeAllAbilities(finalPowerResult);
                    }
                    if (ability.abilityType == AbilityType.Imbue)
                    {
                        attackingCharacterCard.ImbueAllAbilities(finalPowerResult);
                    }
                    if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.RemoveAllNegativeStatusEffects))
                    {
                        defendingCharacter.RemoveAllNegativeStatusEffects();
                    }
                    attackingCharacterCard.PlayAnimation(CharacterCardAnimationType.Attack);


                    break;
                case AbilityType.Heal:


                    if(ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ReviveTarget) && defendingCharacter.IsDead())
                    {
                        // Revive sets power to what ResurrectAndSetLifeAndBarrierToFull returns.
                        // The rest of the heal still runs on top of that value.
                        finalPowerResult = defendingCharacter.ResurrectAndSetLifeAndBarrierToFull();
                        defendingCharacterCard.SetUpCharacterFaceDisplay();
                        Debug.Log("REVIVE: " + defendingCharacter.GetName());
                    }

                    if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.RemoveAllNegativeStatusEffects))
                    {
                        defendingCharacter.RemoveAllNegativeStatusEffects();
                    }
                    if (ability.abilityID == "bloodbath" || ability.abilityID == "bloodbathplus")
                    {
                        // bloodbath adds 1 shed stack, and bloodbathplus 2, to everyone on the
                        // side picked by the flag. It then heals 1% or 2% of the attacker's
                        // maximum life for each shed stack counted on everybody, rounded per stack
                        // first. For example, 30 stacks with 500 life gives 30 × 5 = 150.
                        int scale = ability.abilityID == "bloodbath" ? 1 : 2;
                        Singleton<DungeonManager>.Instance.AddStatusEffectsOnAll(attackingCharacter.IsMonster(), "shed", attackingCharacter.GetTotalStatFloat("axemastery"), scale, attackingCharacter);
                        int howMuchShedThereIsOnEverybody = Singleton<DungeonManager>.Instance.GetTotalShedStacksOnEverybody();
                        float percentage = ability.abilityID == "bloodbath" ? 0.01f : 0.02f;
                        finalPowerResult = howMuchShedThereIsOnEverybody * (attackingCharacter.GetTotalStatInt("maximumlife") * percentage).ToRoundedCappedInt();
                    }
                    if (attackingCharacter.HasPerkEquipped("whitemagic2"))
                    {
                        // whitemagic2 multiplies healing by 1.25, so 200 becomes 250.
                        finalPowerResult = (finalPowerResult * 1.25f).ToRoundedCappedInt();
                    }

                    bool isCrit = false;
                    // Heal crits roll Random.value directly rather than GetCritRoll, so lucky
                    // gives no second roll here. whitemagic5 and AlwaysCrit make every heal crit.
                    float healCrit = ability.damageType == DamageType.Physical ? attackingCharacter.GetTotalStatFloat("meleecritchance") : attackingCharacter.GetTotalStatFloat("magiccritchance");

                    if (UnityEngine.Random.value <= healCrit)
                    {
                        isCrit = true;
                    }
                    if (attackingCharacter.HasPerkEquipped("whitemagic5") || attackingCharacter.HasUniqueLegendaryEffectEquipped("AlwaysCrit"))
                    {
                        isCrit = true;
                    }

                    if (isCrit == true)
                    {
                        finalPowerResult = (finalPowerResult * 2f).ToRoundedCappedInt();
                    }

                    //Render Healing
                    int shellStacksHealing = 0;
                    // Shell stacks are read before this ability's own statuses are applied, so
                    // shell it adds now does not count toward the heal.
                    CurrentStatusEffect cse2 = attackingCharacter.GetCurrentStatusEffect("shell");
                    if (cse2 != null)
                    {
                        shellStacksHealing = cse2.currentStack;
                    }

                    if (ability.statusEffectsInflicted.Count > 0)
                    {
                        for (int i = 0; i < ability.statusEffectsInflicted.Count; i++)
                        {
                            AddStatusEffect(attackingCharacter, defendingCharacter, ability.statusEffectsInflicted[i].statusEffect.effectID, ability.statusEffectsInflicted[i].statBonus.statID, ability.statusEffectsInflicted[i].stacks, ability.statusEffectsInflicted[i].inflictChance);
                        }
                    }


                    if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.GainLifeAndBarrierRegenByLevel))
                    {
                        int healCount = attackingCharacter.GetSkillLevel("level") + attackingCharacter.GetAscendancyLevel();
                        float turnAmount = 20f;
                        // Both regen statuses get the attacker's level plus ascendancy level as
                        // their amount, with a turn value of 20.
                        attackingCharacter.AddStatusEffectWithSpecificNumbers(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("regenlife"), healCount, turnAmount);
                        attackingCharacter.AddStatusEffectWithSpecificNumbers(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("regenbarrier"), healCount, turnAmount);
                    }

                    if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.HealEqualToShellStacks) && shellStacksHealing > 0)
                    {
                        // HealEqualToShellStacks heals the attacker 1% of maximum life per shell
                        // stack. For example, 25 stacks with 800 life gives 200.
                        attackingCharacter.RestoreLife((attackingCharacter.GetTotalStatFloat("maximumlife") * (0.01f * shellStacksHealing)).ToRoundedCappedInt());
                    }
                    // A toxic target receives no life or barrier from the heal and no healing
                    // statistics. The statuses and regen applied above still land.
                    if (!defendingCharacter.HasStatusEffect("toxic"))
                    {
                        bool restoresBarrier = ability.HasUniqueAbilityEffect(UniqueAbilityEffect.RestoreBarrier);
                        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.FullHeal))
                        {
                            // FullHeal uses the larger of the attacker's maximum life and maximum
                            // barrier, and also restores barrier.
                            finalPowerResult = Mathf.Max(attackingCharacter.GetTotalStatInt("maximumlife"), attackingCharacter.GetTotalStatInt("maximumbarrier"));
                            restoresBarrier = true;
                        }
                        defendingCharacter.RestoreLife(finalPowerResult);
                        Singleton<DungeonManager>.Instance.DrawUseAbilityToDungeonLog(attackingCharacter, defendingCharacter, ability, finalPowerResult, DungeonManager.DungeonLogAbilityHitEffect.Heal);
                        attackingCharacter.DataAddHealing(finalPowerResult);
                        attackingCharacter.DataAddHighestHealing(finalPowerResult);
                        // Restoring barrier as well counts the same amount as healing twice and
                        // shows a second number display.
                        if (restoresBarrier == true)
                        {
                            defendingCharacter.RestoreBarrier(finalPowerResult);
                            attackingCharacter.DataAddHealing(finalPowerResult);
                            attackingCharacter.DataAddHighestHealing(finalPowerResult);
                            if (isCrit == true)
                            {
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(finalPowerResult, defendingCharacterCard.transform, DisplayNumberType.Crit);
                            }
                            else
                            {
                                Singleton<BattleManager>.Instance.CreateNumberDisplay(finalPowerResult, defendingCharacterCard.transform, DisplayNumberType.RestoreBarrier);
                            }
                        }
                        if (isCrit == true)
                        {
                            Singleton<BattleManager>.Instance.CreateNumberDisplay(finalPowerResult, defendingCharacterCard.transform, DisplayNumberType.Crit);
                        }
                        else
                        {
                            Singleton<BattleManager>.Instance.CreateNumberDisplay(finalPowerResult, defendingCharacterCard.transform, DisplayNumberType.RestoreLife);
                        }
                    }
                    attackingCharacterCard.PlayAnimation(CharacterCardAnimationType.Attack);
                    break;
            }

            // Both cards refresh after each activation, so life and barrier changes show between
            // repeated activations.
            attackingCharacterCard.UpdateCard();
            defendingCharacterCard.UpdateCard();
            //Effects that can be multiplied by number of ability activations through passives
            int totalHealthRestorationEffect = 0;
            int totalBarrierRestorationEffect = 0;
            if (attackingCharacter.HasPerkEquipped("axes1"))
            {
                // These restorations repeat on every activation whatever the ability type. For
                // example, axes1 with 500 maximum life over 3 activations gives 5 life each time,
                // 15 in total. whitemagic4 sets barrier restoration to 2% of maximum barrier.
                totalHealthRestorationEffect += (attackingCharacter.GetTotalStatInt("maximumlife") * 0.01f).ToRoundedCappedInt();
            }
            if (attackingCharacter.HasPerkEquipped("staves1"))
            {
                totalBarrierRestorationEffect = (attackingCharacter.GetTotalStatInt("maximumbarrier") * 0.01f).ToRoundedCappedInt();
            }

            if (attackingCharacter.HasPerkEquipped("whitemagic4"))
            {
                totalHealthRestorationEffect += (attackingCharacter.GetTotalStatInt("maximumlife") * 0.02f).ToRoundedCappedInt();
                totalBarrierRestorationEffect = (attackingCharacter.GetTotalStatInt("maximumbarrier") * 0.02f).ToRoundedCappedInt();
            }
            if (totalHealthRestorationEffect > 0)
            {
                attackingCharacterCard.RestoreLife(totalHealthRestorationEffect);
            }
            if (totalBarrierRestorationEffect > 0)
            {
                attackingCharacterCard.RestoreBarrier(totalBarrierRestorationEffect);
            }

            // Any ability other than hide or hideplus ends the attacker's hidden status after each
            // activation.
            if (attackingCharacter.HasStatusEffect("hidden") && ability.abilityID != "hide" && ability.abilityID != "hideplus")
            {
                attackingCharacter.RemoveStatusEffect("hidden");
            }

            if (attackingCharacter.IsAdventurer())
            {
                // Melee activations train the warfare god. Every other type, including heals and
                // buffs, trains the knowledge god.
                Singleton<GodsManager>.Instance.GainGodExp(ability.abilityType == AbilityType.MeleeAttack ? "godwarfare" : "godknowledge", ExpGainAmountType.Little);
            }

        }

        // The effects from here on run once per use, after all activations, whether or not any
        // activation hit.
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.LowerRandomStatStatusEffect))
        {
            StatusEffectInfo info = Singleton<StatusEffectDatabase>.Instance.GetAllStatDownStatusEffects().GetRandomItem();
            float statusBonus = attackingCharacter.GetTotalStatFloat("purplemagicmastery");
            defendingCharacter.AddStatusEffect(info, statusBonus);
        }
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.LowerMultipleRandomStatStatusEffects))
        {
            // Three distinct stat-down statuses are chosen, each scaled by the attacker's
            // purplemagicmastery.
            List<StatusEffectInfo> randomPowerDownEffects = Singleton<StatusEffectDatabase>.Instance.GetAllStatDownStatusEffects().GetRandomUniqueItems(_tempstatuseffectlist, 3);
            float statusBonus = attackingCharacter.GetTotalStatFloat("purplemagicmastery");
            foreach (StatusEffectInfo info in randomPowerDownEffects)
            {
                defendingCharacter.AddStatusEffect(info, statusBonus);
            }
        }

        if (attackingCharacter.HasPerkEquipped("redmagic2"))
        {
            if (ability.abilityType == AbilityType.MagicAttack)
            {
                if (UnityEngine.Random.value <= 0.10f)
                {
                    // redmagic2 gives magic attacks a 10% chance to trigger a random magic ability
                    // on the attacker's card.
                    attackingCharacterCard.ActivateARandomAbilityByType(AbilityType.MagicAttack, "p");
                }
            }
        }
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ReadyACounterattackAbility))
        {
            attackingCharacterCard.ReadyARandomCounterAttackAbility();
        }
        // If any activation was dodged, a defender with dodge4 activates a random ability once.
        if (attackWasDodged == true && defendingCharacter.HasPerkEquipped("dodge4"))
        {
            defendingCharacterCard.ActivateARandomAbility();
        }

        if(ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ResetDelayOfARandomEnemyAbility))
        {
            defendingCharacterCard.ResetDelayOfRandomAbility();
        }
        if(ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ResetDelayOfAllEnemyMeleeAbilities))
        {
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.MeleeAttack);
        }
        if(ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ResetDelayOfAllEnemyMagicAbilities))
        {
            // The "magic" reset covers every non-melee type: MagicAttack, Buff, Heal, Charge and
            // Imbue.
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.MagicAttack);
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.Buff);
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.Heal);
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.Charge);
            defendingCharacterCard.ResetDelayOfAllAbilitiesOfType(AbilityType.Imbue);
        }

        if(attackingCharacter.HasUniqueLegendaryEffectEquipped("MagicAbilitiesHaveLightning") && ability.abilityType == AbilityType.MagicAttack && ability.abilityID != "lightning")
        {
            // Every magic attack other than lightning casts lightning on the same target. The ID
            // check stops lightning from triggering itself. The bonus passed is the value
            // abilityPowerBonus holds after the loop.
            UseAbility(Singleton<AbilityDatabase>.Instance.GetAbility("lightning"), abilityPowerBonus, attackingCharacterCard, defendingCharacterCard);
        }
        if (ability.AbilityEffectAnimation != null)
        {
            int numberOfAnimations = maximumAttempts;

            // One effect animation plays per activation, clamped between 1 and 5. For example, 7
            // activations play 5 animations, and each also plays the fist explosion when usedfist
            // was set.
            numberOfAnimations = Mathf.Clamp(numberOfAnimations, 1, 5);

            for (int i = 0; i < numberOfAnimations; i++)
            {
                Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(ability.AbilityEffectAnimation, defendingCharacterCard.transform);

                if (usedfist == true)
                {
                    Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(Singleton<AbilityDatabase>.Instance.GetAbility("fistexplosion").AbilityEffectAnimation, defendingCharacterCard.transform);
                }
            }
        }

        if (ability.cannotUseOffensiveUtilities == false && usedOffensiveUtilityItem == true)
        {
            // This is reached only after a player-side crit in a use whose ability allows
            // offensive utilities. squeakin2 then has a 25% × racial chance to use a random item
            // for free.
            Singleton<DungeonManager>.Instance.UseOffensiveUtilityItem(attackingCharacterCard);

            if(attackingCharacter.HasPerkEquipped("squeakin2"))
            {
                if(Helper.RollChance(0.25f * racialperkbonus))
                {
                    Singleton<DungeonManager>.Instance.UseRandomItemForFree(attackingCharacterCard);
                }
            }
        }

    }

    /// <summary>
    /// This overload looks up the attacker's weapon subtype the same way UseAbility does and passes
    /// it to the four-argument version.
    /// </summary>
    public float CalculateHitChance(AbilityInfo ability, Character attackingCharacter, Character defendingCharacter)
    {
        //Get the Weapon Subtype of the attacking character equipped Weapon (if any) for various passives
        SubItemType attackerEquippedWeapon = SubItemType.NONE;
        if (attackingCharacter.HasEquipInSlot(EquipSlot.Weapon))
        {
            attackerEquippedWeapon = attackingCharacter.GetEquipInSlot(EquipSlot.Weapon).GetSubItemType();
        }
        return CalculateHitChance(ability, attackingCharacter, defendingCharacter, attackerEquippedWeapon);
    }
    public float CalculateHitChance(AbilityInfo ability, Character attackingCharacter, Character defendingCharacter, SubItemType attackerEquippedWeapon)
    {
        // Hidden doubles the defender's agility and focus raises the attacker's accuracy by its
        // currentEffect. For example, 100 accuracy with focus 0.2 becomes 120.
        int agility = defendingCharacter.GetTotalStatInt("agility");
        if (defendingCharacter.HasStatusEffect("hidden"))
        {
            agility = (agility * 2f).ToRoundedCappedInt();
        }
        int accuracy = ability.GetAccuracy(attackingCharacter);
        if (attackingCharacter.HasStatusEffect("focus"))
        {
            accuracy = (accuracy * (1f + attackingCharacter.GetCurrentStatusEffect("focus").currentEffect)).ToRoundedCappedInt();
        }

        float hitChance = GetHitChance(accuracy, agility);

        // Any of these conditions sets the chance to 1: ally targets, katanas4 with a katana, 10
        // or more statuses and stacks on the target with EnemyCantDodgeIfEnoughStacks, undodgeable
        // abilities, or white magic with WhiteMagicAlwaysHit.
        if (ability.targetType == AbilityTargetType.SingleAlly || ability.targetType == AbilityTargetType.AllAllies)
        {
            hitChance = 1f;
        }

        if (attackingCharacter.HasPerkEquipped("katanas4") && attackerEquippedWeapon == SubItemType.Katana)
        {
            hitChance = 1f;
        }

        if(attackingCharacter.HasUniqueLegendaryEffectEquipped("EnemyCantDodgeIfEnoughStacks") && defendingCharacter.GetTotalNumberOfStatusesAndStacks() >= 10)
        {
            hitChance = 1f;
        }

        if(ability.cannotBeDodged == true)
        {
            hitChance = 1f;
        }

        if(attackingCharacter.HasUniqueLegendaryEffectEquipped("WhiteMagicAlwaysHit") && ability.skillCategory.skillID == "whitemagic")
        {
            hitChance = 1f;
        }

        return hitChance;
    }
    
    public AbilityInfo GetAbility(string abilityID)
    {
        // The dictionary indexer throws KeyNotFoundException for an unknown ID rather than
        // returning null.
        return abilityDatabaseDictionary[abilityID];
    }

    private void AddStatusEffect(Character giver, Character receiver, string statusEffectID, string modifierStatID, int stacks, float chance)
    {
        // This helper wraps Character.AddStatusEffect with perk and legendary effect checks. A
        // giver with CannotGiveStatusEffects applies nothing, and none of the follow-up perks
        // fire.
        if(giver.HasUniqueLegendaryEffectEquipped("CannotGiveStatusEffects"))
        {
            return;
        }

        // Hidden is never given to a receiver wearing heavy armor.
        if(statusEffectID == "hidden" && receiver.IsWearingHeavyArmor())
        {
            return;
        }

        StatusEffectInfo statusEffect = Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo(statusEffectID);

        float statBonus = giver.GetTotalStatFloat(modifierStatID);
        // purplemagic1 raises the stat bonus on stat-down statuses by 10%. For example, 0.5
        // becomes 0.55.
        if(statusEffect.statDownEffect == true && giver.HasPerkEquipped("purplemagic1"))
        {
            statBonus *= 1.10f;
        }

        // appliedEffect reports whether the chance roll landed, and only a landed effect triggers
        // the follow-ups below.
        bool appliedEffect = receiver.AddStatusEffect(statusEffect, statBonus, chance, stacks, giver);

        // clubs1 grants confident whenever dizzy is attempted, before the applied check, so a
        // dizzy that fails to land still triggers it.
        if (statusEffectID == "dizzy" && giver.HasPerkEquipped("clubs1"))
        {
            giver.AddStatusEffect( Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("confident"), giver.GetTotalStatFloat("clubmastery"), 1f);
        }

        if (appliedEffect == true)
        {
            // Same side means both are adventurers or both are monsters. Any other pairing counts
            // as hostile.
            bool friendlySameSide = false;
            if (giver.IsAdventurer() && receiver.IsAdventurer())
            {
                friendlySameSide = true;
            }
            if (giver.IsMonster() && receiver.IsMonster())
            {
                friendlySameSide = true;
            }
            if (giver.HasPerkEquipped("greenmagic2") && friendlySameSide == true)
            {
                // greenmagic2 gives the giver one stack of the same status when it lands on an
                // ally or on themselves.
                giver.AddStatusEffect(statusEffect, giver.GetTotalStatFloat(modifierStatID), 1f, 1, giver);
            }
            if (giver.HasPerkEquipped("greenmagic4") && friendlySameSide == false)
            {
                giver.RemoveRandomNegativeStatusEffect();
            }
            if (giver.HasPerkEquipped("purplemagic4") && statusEffect.statDownEffect == true)
            {
                StatusEffectInfo randomEffect = Singleton<StatusEffectDatabase>.Instance.GetRandomStatDownStatusEffect();
                // purplemagic4 adds a second random stat-down status after a stat-down lands. It
                // falls back to the same status if none is returned.
                receiver.AddStatusEffect(randomEffect != null ? randomEffect : statusEffect, statBonus);
            }
        }
    }

    private float GetHitChance(int accuracy, int agility)
    {
        // The base value is the accuracy-to-agility ratio, and the result is 1 − 0.5^ratio. For
        // example, 100 accuracy against 100 agility gives ratio 1. Because this is float division,
        // zero agility with positive accuracy gives infinity, which returns 1.
        float hitChance = (float)accuracy / (float)agility;

        int startingDifficulty = 8;
        float startingScaling = 0.25f;
        float difficultyIncrease = 1.125f;

        if (hitChance < startingDifficulty)
        {
            float difference = startingDifficulty - hitChance;
            float difference2 = difference;
            int numberOfScalings = 1;
            // Below 8, the ratio is pulled up by a fraction of the gap to 8. For a ratio of 1, the
            // gap is 7 and ceil(ln 7 / ln 1.125 − 1) = 16, so the scaling is 0.25 / 16 and the
            // ratio becomes 1 + 7 × 0.015625 ≈ 1.109. That gives a hit chance of about 0.536.
            numberOfScalings = Mathf.CeilToInt(Mathf.Log(difference2) / Mathf.Log(difficultyIncrease) - 1);
            startingScaling /= numberOfScalings;
            hitChance += difference * startingScaling;
        }
        // Each point of ratio halves the miss chance. A ratio of 8 or more skips the adjustment,
        // and 8 gives 1 − 1/256 ≈ 0.996.
        return (1f - (float)Math.Pow(0.5, hitChance));
    }

    private float GetDodgeRoll(Character dodgingCharacter)
    {
        // Since a dodge needs a roll at or above hitChance, purrkin1 and lucky each roll again and
        // keep the higher value. For example, a 0.6 hit chance gives a 0.4 dodge chance with one
        // roll and 1 − 0.6² = 0.64 with two.
        float dodgeRoll = UnityEngine.Random.value;
        if (dodgingCharacter.HasPerkEquipped("purrkin1"))
        {
            float dodgeRoll2 = UnityEngine.Random.value;
            if (dodgeRoll < dodgeRoll2)
            {
                dodgeRoll = dodgeRoll2;
            }
        }
        if (dodgingCharacter.HasStatusEffect("lucky"))
        {
            float dodgeRoll2 = UnityEngine.Random.value;
            if (dodgeRoll < dodgeRoll2)
            {
                dodgeRoll = dodgeRoll2;
            }
        }
        return dodgeRoll;
    }

    private float GetCritRoll(Character crittingCharacter)
    {
        // Crits need a roll at or below the crit chance, so lucky keeps the lower of two rolls.
        float critRoll = UnityEngine.Random.value;
        if (crittingCharacter.HasStatusEffect("lucky"))
        {
            float critRoll2 = UnityEngine.Random.value;
            if (critRoll2 < critRoll)
            {
                critRoll = critRoll2;
            }
        }
        return critRoll;
    }

    //=================


    public void GainArmorExp(CharacterCard characterCard, int iterations = 1, float powerlevelingscale = 1f, bool updatestats = true)
    {
        // GainArmorExp gives 2.5 experience per equipped armor piece to the matching light, medium
        // or heavy armor skill. For example, two heavy pieces give 5. Each total is passed as the
        // override amount to GainSkillExp with the iteration, scaling and stat update arguments
        // unchanged.
        Character characterOnCard = characterCard.GetCharacterOnCard();
        float gainPerPiece = 2.5f;

        float lightExp = 0;
        float mediumExp = 0;
        float heavyExp = 0;
        //Check if wearing an armor piece of this type
        for (int i = 0; i < characterOnCard.equippedEquipment.Count; i++)
        {
            // Empty equipment slots are skipped. Weapons and other subtypes fall through the
            // switch and add nothing.
            if (characterOnCard.equippedEquipment[i] != null)
            { 
                switch (characterOnCard.equippedEquipment[i].GetSubItemType())
                { 
                    case SubItemType.LightArmorBody:
                    case SubItemType.LightArmorHead:
                    case SubItemType.LightArmorHands:
                    case SubItemType.LightArmorFeet:
                        lightExp += gainPerPiece;
                        break;
                    case SubItemType.MediumArmorBody:
                    case SubItemType.MediumArmorHead:
                    case SubItemType.MediumArmorHands:
                    case SubItemType.MediumArmorFeet:
                        mediumExp += gainPerPiece;
                        break;
                    case SubItemType.HeavyArmorBody:
                    case SubItemType.HeavyArmorHead:
                    case SubItemType.HeavyArmorHands:
                    case SubItemType.HeavyArmorFeet:
                        heavyExp += gainPerPiece;
                        break;
                }



            }
        }
        // A skill is only trained when at least one piece of its weight class is worn.
        if (lightExp > 0)
        {
            GainSkillExp("lightarmor", ExpGainAmountType.Little, characterCard, lightExp.ToRoundedCappedInt(), iterations, powerlevelingscale, updatestats);
        }
        if (mediumExp > 0)
        {
            GainSkillExp("mediumarmor", ExpGainAmountType.Little, characterCard, mediumExp.ToRoundedCappedInt(), iterations, powerlevelingscale, updatestats);
        }
        if (heavyExp > 0)
        {
            GainSkillExp("heavyarmor", ExpGainAmountType.Little, characterCard, heavyExp.ToRoundedCappedInt(), iterations, powerlevelingscale, updatestats);
        }
    }


    public void GainSkillExp(string skillID, ExpGainAmountType amountType, CharacterCard characterCard, int expAmountOverride = 0, int iterations = 1, float powerlevelingscale = 1f, bool updatestats = true)
    {
        // A missing character or a monster gains no skill experience, so monster dodges and blocks
        // give nothing.
        Character characterOnCard = characterCard.GetCharacterOnCard();

        if (characterOnCard == null)
        {
            return;
        }
        else if (characterOnCard.characterType == CharacterType.Monster)
        {
            return;
        }

        // The expedition record is written twice: once with 0 before the gain and once with the
        // actual gain afterwards.
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddSkillExpGainedData(characterOnCard.characterID, skillID, 0);
        int totalGain = characterOnCard.GainSkillExp(skillID, amountType, expAmountOverride, iterations, powerlevelingscale, updatestats);
        if (characterCard.dontShowSkillIncreases == false)
        {
            // The skill increase panel only appears on cards that allow it, and shows the new
            // level, the gain and the progress toward the next level.
            Singleton<GameplayManager>.Instance.AddSkillIncreasePanel(Singleton<SkillDatabase>.Instance.GetSkill(skillID), characterOnCard.GetSkillLevel(skillID), totalGain, characterOnCard.GetSkillExp(skillID), characterOnCard.GetSkillExpNeeded(skillID), characterCard.skillIncreaseParentTransform);
        }
        Singleton<ExpeditionManager>.Instance.dungeonExpeditionData.AddSkillExpGainedData(characterOnCard.characterID, skillID, totalGain);
    }
}
