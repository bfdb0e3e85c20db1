/*
 * Runs one ability slot of a character card: it counts the ability's delay down each frame,
 * mirrors progress on two fill bars, and fires the ability once the delay reaches zero or below.
 * InitializeCard must run before the card is active, since Update reads the assigned ability
 * without a null check. SetCardAsEmpty clears the slot and deactivates the object, which stops
 * Unity from calling Update. A pending power bonus is shared between PowerUpAbility and UseAbility
 * and is consumed on each use. Other code can also move the delay through the Lower, Ready and
 * Reset methods.
 */
using UnityEngine;
using UnityEngine.UI;


public class AbilityCard : MonoBehaviour
{
    public CharacterCard characterCardParent;
    [Space]
    public Image delayBarMax;
    public Image delayBar;
    public Image delayBar2;
    public Image activationOverlay;
    public Animator abilityActivateAnimator;
    public GameObject powerUpBackground;
    public AbilityPlusDisplay abilityPlusDisplay;
    public GameObject xIcon;

    /// <summary>
    /// Largest bonus granted since the last use; it is passed to the character's UseAbility and
    /// cleared by ResetAbility.
    /// </summary>
    float abilityPowerBonus;
    /// <summary>
    /// Remaining delay; starts at delayMax, counts as ready at 0 or below, and ClampDelay keeps it
    /// at -1 or above.
    /// </summary>
    float delayCurrent;
    float delayMax;

    /// <summary>
    /// Per-frame multiplier on the countdown, either 0.5 or 1, chosen in Update.
    /// </summary>
    float abilitySituationSpeed;

    /// <summary>
    /// Accumulates frame time so the perk check in Update runs roughly every half second.
    /// </summary>
    float abilityCheckTimer;

    AbilityInfo abilityInfoOnCard;

    /// <summary>
    /// Set only in InitializeCard, so it is not refreshed if the character changes while this
    /// ability stays assigned.
    /// </summary>
    public bool meetsRequirements {get; private set;}

    public void InitializeCard(AbilityInfo abilityInfo)
    {
        gameObject.SetActive(true); 
        abilityInfoOnCard = abilityInfo;

        // The card starts fully delayed, not ready.
        delayMax = abilityInfoOnCard.GetDelay(characterCardParent.GetCharacterOnCard());

        delayCurrent = delayMax;

        Sprite sprite = abilityInfo.abilityIcon;
        // Basic weapon attacks show the character's weapon icon instead of the ability's own icon.
        if (abilityInfo.basicWeaponAttack == true)
        {
            sprite = characterCardParent.GetCharacterOnCard().GetWeaponIcon();
        }

        delayBarMax.sprite = sprite;

        abilityPlusDisplay.gameObject.SetActive(true);
        abilityPlusDisplay.UpdateDisplay(abilityInfo);

        delayBar.sprite = sprite;
        activationOverlay.sprite = sprite;

        if (Singleton<DungeonManager>.Instance.GetCurrentDungeonState() != DungeonState.Combat)
        {
            delayBar.fillAmount = 0; //fill the bar as soon as ability is gained outside of combat
        }

        meetsRequirements = abilityInfo.MeetsAllRequirements(characterCardParent.GetCharacterOnCard());
        // With unmet requirements Update stops before the countdown, so this ability never becomes
        // ready.
        xIcon.SetActive(!meetsRequirements);

        abilityCheckTimer = 0;
    }

    public void SetCardAsEmpty()
    {
        // Deactivating matters because Update would otherwise read the ability that is cleared
        // just below.
        gameObject.SetActive(false);
               
        abilityInfoOnCard = null;

        delayMax = 0;
        delayCurrent = 0;

        abilityCheckTimer = 0;

        abilityPlusDisplay.gameObject.SetActive(false);
    }

