/*
 * Draws one slot of an inventory grid and turns clicks and hovers on it into actions on its
 * InventoryMenu. UpdateButton stores the item, its stack size and its owning inventory. It then
 * resets every visual through ClearButton and fills in the icon, price or rank text, quantity or
 * plus value, rarity tint and expedition-point comparison. SetButtonAsEmpty only resets the
 * visuals, and isItemOnButton makes the press handlers ignore that slot. ButtonPress and DoItem
 * pass the item and its index, looked up in the parent inventory at that moment, back to the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryButton : MonoBehaviour
{
    /// <summary>
    /// Not set in the Inspector; UpdateButton and SetButtonAsEmpty assign it at runtime, and every
    /// handler below reads the current mode from it.
    /// </summary>
    [HideInInspector]
    public InventoryMenu inventoryMenu;

    public Image itemIconBackground;
    public Image itemIcon;
    public Image rarityBackground;

    public Image epDifferenceArrow;

    public GameObject lockedIcon;
    public GameObject newItemIcon;
    public GameObject highQualityIcon;


    public GameObject cannotUseIcon;


    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI valueText;

    /// <summary>
    /// Only UpdateButton sets this, so GetItemIndex depends on the button having been filled at
    /// least once.
    /// </summary>
    private Inventory parentInventory;
    private ItemObject itemOnButton;
    private int itemQuantity;
    /// <summary>
    /// Cleared by SetButtonAsEmpty without nulling itemOnButton, so this flag, not a null check,
    /// marks a slot as empty.
    /// </summary>
    private bool isItemOnButton;

    public void UpdateButton(InventoryMenu inventoryMenu, Inventory parentInventory, ItemObject itemOnButton, int amount, int itemIndex)
    {
        this.inventoryMenu = inventoryMenu;
        this.parentInventory = parentInventory;
        this.itemOnButton = itemOnButton;
        this.itemQuantity = amount;
        this.isItemOnButton = true;

        // Runs after the fields are set and before any drawing, so nothing from the previously
        // shown item remains. It also hides itemIcon, which the next line turns back on.
        this.ClearButton();

        this.itemIcon.gameObject.SetActive(true);
        // Gamble mode shows a generic icon for the item's sub-type instead of the item's own icon.
        if (inventoryMenu.GetInventoryMode() == InventoryMode.Gamble)
        {
            itemIcon.sprite = ItemDatabase.Instance.GetGambleItemIcon(itemOnButton.GetSubItemType());
        }
        else
        {
            itemIcon.sprite = itemOnButton.GetIcon();
        }

        valueText.text = "";
        // Starts in currency colour; the EP branch further down can replace both the text and the
        // colour.
        valueText.color = MenuManager.Instance.currencyColor;
        int displayValue = InventoryMenuManager.Instance.GetValueOfItem(itemOnButton, inventoryMenu.GetInventoryMode());
        if (displayValue > 0)
        {
            // In Buy or Gamble mode a price the player cannot afford is prefixed with a red tag
            // before the price is appended. For example, with 50 currency and a value of 120, the
            // text becomes the red tag followed by the shortened 120.
            if ((Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < displayValue && inventoryMenu.GetInventoryMode() == InventoryMode.Buy) || (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < displayValue && inventoryMenu.GetInventoryMode() == InventoryMode.Gamble))
            {
                valueText.text = "<color=red>";
            }
            valueText.text += MenuManager.Instance.ShortenPriceDisplay(displayValue);
        }

        // An unmet guild rank requirement replaces any price text with the required rank in red.
        if (!itemOnButton.MeetsGuildRankRequirements())
        {
            valueText.text = "<color=red>" + QuestManager.Instance.GetQuestRankString(itemOnButton.rankRequired);
        }

        // Only these three types are handled; any other type keeps the empty quantity text set by
        // ClearButton.
        switch (itemOnButton.GetItemType())
        {
            case ItemType.Material:
            case ItemType.Consumable:
                highQualityIcon.SetActive(false);
                quantityText.text = amount.ToString("0");
                break;
            case ItemType.Equipment:
                // In Gamble mode equipment gets no rarity tint, plus value or EP comparison.
                if (inventoryMenu.GetInventoryMode() != InventoryMode.Gamble)
                {
                    EquipItemObject item = (itemOnButton as EquipItemObject);
                    EquipRarity rarity = EquipMaker.Instance.GetRarity(item.rarityID);
                    // A unique legendary item overrides the rarity looked up from its rarityID.
                    if (item.IsUniqueLegendary())
                    {
                        rarity = EquipMaker.Instance.GetUniqueLegendaryRarity();
                    }
                    if (rarity.rarityID != "common")
                    {
                        rarityBackground.gameObject.SetActive(true);
                        // Alpha 150 of 255 keeps the rarity tint partly transparent over the slot.
                        rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
                    }

                    // A plusModifier of 3 shows "+3"; 0 or less shows nothing.
                    quantityText.text = item.plusModifier > 0 ? ("+" + item.plusModifier.ToString("0")) : "";

                    // Utility-slot equipment never gets the EP arrow or the cannot-use marker.
                    if (item.GetEquipSlot() != EquipSlot.Utility)
                    {
                        Character current = MenuManager.Instance.GetCurrentCharacter();
                        Character clone = MenuManager.Instance.GetUICharacter();
                        if (inventoryMenu.ShowEPDifference())
                        {
                            if (!item.MeetsRequirementsToEquip(current))
                            {
                                itemIconBackground.color = MenuManager.Instance.buttonRedColor;
                                cannotUseIcon.SetActive(true);
                            }

                            // The comparison copies the current character onto the separate UI
                            // character, equips the candidate there and compares total points.
                            // ApplyClone must run before EquipEquipment so the copy starts from
                            // the current loadout.
                            epDifferenceArrow.gameObject.SetActive(true);
                            int currentEP = current.GetTotalExpeditionPoints();
                            clone.ApplyClone(current);
                            clone.EquipEquipment(item);
                            int cloneEP = clone.GetTotalExpeditionPoints();
                            EPDifferenceTypeInfo epDifferenceType = MenuManager.Instance.GetEPDifference(currentEP, cloneEP);
                            epDifferenceArrow.sprite = epDifferenceType.sprite;
                            epDifferenceArrow.color = epDifferenceType.color;

                            if (inventoryMenu.GetBottomNumberDisplayMode() == InventoryBottomNumberDisplayMode.EP)
                            {
                                // Only a positive difference gets an explicit plus; for example, a
                                // difference of 25 shows as "+25" in the difference colour.
                                string stringToAdd = epDifferenceType.difference > 0 ? "+" : "";
                                valueText.text = stringToAdd + MenuManager.Instance.ShortenEPDisplay(epDifferenceType.difference);
                                valueText.color = epDifferenceType.color;
                            }
                        }
                    }
                }
                break;
        }

        // Lock and new flags are read again from the item on every update.
        lockedIcon.SetActive(itemOnButton.isItemLocked());
        newItemIcon.SetActive(itemOnButton.IsNew());
    }

    public ItemObject GetItemOnButton()
    {
        return this.itemOnButton;
    }

    public int GetItemQuantity()
    {
        return this.itemQuantity;
    }

    public bool IsThereAnItemOnButton()
    {
        return this.isItemOnButton;
    }

    public void SetButtonAsEmpty(InventoryMenu inventoryMenu)
    {
        this.inventoryMenu = inventoryMenu;
        this.isItemOnButton = false;
        this.itemQuantity = 0;
        ClearButton();
    }

    private void ClearButton()
    {
        itemIcon.gameObject.SetActive(false);
        quantityText.text = "";
        valueText.text = "";
        highQualityIcon.SetActive(false);
        itemIconBackground.color = MenuManager.Instance.buttonBlueColor;
        rarityBackground.gameObject.SetActive(false);
        lockedIcon.SetActive(false);
        newItemIcon.SetActive(false);
        epDifferenceArrow.gameObject.SetActive(false);
        cannotUseIcon.SetActive(false);
    }

    /// <summary>
    /// Searches parentInventory on each call, so the result reflects the item's position at call
    /// time.
    /// </summary>
    public int GetItemIndex()
    {
        return parentInventory.GetIndexOf(itemOnButton);
    }

    /// <summary>
    /// Order matters. Dismantle mode preselects the item and then keeps going. UpgradeEquip mode, a
    /// held Shift key or the BuySellEquip click mode acts on the whole stack, and the Lock click
    /// mode locks the item. Otherwise the item's description opens and its new flag is cleared.
    /// </summary>
    public void ButtonPress()
    {
        if (!this.isItemOnButton)
        {
            return;
        }

        TooltipMenu.Instance.TurnOffTooltips();
        if (inventoryMenu.GetInventoryMode() == InventoryMode.Dismantle)
        {
            MenuManager.Instance.dismantlingMenu.SelectItemForDismantle(itemOnButton as EquipItemObject,true);
        }

        if (inventoryMenu.GetInventoryMode() == InventoryMode.UpgradeEquip)
        {
            DoItem(0);
            return;
        }

        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            DoItem(0);
            return;
        }
        if (InventoryMenuManager.Instance.GetInventoryClickMode() == InventoryClickModeType.BuySellEquip)
        {
            DoItem(0);
            return;
        }
        else if(InventoryMenuManager.Instance.GetInventoryClickMode() == InventoryClickModeType.Lock)
        {
            LockItem();
            return;
        }

        MenuManager.Instance.descriptionMenu.GetDescriptionOfItem(itemOnButton,inventoryMenu.GetInventoryMode(),this);
        itemOnButton.NewItem(false);
        // When the dungeoning menu is showing, it is also told to open its inventory after the
        // description is shown.
        if(MenuManager.Instance.dungeoningMenu.gameObject.activeInHierarchy)
        {
            MenuManager.Instance.dungeoningMenu.ButtonOpenInventory();
        }
    }

    /// <summary>
    /// A quantity of 0 or less means the whole stack. With itemQuantity 12, DoItem(0) sends 12 and
    /// DoItem(5) sends 5.
    /// </summary>
    public void DoItem(int quantity = 0)
    {
        if (quantity <= 0)
        {
            quantity = itemQuantity;
        }
        inventoryMenu.DoItem(itemOnButton, GetItemIndex(), quantity);
    }

    public void BuyAndEquipItem()
    {
        inventoryMenu.BuyAndEquipItem(itemOnButton, GetItemIndex());

    }

    public void LockItem()
    {
        inventoryMenu.LockItem(itemOnButton);
    }

    /// <summary>
    /// The select sound plays even on an empty slot; only filled slots get a tooltip, and
    /// consumables get none.
    /// </summary>
    public void OnButtonOver()
    {
        AudioManager.Instance.PlayButtonSelectSound();
        if (isItemOnButton)
        {
            if(inventoryMenu.GetInventoryMode() == InventoryMode.Gamble)
            {
                TooltipMenu.Instance.DisplayGambleEquipTooltip(itemOnButton as EquipItemObject);
            }
            else if (itemOnButton.GetItemType() == ItemType.Equipment)
            {
                // Passes true in every mode except Sell; Dismantle mode also forces it to false
                // below after preselecting the item.
                bool showSellingPrice = inventoryMenu.GetInventoryMode() != InventoryMode.Sell ? true : false;
                if (inventoryMenu.GetInventoryMode() == InventoryMode.Dismantle)
                {
                    MenuManager.Instance.dismantlingMenu.SelectItemForDismantle(itemOnButton as EquipItemObject,true);
                    showSellingPrice = false;
                }
                TooltipMenu.Instance.DisplayEquipTooltip(itemOnButton as EquipItemObject, showSellingPrice, inventoryMenu);
            }
            else if(itemOnButton.GetItemType() == ItemType.Material)
            {
                TooltipMenu.Instance.DisplayItemTooltip(itemOnButton);
            }
        }
    }

    public void OnButtonExit()
    {
        TooltipMenu.Instance.TurnOffTooltips();
    }

    public void OnButtonPress()
    {
        AudioManager.Instance.PlayButtonPressSound();
    }
}
