using Assets.SimpleLocalization.Scripts;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "StatusEffectInfo", menuName = "ScriptableObjects/StatusEffectInfo")]
public class StatusEffectInfo : ScriptableObject
{
    public string effectName;
    public string effectID;
    public Sprite icon;
    public string description;
    public GameObject effectAnimation;

    [Space(20)]
    public bool positiveEffect;
    public bool statDownEffect;
    public bool obtainable = true;
    public bool allowInRandomLists = true;
    public bool canBeRemoved = true;
    public bool recalculatestats;

    [Space(20)]
    public float baseEffect;
    public bool effectIsWholeNumber;
    public float baseDuration;
    public int totalStack = 1;
    public StatInfo stackDamageStat;
    public StatusEffectResistanceStat resistanceStat;

    public string GetName()
    {
        return LocalizationManager.Localize(effectName);
    }

    /// <summary>
    /// The description for an effect given with this stat bonus, filled in as an active effect
    /// fills it: a bonus of 0.5 shows one and a half times the base effect and duration.
    /// </summary>
    public string GetDescription(float bonus)
    {
        float multiplier = 1f + bonus;
        float effectShown = GetEffectAmount(multiplier) * (effectIsWholeNumber ? 1 : 100);
        int stackDamage = (10 * multiplier).ToRoundedCappedInt();
        return LocalizationManager.Localize(description).Replace("{stackdamage}", stackDamage.ToString("0")).Replace("{effect}", effectShown.ToString("0")).Replace("{duration}", GetEffectDuration(multiplier).ToString("0")).Replace("’", "'");
    }

    /// <summary>
    /// The base effect times the multiplier (1 plus the giver's bonus); whole-number effects are
    /// rounded.
    /// </summary>
    public float GetEffectAmount(float multiplier)
    {
        float amount = baseEffect * multiplier;
        if (effectIsWholeNumber)
        {
            amount = Mathf.Round(amount);
        }
        return amount;
    }

    public float GetEffectDuration(float multiplier)
    {
        return baseDuration * multiplier;
    }
}
