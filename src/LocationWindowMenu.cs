/*
 * Drives the panel for one selected town location. UpdateWindow stores the location and writes the
 * title and build or upgrade caption. It shows the menu buttons unlocked at the current level,
 * with notification badges, and shows the next upgrade's costs unless the location is maxed. The
 * level comes from TownManager, and locationUpgradeCosts indexed by that level is the cost of the
 * next level. ButtonUpgradeLocation spends those costs, levels the location up, refreshes the
 * other menus, redraws this window and may start a tutorial.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LocationWindowMenu : MonoBehaviour
{
	public TextMeshProUGUI locationTitleText;

	public List<HomeButton> homeButtons;

	public List<Image> homeButtonIcons;

	public List<TextMeshProUGUI> homeButtonTexts;

	public List<GameObject> homeButtonNotifications;

	public GameObject upgradeBackground;

	public GameObject upgradeButton;

	public GameObject upgradeInfoButton;

	public Image upgradeButtonImage;

	public TextMeshProUGUI upgradeButtonText;

	public List<TextMeshProUGUI> upgradeCostsTexts;

	public List<Image> upgradeCostsIcons;

	public List<MaterialCostIconButton> materialCostIconButtons;

	/// <summary>
	/// Set only by UpdateWindow and read by the upgrade checks and button handlers, so they act on
	/// the location last shown.
	/// </summary>
	private LocationInfo currentLocationSelected;

	public void UpdateWindow(LocationInfo location)
	{
		currentLocationSelected = location;
		// Every button starts hidden; only the menus the level unlocks are turned back on below.
		foreach (HomeButton homeButton in homeButtons)
		{
			homeButton.gameObject.SetActive(false);
		}
		int levelOfLocation = Singleton<TownManager>.Instance.GetLevelOfLocation(currentLocationSelected);
		// A level of 0 or below means an unbuilt plot: the title shows the localized empty-plot
		// text followed by the description, otherwise the name and level, such as "Name Lv 2".
		locationTitleText.text = ((levelOfLocation <= 0) ? LocalizationManager.Localize("HomeMenuEmptyPlotName") : (currentLocationSelected.GetName() + " Lv " + levelOfLocation));
		if (levelOfLocation <= 0)
		{
			locationTitleText.text = locationTitleText.text + "\n\n\n" + currentLocationSelected.GetDescription();
		}
		// The caption uses the build key for an unbuilt plot and the upgrade key otherwise,
		// followed by the location name.
		if (levelOfLocation <= 0)
		{
			upgradeButtonText.text = LocalizationManager.Localize("HomeMenuBuildButton") + "\n" + currentLocationSelected.GetName();
		}
		else
		{
			upgradeButtonText.text = LocalizationManager.Localize("GuildBoardMenuUpgradeButton") + "\n" + currentLocationSelected.GetName();
		}
		for (int i = 0; i < homeButtonNotifications.Count; i++)
		{
			homeButtonNotifications[i].SetActive(false);
		}
		// Menus map to UI slots by index: menu j uses entry j of homeButtons, homeButtonIcons,
		// homeButtonTexts and homeButtonNotifications, so each list needs at least as many entries
		// as locationMenus. A menu with requiredLevel 3 stays hidden at level 2.
		for (int j = 0; j < currentLocationSelected.locationMenus.Count; j++)
		{
			if (levelOfLocation < currentLocationSelected.locationMenus[j].requiredLevel)
			{
				continue;
			}
			homeButtons[j].gameObject.SetActive(true);
			homeButtons[j].menuID = currentLocationSelected.locationMenus[j].menuID;
			homeButtonIcons[j].sprite = currentLocationSelected.locationMenus[j].menuIcon;
			homeButtonTexts[j].text = LocalizationManager.Localize(currentLocationSelected.locationMenus[j].menuName);
			// Badges appear for completed expeditions, unspent guild upgrade points, acceptable
			// quests or claimable quest rewards, and claimable achievements; other menu IDs get
			// none.
			switch (currentLocationSelected.locationMenus[j].menuID)
			{
			case "ExpeditionsMenu":
				if (Singleton<ExpeditionManager>.Instance.GetAmountOfCompletedExpeditions() > 0)
				{
					homeButtonNotifications[j].SetActive(true);
				}
				break;
			case "GuildChessboardMenu":
				if (Singleton<GuildManager>.Instance.GetUnspentGuildUpgradePoints() > 0)
				{
					homeButtonNotifications[j].SetActive(true);
				}
				break;
			case "QUESTS":
				if (Singleton<QuestManager>.Instance.AreThereAcceptableQuests() || Singleton<QuestManager>.Instance.AreThereClaimableQuestRewards())
				{
					homeButtonNotifications[j].SetActive(true);
				}
				break;
			case "ACHIEVEMENTS":
				if (Singleton<AchievementManager>.Instance.GetNumberOfClaimableAchievements() > 0)
				{
					homeButtonNotifications[j].SetActive(true);
				}
				break;
			}
		}
		if (IsLocationAtMaxLevel())
		{
			upgradeBackground.SetActive(false);
			upgradeButton.SetActive(false);
			upgradeInfoButton.SetActive(false);
		}
		else
		{
			upgradeBackground.SetActive(true);
			upgradeButton.SetActive(true);
			upgradeInfoButton.SetActive(true);
		}
		// All cost icons are hidden first and GetCosts re-enables those in use, so a maxed
		// location shows none.
		HideCosts();
		if (!IsLocationAtMaxLevel())
		{
			upgradeButtonImage.color = (HasEnoughToUpgrade() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor);
			// Indexed by the current level: with three cost entries, levels 0 to 2 read entries 0
			// to 2, and level 3 is already max, so this line is not reached there.
			LocationUpgradeCost locationUpgradeCost = currentLocationSelected.locationUpgradeCosts[levelOfLocation];
			GetCosts(locationUpgradeCost.material1, locationUpgradeCost.material2, locationUpgradeCost.material1Cost, locationUpgradeCost.material2Cost, locationUpgradeCost.currencyCost);
		}
	}

	/// <summary>
	/// Fills cost slots 0 and 1 for the two materials and slot 2 for currency. A null material
	/// leaves its icon hidden, its text empty and its owned count 0. Each text turns red when the
	/// player holds less than needed, such as "3/5" for a material.
	/// </summary>
	private void GetCosts(ItemInfo material1, ItemInfo material2, int material1Amount, int material2Amount, int currencyAmount)
	{
		string material1CostText = "";
		int material1Owned = 0;
		if (material1 != null)
		{
			upgradeCostsIcons[0].gameObject.SetActive(true);
			upgradeCostsIcons[0].sprite = material1.itemIcon;
			material1Owned = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(material1.itemID);
			material1CostText = material1Owned.ToString("0") + "/" + material1Amount.ToString("0");
			materialCostIconButtons[0].InitializeButton(material1);
		}
		string material2CostText = "";
		int material2Owned = 0;
		if (material2 != null)
		{
			upgradeCostsIcons[1].gameObject.SetActive(true);
			upgradeCostsIcons[1].sprite = material2.itemIcon;
			material2Owned = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(material2.itemID);
			material2CostText = material2Owned.ToString("0") + "/" + material2Amount.ToString("0");
			materialCostIconButtons[1].InitializeButton(material2);
		}
		upgradeCostsIcons[2].gameObject.SetActive(true);
		upgradeCostsTexts[0].text = material1CostText;
		upgradeCostsTexts[1].text = material2CostText;
		upgradeCostsTexts[2].text = currencyAmount.ToString("0");
		upgradeCostsTexts[0].color = ((material1Owned >= material1Amount) ? Color.white : Color.red);
		upgradeCostsTexts[1].color = ((material2Owned >= material2Amount) ? Color.white : Color.red);
		upgradeCostsTexts[2].color = ((Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= currencyAmount) ? Color.white : Color.red);
	}

	private void HideCosts()
	{
		upgradeCostsIcons[0].gameObject.SetActive(false);
		upgradeCostsIcons[1].gameObject.SetActive(false);
		upgradeCostsIcons[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns false on the first shortfall. Null materials are skipped and currency is always
	/// checked. The method reads the level itself and indexes the cost list with it, so callers
	/// check IsLocationAtMaxLevel first.
	/// </summary>
	private bool HasEnoughToUpgrade()
	{
		LocationUpgradeCost locationUpgradeCost = currentLocationSelected.locationUpgradeCosts[Singleton<TownManager>.Instance.GetLevelOfLocation(currentLocationSelected)];
		if (locationUpgradeCost.material1 != null && Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(locationUpgradeCost.material1.itemID) < locationUpgradeCost.material1Cost)
		{
			return false;
		}
		if (locationUpgradeCost.material2 != null && Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(locationUpgradeCost.material2.itemID) < locationUpgradeCost.material2Cost)
		{
			return false;
		}
		if (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < locationUpgradeCost.currencyCost)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A location is maxed once its level reaches the number of cost entries, because no entry is
	/// left to pay for a further level.
	/// </summary>
	private bool IsLocationAtMaxLevel()
	{
		return Singleton<TownManager>.Instance.GetLevelOfLocation(currentLocationSelected) >= currentLocationSelected.locationUpgradeCosts.Count;
	}

	public void ButtonUpgradeInfo()
	{
		Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);
		Singleton<MenuManager>.Instance.descriptionMenu.DisplayLocationUpgradeDescription(currentLocationSelected);
	}

	public void ButtonUpgradeLocation()
	{
		// The max-level check must come first: at max level HasEnoughToUpgrade would index past
		// the end of locationUpgradeCosts.
		if (!IsLocationAtMaxLevel() && HasEnoughToUpgrade())
		{
			int levelOfLocation = Singleton<TownManager>.Instance.GetLevelOfLocation(currentLocationSelected);
			LocationUpgradeCost locationUpgradeCost = currentLocationSelected.locationUpgradeCosts[levelOfLocation];
			if (locationUpgradeCost.material1 != null)
			{
				Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(locationUpgradeCost.material1.itemID, locationUpgradeCost.material1Cost);
			}
			if (locationUpgradeCost.material2 != null)
			{
				Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(locationUpgradeCost.material2.itemID, locationUpgradeCost.material2Cost);
			}
			// A location at level 0 is being built, which completes Builder; later upgrades
			// complete Artisan.
			if (levelOfLocation <= 0)
			{
				Singleton<AchievementManager>.Instance.CompleteAchievement("Builder");
			}
			else
			{
				Singleton<AchievementManager>.Instance.CompleteAchievement("Artisan");
			}
			Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-locationUpgradeCost.currencyCost);
			Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
			// The level-up runs before the other menus and UpdateWindow refresh, so they read the
			// new level.
			Singleton<TownManager>.Instance.LevelUpLocation(currentLocationSelected);
			Singleton<MenuManager>.Instance.homeMenu.UpgradeLocationButton(currentLocationSelected);
			Singleton<MenuManager>.Instance.shoppingDistrictMenu.UpgradeLocationButton(currentLocationSelected);
			UpdateWindow(currentLocationSelected);
			// Finishing the guildhouse starts tut2buildstorehouse, and finishing the storehouse
			// starts tut3hireadventurers.
			switch (currentLocationSelected.locationID)
			{
			case "guildhouse":
				Singleton<TutorialManager>.Instance.StartTutorial("tut2buildstorehouse");
				break;
			case "storehouse":
				Singleton<TutorialManager>.Instance.StartTutorial("tut3hireadventurers");
				break;
			}
			Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);
		}
	}
}
