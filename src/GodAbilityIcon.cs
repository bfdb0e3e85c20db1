/*
 * Drives the in-battle god ability gauge. Power is kept in the save file and grows by one point
 * per second of unpaused battle time; when it reaches the god's maximum during a battle, the
 * ability fires. Firing empties the gauge, grants god experience, plays a sound and spawns the
 * ability's animation. That animation calls TriggerGodEffect to apply the ability and
 * FinishAnimation to remove itself, and the gauge cannot gain power while it exists. SetGodAbility
 * must pick the equipped ability before the gauge does anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GodAbilityIcon : Singleton<GodAbilityIcon>
{
    public Image godFaceIcon;
    public Image barImage;
    public BarFlasher barFlasher;

    [Space]
    public Transform AnimationRoot;

    [Space]
    public bool DebugMode = false;

    /// <summary>
    /// Power is read from and written to the save file, so the gauge fill is stored with the save.
    /// </summary>
    private int power
    {
        get => Singleton<SaveFile>.Instance.godAbilityPower;
        set => Singleton<SaveFile>.Instance.godAbilityPower = value;
    }
    private int powerMax
    {
        get
        {
            // With no ability set the maximum is 1, which keeps UpdateBar's division away from
            // zero.
            if (_godAbilitySet != null)
                return Singleton<GodsManager>.Instance.GetGodAbilityMaxPower(_godAbilitySet.god.godID);

            return 1;
        }
    }
    /// <summary>
    /// Seconds of timer per point of power.
    /// </summary>
    const float _increasetimerrate = 1;
    float increaseTimer = 0;

    /// <summary>
    /// Null when no ability is equipped; IsGodAbilitySetUp tests it.
    /// </summary>
    GodAbilityInfo _godAbilitySet;
    /// <summary>
    /// Non-null while the ability animation is playing; it serves as the "in use" flag.
    /// </summary>
    GodAbilityAnimation _currentanimation;

    public void SetGodAbility()
    {
        if (Singleton<SaveFile>.Instance.godAbilityEquipped == "none")
        {
            _godAbilitySet = null;
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        _godAbilitySet = Singleton<GodsManager>.Instance.GetGodAbilityInfo(Singleton<SaveFile>.Instance.godAbilityEquipped);
        godFaceIcon.sprite = _godAbilitySet.abilityIcon;
    }
    private void Update()
    {
        CheckDebugKey();

        // While the battle is paused the timer does not advance. Time.deltaTime is already scaled
        // by timeScale, so higher gameplay speeds fill the gauge faster.
        if (Singleton<BattleManager>.Instance.IsBattlePaused())
            return;

        var t = Time.deltaTime;

        // In the editor with DebugMode on, the gauge fills ten times faster.
        if (DebugMode && Application.isEditor)
            t *= 10;

        increaseTimer += t;

        // The loop catches up after long frames: a timer of 2.3 adds two points and leaves 0.3.
        // Timer gains do not flash the bar.
        while (increaseTimer >= _increasetimerrate)
        {
            Increase(1, false);
            increaseTimer -= _increasetimerrate;
        }
    }

    private void CheckDebugKey()
    {
        if (!Application.isEditor)
            return;

        if (Input.GetKeyDown(KeyCode.F))
        {
            // The editor-only F key fills the gauge; the next Increase then tries to activate.
            power = powerMax;
        }
    }



    public void Increase(int amount, bool flashbar = true)
    {
        if (!IsGodAbilitySetUp())
            return;

        // Gains arriving while the animation plays are dropped, not saved for later.
        if (_currentanimation != null) return;

        power += amount;

        if (flashbar)
            barFlasher.FlashBar();

        // Overflow past the maximum is discarded and negative amounts stop at zero: with power 9,
        // max 10 and amount 5 the result is 10, which activates.
        power = Mathf.Clamp(power, 0, powerMax);

        // Outside a battle, ActivateGodAbility returns early and the gauge stays full, so the next
        // Increase during a battle fires it.
        if (power >= powerMax)
            ActivateGodAbility();

        UpdateBar();
    }
    private void ActivateGodAbility()
    {
        if (!Singleton<BattleManager>.Instance.IsBattleHappening())
            return;

        if (_currentanimation != null) return;

        if (_godAbilitySet.displayTotalDamage)
            Singleton<TotalDamageTitle>.Instance.StartDisplay();

        ResetBar();

        Singleton<GodsManager>.Instance.GainGodExp(_godAbilitySet.god.godID, ExpGainAmountType.High, 10, false);
        Singleton<AudioManager>.Instance.PlaySound(_godAbilitySet.soundEffectID, 1);

        SpawnAnimation();
    }

    private void SpawnAnimation()
    {
        var g = Instantiate(_godAbilitySet.animationPrefab, AnimationRoot);
        _currentanimation = g.GetComponent<GodAbilityAnimation>();
        // FinishAnimation and IsUsingAbility depend on this reference, so the prefab's root must
        // carry GodAbilityAnimation.
        if(_currentanimation == null)
        {
            throw new Exception("Animation prefab does not have GodAbilityAnimation on its root.");
        }
    }
    public void FinishAnimation()
    {
        if (_currentanimation == null)
            return;

        Destroy(_currentanimation.gameObject);
        // Clearing the reference lets the gauge gain power again.
        _currentanimation = null;
    }

    public void TriggerGodEffect()
    {
        //Effects
        List<CharacterCard> currentPartyCards = Singleton<BattleManager>.Instance.GetPartyCharacterCards();
        List<CharacterCard> currentEnemyCards = Singleton<BattleManager>.Instance.GetEnemyCharacterCards();

        float godabilitybonus = Singleton<GodsManager>.Instance.GetGodAbilityBonus(_godAbilitySet.god.godID);

        // The death ability is matched by its ID and handled on its own, whatever its ability
        // type.
        if (_godAbilitySet.abilityID == "godabilitydeath")
        {
            TriggerDeath(currentPartyCards, currentEnemyCards, godabilitybonus);
            return;
        }
        switch (_godAbilitySet.abilityType)
        {
            // Buffs go only to living party members, each as both user and target.
            case AbilityType.Buff:
                foreach (CharacterCard memberCard in currentPartyCards)
                {
                    if (memberCard.ExistsAndIsAlive())
                        Singleton<AbilityDatabase>.Instance.UseAbility(_godAbilitySet, godabilitybonus, memberCard, memberCard);
                }
                break;
            case AbilityType.Heal:
                foreach (CharacterCard memberCard in currentPartyCards)
                {
                    // Heals test only DoesCharacterExist, not whether the member is alive.
                    if (memberCard.DoesCharacterExist())
                        Singleton<AbilityDatabase>.Instance.UseAbility(_godAbilitySet, godabilitybonus, memberCard, memberCard);
                }
                break;
            default:
                // Other types need an active battle. Each living party member uses the ability on
                // each living enemy, so 3 members and 2 enemies give 6 uses.
                if (!Singleton<BattleManager>.Instance.IsBattleHappening())
                    return;

                foreach (CharacterCard memberCard in currentPartyCards)
                {
                    if (memberCard.ExistsAndIsAlive())
                    {
                        foreach (CharacterCard enemyCard in currentEnemyCards)
                        {
                            if (enemyCard.ExistsAndIsAlive())
                                Singleton<AbilityDatabase>.Instance.UseAbility(_godAbilitySet, godabilitybonus, memberCard, enemyCard);
                        }
                    }
                }
                break;
        }
    }

    private void TriggerDeath(List<CharacterCard> party, List<CharacterCard> enemies, float godabilitybonus)
    {
        // The black magic mastery of the living party members is summed and, scaled by 1 plus the
        // bonus, becomes the strength of every negative status effect. For example, mastery 20 and
        // 10 with a bonus of 0.5 gives 45.
        var blackMagicMastery = 0f;
        foreach (CharacterCard memberCard in party)
        {
            if (memberCard.ExistsAndIsAlive())
                blackMagicMastery += memberCard.GetCharacterOnCard().GetTotalStatFloat("blackmagicmastery");
        }

        var negativeCurses = Singleton<StatusEffectDatabase>.Instance.GetAllNegativeStatusEffects();
        foreach (CharacterCard enemyCard in enemies)
        {
            if (enemyCard.ExistsAndIsAlive())
            {
                foreach (StatusEffectInfo statuseffect in negativeCurses)
                {
                    enemyCard.GetCharacterOnCard().AddStatusEffect(statuseffect, blackMagicMastery * (1 + godabilitybonus), 1, 99999, null);
                }
            }
        }
    }

    private void UpdateBar()
    {
        // Fill is power over max, such as 3 of 10 giving 0.3; the bar turns yellow once full.
        barImage.fillAmount = (float)power / powerMax;
        barFlasher.FillTo(barImage.fillAmount);
        barImage.color = power >= powerMax ? Color.yellow : Color.white;
    }
    private void ResetBar()
    {
        power = 0;

        UpdateBar();
    }
    bool IsGodAbilitySetUp()
    {
        // Converts the ability reference to bool, which is false when no ability is set.
        return _godAbilitySet;
    }
    public string GetGodIDOnAbility()
    {
        // Requires that SetGodAbility has set an ability.
        return _godAbilitySet.god.godID;
    }

    public bool IsUsingAbility()
    {
        return _currentanimation != null;
    }
    public void OnButtonOver()
    {
        Singleton<TooltipMenu>.Instance.DisplayGodAbilityTooltip(_godAbilitySet);
    }
    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
