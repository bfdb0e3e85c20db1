/*
 * Runs the trading screen between the current character and a town location. The player's
 * inventory is shown on the left in Sell mode, and the location's inventory on the right in Buy or
 * Gamble mode. TurnOnMenu restores the click mode that OnDisable saved, resets the panels and page
 * positions, and then calls UpdateMenu. UpdateMenu rebuilds both lists through the shared
 * InventoryMenuManager and recolors the buttons. Most button handlers change state held by
 * MenuManager, SaveFile or the inventory manager and then call UpdateMenu again, so the display
 * matches that state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BarteringMenu : MainMenu
{
	public CharacterDisplayPanel characterDisplayPanel;
	public SellItemsPanel sellItemsPanel;
	public InventoryFilterSettingsMenu inventoryFilterSettingsMenu;
	public Image viewMaterialsButtonImage;
	public MaterialsInventoryPanel materialInventoryPanel;
	public Image filterInventoryButtonImage;
	public GameObject buyAllButtonObject;
	public Image buyAllButtonImage;
	public TextMeshProUGUI buyAllCostText;
	[Space]
	public Color normalButtonColor;
	public Color confirmButtonColor;
	[Space]
	public ChangeLootFilterMenu changeLootFilterMenu;

	/// <summary>
	/// The filter is read from the save file on every access, so changes made through
	/// changeLootFilterMenu are seen here and in later visits.
	/// </summary>
	protected LootFilterOptions viewItemFilter {
		get {
			return Singleton<SaveFile>.Instance.barteringFilterOptions;
		}
	}

	private InventoryMenu playerInventoryMenu;

	private InventoryBottomNumberDisplayMode bottomNumberDisplayMode;

	/// <summary>
	/// Holds the click mode between visits: it is captured in OnDisable and handed back to
	/// InventoryMenuManager in TurnOnMenu.
	/// </summary>
	private InventoryClickModeType menuInventoryClickMode;

	public override void TurnOnMenu ()
	{
		// On the first open nothing has been saved yet, so the enum's default value is applied.
		Singleton<InventoryMenuManager>.Instance.SetInventoryClickMode(menuInventoryClickMode);

		base.TurnOnMenu();

		gameObject.SetActive(true);

		// The materials panel opens only at the "shopitems" location and is forced off everywhere
		// else.
		if (Singleton<MenuManager>.Instance.GetCurrentLocation().locationID == "shopitems") {
			materialInventoryPanel.TurnOnMenu();
		} else {
			materialInventoryPanel.TurnOffMenu();
		}

		sellItemsPanel.Restart();

		Singleton<InventoryMenuManager>.Instance.ResetCurrentPages();

		UpdateMenu();
	}

	public void OnDisable ()
	{
		// If no manager instance exists, nothing is saved and the previous mode is kept.
		if (Singleton<InventoryMenuManager>.Instance != null) {
			menuInventoryClickMode = Singleton<InventoryMenuManager>.Instance.GetInventoryClickMode();
		}
	}

	public void TurnOffMenu ()
	{
		gameObject.SetActive(false);
	}

	public override void GoBackOneStep ()
	{
		if (inventoryFilterSettingsMenu.gameObject.activeInHierarchy) {
			ButtonCloseInventoryFilter();
		}

		base.GoBackOneStep();
	}

	public override void UpdateLayers ()
	{
		// The layer is recomputed every frame from Update: it is 2 while the filter settings menu
		// is open, otherwise 1.
		currentMenuLayer = 1;

		if (inventoryFilterSettingsMenu.gameObject.activeInHierarchy) {
			currentMenuLayer = 2;
		}
	}

	public void UpdateDisplayedCharacter ()
	{
		characterDisplayPanel.UpdatePanel(Singleton<MenuManager>.Instance.GetCurrentCharacter());

		UpdateMenu();
	}

	public void Update ()
	{
		UpdateLayers();
	}

	public void UpdateMenu ()
	{
		Character currentCharacterInfo = Singleton<MenuManager>.Instance.GetCurrentCharacter();
		characterDisplayPanel.UpdatePanel(currentCharacterInfo);

		LocationInfo currentLocation = Singleton<MenuManager>.Instance.GetCurrentLocation();
		Inventory locationInventory = Singleton<TownManager>.Instance.GetInventoryOfLocation(currentLocation.locationID);

		InventoryMode rightInventoryMode = InventoryMode.Buy;
		if (currentLocation.gambleShop) {
			rightInventoryMode = InventoryMode.Gamble;
		}

		// Both the filter and the bottom-number mode chosen in this menu are passed to both lists.
		Singleton<InventoryMenuManager>.Instance.SetUpInventoryMenus(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("InventoryMenuTitle"), currentLocation.GetShopName(), InventoryMode.Sell, rightInventoryMode, bottomNumberDisplayMode, true, viewItemFilter, Singleton<SaveFile>.Instance.inventory, locationInventory);
		playerInventoryMenu = Singleton<InventoryMenuManager>.Instance.leftInventoryMenu;

		sellItemsPanel.UpdateMenu(playerInventoryMenu);

		if (currentLocation.locationID == "shopitems" || currentLocation.locationID == "tavern") {
			buyAllButtonObject.SetActive(true);

			// For example, if the right list's items total 250, the label reads "(250 Dr)". The
			// button turns blue only when the player holds at least 250; otherwise it turns red.
			int buyAllCost = Singleton<InventoryMenuManager>.Instance.rightInventoryMenu.GetValueOfAllItems();
			buyAllCostText.text = "(" + buyAllCost.ToString("0") + " Dr)";

			if (Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(buyAllCost)) {
				buyAllButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
				buyAllCostText.color = Singleton<MenuManager>.Instance.currencyColor;
			} else {
				buyAllButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
				buyAllCostText.color = Color.red;
			}
		} else {
			buyAllButtonObject.SetActive(false);
		}

		viewMaterialsButtonImage.color = materialInventoryPanel.gameObject.activeInHierarchy ? Color.green : Color.white;
		materialInventoryPanel.UpdateMenu();

		// Yellow signals that the filter differs from its default settings.
		filterInventoryButtonImage.color = viewItemFilter.IsOnDefaultSettings() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor;
	}

	public void ButtonChangeDisplayMode ()
	{
		// Steps None to EP to Value, then back to None, reopening the menu each time.
		if (bottomNumberDisplayMode == InventoryBottomNumberDisplayMode.None) {
			bottomNumberDisplayMode = InventoryBottomNumberDisplayMode.EP;
			TurnOnMenu();
			return;
		}
		if (bottomNumberDisplayMode == InventoryBottomNumberDisplayMode.EP) {
			bottomNumberDisplayMode = InventoryBottomNumberDisplayMode.Value;
			TurnOnMenu();
			return;
		}
		if (bottomNumberDisplayMode == InventoryBottomNumberDisplayMode.Value) {
			bottomNumberDisplayMode = InventoryBottomNumberDisplayMode.None;
			TurnOnMenu();
			return;
		}
	}

	public void ButtonChangeCharacter ()
	{
		Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
	}

	public void ButtonNextCharacter ()
	{
		// If the current character is not in the roster, newIndex stays 0 and the first character
		// is chosen. With three characters and the current one at index 2, the result is 3, which
		// wraps to 0.
		int newIndex = 0;
		for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
			if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID) {
				newIndex = i + 1;
			}
		}
		if (newIndex >= Singleton<SaveFile>.Instance.characterRoster.Count) {
			newIndex = 0;
		}

		Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[newIndex]);

		UpdateMenu();
	}

	public void ButtonBackCharacter ()
	{
		// A match at index 0 gives -1, which wraps to the last index. If there is no match,
		// newIndex stays 0.
		int newIndex = 0;
		for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++) {
			if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID) {
				newIndex = i - 1;
			}
		}
		if (newIndex < 0) {
			newIndex = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
		}

		Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[newIndex]);

		UpdateMenu();
	}

	public void ButtonOpenInventoryFilter ()
	{
		// The callback refreshes the screen so the new filter settings take effect at once.
		changeLootFilterMenu.TurnOnMenu(viewItemFilter, ChangeLootFilterMode.Barter, true, delegate {
			UpdateMenu();
		});
	}

	public void ButtonCloseInventoryFilter ()
	{
	}

	public void ButtonSellAll ()
	{
		sellItemsPanel.ButtonSellAll();

		UpdateMenu();
	}

	public void ButtonBuyAll ()
	{
		// The total is checked against the player's funds before any purchase is made.
		int buyAllCost = Singleton<InventoryMenuManager>.Instance.rightInventoryMenu.GetValueOfAllItems();
		if (!Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(buyAllCost)) {
			return;
		}

		if (Singleton<InventoryMenuManager>.Instance.rightInventoryMenu.BuyAll()) {
			// The sound plays only when BuyAll returns true, but material conversion and the
			// refresh run in either case.
			Singleton<AudioManager>.Instance.PlaySound("buy", 1);
		}
		Singleton<SaveFile>.Instance.inventory.ConvertMaterialsInInventory();
		UpdateMenu();
	}

	public void ButtonMaterialsInventory ()
	{
		// After the toggle, UpdateMenu colors this button green while the panel is active and
		// white otherwise.
		materialInventoryPanel.SwitchActiveState();
		UpdateMenu();
	}

	public void ButtonLeave ()
	{
		Singleton<MenuManager>.Instance.GoToBackMenu();
	}
}
