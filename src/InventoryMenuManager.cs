/*
 * Coordinates three inventory grids as a shared singleton: a left grid, a right grid and a larger
 * single grid. The SetUp overloads show a grid, re-enable the buttons on all grids, pass the
 * configuration to InventoryMenu and record whether the right grid is in use. UpdateInventoryMenus
 * later redraws each visible grid from its own stored filter or display mode, then refreshes the
 * bartering, dismantling and inventory view menus if they are open. GetValueOfItem turns an item
 * and an inventory mode into a price, scaling resale prices by the save file's world currency
 * rate. One click mode value is shared by every grid; ToggleInventoryClickMode cycles it and
 * GetInventoryClickModeString turns it into a localized label.
 */
using Assets.SimpleLocalization.Scripts;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryMenuManager : Singleton<InventoryMenuManager>
{
	public InventoryMenu leftInventoryMenu;
	public InventoryMenu rightInventoryMenu;
	public InventoryMenu bigInventoryMenu;
	/// <summary>
	/// Set by every SetUp method: true after the two-grid and solo-right setups, false after the
	/// solo-left and big setups.
	/// </summary>
	private bool twoInventoriesExist;
	/// <summary>
	/// Shared by all three grids and starts at the enum's zero value until SetInventoryClickMode is
	/// called; InventoryViewMenu saves and restores it around its own visibility.
	/// </summary>
	private InventoryClickModeType inventoryClickMode;

	/// <summary>
	/// Two-grid setup driven by a type list. Each grid receives its own inventory first and the
	/// opposite side's inventory second, so each grid also holds a reference to the other. The big
	/// grid is not hidden here; only TurnOffInventories hides grids.
	/// </summary>
	public void SetUpInventoryMenus(string leftInventoryName, string rightInventoryName, InventoryMode leftInventoryMode, InventoryMode rightInventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory leftInventory, Inventory rightInventory)
	{
		this.leftInventoryMenu.gameObject.SetActive(true);
		this.rightInventoryMenu.gameObject.SetActive(true);
		// The buttons are re-enabled, and their animators reset to Normal, before the grids
		// rebuild, so a grid that was disabled earlier becomes clickable again.
		this.ActivateAllInventoryButtons(true);
		this.leftInventoryMenu.SetUpInventoryMenu(leftInventoryName, leftInventoryMode, bottomDisplayMode, showEPChange, seeEquippableOnly, itemTypesToDisplay, leftInventory, rightInventory);
		this.rightInventoryMenu.SetUpInventoryMenu(rightInventoryName, rightInventoryMode, bottomDisplayMode, showEPChange, seeEquippableOnly, itemTypesToDisplay, rightInventory, leftInventory);
		// UpdateInventoryMenus refreshes the right grid only while this flag is true, so every
		// setup that leaves the right grid unused must clear it.
		this.twoInventoriesExist = true;
	}

	/// <summary>
	/// Same two-grid setup, but both grids are driven by the one filter argument instead of a type
	/// list, and they remember that filter for later refreshes.
	/// </summary>
	public void SetUpInventoryMenus(string leftInventoryName, string rightInventoryName, InventoryMode leftInventoryMode, InventoryMode rightInventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, LootFilterOptions filter, Inventory leftInventory, Inventory rightInventory)
	{
		this.leftInventoryMenu.gameObject.SetActive(true);
		this.rightInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.leftInventoryMenu.SetUpInventoryMenuWithFilter(leftInventoryName, leftInventoryMode, bottomDisplayMode, showEPChange, filter, leftInventory, rightInventory);
		this.rightInventoryMenu.SetUpInventoryMenuWithFilter(rightInventoryName, rightInventoryMode, bottomDisplayMode, showEPChange, filter, rightInventory, leftInventory);
		this.twoInventoriesExist = true;
	}

	/// <summary>
	/// Solo-left setup. It neither shows nor hides the right grid, and clearing the flag stops
	/// UpdateInventoryMenus from rebuilding the right grid even if it is still active from an
	/// earlier two-grid setup.
	/// </summary>
	public void SetUpLeftInventoryMenu(string leftInventoryName, InventoryMode leftInventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory leftInventory)
	{
		this.leftInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.leftInventoryMenu.SetUpSoloInventoryMenu(leftInventoryName, leftInventoryMode, bottomDisplayMode, showEPChange, seeEquippableOnly, itemTypesToDisplay, leftInventory);
		this.twoInventoriesExist = false;
	}

	public void SetUpLeftInventoryMenu(string leftInventoryName, InventoryMode leftInventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, LootFilterOptions filter, Inventory leftInventory)
	{
		this.leftInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.leftInventoryMenu.SetUpSoloInventoryMenuWithFilter(leftInventoryName, leftInventoryMode, bottomDisplayMode, showEPChange, filter, leftInventory);
		this.twoInventoriesExist = false;
	}

	/// <summary>
	/// Solo-right setup; the left grid is neither shown nor hidden here.
	/// </summary>
	public void SetUpRightInventoryMenu(string rightInventoryName, InventoryMode rightInventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory rightInventory)
	{
		this.rightInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.rightInventoryMenu.SetUpSoloInventoryMenu(rightInventoryName, rightInventoryMode, bottomDisplayMode, showEPChange, seeEquippableOnly, itemTypesToDisplay, rightInventory);
		// A solo right panel sets the flag, so UpdateInventoryMenus refreshes it while it is
		// shown.
		this.twoInventoriesExist = true;
	}

	/// <summary>
	/// Big-grid setup. The buttons on all three grids are re-enabled even though only the big grid
	/// is shown, and the flag is cleared so a leftover right grid is not rebuilt.
	/// </summary>
	public void SetUpBigInventoryMenu(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, bool seeEquippableOnly, List<SubItemType> itemTypesToDisplay, Inventory inventory)
	{
		this.bigInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.bigInventoryMenu.SetUpSoloInventoryMenu(inventoryName, inventoryMode, bottomDisplayMode, showEPChange, seeEquippableOnly, itemTypesToDisplay, inventory);
		this.twoInventoriesExist = false;
	}

	public void SetUpBigInventoryMenu(string inventoryName, InventoryMode inventoryMode, InventoryBottomNumberDisplayMode bottomDisplayMode, bool showEPChange, LootFilterOptions filter, Inventory inventory)
	{
		this.bigInventoryMenu.gameObject.SetActive(true);
		this.ActivateAllInventoryButtons(true);
		this.bigInventoryMenu.SetUpSoloInventoryMenuWithFilter(inventoryName, inventoryMode, bottomDisplayMode, showEPChange, filter, inventory);
		this.twoInventoriesExist = false;
	}

	/// <summary>
	/// Calls ResetPage on all three grids, whether they are visible or not.
	/// </summary>
	public void ResetCurrentPages()
	{
		this.leftInventoryMenu.ResetPage();
		this.rightInventoryMenu.ResetPage();
		this.bigInventoryMenu.ResetPage();
	}

	/// <summary>
	/// Each visible grid is rebuilt from whatever it was last set up with: its loot filter when
	/// IsUsingItemFilter reports one, otherwise its display mode. Nothing is rebuilt for a hidden
	/// grid.
	/// </summary>
	public void UpdateInventoryMenus()
	{
		if (this.leftInventoryMenu.gameObject.activeInHierarchy)
		{
			if (this.leftInventoryMenu.IsUsingItemFilter())
			{
				this.leftInventoryMenu.SetUpInventoryWithDisplayMode(this.leftInventoryMenu.GetLootFilter());
			}
			else
			{
				this.leftInventoryMenu.SetUpInventoryWithDisplayMode(this.leftInventoryMenu.GetInventoryDisplayMode());
			}
		}
		// activeInHierarchy alone is not enough here, because the right grid can stay active after
		// a solo-left or big setup; the flag keeps it from being rebuilt in that case.
		if (this.twoInventoriesExist && this.rightInventoryMenu.gameObject.activeInHierarchy)
		{
			if (this.rightInventoryMenu.IsUsingItemFilter())
			{
				this.rightInventoryMenu.SetUpInventoryWithDisplayMode(this.rightInventoryMenu.GetLootFilter());
			}
			else
			{
				this.rightInventoryMenu.SetUpInventoryWithDisplayMode(this.rightInventoryMenu.GetInventoryDisplayMode());
			}
		}
		if (this.bigInventoryMenu.gameObject.activeInHierarchy)
		{
			if (this.bigInventoryMenu.IsUsingItemFilter())
			{
				this.bigInventoryMenu.SetUpInventoryWithDisplayMode(this.bigInventoryMenu.GetLootFilter());
			}
			else
			{
				this.bigInventoryMenu.SetUpInventoryWithDisplayMode(this.bigInventoryMenu.GetInventoryDisplayMode());
			}
		}
		// The open MenuManager menus are refreshed after the grids. InventoryViewMenu.UpdateMenu
		// calls SetUpBigInventoryMenu itself, so while that menu is open the big grid is rebuilt
		// twice in one call.
		if (Singleton<MenuManager>.Instance.barteringMenu.gameObject.activeInHierarchy)
		{
			Singleton<MenuManager>.Instance.barteringMenu.UpdateMenu();
		}
		if (Singleton<MenuManager>.Instance.dismantlingMenu.gameObject.activeInHierarchy)
		{
			Singleton<MenuManager>.Instance.dismantlingMenu.UpdateMenu();
		}
		if (Singleton<MenuManager>.Instance.inventoryViewMenu.gameObject.activeInHierarchy)
		{
			Singleton<MenuManager>.Instance.inventoryViewMenu.UpdateMenu();
		}
	}

	/// <summary>
	/// Sets interactable on every item button and page button of all three grids, visible or not,
	/// and plays the Normal state on each button's Animator. Each button is expected to carry a
	/// Button and an Animator component, and both are looked up with GetComponent on every call.
	/// </summary>
	public void ActivateAllInventoryButtons(bool activate)
	{
		foreach (InventoryButton leftInventoryButton in this.leftInventoryMenu.inventoryButtons)
		{
			leftInventoryButton.GetComponent<Button>().interactable = activate;
			leftInventoryButton.GetComponent<Animator>().Play("Normal");
		}
		foreach (InventoryButton rightInventoryButton in this.rightInventoryMenu.inventoryButtons)
		{
			rightInventoryButton.GetComponent<Button>().interactable = activate;
			rightInventoryButton.GetComponent<Animator>().Play("Normal");
		}
		foreach (InventoryButton bigInventoryButton in this.bigInventoryMenu.inventoryButtons)
		{
			bigInventoryButton.GetComponent<Button>().interactable = activate;
			bigInventoryButton.GetComponent<Animator>().Play("Normal");
		}
		foreach (Button leftPageButton in this.leftInventoryMenu.inventoryPageButtons)
		{
			leftPageButton.interactable = activate;
			leftPageButton.GetComponent<Animator>().Play("Normal");
		}
		foreach (Button rightPageButton in this.rightInventoryMenu.inventoryPageButtons)
		{
			rightPageButton.interactable = activate;
			rightPageButton.GetComponent<Animator>().Play("Normal");
		}
		foreach (Button bigPageButton in this.bigInventoryMenu.inventoryPageButtons)
		{
			bigPageButton.interactable = activate;
			bigPageButton.GetComponent<Animator>().Play("Normal");
		}
	}

	/// <summary>
	/// Hides all three grids. None of the SetUp methods hide a grid, so this is the only place in
	/// the class that turns one off.
	/// </summary>
	public void TurnOffInventories()
	{
		this.leftInventoryMenu.gameObject.SetActive(false);
		this.rightInventoryMenu.gameObject.SetActive(false);
		this.bigInventoryMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the price of one item in the given mode. Example for a non-common equipment item
	/// worth 95 in Sell mode with a rate of 1.5: integer division 95/10 gives 9, then 9 * 1.5 =
	/// 13.5, which rounds to 14. Non-equipment items are priced only in Sell (a tenth of the value,
	/// scaled by the rate) and Buy (the full value); every other mode returns 0 for them.
	/// </summary>
	public int GetValueOfItem(ItemObject itemObject, InventoryMode inventoryMode)
	{
		int price = 0;
		bool isPriced = false;
		// The item is cast to EquipItemObject and used without a null check, so anything reporting
		// the Equipment type must be that class.
		if (itemObject.GetItemType() == ItemType.Equipment)
		{
			EquipItemObject equipItemObject = itemObject as EquipItemObject;
			// Sell, Equipment and Dismantle all use the resale formula. Buy and Default use the full
			// value, Gamble uses the gamble value, and any other mode leaves the price at 0.
			if (inventoryMode != InventoryMode.Sell && inventoryMode != InventoryMode.Equipment && inventoryMode != InventoryMode.Dismantle)
			{
				if (inventoryMode == InventoryMode.Buy || inventoryMode == InventoryMode.Default)
				{
					price = equipItemObject.GetValue();
					isPriced = true;
				}
				else if (inventoryMode == InventoryMode.Gamble)
				{
					price = equipItemObject.GetGambleValue();
					isPriced = true;
				}
			}
			else
			{
				// Common items are priced at value * ((tier - 1) * CommonTierScale + plusModifier
				// * CommonPlusScale), with a minimum of 1. Example: value 200, tier 3, plus 2 and
				// scales of 0.1 and 0.05 give 200 * (0.2 + 0.1) = 60. A tier 1 item with no plus
				// has a factor of 0, so the minimum of 1 applies.
				if (Singleton<EquipMaker>.Instance.GetRarity(equipItemObject.rarityID).rarityID == "common")
				{
					float tierFactor = (equipItemObject.tier - 1f) * Singleton<EquipMaker>.Instance.CommonTierScale;
					float plusFactor = (float)equipItemObject.plusModifier * Singleton<EquipMaker>.Instance.CommonPlusScale;
					price = Mathf.Max(Mathf.RoundToInt((float)equipItemObject.GetValue() * (tierFactor + plusFactor)), 1);
				}
				else
				{
					// Other rarities divide by 10 in integer arithmetic before the float cast, so
					// any fraction is dropped (95 gives 9). Values below 10 give 0 here, and the
					// final isPriced floor lifts that to 1.
					price = Mathf.RoundToInt((float)(equipItemObject.GetValue() / 10));
				}
				// The world currency rate scales every resale price for equipment, including the
				// common result after its own floor of 1.
				price = Mathf.RoundToInt((float)price * Singleton<SaveFile>.Instance.worldCurrencyRate);
				isPriced = true;
			}
		}
		else if (inventoryMode == InventoryMode.Sell)
		{
			price = Mathf.RoundToInt((float)(itemObject.GetValue() / 10));
			price = Mathf.RoundToInt((float)price * Singleton<SaveFile>.Instance.worldCurrencyRate);
			isPriced = true;
		}
		else if (inventoryMode == InventoryMode.Buy)
		{
			price = itemObject.GetValue();
			isPriced = true;
		}
		// Every priced path ends at 1 or more, even when the rate or the formula drives the price
		// to 0. Unpriced combinations keep the initial 0.
		if (isPriced)
		{
			price = Mathf.Max(price, 1);
		}
		return price;
	}

	/// <summary>
	/// Cycles Inspect to BuySellEquip to Lock and back to Inspect; any other value is left
	/// unchanged.
	/// </summary>
	public void ToggleInventoryClickMode()
	{
		switch (this.inventoryClickMode)
		{
		case InventoryClickModeType.Inspect:
			this.SetInventoryClickMode(InventoryClickModeType.BuySellEquip);
			return;
		case InventoryClickModeType.BuySellEquip:
			this.SetInventoryClickMode(InventoryClickModeType.Lock);
			return;
		case InventoryClickModeType.Lock:
			this.SetInventoryClickMode(InventoryClickModeType.Inspect);
			return;
		default:
			return;
		}
	}

	public void SetInventoryClickMode(InventoryClickModeType newMode)
	{
		this.inventoryClickMode = newMode;
	}

	public InventoryClickModeType GetInventoryClickMode()
	{
		return this.inventoryClickMode;
	}

	/// <summary>
	/// Returns the enum's underlying integer, for use as a plain number.
	/// </summary>
	public int GetInventoryClickModeNumber()
	{
		return (int)this.inventoryClickMode;
	}

	/// <summary>
	/// Builds the label from the localized prefix, a space and the localized mode name.
	/// mainMenuType chooses the BuySellEquip wording: 0 gives buy/sell, 1 gives equip and 2 gives
	/// the dismantle menu name. Any other number, or a click mode not listed here, returns an empty
	/// string.
	/// </summary>
	public string GetInventoryClickModeString(int mainMenuType)
	{
		string result = "";
		switch (this.inventoryClickMode)
		{
		case InventoryClickModeType.Inspect:
			result = LocalizationManager.Localize("InventoryMenuClickMode") + " " + LocalizationManager.Localize("InventoryMenuClickModeInspect");
			break;
		case InventoryClickModeType.BuySellEquip:
			switch (mainMenuType)
			{
			case 0:
				result = LocalizationManager.Localize("InventoryMenuClickMode") + " " + LocalizationManager.Localize("InventoryMenuClickModeBuySell");
				break;
			case 1:
				result = LocalizationManager.Localize("InventoryMenuClickMode") + " " + LocalizationManager.Localize("InventoryMenuClickModeEquip");
				break;
			case 2:
				result = LocalizationManager.Localize("InventoryMenuClickMode") + " " + LocalizationManager.Localize("MenuNameDismantle");
				break;
			}
			break;
		case InventoryClickModeType.Lock:
			result = LocalizationManager.Localize("InventoryMenuClickMode") + " " + LocalizationManager.Localize("InventoryMenuClickModeLock");
			break;
		}
		return result;
	}
}
