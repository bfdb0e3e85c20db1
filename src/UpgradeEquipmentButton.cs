/*
 * Drives one upgrade button in the equipment upgrading menu. UpdateButton stores the material and
 * currency costs and paints the cost icons, counts and button colour. ButtonPress checks
 * affordability again, deducts the costs and passes the button's sibling index to the menu's
 * matching upgrade handler. In the cost lists, indexes 0 and 1 hold the two materials and index 2
 * holds currency. A separate hold bar fills while the button is held and empties on exit.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UpgradeEquipmentButton : MonoBehaviour {
    public Image buttonImage;

    public Image holdButtonBarImage;

    public TextMeshProUGUI upgradeText;
    public List<TextMeshProUGUI> upgradeCostsTexts;
    public List<Image> upgradeCostsIcons;

    /// <summary>
    /// Selects which upgradingEquipmentMenu handler ButtonPress calls and whether ButtonPress
    /// deducts the costs itself.
    /// </summary>
    public UpgradeEquipmentButtonType upgradeType; //Upgrade Button types to determine which upgrade to apply to the item
    public enum UpgradeEquipmentButtonType {
        MainUpgrade, RerollStatUpgrade, SpecificModUpgrade
    }
    /// <summary>
    /// When false, ButtonHoldPress leaves the hold bar untouched.
    /// </summary>
    public bool canBeFilled; //Button can be filled with button holds

    /// <summary>
    /// Costs cached by UpdateButton and read again at press time; a null material means that cost
    /// slot is unused.
    /// </summary>
    private ItemInfo itemMaterial1;
    private ItemInfo itemMaterial2;
    private int itemMaterial1Cost;
    private int itemMaterial2Cost;
    private int currencyCost;

    /// <summary>
    /// When false, the button is greyed and ButtonPress only plays its sound.
    /// </summary>
    private bool canUseButton;
    /// <summary>
    /// Hold progress from 0 to 1; only ButtonExit resets it, while UpdateButton just empties the
    /// bar image.
    /// </summary>
    private float buttonHoldFill;

    public void UpdateButton(string upgradeName, ItemInfo itemMaterial1, int itemMaterial1Cost, ItemInfo itemMaterial2, int itemMaterial2Cost, int currencyCost, bool canUseButton) {
        upgradeText.text = upgradeName;
        this.canUseButton = canUseButton;

        this.itemMaterial1 = itemMaterial1;
        this.itemMaterial2 = itemMaterial2;
        this.itemMaterial1Cost = itemMaterial1Cost;
        this.itemMaterial2Cost = itemMaterial2Cost;
        this.currencyCost = currencyCost;

        if (this.itemMaterial1 != null) {
            upgradeCostsIcons[0].gameObject.SetActive(true);
            upgradeCostsIcons[0].sprite = itemMaterial1.itemIcon;
            // The owned count is capped for display: 1500 owned against a cost of 40 shows as
            // 999+/40.
            int itemAmount = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial1.itemID);
            string plusSign = "";
            if (itemAmount > 999) {
                itemAmount = 999;
                plusSign = "+";
            }
            upgradeCostsTexts[0].text = $"{itemAmount}{plusSign}/{itemMaterial1Cost.ToString("0")}";
            upgradeCostsTexts[0].color = HasEnoughMaterial1Cost() ? Color.white : Color.red;
        }
        else {
            upgradeCostsIcons[0].gameObject.SetActive(false);
        }

        if (this.itemMaterial2 != null) {
            upgradeCostsIcons[1].gameObject.SetActive(true);
            upgradeCostsIcons[1].sprite = itemMaterial2.itemIcon;
            int itemAmount = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial2.itemID);
            string plusSign = "";
            if (itemAmount > 999) {
                itemAmount = 999;
                plusSign = "+";
            }
            upgradeCostsTexts[1].text = $"{itemAmount}{plusSign}/{itemMaterial2Cost.ToString("0")}";
            upgradeCostsTexts[1].color = HasEnoughMaterial2Cost() ? Color.white : Color.red;
        }
        else {
            upgradeCostsIcons[1].gameObject.SetActive(false);
        }

        upgradeCostsTexts[2].text = currencyCost.ToString("0");

        // Blue when every cost is affordable and red otherwise; the unusable branch below turns it
        // grey instead.
        buttonImage.color = CanPurchaseUpgrade() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;

        // The currency icon is turned on only here. When the button is unusable, all three icons
        // are hidden, even the material icons that were just turned on.
        if (canUseButton) {
            upgradeCostsIcons[2].gameObject.SetActive(true);
            upgradeCostsTexts[2].color = HasEnoughCurrency() ? Color.white : Color.red;
        }
        else {
            upgradeCostsIcons[0].gameObject.SetActive(false);
            upgradeCostsIcons[1].gameObject.SetActive(false);
            upgradeCostsIcons[2].gameObject.SetActive(false);
            buttonImage.color = Singleton<MenuManager>.Instance.buttonGreyColor;
        }

        holdButtonBarImage.fillAmount = 0;
    }

    public void ButtonPress() {
        // The sound plays even when the press is then ignored.
        Singleton<AudioManager>.Instance.PlayButtonPressSound();

        if (!canUseButton) {
            return;
        }

        // Affordability is checked again against the current inventory, which may have changed
        // since UpdateButton painted the button.
        if (!CanPurchaseUpgrade()) {
            return;
        }

        // Costs are taken before the menu handler runs, so the handler sees the reduced materials
        // and currency.
        if (upgradeType != UpgradeEquipmentButtonType.SpecificModUpgrade) { //Specific mod upgrades deduct on their own line, everything else deducts here
            if (itemMaterial1 != null) {
                Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(itemMaterial1.itemID, itemMaterial1Cost);
            }
            if (itemMaterial2 != null) {
                Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(itemMaterial2.itemID, itemMaterial2Cost);
            }

            Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-currencyCost);
            Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
        }
        

        // Each handler receives this button's position among its siblings; the default case
        // returns for any value other than the three named types.
        switch (upgradeType) {
            default: return;
            case UpgradeEquipmentButtonType.MainUpgrade:
                Singleton<MenuManager>.Instance.upgradingEquipmentMenu.ButtonUpgrade(transform.GetSiblingIndex());
                break;
            case UpgradeEquipmentButtonType.RerollStatUpgrade:
                Singleton<MenuManager>.Instance.upgradingEquipmentMenu.ButtonRerollStatUpgrade(transform.GetSiblingIndex());
                break;
            case UpgradeEquipmentButtonType.SpecificModUpgrade:
                Singleton<MenuManager>.Instance.upgradingEquipmentMenu.ButtonSpecificModUpgrade(transform.GetSiblingIndex());
                break;
        }

    }

    public void ButtonHoldPress() {
        if (!canBeFilled) {
            return;
        }

        // Each call adds 0.1, so ten calls fill the bar; the clamp keeps it at 1 after that.
        buttonHoldFill += 0.1f;
        buttonHoldFill = Mathf.Clamp(buttonHoldFill, 0, 1);
        holdButtonBarImage.fillAmount = buttonHoldFill;
    }

    public void ButtonExit() {
        // Leaving the button drops all hold progress.
        buttonHoldFill = 0.0f;
        holdButtonBarImage.fillAmount = buttonHoldFill;
    }

    //When the button is pressed, check if the player can afford the upgrade (costs materials/money)
    private bool CanPurchaseUpgrade() {
        // A null material counts as affordable, so when neither material is set only the currency
        // test can fail.
        bool canAffordUpgrade = Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= currencyCost;
        bool canAffordMaterial1 = true;
        bool canAffordMaterial2 = true;

        if (itemMaterial1 != null) {
            canAffordMaterial1 = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial1.itemID) >= itemMaterial1Cost;
        }
        if (itemMaterial2 != null) {
            canAffordMaterial2 = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial2.itemID) >= itemMaterial2Cost;
        }
        return canAffordUpgrade && canAffordMaterial1 && canAffordMaterial2;
    }

    /// <summary>
    /// Same per-material test as in CanPurchaseUpgrade, used to pick the red or white cost text; a
    /// missing material counts as enough.
    /// </summary>
    private bool HasEnoughMaterial1Cost() {
        if (itemMaterial1 != null) {
            return Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial1.itemID) < itemMaterial1Cost ? false: true;
        }
        return true;
    }
    private bool HasEnoughMaterial2Cost() {
        if (itemMaterial2 != null) {
            return Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(itemMaterial2.itemID) < itemMaterial2Cost ? false : true;
        }
        return true;
    }
    /// <summary>
    /// Owning exactly the cost counts as enough: 100 owned against a cost of 100 returns true.
    /// </summary>
    private bool HasEnoughCurrency() {
        return Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < currencyCost ? false : true;
    }

}
