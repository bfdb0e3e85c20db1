using UnityEngine;
using System.Collections.Generic;

public class EffectsParentManager : Singleton<EffectsParentManager>
{
    /*
    This script's job is to manage both game objects related to ability prefabs and damage numbers, managing their quantities and overflow.
    
    It also has to work with pooling damage numbers.

    The maximum effect limit is read from the save file's total effects option.
    */

    [Required] public Transform abilityAnimationsParent;
    [Required] public Transform damageNumbersParent;
    [Required] public Transform damageNumberPoolParent;

    private List<DisplayPopupNumber> _damagenumberpool = new List<DisplayPopupNumber>();

    // pull from the pool or create new popup numbers
    public DisplayPopupNumber GetPooledDamageNumber(GameObject prefab)
    {
        // An empty pool falls back to a fresh instance, so callers always get a popup back.
        if (_damagenumberpool.Count == 0)
        {
            return Instantiate(prefab).GetComponent<DisplayPopupNumber>();
        }
        
        DisplayPopupNumber popup = _damagenumberpool[0];
        // Popups are handed out oldest first; returned ones are appended at the end.
        _damagenumberpool.RemoveAt(0);

        return popup;
    }

    public void PoolDamageNumber(DisplayPopupNumber popup)
    {
        // Moving the popup under the pool parent takes it out from under the live numbers parent,
        // so ClearEffects no longer destroys it.
        popup.transform.SetParent(damageNumberPoolParent);

        _damagenumberpool.Add(popup);
    }

    //The script's base functions; inherits from singleton to ensure that only a single instance of it exists; create this via a prefab
    #region ==== INITIALIZATION

    void OnEnable()
    {
        // The registries must exist before ClearEffects clears them, so this order matters on the
        // first enable.
        InitializeEffects();
        ClearEffects();
    }

    private List<GameObject> abilityAnimationsRegistry;
    private List<GameObject> damageNumbersRegistry;
    private bool hasInitializedBefore;

    private void InitializeEffects()
    {
        // Re-enabling keeps the same lists; ClearEffects then empties them and destroys the live
        // children.
        if (hasInitializedBefore)
            return;

        abilityAnimationsRegistry = new List<GameObject>();
        damageNumbersRegistry = new List<GameObject>();

        hasInitializedBefore =  true;
    }

    public void ClearEffects()
    {
        foreach (Transform abilityEffect in abilityAnimationsParent)
        {
            Destroy(abilityEffect.gameObject);
        }

        foreach (Transform numberEffect in damageNumbersParent)
        {
            Destroy(numberEffect.gameObject);
        }

        abilityAnimationsRegistry.Clear();
        damageNumbersRegistry.Clear();
    }


    #endregion

    #region === EFFECT TRACKER

    public void AddAbilityEffect(GameObject newEffect)
    {
        abilityAnimationsRegistry.Add(newEffect);
        newEffect.transform.SetParent(abilityAnimationsParent);
    }

    public void RemoveAbilityEffect(GameObject effectToRemove)
    {
        abilityAnimationsRegistry.Remove(effectToRemove);
    }


    public void AddNumberEffect(GameObject newEffect)
    {
        damageNumbersRegistry.Add(newEffect);
        newEffect.transform.SetParent(damageNumbersParent);
    }

    public void RemoveNumberEffect(DisplayPopupNumber effectToRemove)
    {
        // A removed number goes back into the pool rather than being destroyed.
        damageNumbersRegistry.Remove(effectToRemove.gameObject);

        PoolDamageNumber(effectToRemove);
    }


    public bool ReachedEffectLimit()
    {
        // Strictly greater, so the limit itself is still allowed; with "none" (limit 0) even one
        // live effect reaches it.
        return GetTotalEffectCount() > GetEffectLimit();
    }

    private int GetEffectLimit()
    {
        int option = Singleton<SaveFile>.Instance.totalEffectsOption;

        switch (option)
        {
            case 1: //none
                return 0;

            case 2: //25
                return 25;

            case 3: //50
                return 50;
            
            case 4: //100
                return 100;

            case 5: //infinite
                return int.MaxValue;

            // Any unknown option value is treated like "none".
            default:
                return 0;
        }
    }

    private int GetTotalEffectCount()
    {
        // Ability effects and damage numbers share one budget.
        return abilityAnimationsRegistry.Count + damageNumbersRegistry.Count;
    }

    #endregion
}
