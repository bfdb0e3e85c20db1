/*
 * Shows a character's current status effects as icons. InitializeStatusEffectSymbols binds the
 * character, and Update then refreshes the icons every half second.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusEffectSymbol : MonoBehaviour
{
    public List<StatusEffectSymbolIcon> statusEffectSymbolIcons;

    public Color positiveColor;
    public Color negativeColor;

    Character character;

    float tickTimer;
    CurrentStatusEffect currentStatusEffect;

    public void InitializeStatusEffectSymbols(Character character)
    {
        gameObject.SetActive(true);
        this.character = character;
        tickTimer = 0;
        UpdateStatusEffectSymbols();
    }

    public void UpdateStatusEffectSymbols()
    {
        // All icons are turned off first so that icons of expired effects disappear.
        foreach (StatusEffectSymbolIcon s in statusEffectSymbolIcons)
        {
            s.TurnOff();
        }

        // c counts the icons actually used, so a skipped okay effect leaves no gap. The bound
        // check is on the effect index i, not on c.
        int c = 0;
        for (int i = 0; i < character.currentStatusEffects.Count; i++)
        {
            if (i < statusEffectSymbolIcons.Count)
            {
                if (!(character.currentStatusEffects[i].statusEffectInfo.effectID == "okay")) 
                {
                    currentStatusEffect = character.currentStatusEffects[i];

                    // The stack count is printed only when it is above 1, and the icon takes the
                    // positive or negative color from the effect's info.
                    statusEffectSymbolIcons[c].TurnOn(currentStatusEffect,
                        currentStatusEffect.currentStack > 1 ? currentStatusEffect.currentStack.ToString("0") : "",
                        currentStatusEffect.statusEffectInfo.positiveEffect ? positiveColor : negativeColor,
                        character);
                    c++;
                }
            }
        }
    }

    private void Update()
    {

        tickTimer += Time.deltaTime;

        if (tickTimer >= 0.5f)
        {
            UpdateStatusEffectSymbols();
            tickTimer = 0;
        }
    }
}