    void Update ()
    {
        // A paused battle or a character that cannot act freezes the countdown and leaves the bars
        // as they are.
        if (Singleton<BattleManager>.Instance.IsBattlePaused())
        {
            return;
        }
        if (!characterCardParent.CanAct())
        {
            return;
        }

        // `&&` binds tighter than `||`, so the delay is held full in three cases: outside combat
        // for combat-only abilities, in combat after the enemy team lost for combat-only
        // abilities, and in the Display state for any ability.
        if (Singleton<DungeonManager>.Instance.GetCurrentDungeonState() != DungeonState.Combat && !abilityInfoOnCard.usableOutsideCombat ||
            (Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Combat && !abilityInfoOnCard.usableOutsideCombat && Singleton<BattleManager>.Instance.hasEnemyTeamLost ||
            Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Display))
        {
            delayCurrent = delayMax;
            delayBar.fillAmount = 0;
            delayBar2.fillAmount = 1;
            return;
        }

        // The bars show full but delayCurrent is not reset, so the countdown resumes from where it
        // stopped.
        if (characterCardParent.GetCharacterOnCard().IsDead())
        {
            delayBar.fillAmount = 1;
            delayBar2.fillAmount = 1;
            return;
        }

        if (!meetsRequirements)
        {
            return;
        }

        if (abilityInfoOnCard.usableOutsideCombat && Singleton<DungeonManager>.Instance.GetCurrentDungeonState() != DungeonState.Combat)
        {
            abilitySituationSpeed = .5f; //usable outside of combat abilities go at halfs speed outside of combat
        }
        else
        {
            abilitySituationSpeed = 1f;
        }

        // Example: deltaTime 0.02 outside combat (speed 0.5) with a modifier of 1.2 removes 0.012
        // per frame, so a 3-second delay takes 5 seconds.
        delayCurrent -= Time.deltaTime * abilitySituationSpeed * characterCardParent.GetAbilitySpeedModifier();

        abilityCheckTimer += Time.deltaTime;
        if (abilityCheckTimer > .5f)
        {
            // PowerUpAbility keeps only the largest bonus, so repeated checks hold it at 0.3
            // rather than stacking it.
            if (characterCardParent.GetCharacterOnCard().HasPerkEquipped("staves5") == true)
            {
                PowerUpAbility(.3f);
            }
            abilityCheckTimer = 0;
        }

        // Other when-ready actions stay ready at 0 or below until some caller invokes UseAbility.
        if (IsAbilityReady() && abilityInfoOnCard.whenReadyAction == WhenReadyAction.Nothing)
        {
            UseAbility();
        }

        // Runs after any use, so the bars already show the reset delay.
        ClampDelay();
        UpdateDelayBars();

    }

    void ClampDelay()
    {
        delayCurrent = Mathf.Clamp(delayCurrent, -1, 99999);
    }

    void UpdateDelayBars()
    {
        // Fill runs from 1 down to 0 as the delay elapses; delayCurrent 1.5 of a delayMax of 3
        // gives 0.5.
        delayBar.fillAmount = delayCurrent / delayMax;
        delayBar2.fillAmount = delayBar.fillAmount;
    }

