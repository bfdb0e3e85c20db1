/*
 * Shows one utility belt slot, with the item icon, its count, a cooldown fill and a use animation,
 * each set by its own public call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;

public class DungeoningUtilityBeltItem : MonoBehaviour
{
    [Required] public ItemDisplay itemDisplay;
    [Required] public TextMeshProUGUI quantityAmountText;
    [Required] public Image cooldownBar;

    [Required] public Animator animator;

    public void UpdateUtilityBeltItem(ItemObject itemObject, int quantity)
    {
        itemDisplay.DisplayItem(itemObject, 0, false);
        // An empty slot shows no count, while a held item with none left still shows "0", greyed
        // by the next line.
        quantityAmountText.text = itemObject == null ? "" : quantity.ToString("0");
        quantityAmountText.color = quantity > 0 ? Color.white : Color.grey;
    }

    public void UpdateCooldown(float cooldownTime, float cooldownMax)
    {
        if (cooldownTime <= 0)
        {
            cooldownBar.fillAmount = 0f;
            return;
        }

        // The bar fills by the remaining fraction: 1.5 of 6 gives 0.25. Zero or negative time
        // clears the bar instead.
        cooldownBar.fillAmount = cooldownTime / cooldownMax;
    }

    public void PlayUseAnimation()
    {
        animator.Play("activate", 0, 0);
    }
}
