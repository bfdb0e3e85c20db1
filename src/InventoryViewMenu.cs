/*
 * Full-inventory view built on the shared big grid. Turning the menu on writes this menu's own
 * click mode back into InventoryMenuManager, closes the prompts and the materials panel, resets
 * pages and redraws. UpdateMenu sets the big grid up in Sell mode with the save file's inventory
 * filter, then passes it to the sell panel and refreshes the currency panel, the materials panel
 * and the button colours. The lock-all and unlock-all buttons act on that grid and then redraw,
 * and the filter button opens a filter editor that calls UpdateMenu back.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryViewMenu : MainMenu
{
	public SellItemsPanel sellItemsPanel;
	public GameObject unlockAllPrompt;
	public GameObject lockAllPrompt;
	public Image viewMaterialsButtonImage;
	public InventoryFilterSettingsMenu filterSettingsMenu;
	public MaterialsInventoryPanel materialInventoryPanel;
	public Image filterInventoryButtonImage;
	public ChangeLootFilterMenu changeLootFilterMenu;
	private InventoryMenu inventoryMenu;
	/// <summary>
	/// Holds the click mode while the menu is hidden: OnDisable copies the shared mode here and
	/// TurnOnMenu writes it back, so this menu keeps its mode even when other menus change the
	/// shared value.
	/// </summary>
	private InventoryClickModeType menuInventoryClickMode;

	/// <summary>
	/// Read from the save file on every access and never cached here.
	/// </summary>
	protected LootFilterOptions viewItemFilter
	{
		get
		{
			return Singleton<SaveFile>.Instance.inventoryFilterOptions;
		}
	}

	public override void TurnOnMenu()
	{
		Singleton<InventoryMenuManager>.Instance.SetInventoryClickMode(this.menuInventoryClickMode);
		base.TurnOnMenu();
		base.gameObject.SetActive(true);
		this.unlockAllPrompt.SetActive(false);
		this.lockAllPrompt.SetActive(false);
		this.materialInventoryPanel.TurnOffMenu();
		Singleton<InventoryMenuManager>.Instance.ResetCurrentPages();
		this.sellItemsPanel.Restart();
		this.UpdateMenu();
	}

	public void OnDisable()
	{
		if (Singleton<InventoryMenuManager>.Instance != null)
		{
			this.menuInventoryClickMode = Singleton<InventoryMenuManager>.Instance.GetInventoryClickMode();
		}
	}

	public void TurnOffMenu()
	{
		base.gameObject.SetActive(false);
	}

	public override void GoBackOneStep()
	{
		if (this.filterSettingsMenu.gameObject.activeInHierarchy)
		{
			this.ButtonCloseInventoryFilter();
		}
		base.GoBackOneStep();
	}

	/// <summary>
	/// The layer is 2 while the filter settings menu is open and 1 otherwise; Update recomputes it
	/// every frame.
	/// </summary>
	public override void UpdateLayers()
	{
		this.currentMenuLayer = 1;
		if (this.filterSettingsMenu.gameObject.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
	}

	public void Update()
	{
		this.UpdateLayers();
	}

	public void UpdateMenu()
	{
		// Sell mode makes the grid show resale prices from GetValueOfItem. The grid is rebuilt on
		// every call, and inventoryMenu is assigned only here, so lock-all and unlock-all rely on
		// UpdateMenu having run first.
		Singleton<InventoryMenuManager>.Instance.SetUpBigInventoryMenu("", InventoryMode.Sell, InventoryBottomNumberDisplayMode.Value, false, this.viewItemFilter, Singleton<SaveFile>.Instance.inventory);
		this.inventoryMenu = Singleton<InventoryMenuManager>.Instance.bigInventoryMenu;
		this.sellItemsPanel.UpdateMenu(this.inventoryMenu);
		Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
		this.viewMaterialsButtonImage.color = (this.materialInventoryPanel.gameObject.activeInHierarchy ? Color.green : Color.white);
		this.materialInventoryPanel.UpdateMenu();
		this.filterInventoryButtonImage.color = (this.viewItemFilter.IsOnDefaultSettings() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor);
	}

	public void ButtonOpenInventoryFilter()
	{
		this.changeLootFilterMenu.TurnOnMenu(this.viewItemFilter, ChangeLootFilterMode.ViewInventory, false, new UnityEngine.Events.UnityAction(this.UpdateMenu));
	}

	public void ButtonCloseInventoryFilter()
	{
	}

	public void ButtonSellAll()
	{
		this.sellItemsPanel.ButtonSellAll();
		this.UpdateMenu();
	}

	public void ButtonUnlockAll()
	{
		this.inventoryMenu.UnlockAllItems();
		this.ButtonCloseUnlockAllPrompt();
		this.UpdateMenu();
		Singleton<AudioManager>.Instance.PlaySound("unlocking", 1f);
	}

	public void ButtonOpenUnlockAllPrompt()
	{
		this.unlockAllPrompt.SetActive(true);
	}

	public void ButtonCloseUnlockAllPrompt()
	{
		this.unlockAllPrompt.SetActive(false);
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	public void ButtonLockAll()
	{
		this.inventoryMenu.LockAllItems();
		this.ButtonCloseLockAllPrompt();
		this.UpdateMenu();
		Singleton<AudioManager>.Instance.PlaySound("unlocking", 1f);
	}

	public void ButtonOpenLockAllPrompt()
	{
		this.lockAllPrompt.SetActive(true);
	}

	public void ButtonCloseLockAllPrompt()
	{
		this.lockAllPrompt.SetActive(false);
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	public void ButtonMaterialsInventory()
	{
		this.materialInventoryPanel.SwitchActiveState();
		this.UpdateMenu();
	}
}
