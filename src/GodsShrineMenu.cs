/*
 * Runs the god shrine screen. A row of shrine buttons picks one god from GodsManager's
 * godDatabaseList, and UpdateMenu redraws that god's stat bars, reset cost, remaining points,
 * plus-upgrade costs, ability panel and favor buttons from the managers' current state.
 * currentGodShrineNumber is one shared index into godDatabaseList, godShrineButtons and
 * godShrineWorldObjects, so those lists are matched by position. Each button handler first changes
 * state through GodsManager or the inventory and then calls UpdateMenu, which also caches the
 * reset cost that ButtonResetPoints charges. UpdateGodShrines separately pushes each god's data to
 * its shrine object in the world.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GodsShrineMenu : MainMenu
{
	/// <summary>
	/// Matched by position with godDatabaseList, since UpdateGodShrines reads the god at the same
	/// index as each shrine object.
	/// </summary>
	public List<GodShrineWorldObject> godShrineWorldObjects;
	/// <summary>
	/// UpdateMenu indexes this list once for every god, so it needs at least as many buttons as
	/// godDatabaseList has entries.
	/// </summary>
	public List<GodShrineButton> godShrineButtons;
	/// <summary>
	/// Needs at least as many bars as any god has stat upgrades, because UpdateMenu fills one bar
	/// for each of them.
	/// </summary>
	public List<GodShrineUpgradeBar> upgradeBars;
	public TextMeshProUGUI pointsLeftText;
	public TextMeshProUGUI ascendancyStatBonusesText;
	public Image resetPointsButton;
	public TextMeshProUGUI resetPointsCostText;
	public TextMeshProUGUI bonusesMultiplierText;
	public Image godAbilityIconImage;
	public TextMeshProUGUI godAbilityNameText;
	public TextMeshProUGUI godAbilityDescriptionText;
	public TextMeshProUGUI godAbilityDelayText;
	public TextMeshProUGUI godAbilityBonusText;
	public GameObject plusUpgradeButton;
	public TextMeshProUGUI plusUpgradeButtonText;
	public Image plusUpgradeButtonImage;
	public Image plusUpgradeMaterialIcon;
	public MaterialCostIconButton plusUpgradeMaterialCostIconButton;
	public TextMeshProUGUI plusUpgradeMaterialCostText;
	public TextMeshProUGUI plusUpgradeCurrencyCostText;
	public Image mainGodFavorButtonImage;
	public List<GodShrinesFavorButton> favorButtons;
	public CharacterDisplayPanel characterDisplayPanel;
	public GameObject godUpgradeScreen;
	public GameObject godFavorScreen;
	public Image upgradeInfoButtonImage;
	public Image abilityInfoButtonImage;
	public GameObject godUpgradeInfoScreen;
	public GameObject godAbilityInfoScreen;
	/// <summary>
	/// Index of the shown god, kept between openings because TurnOnMenu reselects it. It starts at
	/// 0.
	/// </summary>
	private int currentGodShrineNumber;
	/// <summary>
	/// Cached by UpdateMenu so that ButtonResetPoints charges the same amount the menu last showed.
	/// </summary>
	private int resetShrinePointsCost;

	/// <summary>
	/// Order matters: SelectGodShrine sets the index and camera before UpdateMenu reads it, and the
	/// character is reset to the first roster entry before UpdateMenu draws it.
	/// </summary>
	public override void TurnOnMenu()
	{
		gameObject.SetActive(true);
		SelectGodShrine(currentGodShrineNumber);
		ButtonGoToUpgradeInfo();
		Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[0]);
		UpdateMenu();
		UpdateGodShrines();
		Singleton<TutorialManager>.Instance.StartTutorial("tutgodshrines");
	}

	public void TurnOffMenu()
	{
		gameObject.SetActive(false);
	}

	public void UpdateMenu()
	{
		// Refreshes every shrine button, not only the selected one, so their state stays current
		// after any change.
		for (int i = 0; i < Singleton<GodsManager>.Instance.godDatabaseList.Count; i++)
		{
			godShrineButtons[i].UpdateButton(Singleton<GodsManager>.Instance.godDatabaseList[i]);
		}
		GodInfo godInfo = Singleton<GodsManager>.Instance.godDatabaseList[currentGodShrineNumber];
		// Hides all bars first, so bars beyond this god's stat count stay off. For example, with 5
		// bars and 3 stats, bars 3 and 4 stay hidden.
		for (int j = 0; j < upgradeBars.Count; j++)
		{
			upgradeBars[j].TurnOffBar();
		}
		for (int k = 0; k < godInfo.statUpgrades.Count; k++)
		{
			upgradeBars[k].UpdateBar(godInfo);
		}
		// The reset price is 250 per point spent on this god. For example, 4 spent points cost
		// 1000, and 0 spent points cost 0.
		resetShrinePointsCost = Singleton<GodsManager>.Instance.GetTotalPointsSpentOnUpgrades(godInfo.godID) * 250;
		resetPointsCostText.text = resetShrinePointsCost.ToString("0");
		resetPointsButton.color = ((!Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(resetShrinePointsCost)) ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor);
		int unusedUpgradePointsOfGod = Singleton<GodsManager>.Instance.GetUnusedUpgradePointsOfGod(godInfo.godID);
		pointsLeftText.text = LocalizationManager.Localize("GodShrinesMenuShrinePointsLeft").Replace("{x}", "<size=30>" + unusedUpgradePointsOfGod.ToString("0") + "</size>");
		ascendancyStatBonusesText.text = "";
		for (int l = 0; l < godInfo.statUpgrades.Count; l++)
		{
			StatInfo stat = godInfo.statUpgrades[l].stat;
			float totalAscendancyStatBonus = Singleton<GodsManager>.Instance.GetTotalAscendancyStatBonus(godInfo.godID, stat.statID);
			string sign = (godInfo.statUpgrades[l].negativeStat ? "-" : "+");
			// Lists only stats with a nonzero ascendancy bonus, so an empty text means no stat has
			// a bonus yet.
			if (totalAscendancyStatBonus > 0f || totalAscendancyStatBonus < 0f)
			{
				ascendancyStatBonusesText.text += $"<size=24>{sign}{totalAscendancyStatBonus}</size> {stat.GetName()}\n";
			}
		}
		bonusesMultiplierText.text = LocalizationManager.Localize("GodShrinesMenuBonusesMultiplier") + "\nx" + Singleton<GodsManager>.Instance.GetGodBonusesMultiplier(godInfo.godID).ToString();
		// The plus-upgrade button is hidden at the max level, so its cost lookups below run only
		// while another level exists.
		if (Singleton<GodsManager>.Instance.IsGodAtMaxPlusUpgrade(godInfo.godID))
		{
			plusUpgradeButton.SetActive(value: false);
		}
		else
		{
			plusUpgradeButton.SetActive(value: true);
			// Shows the level that would be bought. For example, a god at +2 shows "+3".
			int nextPlusUpgrade = Singleton<GodsManager>.Instance.GetGodPlusUpgrade(godInfo.godID) + 1;
			plusUpgradeButtonText.text = LocalizationManager.Localize("GodShrinesMenuPlusOneThisGodShrine").Replace("{+1}", $"+{nextPlusUpgrade}");
			plusUpgradeButtonImage.color = ((!godInfo.CanAffordPlusUpgradeCosts()) ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor);
			GodPlusUpgradeCost currentPlusUpgradeCost = godInfo.GetCurrentPlusUpgradeCost();
			plusUpgradeCurrencyCostText.text = currentPlusUpgradeCost.currencyCost.ToString("0");
			int ownedMaterialCount = Singleton<SaveFile>.Instance.inventory.GetTotalAmountOfMaterial(currentPlusUpgradeCost.material.itemID);
			string cappedMark = "";
			// Caps the owned count at 999 and adds a plus sign. For example, 1500 owned against a
			// cost of 20 shows "999+/20".
			if (ownedMaterialCount > 999)
			{
				ownedMaterialCount = 999;
				cappedMark = "+";
			}
			plusUpgradeMaterialCostText.text = $"{ownedMaterialCount}{cappedMark}/{currentPlusUpgradeCost.materialAmount}";
			plusUpgradeCurrencyCostText.color = (godInfo.CanAffordPlusUpgradeCurrencyCost() ? Singleton<MenuManager>.Instance.currencyColor : Color.red);
			plusUpgradeMaterialCostText.color = ((!godInfo.CanAffordPlusUpgradeMaterialCost()) ? Color.red : Color.white);
			plusUpgradeMaterialIcon.sprite = currentPlusUpgradeCost.material.itemIcon;
			plusUpgradeMaterialCostIconButton.InitializeButton(currentPlusUpgradeCost.material);
		}
		GodAbilityInfo godAbility = godInfo.godAbility;
		godAbilityIconImage.sprite = godAbility.abilityIcon;
		godAbilityNameText.text = godAbility.GetName().ToUpper();
		godAbilityDescriptionText.text = godAbility.GetDescription();
		// While the ability can be equipped, the text shows its delay and how to gain favor.
		// Otherwise it shows the requirement, the god's name at level 50, in red.
		if (Singleton<GodsManager>.Instance.CanEquipGodAbility(godAbility.abilityID))
		{
			godAbilityDelayText.color = new Color(0.54f, 0.93f, 1f, 1f);
			int godAbilityMaxPower = Singleton<GodsManager>.Instance.GetGodAbilityMaxPower(godInfo.godID);
			godAbilityDelayText.text = LocalizationManager.Localize("DescriptionMenuAbilityInfoDelay") + "\n" + LocalizationManager.Localize("DescriptionMenuAbilityInfoDelaySeconds").Replace("{x}", godAbilityMaxPower.ToString("0")) + "\n";
			godAbilityDelayText.text += "\n" + LocalizationManager.Localize("GodSpeedUpAbilityDelay") + "\n";
			godAbilityDelayText.text += godAbility.god.GetHowToGainFavor();
		}
		else
		{
			godAbilityDelayText.color = Color.red;
			godAbilityDelayText.text = LocalizationManager.Localize("DescriptionMenuAbilityInfoRequires") + "\n";
			godAbilityDelayText.text += godAbility.god.GetDisplayName() + " Lv 50";
		}
		// The bonus block shows only when the bonus is above 1. Otherwise it is cleared so an
		// earlier god's text does not remain.
		if (Singleton<GodsManager>.Instance.GetGodAbilityBonus(godInfo.godID) > 1f)
		{
			godAbilityBonusText.text = LocalizationManager.Localize("GodShrinesMenuGodAbilityBonus");
			godAbilityBonusText.text += "\n<size=30>" + Singleton<GodsManager>.Instance.GetGodAbilityBonusString(godInfo.godID);
		}
		else
		{
			godAbilityBonusText.text = "";
		}
		// Each of the three favor buttons is tied to one fixed favor by position, so favorButtons
		// needs at least three entries.
		favorButtons[0].UpdateButton(GodShrinesFavor.IncreaseMonsterStrength);
		favorButtons[1].UpdateButton(GodShrinesFavor.GainBeastiaryKills);
		favorButtons[2].UpdateButton(GodShrinesFavor.ChangeRace);
		// Draws whichever character MenuManager holds, which the character arrow buttons change.
		characterDisplayPanel.UpdatePanel(Singleton<MenuManager>.Instance.GetCurrentCharacter());
	}

	/// <summary>
	/// Gives each world shrine the god at its own index. The loop runs over the shrine list, so
	/// that list must not be longer than godDatabaseList.
	/// </summary>
	public void UpdateGodShrines()
	{
		for (int i = 0; i < godShrineWorldObjects.Count; i++)
		{
			godShrineWorldObjects[i].UpdateShrine(Singleton<GodsManager>.Instance.godDatabaseList[i]);
		}
	}

	/// <summary>
	/// Cases 0 and 1 both show the upgrade screen. Case 2 shows the favor screen and clears the
	/// shrine highlight, since no single shrine applies there. Any other value changes nothing.
	/// </summary>
	private void EnableScreen(int screen)
	{
		switch (screen)
		{
		case 0:
		case 1:
			godUpgradeScreen.SetActive(value: true);
			godFavorScreen.SetActive(value: false);
			mainGodFavorButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
			break;
		case 2:
			godUpgradeScreen.SetActive(value: false);
			godFavorScreen.SetActive(value: true);
			DeselectAllGodShrineButtons();
			mainGodFavorButtonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
			break;
		}
	}

	/// <summary>
	/// Stores the index before highlighting, moving the camera and redrawing, because UpdateMenu
	/// reads currentGodShrineNumber. Choosing a shrine always returns to the upgrade screen.
	/// </summary>
	public void SelectGodShrine(int number)
	{
		currentGodShrineNumber = number;
		DeselectAllGodShrineButtons();
		godShrineButtons[currentGodShrineNumber].SetAsSelected();
		Singleton<MenuManager>.Instance.cameraController.ViewGodShrine(number);
		EnableScreen(1);
		UpdateMenu();
	}

	public void ButtonFavors()
	{
		EnableScreen(2);
		UpdateMenu();
	}

	public void DeselectAllGodShrineButtons()
	{
		for (int i = 0; i < godShrineButtons.Count; i++)
		{
			godShrineButtons[i].SetAsDeselected();
		}
	}

	/// <summary>
	/// Spends the points through GodsManager before UpdateMenu, so the bars, reset cost and points
	/// left reflect the new allocation.
	/// </summary>
	public void ButtonUpgrade(StatInfo statInfo, int amount)
	{
		Singleton<GodsManager>.Instance.PutPointsIntoStatUpgrade(Singleton<GodsManager>.Instance.godDatabaseList[currentGodShrineNumber].godID, statInfo.statID, amount);
		godShrineWorldObjects[currentGodShrineNumber].PlayUpgradeEffect();
		Singleton<AudioManager>.Instance.PlaySound("godshrinestatupgrade");
		UpdateMenu();
	}

	/// <summary>
	/// Resets the current god's points and charges the cost cached by the last UpdateMenu.
	/// </summary>
	public void ButtonResetPoints()
	{
		// A cost of 0 means no points are spent, so there is nothing to reset. Too little currency
		// also stops the reset before any state changes.
		if (resetShrinePointsCost <= 0 || !Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(resetShrinePointsCost))
		{
			return;
		}
		GodInfo godInfo = Singleton<GodsManager>.Instance.godDatabaseList[currentGodShrineNumber];
		Singleton<GodsManager>.Instance.ResetUpgradePoints(godInfo.godID);
		Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-resetShrinePointsCost);
		Singleton<AudioManager>.Instance.PlaySound("godshrinestatreset");
		UpdateMenu();
	}

	/// <summary>
	/// The two info tabs are exclusive: the active tab's button is green, the other is blue, and
	/// only the matching screen is shown.
	/// </summary>
	public void ButtonGoToUpgradeInfo()
	{
		upgradeInfoButtonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
		abilityInfoButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		godUpgradeInfoScreen.SetActive(value: true);
		godAbilityInfoScreen.SetActive(value: false);
	}

	public void ButtonGoToAbilityInfo()
	{
		upgradeInfoButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		abilityInfoButtonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
		godUpgradeInfoScreen.SetActive(value: false);
		godAbilityInfoScreen.SetActive(value: true);
	}

	public void ButtonGetAscendancyInfo()
	{
		Singleton<MenuManager>.Instance.descriptionMenu.ShowAscendancyDescription(Singleton<MenuManager>.Instance.GetCurrentCharacter());
	}

	/// <summary>
	/// Rechecks affordability here, because a red button can still be pressed.
	/// </summary>
	public void ButtonPlusUpgrade()
	{
		GodInfo godInfo = Singleton<GodsManager>.Instance.godDatabaseList[currentGodShrineNumber];
		if (!godInfo.CanAffordPlusUpgradeCosts())
		{
			Debug.Log("cant afford god upgrade");
			return;
		}
		GodPlusUpgradeCost currentPlusUpgradeCost = godInfo.GetCurrentPlusUpgradeCost();
		// Takes the material and currency for the current cost level before AddGodPlusUpgrade
		// raises the level, since the cost depends on that level.
		Singleton<SaveFile>.Instance.inventory.RemoveFromMaterialsInventory(currentPlusUpgradeCost.material.itemID, currentPlusUpgradeCost.materialAmount);
		Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-currentPlusUpgradeCost.currencyCost);
		Singleton<GodsManager>.Instance.AddGodPlusUpgrade(godInfo.godID);
		godShrineWorldObjects[currentGodShrineNumber].PlayPlusUpgradeEffect();
		Singleton<AudioManager>.Instance.PlaySound("godshrineplusupgrade");
		UpdateMenu();
		// Also refreshes the world shrine objects, because a plus upgrade changes god data that
		// UpdateGodShrines passes to them.
		UpdateGodShrines();
	}

	public void ButtonChangeCharacter()
	{
		Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
	}

	/// <summary>
	/// Finds the current character by characterID and steps forward, wrapping to the start. For
	/// example, in a roster of 3 the character at index 2 moves to index 0. If no ID matches,
	/// nextIndex stays 0 and the first character is chosen.
	/// </summary>
	public void ButtonNextCharacter()
	{
		int nextIndex = 0;
		for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
		{
			if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
			{
				nextIndex = i + 1;
			}
		}
		if (nextIndex >= Singleton<SaveFile>.Instance.characterRoster.Count)
		{
			nextIndex = 0;
		}
		Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[nextIndex]);
		UpdateMenu();
	}

	/// <summary>
	/// Steps backward with wrapping. For example, the character at index 0 moves to index Count -
	/// 1. If no ID matches, previousIndex stays 0, which is not below zero, so the first character
	/// is chosen.
	/// </summary>
	public void ButtonBackCharacter()
	{
		int previousIndex = 0;
		for (int i = 0; i < Singleton<SaveFile>.Instance.characterRoster.Count; i++)
		{
			if (Singleton<SaveFile>.Instance.characterRoster[i].characterID == Singleton<MenuManager>.Instance.GetCurrentCharacter().characterID)
			{
				previousIndex = i - 1;
			}
		}
		if (previousIndex < 0)
		{
			previousIndex = Singleton<SaveFile>.Instance.characterRoster.Count - 1;
		}
		Singleton<MenuManager>.Instance.SetCurrentCharacter(Singleton<SaveFile>.Instance.characterRoster[previousIndex]);
		UpdateMenu();
	}
}
