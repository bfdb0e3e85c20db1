/*
 * Holds the live state of one status effect on a character: its strength, remaining duration,
 * damage per stack and stack count, taken from a StatusEffectInfo. ActivateEffect merges a new
 * application into these values by keeping the larger strength, duration and damage and adding
 * stacks. ActivateEffectWithSpecificStats writes the given numbers outright instead.
 * GetDescription builds the localized text from the current values.
 */
using UnityEngine;
using System;
using Assets.SimpleLocalization.Scripts;

[Serializable]
public class CurrentStatusEffect {

    public StatusEffectInfo statusEffectInfo;
    public Sprite statusEffectIcon;

    public float currentEffect;
    public float currentDuration;
    public int currentDamagePerStack;

    public int currentStack;
    public int maxStack = 1;

    public bool noDuration;

    public void ActivateEffect(StatusEffectInfo statusEffectInfo, float bonus, float durationModifier, int stackDamage = 5, int stacks = 1)
    {
        this.statusEffectInfo = statusEffectInfo;
        // Turns the bonus into a multiplier, so a bonus of 0.2 scales effect, duration and stack
        // damage by 1.2.
        bonus += 1;
        statusEffectIcon = statusEffectInfo.icon;
        //effect
        float newEffect = statusEffectInfo.GetEffectAmount(bonus);
        if (currentEffect < newEffect)
        {
             currentEffect = newEffect;
        }

        //duration, doom's duration behaves differently
        if (statusEffectInfo.effectID == "doom")
        {
            // Reapplying doom counts an active duration down by one instead of extending it. Only
            // once the duration reaches zero is it set anew, and durationModifier is not applied.
            if (currentDuration > 0)
            {
                currentDuration -= 1;
            }
            else
            {
                currentDuration = statusEffectInfo.GetEffectDuration(bonus);
            }
        }
        else
        {
            float newDuration = statusEffectInfo.GetEffectDuration(bonus) * durationModifier;

            if (currentDuration < newDuration)
            {
                currentDuration = newDuration;
            }
        }

 

        //damage per stack
        int newDamagePerStack = (stackDamage * bonus).ToRoundedCappedInt();

        // Keeps the stronger value: stackDamage 5 with bonus 0.2 gives 6, which replaces a stored
        // 4 but not a stored 8.
        if (currentDamagePerStack < newDamagePerStack)
        {
            currentDamagePerStack = newDamagePerStack;
        }

        //stack
        maxStack = statusEffectInfo.totalStack;

        currentStack += stacks;

        // Added stacks are capped at the info's totalStack, and the floor of 1 means that even
        // stacks of 0 leaves one stack.
        currentStack = Mathf.Clamp(currentStack, 1, maxStack);

        noDuration = statusEffectInfo.baseDuration <= 0;

    }

    public void ActivateEffectWithSpecificStats(StatusEffectInfo statusEffectInfo, int effect, float duration, int stacks = 1)
    {
        this.statusEffectInfo = statusEffectInfo;
        statusEffectIcon = statusEffectInfo.icon;

        //effect
        currentEffect = effect;

        //duration
            currentDuration = duration;

        //damage per stack
        currentDamagePerStack = 0;

        //stack
        maxStack = statusEffectInfo.totalStack;

        currentStack += stacks;

        currentStack = Mathf.Clamp(currentStack, 1, maxStack);

        noDuration = statusEffectInfo.baseDuration <= 0;

    }

    public string GetDescription()
    {
        // Fractional effects are shown as percentages, so 0.25 becomes 25, while whole-number
        // effects print as they are.
        float multi = statusEffectInfo.effectIsWholeNumber ? 1 : 100;
        float currentNum = currentEffect*multi;
        return LocalizationManager.Localize(statusEffectInfo.description).Replace("{stackdamage}", currentDamagePerStack.ToString("0")).Replace("{effect}", currentNum.ToString("0")).Replace("{duration}", currentDuration.ToString("0")).Replace("’", "'");
    }

}
