/*
 * One result slot that shows an item icon with a count or a percent chance and plays an idle or
 * gain animation. Hovering shows a tooltip, but only for material items. SetAsEmpty hides the
 * whole slot object, and a null item passed to DisplayItem does the same.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DismantlingMenuItemGained : MonoBehaviour
{

    public Image itemIcon;
    public TextMeshProUGUI quantityText;
    public Animator animator;

    private ItemInfo itemOnButton;
    private bool isItemOnButton;
    
    public void DisplayItem(ItemInfo itemToDisplay, int amount = 0, int chance = 0)
    {
        if (itemToDisplay == null)
        {
            SetAsEmpty();
            return;
        }
        gameObject.SetActive(true);

        itemOnButton = itemToDisplay;
        isItemOnButton = true;
        itemIcon.gameObject.SetActive(true);
        quantityText.gameObject.SetActive(true);

        itemIcon.sprite = itemToDisplay.itemIcon;
        // Counts above 999 read "999+" and zero or less shows nothing. Any positive chance
        // replaces the text, so a chance of 25 shows "25%".
        quantityText.text = amount > 999 ? "999+" : amount.ToString("0");

        if(amount <= 0)
        {
            quantityText.text = "";
        }

        if (chance > 0)
        {
            quantityText.text = string.Format("{0}%", chance);
        }
        // Restarts the idle state from its first frame, so a reused slot does not carry on an
        // earlier gain animation.
        animator.Play("idle", 0, 0);
    }
    public void PlayGainAnimation()
    {
        animator.Play("gain", 0, 0);
    }
    public void SetAsEmpty()
    {
        isItemOnButton = false;
        itemOnButton = null;
        gameObject.SetActive(false);
    }
    public void OnButtonOver()
    {
        AudioManager.Instance.PlayButtonSelectSound();
        if (isItemOnButton)
        {
            if(itemOnButton.itemType == ItemType.Material)
                TooltipMenu.Instance.DisplayItemTooltip(itemOnButton);
        }
    }
    public void OnButtonExit()
    {
        TooltipMenu.Instance.TurnOffTooltips();
    }
}