    /// <summary>
    /// A target passed in takes precedence; otherwise magic attacks may pick a lightning rod or
    /// paladin, and melee taunter abilities may pick a guardian.
    /// </summary>
    public void UseAbility(CharacterCard overrideTarget = null)
    {
        if (!meetsRequirements)
        {
            return;
        }

        bool displayArrow = false;

        bool isMelee = abilityInfoOnCard.abilityType == AbilityType.MeleeAttack;

        if (abilityInfoOnCard.abilityType == AbilityType.MagicAttack)
        {
            if (overrideTarget == null)
            {
                //go for the lightning rod first
                if (characterCardParent.opponentCard)
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetPlayerLightningRod();
                }
                else
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetEnemyLightningRod();
                }


                // The arrow is shown only when a lightning rod was found, not for passed-in or
                // paladin targets.
                if (overrideTarget != null)
                {
                    displayArrow = true;
                }
            }
            if (!displayArrow && abilityInfoOnCard.targetType == AbilityTargetType.OnlyTargetTaunter && overrideTarget == null)
            {
                //if that doesn't exist go for paladin. We don't do this when magic brute is purposefully shooting at lowest defense target.
                if (characterCardParent.opponentCard)
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetPlayerPaladin();
                }
                else
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetEnemyPaladin();
                }
            }
        }
        else if (isMelee)
        {
            if (abilityInfoOnCard.targetType == AbilityTargetType.OnlyTargetTaunter && overrideTarget == null)
            {
                //go for guardian
                if (characterCardParent.opponentCard)
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetPlayerGuardian();
                }
                else
                {
                    overrideTarget = Singleton<BattleManager>.Instance.GetEnemyGuardian();
                }
            }
        }

        // Copied first because ResetAbility sets the bonus to zero.
        float abilityPowerBonusBuffer = abilityPowerBonus;
        ResetAbility();

        // The normality band gives the chance of failure; at 0.1, about one use in ten does
        // nothing but still resets the delay and uses up the bonus.
        if (UnityEngine.Random.value <= Singleton<DungeonManager>.Instance.GetTotalNormalityBandEffect())
        {
            //Normality band effect
            AudioManager.Instance.PlaySound("abilitynegativeeffect");
            BattleManager.Instance.CreateNumberDisplay(0, characterCardParent.transform, DisplayNumberType.Fail);
            Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(BattleManager.Instance.normalityFailEffectPrefab, characterCardParent.transform); 
        }
        else
        {
            characterCardParent.UseAbility(abilityInfoOnCard, abilityPowerBonusBuffer, overrideTarget, displayArrow);
        }

        // The activation animation restarts from frame 0 whether the use failed or succeeded.
        abilityActivateAnimator.Play("activate", 0, 0);

        // Granted after ResetAbility, so this 50% bonus carries over to the next use.
        if (characterCardParent.GetCharacterOnCard().HasPerkEquipped("redmagic1") && Random.value <= .5f)
        {
            PowerUpAbility(.3f);
        }

        // Mastery exp is gained on every adventurer use, failed or not.
        if (characterCardParent.GetCharacterOnCard().IsAdventurer())
        {
            BattleManager.Instance.GainBigBossMasteryExp();
        }
    }

    public void ResetAbility()
    {
        delayCurrent = delayMax;
        abilityPowerBonus = 0;
        powerUpBackground.SetActive (false);
    }

    /// <summary>
    /// Recomputes delayMax for the current character and restarts the countdown; it does nothing on
    /// a slot with no ability.
    /// </summary>
    public void ResetDelayMax()
    {
        if (abilityInfoOnCard == null)
        {
            return;
        }

        delayMax = abilityInfoOnCard.GetDelay(characterCardParent.GetCharacterOnCard());

        ResetAbility();
    }

    public void ReadyAbility()
    {
        // The bars catch up on the next Update.
        delayCurrent = 0;
    }

    public void LowerDelayByFlatAmount(float amount)
    {
        delayCurrent -= amount;
        ClampDelay();
        UpdateDelayBars();
    }

    /// <summary>
    /// The amount is a fraction of delayMax: 0.25 with a delayMax of 4 removes 1.
    /// </summary>
    public void LowerDelayByPercent(float amount)
    {
        delayCurrent -= amount * delayMax;
        ClampDelay();
        UpdateDelayBars();
    }

    /// <summary>
    /// Skipped on an empty or unusable card and on one already ready; unlike the Lower methods it
    /// clamps at -0.5 and leaves the bars for Update.
    /// </summary>
    public void ReadyAbilityByPercent(float percent)
    {
        if (IsAnEmptyCard())
        {
            return;
        }
        if (IsAbilityReady())
        {
            return;
        }

        // Example: percent 0.5 with a delayMax of 6 removes 3.
        float correctionBonus = delayMax * percent;
        delayCurrent -= correctionBonus;
        delayCurrent = Mathf.Clamp(delayCurrent, -.5f, 99999);
    }

    bool IsAbilityCharged()
    {
        return abilityPowerBonus > 0;
    }

    public bool IsAbilityReady()
    {
        return delayCurrent <= 0;
    }

    public AbilityInfo GetAbility()
    {
        return abilityInfoOnCard;
    }

    /// <summary>
    /// Passing false counts an assigned ability with unmet requirements as filled, as the tooltip
    /// does.
    /// </summary>
    public bool IsAnEmptyCard(bool alsocheckmeetsrequirements = true)
    {
        if (abilityInfoOnCard == null)
        {
            return true;
        }
        if (alsocheckmeetsrequirements && !meetsRequirements)
        {
            return true;
        }
        return false;
    }

    public void PowerUpAbility(float bonus)
    {
        // Keeps only the largest bonus: with 0.3 held, a 0.2 bonus is ignored and a 0.5 bonus
        // replaces it.
        if (abilityPowerBonus < bonus)
        {
            abilityPowerBonus = bonus;
            powerUpBackground.SetActive (true);
        }
    }

    public void OnButtonOver()
    {
        // Shows the tooltip for any assigned ability, even one whose requirements are unmet.
        if (!IsAnEmptyCard(false))
        {
            Singleton<TooltipMenu>.Instance.DisplayAbilityTooltip(abilityInfoOnCard, characterCardParent.GetCharacterOnCard());
        }
    }

    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
