/*
 * Counts down the cooldown of a single-use utility item shown on a character card, scaled by that
 * character's ability speed, then fires the item once and hides the card. InitializeCard shows the
 * card and sets a full delay. Update ticks the delay each frame. When the delay reaches zero,
 * UseUtilityItem hands the item to DungeonManager and empties the card.
 */
using UnityEngine;
using UnityEngine.UI;

public class UtilityUseCard : MonoBehaviour
{
    public CharacterCard characterCardParent;
    public Image delayBarMax;
    public Image delayBar;
    public ItemDisplay itemDisplay;
    public Animator abilityActivateAnimator;

    private float delayCurrent;
    private float delayMax;
    private EquipItemObject utilityItemOnCard;
    
    public void InitializeCard(EquipItemObject equipItemObject)
    {
        gameObject.SetActive(true);
        utilityItemOnCard = equipItemObject;
        itemDisplay.DisplayItem(equipItemObject, 0, false);
        this.delayMax = equipItemObject.GetUtilityCooldown();
        this.delayCurrent = this.delayMax;
    }

    public void SetCardAsEmpty()
    {
        gameObject.SetActive(false);
        utilityItemOnCard = null;
        this.delayMax = 0;
        this.delayCurrent = 0;
    }

    void Update()
    {
        // A dead character freezes the countdown and shows a full bar.
        if (characterCardParent.GetCharacterOnCard().IsDead())
        {
            delayBar.fillAmount = 1;
            return;
        }
        // A speed modifier of 2 halves the wait, e.g. a 6 second cooldown finishes in 3.
        this.delayCurrent -= Time.deltaTime * characterCardParent.GetCharacterOnCard().GetAbilitySpeedModifier();

        if (IsItemReady())
        {
            UseUtilityItem();
        }

        this.delayCurrent = Mathf.Clamp(this.delayCurrent, -1, 99999);
        // The bar fraction is the remaining share of the delay, e.g. 3 left of 6 gives 0.5.
        delayBar.fillAmount = this.delayCurrent / this.delayMax;
    }

    public void UseUtilityItem()
    {
        Singleton<DungeonManager>.Instance.UseUtilityItem(utilityItemOnCard, characterCardParent, true);
        // Restarts the activate animation from its first frame on layer 0.
        abilityActivateAnimator.Play("activate", 0, 0);
        this.delayCurrent = this.delayMax;
        SetCardAsEmpty();
    }

    public bool IsItemReady()
    {
        return this.delayCurrent <= 0;
    }
}
