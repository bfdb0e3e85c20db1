/*
 * Lets the player pick how many of a stack to buy or sell, from 1 up to the quantity passed in,
 * then carries out the trade. SetUpMenu must run before StartMenu, because UpdateMenu reads the
 * inventory menu and item that it stores. Holding a button sets a direction flag, and Update turns
 * that into repeated steps with a shrinking interval. Releasing resets the flags and the speed,
 * and TurnOffMenu clears all stored state and returns to the "SHOPPING" menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemQuantityMenu : MainMenu
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI quantityText;
    public TextMeshProUGUI totalPriceText;

    public Image itemIconImage;
    public Image quantityBar;

    [Space]
    public GameObject firstButton;

    ItemObject item;
    int quantityCurrent;
    int quantityMax;

    InventoryMenu inventoryMenu;
    GameObject lastInventoryButton;

    bool increaseQuantity = false;
    bool decreaseQuantity = false;
    /// <summary>
    /// Interval between repeated steps while a button is held. It starts at 0.2 s and drops by
    /// 0.005 each step.
    /// </summary>
    float changeQuantityTimerAmount = 0.2f;
    /// <summary>
    /// Starts at 0, so the first Update after a press steps at once.
    /// </summary>
    float changeQuantityTimer;

    public void StartMenu()
    {
        gameObject.SetActive(true);

        UpdateMenu();
    }

    private void Update()
    {
        if (increaseQuantity || decreaseQuantity)
        {
            changeQuantityTimer -= Time.deltaTime;

            if (changeQuantityTimer <= 0)
            {
                changeQuantityTimerAmount -= 0.005f;
                // The floor is 0.01 s: starting from 0.2, it takes 38 steps to reach it. After
                // that there is still at most one step per frame.
                changeQuantityTimerAmount = Mathf.Clamp(changeQuantityTimerAmount, 0.01f, 9999f);
                changeQuantityTimer = changeQuantityTimerAmount;

                ChangeQuantity();
            }
        }
    }

    public void SetUpMenu(InventoryMenu inventoryMenu, ItemObject item, int quantity, GameObject lastInventoryButton)
    {
        this.inventoryMenu = inventoryMenu;
        this.item = item;
        quantityCurrent = quantity;
        // The quantity passed in is both the starting value and the cap, so the menu opens at the
        // full stack.
        quantityMax = quantity;
        this.lastInventoryButton = lastInventoryButton;
    }

    void UpdateMenu()
    {
        switch (inventoryMenu.GetInventoryMode())
        {
            case InventoryMode.Sell:
                titleText.text = "SELL HOW MANY?";
                break;
            case InventoryMode.Buy:
                titleText.text = "BUY HOW MANY?";
                break;
        }

        itemIconImage.sprite = item.GetIcon();
        // For example, 3 of 12 fills a quarter of the bar.
        quantityBar.fillAmount = (float)(quantityCurrent) / (float)(quantityMax);
        quantityText.text = "x" + quantityCurrent.ToString("0");
        // Unit price for the current mode times the quantity, so 15 × 4 shows "60 G".
        totalPriceText.text = (Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMenu.GetInventoryMode()) * quantityCurrent).ToString("0") + " G";
    }

    public void TurnOffMenu()
    {
        gameObject.SetActive(false);

        Singleton<MenuManager>.Instance.GoToMenu("SHOPPING", 0);

        inventoryMenu = null;
        item = null;
        quantityCurrent = 0;
        quantityMax = 0;
        lastInventoryButton = null;
    }

    public void ButtonIncreaseQuantity()
    {
        increaseQuantity = true;
        decreaseQuantity = false;
    }

    public void ButtonDecreaseQuantity()
    {
        increaseQuantity = false;
        decreaseQuantity = true;
    }

    /// <summary>
    /// Called on release: stops the repeating and resets the speed, so the next hold starts slow
    /// again.
    /// </summary>
    public void ButtonChangeQuantityUp()
    {
        increaseQuantity = false;
        decreaseQuantity = false;
        changeQuantityTimer = 0f;
        changeQuantityTimerAmount = 0.2f;
    }

    void ChangeQuantity()
    {
        if (increaseQuantity)
        {
            quantityCurrent++;

            // Clamped to the range 1 to quantityMax.
            if (quantityCurrent > quantityMax) quantityCurrent = quantityMax;
        } 

        if (decreaseQuantity)
        {
            quantityCurrent--;

            if (quantityCurrent < 1) quantityCurrent = 1;
        }

        UpdateMenu();
    }

    public void ButtonAllQuantity()
    {
        quantityCurrent = quantityMax;

        UpdateMenu();
    }

    public void ButtonCancel()
    {
        TurnOffMenu();
    }

    public void ButtonConfirm()
    {
        if (inventoryMenu.GetInventoryMode() == InventoryMode.Buy)
        {
            // Buying: the price check is made against the opposite inventory, which pays and gets
            // the items, while this menu's inventory loses them. If it can't pay, nothing changes.
            int buyPrice = Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMenu.GetInventoryMode()) * quantityCurrent;
            if (inventoryMenu.CanOppositeInventoryBuyThis(buyPrice))
            {
                inventoryMenu.GetOppositeInventory().ChangeCurrencyAmount(-buyPrice);
                inventoryMenu.GetOppositeInventory().AddItem(item, quantityCurrent);
                inventoryMenu.GetInventory().RemoveMaterials(item.itemID, quantityCurrent);
                Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
            }
        }
        else if (inventoryMenu.GetInventoryMode() == InventoryMode.Sell)
        {
            // Selling: this menu's inventory gets the value and loses the items.
            inventoryMenu.GetInventory().ChangeCurrencyAmount(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMenu.GetInventoryMode()) * quantityCurrent);
            inventoryMenu.GetInventory().RemoveMaterials(item.itemID, quantityCurrent);
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        }

        // Runs in every case, including a purchase that could not be paid for.
        TurnOffMenu();
    }
}
