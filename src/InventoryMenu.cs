/*
 * Shows one inventory as a paged grid of buttons in a Unity UI and carries out what a pressed item
 * does, depending on the menu's mode: equipping, selling, buying, gambling, upgrading or
 * dismantling. A setup call stores the inventory, sorts it and rebuilds a list of display stacks,
 * either from a list of item subtypes or from a loot filter. UpdateInventory then writes the
 * current page of that list to the buttons, along with the currency and space readouts. Buying
 * moves items and currency between this inventory and a second, opposite one, while selling
 * credits this inventory. Most changes end by asking InventoryMenuManager to refresh every
 * inventory menu, and apart from the Unsorted variants the bulk sell, dismantle and value queries
 * read the stack list that the last rebuild produced.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Linq;

/// <summary>
/// Keeps per-menu display state between calls: the page, the current type list or filter, and the
/// flags passed at setup. A setup method must run before Update, UpdateInventory or any query,
/// because they all read inventory and inventoryItemsList.
/// </summary>
public class InventoryMenu : MonoBehaviour
{
    /// <summary>
    /// The number of buttons sets the page size: each page shows inventoryButtons.Count stacks.
    /// </summary>
    public List<InventoryButton> inventoryButtons;
    public List<Button> inventoryPageButtons;
    public TextMeshProUGUI inventoryTitleText;
    public TextMeshProUGUI inventoryCurrencyText;
    public TextMeshProUGUI inventoryDisplayModeText;
    public TextMeshProUGUI currentPageText;

    public Image inventorySpaceBar;
    public TextMeshProUGUI inventorySpaceText;

    /// <summary>
    /// One-based page number; rebuilds clamp it to totalInventoryPages and the paging methods wrap
    /// it.
    /// </summary>
    int currentInventoryPage = 1;
    [HideInInspector] public GameObject lastInventoryButtonPressed;

    /// <summary>
    /// Display stacks built by the last SetUpInventoryWithDisplayMode call, in inventory order.
    /// UpdateInventory, the value queries and the bulk sell, buy and dismantle methods read it, so
    /// it is stale until a rebuild runs after the inventory changes.
    /// </summary>
    List<InventoryItem> inventoryItemsList;

    /// <summary>
    /// Page count from the last rebuild; it is at least 1, even for an empty list.
    /// </summary>
    int totalInventoryPages;

    /// <summary>
    /// When set, Update rebuilds the display whenever the inventory's total item count changes.
    /// </summary>
    [Space]
    public bool AutoUpdate;

    /// <summary>
    /// Chooses what DoItem does with a pressed item, and is passed to GetValueOfItem for every
    /// price.
    /// </summary>
    InventoryMode inventoryMode;

    Inventory inventory;
    /// <summary>
    /// Counterparty for buying: it pays the price and receives the items. Only the setup methods
    /// that take two inventories set it.
    /// </summary>
    Inventory oppositeInventory;
    List<SubItemType> defaultItemTypeDisplayList;
    /// <summary>
    /// Subtype list of the last list-mode rebuild; Update reuses it when currentFilter is null.
    /// </summary>
    List<SubItemType> currentItemTypeDisplayList;

    /// <summary>
    /// Null in list mode. The filter overload of SetUpInventoryWithDisplayMode sets it and the list
    /// overload clears it, so it records which overload built the current display.
    /// </summary>
    LootFilterOptions currentFilter;

    InventoryBottomNumberDisplayMode bottomNumberDisplayMode;

    bool showEPChange;

    /// <summary>
    /// When true, equipment is shown only if the current character meets its equip requirements. In
    /// filter mode it also hides every item that is not equipment.
    /// </summary>
    bool seeEquippableOnly;

    /// <summary>
    /// Upper bound on how many inventory entries a rebuild reads and on the slot count shown as
    /// taken. At int.MaxValue neither clamp changes the counts.
    /// </summary>
    int maxInventoryItems = int.MaxValue;

    bool alreadyInitializedDefaultItemTypeDisplayList = false;

    /// <summary>
    /// Builds the fallback subtype list once per instance, guarded by the flag, and creates an
    /// empty currentItemTypeDisplayList. The list is only tested for membership, so its order does
    /// not change the order items appear in. A subtype left out of it is hidden whenever a caller
    /// passes null.
    /// </summary>
    private void IntializeDefaultItemTypeDisplayList()
    {
        if (alreadyInitializedDefaultItemTypeDisplayList)
            return;
        defaultItemTypeDisplayList = new List<SubItemType>();
        defaultItemTypeDisplayList.Add(SubItemType.Sword);
        defaultItemTypeDisplayList.Add(SubItemType.Katana);
        defaultItemTypeDisplayList.Add(SubItemType.Dagger);
        defaultItemTypeDisplayList.Add(SubItemType.Club);
        defaultItemTypeDisplayList.Add(SubItemType.Staff);
        defaultItemTypeDisplayList.Add(SubItemType.Lance);
        defaultItemTypeDisplayList.Add(SubItemType.Axe);
        defaultItemTypeDisplayList.Add(SubItemType.Knuckle);
        defaultItemTypeDisplayList.Add(SubItemType.Buckler);
        defaultItemTypeDisplayList.Add(SubItemType.Shield);
        defaultItemTypeDisplayList.Add(SubItemType.Lantern);
        defaultItemTypeDisplayList.Add(SubItemType.Tome);
        defaultItemTypeDisplayList.Add(SubItemType.Orb);
        defaultItemTypeDisplayList.Add(SubItemType.LightArmorHead);
        defaultItemTypeDisplayList.Add(SubItemType.MediumArmorHead);
        defaultItemTypeDisplayList.Add(SubItemType.HeavyArmorHead);
        defaultItemTypeDisplayList.Add(SubItemType.LightArmorBody);
        defaultItemTypeDisplayList.Add(SubItemType.MediumArmorBody);
        defaultItemTypeDisplayList.Add(SubItemType.HeavyArmorBody);
        defaultItemTypeDisplayList.Add(SubItemType.LightArmorHands);
        defaultItemTypeDisplayList.Add(SubItemType.MediumArmorHands);
        defaultItemTypeDisplayList.Add(SubItemType.HeavyArmorHands);
        defaultItemTypeDisplayList.Add(SubItemType.LightArmorFeet);
        defaultItemTypeDisplayList.Add(SubItemType.MediumArmorFeet);
        defaultItemTypeDisplayList.Add(SubItemType.HeavyArmorFeet);
        defaultItemTypeDisplayList.Add(SubItemType.QuickCape);
        defaultItemTypeDisplayList.Add(SubItemType.ProtectiveMantle);
        defaultItemTypeDisplayList.Add(SubItemType.MagicCloak);
        defaultItemTypeDisplayList.Add(SubItemType.GoldRing);
        defaultItemTypeDisplayList.Add(SubItemType.CrystalRing);
        defaultItemTypeDisplayList.Add(SubItemType.IvoryRing);
        defaultItemTypeDisplayList.Add(SubItemType.RegenerationPotion);
        defaultItemTypeDisplayList.Add(SubItemType.RestorationPotion);
        defaultItemTypeDisplayList.Add(SubItemType.RejuvinationPotion);
        defaultItemTypeDisplayList.Add(SubItemType.RevitalizationPotion);
        defaultItemTypeDisplayList.Add(SubItemType.ResurrectionPotion);
        defaultItemTypeDisplayList.Add(SubItemType.ThievesTools);
        defaultItemTypeDisplayList.Add(SubItemType.Firebombs);
        defaultItemTypeDisplayList.Add(SubItemType.Icebombs);
        defaultItemTypeDisplayList.Add(SubItemType.ThrowingKnives);
        defaultItemTypeDisplayList.Add(SubItemType.Ore);
        defaultItemTypeDisplayList.Add(SubItemType.Hide);
        defaultItemTypeDisplayList.Add(SubItemType.Leaf);
        defaultItemTypeDisplayList.Add(SubItemType.CrystalA);
        defaultItemTypeDisplayList.Add(SubItemType.CrystalB);
        defaultItemTypeDisplayList.Add(SubItemType.CrystalC);
        defaultItemTypeDisplayList.Add(SubItemType.ChromaticDust);
        defaultItemTypeDisplayList.Add(SubItemType.GoldenAcorn);
        currentItemTypeDisplayList = new List<SubItemType>();
        alreadyInitializedDefaultItemTypeDisplayList = true;
    }

    /// <summary>
    /// Two-inventory setup for trading menus. After the solo setup has built and drawn the display,
    /// it stores the inventory that trades with this one.
    /// </summary>
    public void SetUpInventoryMenu(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomNumberDisplay, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory inventory, Inventory oppositeInventory)
    {
        SetUpSoloInventoryMenu(inventoryName, inventoryMode, bottomNumberDisplay, showEPChange, seeEquippableOnly, itemTypesToDisplay, inventory);

        this.oppositeInventory = oppositeInventory;
    }

    /// <summary>
    /// Filter-mode counterpart of SetUpInventoryMenu; the opposite inventory is likewise stored
    /// after the display is already drawn.
    /// </summary>
    public void SetUpInventoryMenuWithFilter(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomNumberDisplay, bool showEPChange, LootFilterOptions filter, Inventory inventory, Inventory oppositeInventory)
    {
        SetUpSoloInventoryMenuWithFilter(inventoryName, inventoryMode, bottomNumberDisplay, showEPChange, filter, inventory);

        this.oppositeInventory = oppositeInventory;
    }


    /// <summary>
    /// Stores the mode, display flags and inventory, then sorts that inventory in place before
    /// building stacks. Every index later recorded by SetItemIndex therefore refers to the sorted
    /// order. A null itemTypesToDisplay falls back to the default subtype list.
    /// </summary>
    public void SetUpSoloInventoryMenu(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomNumberDisplay, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory inventory)
    {
        inventoryTitleText.text = inventoryName;

        this.inventoryMode = inventoryMode;

        this.inventory = new Inventory();
        this.inventory = inventory;

        this.bottomNumberDisplayMode = bottomNumberDisplay;

        this.showEPChange = showEPChange;

        this.seeEquippableOnly = seeEquippableOnly;

        this.inventory.SortInventory();

        SetUpInventoryWithDisplayMode(itemTypesToDisplay);
    }


    /// <summary>
    /// Same as SetUpSoloInventoryMenu, but takes the equippable-only flag from the filter and
    /// builds the display in filter mode.
    /// </summary>
    public void SetUpSoloInventoryMenuWithFilter(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomNumberDisplay, bool showEPChange, LootFilterOptions filter, Inventory inventory)
    {
        inventoryTitleText.text = inventoryName;

        this.inventoryMode = inventoryMode;

        this.inventory = new Inventory();
        this.inventory = inventory;

        this.bottomNumberDisplayMode = bottomNumberDisplay;

        this.showEPChange = showEPChange;

        seeEquippableOnly = filter.seeEquippableOnly;

        this.inventory.SortInventory();

        SetUpInventoryWithDisplayMode(filter);
    }

    /// <summary>
    /// Total item count seen at the last rebuild triggered by Update. The starting value of -1
    /// makes the first polled frame rebuild.
    /// </summary>
    private int _lastitems = -1;

    /// <summary>
    /// Maps an itemID to the stack that later copies of that ID join. It is filled during list-mode
    /// rebuilds and cleared at the start of each one.
    /// </summary>
    private Dictionary<string, InventoryItem> _knownstacks = new Dictionary<string, InventoryItem>();


    /// <summary>
    /// Polls every frame while AutoUpdate is set and rebuilds with whichever mode built the display
    /// last. Changes that keep the total item count the same, such as swapping one item for
    /// another, are not picked up here.
    /// </summary>
    private void Update()
    {
        if (!AutoUpdate) return;
        var resu = inventory.GetTotalAmountOfItems();
        if (_lastitems!=resu)
        {
            _lastitems = resu;
            
            if (currentFilter == null)
                SetUpInventoryWithDisplayMode(currentItemTypeDisplayList);
            else
                SetUpInventoryWithDisplayMode(currentFilter); 
        }
    }

    /// <summary>
    /// Only resets the page number; the buttons show the change on the next UpdateInventory or
    /// rebuild.
    /// </summary>
    public void ResetPage()
    {
        currentInventoryPage = 1;
    }

    /// <summary>
    /// Rebuilds the display stacks from the subtype list, recomputes the page count and redraws.
    /// Each inventory entry either joins an existing stack or starts a new one. A new stack is kept
    /// only if its subtype is in the list and it passes the equippable-only check.
    /// </summary>
    public void SetUpInventoryWithDisplayMode(List<SubItemType> itemTypesToDisplay)
    {
        IntializeDefaultItemTypeDisplayList();
        currentFilter = null;

        if (itemTypesToDisplay == null)
        {
            itemTypesToDisplay = defaultItemTypeDisplayList;
        }

        currentItemTypeDisplayList = itemTypesToDisplay;

        inventoryItemsList = new List<InventoryItem>();
        inventoryItemsList.Clear();

        int actualNumber = inventory.itemInventory.Count;

        
        actualNumber = Mathf.Clamp(actualNumber, 0, maxInventoryItems);

        _knownstacks.Clear();

        for (int i = 0; i < actualNumber; i++)
        {
            bool justAddedToItemStack = false;
            // An ID already in _knownstacks goes straight to its stack. The first copy of a
            // stackable ID starts a stack without registering it; the second copy finds that stack
            // in the scan below and registers it, so later copies skip the scan. Example: three
            // potions with one ID give a single stack of 3, and only the second copy needs the
            // scan.
            string iid = inventory.itemInventory[i].itemID;
            if (_knownstacks.ContainsKey(iid))
            {
                _knownstacks[iid].AddToStack(1);
                justAddedToItemStack = true;
            }
            else if (inventory.itemInventory[i].CanStack())
            {
                foreach (InventoryItem item in inventoryItemsList)
                {
                    if (!justAddedToItemStack)
                    {
                        ItemObject itemObject = item.GetItem();
                        // Matching is by itemID, and equipment never joins a stack in this mode,
                        // even if CanStack returns true.
                        if (item.HasItem()
                            && itemObject.GetItemType() != ItemType.Equipment
                            && itemObject.itemID == inventory.itemInventory[i].itemID
                            && !(item.IsStackFull())
                            )
                        {
                            _knownstacks.Add(itemObject.itemID, item);
                            item.AddToStack(1);
                            justAddedToItemStack = true;
                            break;
                        }
                    }
                }
            }


            if (!justAddedToItemStack)
            {
                // A new stack counts 1 and remembers the inventory index of its first item, which
                // DoItem later uses to remove by index.
                InventoryItem newInventoryItem = new InventoryItem();
                newInventoryItem.AddItem(inventory.itemInventory[i]);
                newInventoryItem.SetItemIndex(i);
                for (int m = 0; m < itemTypesToDisplay.Count; m++)
                {
                    if (inventory.itemInventory[i].GetSubItemType() == itemTypesToDisplay[m])
                    {
                        // Non-equipment always passes. Equipment passes when seeEquippableOnly is
                        // false or the current character meets its requirements.
                        if (inventory.itemInventory[i].GetItemType() != ItemType.Equipment || !seeEquippableOnly || (inventory.itemInventory[i] as EquipItemObject).MeetsRequirementsToEquip(MenuManager.Instance.GetCurrentCharacter()))
                        {
                            inventoryItemsList.Add(newInventoryItem);
                        }
                    }
                }
            }
        }

        // Pages are the ceiling of stacks over buttons, with a minimum of 1. Example: 25 stacks
        // and 10 buttons go 25, then 15, then 5, giving 3 pages; 0 stacks give 1 page.
        int itemAmount = inventoryItemsList.Count;
        totalInventoryPages = 1;

        int numberOfInventoryButtons = inventoryButtons.Count;

        while (itemAmount > numberOfInventoryButtons)
        {
            itemAmount -= numberOfInventoryButtons;
            totalInventoryPages++;
        }

        // Keeps the current page valid after the list shrinks. For example, page 3 of a list that
        // now needs only 2 pages shows page 2.
        if (currentInventoryPage > totalInventoryPages)
        {
            currentInventoryPage = totalInventoryPages;
        }

        string displayModeText = "";

        inventoryDisplayModeText.text = displayModeText;

        UpdateInventory();
    }

    /// <summary>
    /// Filter-mode rebuild. It stacks by item name rather than ID and shows equipment only when
    /// CheckEquipFilter returns false, so the items the filter matches are the ones hidden. The
    /// bulk methods that take the same filter act on those matched items. _knownstacks is not used
    /// here.
    /// </summary>
    public void SetUpInventoryWithDisplayMode(LootFilterOptions filter)
    {
        currentFilter = filter;

        inventoryItemsList = new List<InventoryItem>();
        inventoryItemsList.Clear();

        int actualNumber = inventory.itemInventory.Count;


        actualNumber = Mathf.Clamp(actualNumber, 0, maxInventoryItems);
        for (int i = 0; i < actualNumber; i++)
        {
            bool justAddedToItemStack = false;
            // A stackable item joins a non-full stack whose item has the same name, including
            // equipment if it reports CanStack. Once it has joined, the flag stops any further
            // match.
            if (inventory.itemInventory[i].CanStack())
            {
                foreach (InventoryItem item in inventoryItemsList)
                {
                    if (!justAddedToItemStack)
                    {
                        if (item.HasItem() && (item.GetItem().GetName() == inventory.itemInventory[i].GetName()) && !(item.IsStackFull()))
                        {
                            item.AddToStack(1);
                            justAddedToItemStack = true;
                        }
                    }
                }
            }


            if (!justAddedToItemStack)
            {
                InventoryItem newInventoryItem = new InventoryItem();
                newInventoryItem.AddItem(inventory.itemInventory[i]);
                newInventoryItem.SetItemIndex(i);
                if (inventory.itemInventory[i] is EquipItemObject eqItem)
                {
                    if (!filter.CheckEquipFilter(eqItem))
                    {
                        if (!seeEquippableOnly || eqItem.MeetsRequirementsToEquip(MenuManager.Instance.GetCurrentCharacter()))
                        {
                            inventoryItemsList.Add(newInventoryItem);
                        }
                    }
                }
                else
                {
                    // Non-equipment is shown only when the equippable-only flag is off.
                    if (!seeEquippableOnly)
                        inventoryItemsList.Add(newInventoryItem);
                }
            }
        }

        // Same page computation and clamp as the list overload.
        int itemAmount = inventoryItemsList.Count;
        totalInventoryPages = 1;

        int numberOfInventoryButtons = inventoryButtons.Count;

        while (itemAmount > numberOfInventoryButtons)
        {
            itemAmount -= numberOfInventoryButtons;
            totalInventoryPages++;
        }

        if (currentInventoryPage > totalInventoryPages)
        {
            currentInventoryPage = totalInventoryPages;
        }

        string displayModeText = "";

        inventoryDisplayModeText.text = displayModeText;

        UpdateInventory();
    }

    /// <summary>
    /// Clears every button first, so slots past the last stack on the final page stay empty, then
    /// fills buttons from the slice of stacks for the current page. Example: page 3 with 10 buttons
    /// covers stacks 20 to 29; with 24 stacks, only the first four buttons get items.
    /// </summary>
    public void UpdateInventory()
    {
        foreach (InventoryButton button in inventoryButtons)
        {
            button.SetButtonAsEmpty(this);
        }

        int actualButtonIndex = 0;

        int numberOfInventoryButtons = inventoryButtons.Count;
        int topRangeOnDisplay = (currentInventoryPage - 1) * numberOfInventoryButtons;
        for (int i = topRangeOnDisplay; i < topRangeOnDisplay + numberOfInventoryButtons; i++)
        {
            if (i < inventoryItemsList.Count)
            {
                inventoryButtons[actualButtonIndex].UpdateButton(this, inventory, inventoryItemsList[i].GetItem(), inventoryItemsList[i].GetStackAmount(), inventoryItemsList[i].GetItemIndex());
                actualButtonIndex++;
            }
        }

        UpdatePageNumber();

        inventoryCurrencyText.text = inventory.GetCurrencyAmount().ToString("0") + " G";

        // The text shows the slots taken, an overflow suffix when taken exceeds maxInventoryItems,
        // and the maximum size. The bar fills by taken over maximum. Example: 37 taken of 60 gives
        // "37/60" and a fill of about 0.62.
        int numTaken = inventory.GetInventorySlotsTaken();
        int actualNumTaken = Mathf.Clamp(numTaken, 0, maxInventoryItems);
        int plusNum = numTaken - maxInventoryItems;
        string plus = plusNum > 0 ? $"(+{plusNum})" : "";
        inventorySpaceText.text = $"{actualNumTaken}{plus}/{inventory.GetMaxInventorySize()}";
        inventorySpaceBar.fillAmount = (float)inventory.GetInventorySlotsTaken() / (float)inventory.GetMaxInventorySize();

        // A full inventory turns the text red and the bar dark red.
        bool isFull = !inventory.CheckIfCanAddToInventory();

        inventorySpaceText.color = isFull ? Color.red : Color.white;
        inventorySpaceBar.color = isFull ? new Color(0.5f, 0, 0) : Color.white;
    }

    /// <summary>
    /// Dispatches a pressed item by mode. itemIndex is the inventory position from the stack and
    /// amount is how many of a stack to sell or buy. When overrideEquipSlot is above zero, it
    /// replaces the slot index that the item's own equip slot gives. Custom and Default do nothing.
    /// </summary>
    public void DoItem(ItemObject item, int itemIndex, int amount = 1, int overrideEquipSlot = 0)
    {
        switch (inventoryMode)
        {
            case InventoryMode.Equipment:
                EquipItem(item, itemIndex, overrideEquipSlot);
                Singleton<AudioManager>.Instance.PlaySound("equip", 1.0f);
                break;
            case InventoryMode.Sell:
                // A locked item is not sold, and no sound plays.
                if (item.isItemLocked()) return;
                else
                {
                    // The guild bonus raises the unit price before rounding, and the rounded price
                    // is then multiplied by amount. Example: value 40 and bonus 0.25 give 50 each,
                    // so selling 3 credits 150.
                    int sellPrice = Mathf.RoundToInt(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMode) * (1.0f + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopsellprice")));
                    sellPrice *= amount;
                    inventory.ChangeCurrencyAmount(sellPrice);
                    // Currency gained is recorded in guild data only outside a dungeon.
                    if (!Singleton<DungeonManager>.Instance.IsInADungeon())
                    {
                        Singleton<GuildManager>.Instance.DataAddCurrencyGained(sellPrice);
                    }
                    // Equipment is removed by index and other item types by ID and count.
                    if (item.GetItemType() == ItemType.Equipment)
                        inventory.RemoveItem(itemIndex);
                    else
                        inventory.RemoveMaterials(item.itemID, amount);
                    Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
                    Singleton<AudioManager>.Instance.PlaySound("buy", 1.0f);
                    Singleton<AchievementManager>.Instance.CompleteAchievement("Junk");
                }
                break;
            case InventoryMode.Buy:
            case InventoryMode.Gamble:
                BuyItem(item, itemIndex, amount);
                break;
            case InventoryMode.UpgradeEquip:
                MenuManager.Instance.upgradingEquipmentMenu.SetNewEquip(item as EquipItemObject);
                break;
            case InventoryMode.Dismantle:
                if (!item.isItemLocked())
                {
                    // The cost is checked against the save file's inventory, not this menu's; a
                    // locked item or a shortfall leaves the item in place. Dismantling removes the
                    // item by index before handing it to the dismantling menu.
                    if (Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(Singleton<MenuManager>.Instance.dismantlingMenu.GetDismantleCost()))
                    {
                        inventory.RemoveItem(itemIndex);
                        Singleton<MenuManager>.Instance.dismantlingMenu.Dismantle(item as EquipItemObject);
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Buys amount copies of one item from this inventory into the opposite one. The discounted
    /// unit price is rounded first, then multiplied. Example: value 7 and a 0.1 bonus give 6.3,
    /// rounded to 6, so 3 copies cost 18. Nothing happens if the buyer lacks space or currency, or
    /// if the item fails its guild rank requirement.
    /// </summary>
    private void BuyItem(ItemObject item, int itemIndex, int amount = 1)
    {
        int price = Mathf.RoundToInt(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMode) * (1.0f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopbuyprice")));
        price *= amount;

        if (CanOppositeInventoryBuyThis(price) && item.MeetsGuildRankRequirements())
        {
            oppositeInventory.ChangeCurrencyAmount(-price);
            oppositeInventory.AddItem(item, amount);

            // Equipment leaves the seller by index, is flagged new and, if legendary, is counted
            // and announced. Materials leave by ID and amount.
            if (item.GetItemType() == ItemType.Equipment)
            {
                inventory.RemoveItem(itemIndex);

                if ((item as EquipItemObject).rarityID == "legendary")
                {
                    Singleton<AudioManager>.Instance.PlaySound("gotlegendary", 1.0f);
                    Singleton<GuildManager>.Instance.DataAddLegendariesFound(amount);
                }
                item.NewItem(true);
            }
            if (item.GetItemType() == ItemType.Material)
            {
                inventory.RemoveMaterials(item.itemID, amount);
            }

            // The save file's inventory converts materials after the item is added. Every menu
            // then refreshes before the stats are recorded.
            Singleton<SaveFile>.Instance.inventory.ConvertMaterialsInInventory();
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
            Singleton<GuildManager>.Instance.DataAddItemsGained(amount);
            Singleton<GuildManager>.Instance.DataAddCurrencySpent(price);

            Singleton<AudioManager>.Instance.PlaySound("buy", 1.0f);

            Singleton<AchievementManager>.Instance.CompleteAchievement("Spent");
            // Gamble purchases also complete a second achievement.
            if (inventoryMode == InventoryMode.Gamble)
                Singleton<AchievementManager>.Instance.CompleteAchievement("Roller");
        }
    }

    /// <summary>
    /// Equips an item from this inventory onto the current character. A utility item replaces the
    /// one in the current utility slot of the current loadout; that item goes back to this
    /// inventory, and the new one is removed by index. Only the other branch checks
    /// MeetsRequirementsToEquip. There, the item currently in the target slot returns to this
    /// inventory and the new one is removed by reference.
    /// </summary>
    private void EquipItem(ItemObject item, int itemIndex, int overrideEquipSlot = 0)
    {
        Character currentCharacter = MenuManager.Instance.GetCurrentCharacter();
        if ((item as EquipItemObject).GetEquipSlot() == EquipSlot.Utility)
        {

            if (MenuManager.Instance.GetCurrentUtilityLoadout().utilityItems[MenuManager.Instance.GetCurrentUtilitySlot()] != null)
                inventory.AddItem(MenuManager.Instance.GetCurrentUtilityLoadout().utilityItems[MenuManager.Instance.GetCurrentUtilitySlot()], 1);

            MenuManager.Instance.itemUtilityEquipMenu.EquipItemToSlot(item as EquipItemObject, MenuManager.Instance.GetCurrentUtilitySlot());
            inventory.RemoveItem(itemIndex);
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();


        }
        else if ((item as EquipItemObject).MeetsRequirementsToEquip(currentCharacter))
        {
            // Equip slot values start at 1, so slot value 3 maps to index 2. A positive
            // overrideEquipSlot is used as the index as given; for example, 4 reads index 4.
            int index = (int)(item as EquipItemObject).GetEquipSlot() - 1;
            if (overrideEquipSlot > 0)
                index = overrideEquipSlot;
            if (currentCharacter.equippedEquipment[index] != null)
                inventory.AddItem(currentCharacter.equippedEquipment[index], 1);
            // The expedition point total is read before equipping so the panel can show the
            // change.
            int prevEP = currentCharacter.GetTotalExpeditionPoints();
            MenuManager.Instance.equipmentMenu.EquipItemToSlot(item as EquipItemObject, overrideEquipSlot);
            inventory.RemoveItem(item);
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
            MenuManager.Instance.epChangePanel.Display(prevEP, currentCharacter.GetTotalExpeditionPoints());
        }
    }

    /// <summary>
    /// Buys one equipment item and equips it on the current character in one step, with the same
    /// space, currency and rank checks as BuyItem for a single copy. The bought item goes to the
    /// opposite inventory, the displaced item returns there, and the character equips the new item
    /// directly. The bought item is then removed from the opposite inventory again.
    /// </summary>
    public void BuyAndEquipItem(ItemObject item, int itemIndex, int overrideEquipSlot = 0)
    {
        int price = Mathf.RoundToInt(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMode) * (1.0f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopbuyprice")));

        if (CanOppositeInventoryBuyThis(price) && item.MeetsGuildRankRequirements())
        {
            oppositeInventory.ChangeCurrencyAmount(-price);
            oppositeInventory.AddItem(item, 1);
            inventory.RemoveItem(itemIndex);
            if ((item as EquipItemObject).rarityID == "legendary")
            {
                Singleton<AudioManager>.Instance.PlaySound("gotlegendary", 1.0f);
                Singleton<GuildManager>.Instance.DataAddLegendariesFound(1);
            }
            // A unique legendary is also added to the guild collection, which BuyItem does not do.
            if ((item as EquipItemObject).IsUniqueLegendary())
            {
                Singleton<GuildManager>.Instance.AddUniqueLegendaryToGuildCollection((item as EquipItemObject).itemID);
            }
            item.NewItem(true);
            Singleton<GuildManager>.Instance.DataAddItemsGained(1);
            Singleton<GuildManager>.Instance.DataAddCurrencySpent(price);

            Singleton<AudioManager>.Instance.PlaySound("buy", 1.0f);

            Singleton<AchievementManager>.Instance.CompleteAchievement("Spent");

            Character currentCharacter = MenuManager.Instance.GetCurrentCharacter();
            int index = (int)(item as EquipItemObject).GetEquipSlot() - 1;
            if (overrideEquipSlot > 0)
                index = overrideEquipSlot;
            if (currentCharacter.equippedEquipment[index] != null)
                oppositeInventory.AddItem(currentCharacter.equippedEquipment[index], 1);
            int prevEP = currentCharacter.GetTotalExpeditionPoints();
            currentCharacter.EquipEquipment(item as EquipItemObject, overrideEquipSlot);
            oppositeInventory.RemoveItem(item);
            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
            MenuManager.Instance.epChangePanel.Display(prevEP, currentCharacter.GetTotalExpeditionPoints());
        }
    }

    /// <summary>
    /// Materials and consumables toggle every entry with the same ID in the save file's inventory,
    /// each flipping its own state; other items toggle only themselves. All menus refresh
    /// afterwards.
    /// </summary>
    public void LockItem(ItemObject item)
    {
        if (item.GetItemType() == ItemType.Material || item.GetItemType() == ItemType.Consumable)
        {
            foreach (ItemObject i in Singleton<SaveFile>.Instance.inventory.itemInventory)
            {
                if (item.itemID == i.itemID)
                {
                    i.ToggleLockItem();
                }
            }
        }
        else
        {
            item.ToggleLockItem();
        }
        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
    }

    /// <summary>
    /// Locks every entry in the save file's inventory without refreshing any menu; UnlockAllItems
    /// below mirrors it.
    /// </summary>
    public void LockAllItems()
    {
        foreach (ItemObject i in Singleton<SaveFile>.Instance.inventory.itemInventory)
        {
            i.LockItem();
        }
    }

    public void UnlockAllItems()
    {
        foreach (ItemObject i in Singleton<SaveFile>.Instance.inventory.itemInventory)
        {
            i.UnlockItem();
        }
    }

    /// <summary>
    /// Totals the value and count of unlocked equipment in the display stacks that the rarity, tier
    /// and subtype settings select, returned as (value, count). An item matches when its rarity is
    /// listed and it is not a unique legendary, or when "uniquelegendary" is listed and it is one.
    /// Its tier must also be at most upToTier, and its subtype must map to true in itemTypeFilter.
    /// Prices come from GetValueOfItem without guild bonuses.
    /// </summary>
    public Vector2 GetValueOfAllSellableItems(List<string> raritiesToSell, int upToTier, Dictionary<SubItemType, bool> itemTypeFilter)
    {
        int value = 0;
        int count = 0;
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                string itemRarity = itemToCheck.rarityID;
                int itemTier = itemToCheck.GetTier();
                // The first matching rarity ends the scan for this item, so listing a rarity twice
                // still counts the item once. A subtype missing from the filter, or mapped to
                // false, also ends the scan without counting.
                for (int r = 0; r < raritiesToSell.Count; r++)
                {
                    if (itemRarity == raritiesToSell[r] && !itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        value += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(inventoryItemsList[i].itemObject, inventoryMode);
                        count++;
                        break;
                    }
                    else if (raritiesToSell[r] == "uniquelegendary" && itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        value += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(inventoryItemsList[i].itemObject, inventoryMode);
                        count++;
                        break;
                    }
                }
            }
        }
        return new Vector2(value, count);
    }

    /// <summary>
    /// Same totals for the unlocked equipment that CheckEquipFilter matches, read from the display
    /// stacks.
    /// </summary>
    public Vector2 GetValueOfAllSellableItems(List<string> raritiesToSell, int upToTier, LootFilterOptions filter)
    {
        int value = 0;
        int count = 0;
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                string itemRarity = itemToCheck.rarityID;
                int itemTier = itemToCheck.GetTier();
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    value += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(inventoryItemsList[i].itemObject, inventoryMode);
                    count++;
                }
            }
        }
        return new Vector2(value, count);
    }

    /// <summary>
    /// Like the overload above, but scans the inventory itself, so it also counts equipment hidden
    /// from the current display.
    /// </summary>
    public Vector2 GetValueOfAllSellableItemsUnsorted(LootFilterOptions filter)
    {
        float value = 0;
        float count = 0;
        for (int i = 0; i < inventory.itemInventory.Count; i++)
        {
            if (!inventory.itemInventory[i].isLocked && inventory.itemInventory[i].GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = (EquipItemObject)inventory.itemInventory[i];
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    value += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(inventory.itemInventory[i], inventoryMode);
                    count++;
                }
            }
        }
        return new Vector2(value, count);
    }

    /// <summary>
    /// Returns the unlocked display equipment selected by the same rarity, tier and subtype rules
    /// as GetValueOfAllSellableItems, in display order.
    /// </summary>
    public List<EquipItemObject> GetEquipItemsWithFilters(List<string> raritiesFilter, int upToTier, Dictionary<SubItemType, bool> itemTypeFilter)
    {
        List<EquipItemObject> resultList = new List<EquipItemObject>();
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                string itemRarity = itemToCheck.rarityID;
                int itemTier = itemToCheck.GetTier();
                for (int r = 0; r < raritiesFilter.Count; r++)
                {
                    if (itemRarity == raritiesFilter[r] && !itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        resultList.Add(itemToCheck);
                        break;
                    }
                    else if (raritiesFilter[r] == "uniquelegendary" && itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        resultList.Add(itemToCheck);
                        break;
                    }
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// Returns the unlocked display equipment that CheckEquipFilter matches.
    /// </summary>
    public List<EquipItemObject> GetEquipItemsWithFilters(LootFilterOptions filter)
    {
        List<EquipItemObject> resultList = new List<EquipItemObject>();
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    resultList.Add(itemToCheck);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// Filter version that scans the whole inventory rather than the display stacks.
    /// </summary>
    public List<EquipItemObject> GetEquipItemsWithFiltersUnsorted(LootFilterOptions filter)
    {
        List<EquipItemObject> resultList = new List<EquipItemObject>();
        foreach (ItemObject io in inventory.itemInventory)
        {
            if (!io.isLocked && io.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = io as EquipItemObject;
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    resultList.Add(itemToCheck);
                }
            }
        }
        return resultList;
    }

    /// <summary>
    /// Total buy price of all unlocked stacks: value times stack size times the guild discount,
    /// rounded per stack. Because it rounds after multiplying by the stack size, it can differ from
    /// buying a stack through DoItem. Example: value 7, a 0.1 discount and 3 copies give 19 here
    /// but 18 through BuyItem.
    /// </summary>
    public int GetValueOfAllItems()
    {
        int value = 0;
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked)
            {
                value += Mathf.RoundToInt(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(inventoryItemsList[i].itemObject, inventoryMode) * inventoryItemsList[i].GetStackAmount() * (1.0f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopbuyprice")));
            }
        }
        return value;
    }

    /// <summary>
    /// Charges the buyer for every unlocked visible stack without checking its currency or space.
    /// Each bought stack is removed from this inventory; the caller checks the total cost.
    /// </summary>
    public bool BuyAll()
    {
        bool anyBought = false;
        if (inventoryItemsList.Count > 0)
        {
            List<ItemObject> itemsToBuy = new List<ItemObject>();
            List<int> stackAmounts = new List<int>();

            // Only unlocked stacks are gathered, with their sizes taken at this moment; the
            // purchase loop then runs from these copies.
            for (int i = 0; i < inventoryItemsList.Count; i++)
            {
                if (!inventoryItemsList[i].itemObject.isLocked)
                {
                    itemsToBuy.Add(inventoryItemsList[i].itemObject);
                    stackAmounts.Add(inventoryItemsList[i].GetStackAmount());
                }
            }

            if (itemsToBuy.Count > 0)
            {
                for (int i = 0; i < itemsToBuy.Count; i++)
                {
                    // Uses the same per-stack price as GetValueOfAllItems, so the sum charged
                    // matches that total for the same stacks and mode.
                    int price = Mathf.RoundToInt(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(itemsToBuy[i], inventoryMode) * stackAmounts[i] * (1.0f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("shopbuyprice")));
                    oppositeInventory.ChangeCurrencyAmount(-price);
                    // Equipment is flagged new before it reaches the buyer.
                    if (itemsToBuy[i].GetItemType() == ItemType.Equipment)
                        itemsToBuy[i].NewItem(true);
                    oppositeInventory.AddItem(itemsToBuy[i], stackAmounts[i]);
                    // A stack is removed by ID and count, a single item as itself.
                    if (itemsToBuy[i].CanStack())
                        inventory.RemoveMaterials(itemsToBuy[i].itemID, stackAmounts[i]);
                    else
                        inventory.RemoveItem(itemsToBuy[i]);
                }

                anyBought = true;
            }

            Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        }
        return anyBought;
    }

    /// <summary>
    /// Sells the unlocked display equipment selected by the same matching as
    /// GetValueOfAllSellableItems. Each item credits this inventory with its GetValueOfItem value,
    /// without the guild sell bonus, and is removed by reference. Returns true when at least one
    /// item sold.
    /// </summary>
    public bool SellAll(List<string> raritiesToSell, int upToTier, Dictionary<SubItemType, bool> itemTypeFilter)
    {
        bool anySold = false;

        List<ItemObject> itemsToSell = new List<ItemObject>();
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                string itemRarity = itemToCheck.rarityID;
                int itemTier = itemToCheck.GetTier();
                for (int r = 0; r < raritiesToSell.Count; r++)
                {
                    if (itemRarity == raritiesToSell[r] && !itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        itemsToSell.Add(inventoryItemsList[i].itemObject);
                        break;
                    }
                    else if (raritiesToSell[r] == "uniquelegendary" && itemToCheck.IsUniqueLegendary() && itemTier <= upToTier)
                    {
                        if (!itemTypeFilter.ContainsKey(itemToCheck.GetSubItemType()) || !itemTypeFilter[itemToCheck.GetSubItemType()])
                            break;
                        itemsToSell.Add(inventoryItemsList[i].itemObject);
                        break;
                    }
                }
            }
        }

        // Items are gathered before any removal, then sold from the front of the list until it is
        // empty.
        while (itemsToSell.Count > 0)
        {
            inventory.ChangeCurrencyAmount(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(itemsToSell[0], inventoryMode));
            inventory.RemoveItem(itemsToSell[0]);
            itemsToSell.Remove(itemsToSell[0]);
            anySold = true;
        }

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return anySold;
    }

    /// <summary>
    /// Filter version of SellAll: sells the unlocked display equipment that CheckEquipFilter
    /// matches.
    /// </summary>
    public bool SellAll(LootFilterOptions filter)
    {
        bool anySold = false;

        List<ItemObject> itemsToSell = new List<ItemObject>();
        for (int i = 0; i < inventoryItemsList.Count; i++)
        {
            if (!inventoryItemsList[i].itemObject.isLocked && inventoryItemsList[i].itemObject.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = inventoryItemsList[i].itemObject as EquipItemObject;
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    itemsToSell.Add(inventoryItemsList[i].itemObject);
                }
            }
        }

        while (itemsToSell.Count > 0)
        {
            inventory.ChangeCurrencyAmount(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(itemsToSell[0], inventoryMode));
            inventory.RemoveItem(itemsToSell[0]);
            itemsToSell.Remove(itemsToSell[0]);
            anySold = true;
        }

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return anySold;
    }

    /// <summary>
    /// Shared by every instance. It is cleared before and after each use, so its contents matter
    /// only within one SellAllUnsorted call.
    /// </summary>
    private static List<ItemObject> _tempitemlist = new List<ItemObject>();

    /// <summary>
    /// Sells matching unlocked equipment from the whole inventory, including items hidden from the
    /// display. Matches are gathered first, so the scan over itemInventory finishes before any
    /// removal changes it.
    /// </summary>
    public bool SellAllUnsorted(LootFilterOptions filter)
    {
        bool anySold = false;

        _tempitemlist.Clear();
        foreach (ItemObject io in inventory.itemInventory)
        {
            if (!io.isLocked && io.GetItemType() == ItemType.Equipment)
            {
                EquipItemObject itemToCheck = io as EquipItemObject;
                if (filter.CheckEquipFilter(itemToCheck))
                {
                    _tempitemlist.Add(io);
                }
            }
        }
        anySold = _tempitemlist.Count > 0;

        foreach (var i in _tempitemlist)
        {
            inventory.ChangeCurrencyAmount(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(i, inventoryMode));
            inventory.RemoveItem(i);
        }
        _tempitemlist.Clear();

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return anySold;
    }

    /// <summary>
    /// Hands the selected display equipment to the dismantling menu in one batch, then removes each
    /// item from this inventory. Returns true when anything was removed.
    /// </summary>
    public bool DismantleAll(List<string> raritiesToSell, int upToTier, Dictionary<SubItemType, bool> itemTypeFilter)
    {
        bool itemsDismantled = false;

        List<EquipItemObject> itemsToDismantle = GetEquipItemsWithFilters(raritiesToSell, upToTier, itemTypeFilter);

        Singleton<MenuManager>.Instance.dismantlingMenu.DismantleBulk(itemsToDismantle);

        while (itemsToDismantle.Count > 0)
        {
            inventory.RemoveItem(itemsToDismantle[0]);
            itemsToDismantle.Remove(itemsToDismantle[0]);
            itemsDismantled = true;
        }

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return itemsDismantled;
    }

    /// <summary>
    /// Filter version, selecting from the display stacks.
    /// </summary>
    public bool DismantleAll(LootFilterOptions filter)
    {
        bool itemsDismantled = false;

        List<EquipItemObject> itemsToDismantle = GetEquipItemsWithFilters(filter);

        Singleton<MenuManager>.Instance.dismantlingMenu.DismantleBulk(itemsToDismantle);

        while (itemsToDismantle.Count > 0)
        {
            inventory.RemoveItem(itemsToDismantle[0]);
            itemsToDismantle.Remove(itemsToDismantle[0]);
            itemsDismantled = true;
        }

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return itemsDismantled;
    }

    /// <summary>
    /// Filter version over the whole inventory; the result depends only on whether anything
    /// matched, and is decided before removal.
    /// </summary>
    public bool DismantleAllUnsorted(LootFilterOptions filter)
    {
        bool itemsDismantled = false;

        List<EquipItemObject> itemsToDismantle = GetEquipItemsWithFiltersUnsorted(filter);

        Singleton<MenuManager>.Instance.dismantlingMenu.DismantleBulk(itemsToDismantle);
        itemsDismantled = itemsToDismantle.Count > 0;
        foreach (var item in itemsToDismantle)
        {
            inventory.RemoveItem(item);
        }

        Singleton<InventoryMenuManager>.Instance.UpdateInventoryMenus();
        return itemsDismantled;
    }

    /// <summary>
    /// One list shared by every instance and returned by reference. Each call clears and refills
    /// it, so a caller must use or copy the result before the next call on any menu.
    /// </summary>
    private static readonly List<EquipItemObject> equippableEquipment = new List<EquipItemObject>();

    /// <summary>
    /// Collects equipment for the given slot that the character can equip, scanning the whole
    /// inventory rather than the display. With useEquipBestSettings set, it keeps only subtypes
    /// included in the character's equip-best settings.
    /// </summary>
    public List<EquipItemObject> GetEquippableItemsOfSlot(Character character, EquipSlot equipSlot, bool useEquipBestSettings)
    {
        equippableEquipment.Clear();

        for (int i = 0; i < inventory.itemInventory.Count; i++)
        {
            if (inventory.itemInventory[i].GetItemType() == ItemType.Equipment)
            {
                EquipItemObject checkerItem = inventory.itemInventory[i] as EquipItemObject;
                if (checkerItem.GetEquipSlot() == equipSlot && checkerItem.MeetsRequirementsToEquip(character))
                {
                    if (!useEquipBestSettings || character.HasEquipTypeInEquipBestSettings(checkerItem.GetSubItemType()))
                    {
                        equippableEquipment.Add(checkerItem);
                    }
                }
            }
        }
        return equippableEquipment;
    }

    public Inventory GetInventory()
    {
        return inventory;
    }

    public Inventory GetOppositeInventory()
    {
        return oppositeInventory;
    }

    /// <summary>
    /// True when the opposite inventory has room and at least the cost. Equal currency is enough;
    /// for example, 50 gold buys a 50-gold item.
    /// </summary>
    public bool CanOppositeInventoryBuyThis(int costAmount)
    {
        if (oppositeInventory.CheckIfCanAddToInventory() && !(oppositeInventory.GetCurrencyAmount() < costAmount))
            return true;
        return false;
    }

    public InventoryMode GetInventoryMode()
    {
        return inventoryMode;
    }

    public LootFilterOptions GetLootFilter()
    {
        return currentFilter;
    }

    /// <summary>
    /// List mode and filter mode are told apart by currentFilter alone.
    /// </summary>
    public bool IsUsingItemFilter()
    {
        return currentFilter != null;
    }

    public List<SubItemType> GetInventoryDisplayMode()
    {
        return currentItemTypeDisplayList;
    }

    public InventoryBottomNumberDisplayMode GetBottomNumberDisplayMode()
    {
        return bottomNumberDisplayMode;
    }

    public bool ShowEPDifference()
    {
        return showEPChange;
    }


    /// <summary>
    /// Wraps from the last page to the first, and PageBack wraps the other way. Both redraw without
    /// rebuilding the stacks.
    /// </summary>
    public void PageNext()
    {
        currentInventoryPage++;
        if (currentInventoryPage > totalInventoryPages)
        {
            currentInventoryPage = 1;
        }

        UpdateInventory();
    }

    public void PageBack()
    {
        currentInventoryPage--;
        if (currentInventoryPage < 1)
        {
            currentInventoryPage = totalInventoryPages;
        }
        UpdateInventory();
    }

    private void UpdatePageNumber()
    {
        // Shows the one-based page over the total, for example "2/3".
        currentPageText.text = currentInventoryPage.ToString("0") + "/" + totalInventoryPages.ToString("0");
    }

    public void OnButtonOver()
    {
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();
    }

    public void OnButtonPress()
    {
        Singleton<AudioManager>.Instance.PlayButtonPressSound();
    }

    /// <summary>
    /// One display stack: an item, how many copies it stands for, and the inventory index of its
    /// first copy. An empty stack returns null from GetItem.
    /// </summary>
    [Serializable]
    public class InventoryItem
    {
        public ItemObject itemObject;
        private bool hasItem = false;

        private int amountInStack = 0;

        int itemIndex;

        /// <summary>
        /// Sets the item and counts it once; it is called once per stack, when the stack is
        /// created.
        /// </summary>
        public void AddItem(ItemObject itemObject)
        {
            this.itemObject = itemObject;

            AddToStack(1);

            hasItem = true;
        }

        public bool HasItem()
        {
            return hasItem;
        }

        public ItemObject GetItem()
        {
            if (hasItem)
                return itemObject;
            return null;
        }

        public void AddToStack(int amount = 1)
        {
            amountInStack += amount;
        }

        /// <summary>
        /// Filter-mode rebuilds start a new stack once one reaches 999 copies, and the list-mode
        /// scan checks this too.
        /// </summary>
        public bool IsStackFull()
        {
            return amountInStack >= 999;
        }

        public int GetStackAmount()
        {
            return amountInStack;
        }

        public void SetItemIndex(int index)
        {
            itemIndex = index;
        }

        public int GetItemIndex()
        {
            return itemIndex;
        }
    }
}

/// <summary>
/// Selects DoItem's behaviour. Buy and Gamble share one case, while Custom and Default have none.
/// </summary>
public enum InventoryMode
{
    Sell,
    Buy,
    Equipment,
    Gamble,
    Custom,
    UpgradeEquip,
    Dismantle,
    Default
}
