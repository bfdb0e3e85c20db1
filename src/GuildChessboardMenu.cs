/*
 * Runs the guild upgrade board, a grid of buttons matched by position with GuildManager's
 * guildUpgradeDatabaseList. Each open selects firstUpgradeButton. UpdateMenu then refreshes every
 * button, the points left, the reset cost and the selected upgrade's text and button colors. An
 * upgrade can take points only when it has no requirements or an orthogonal neighbour already
 * holds a point, which CanUpgradeButton finds through the grid coordinates that each button
 * computes for itself. The upgrade and reset handlers change GuildManager state, recompute guild
 * member stats and redraw.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuildChessboardMenu : MainMenu
{
	public GuildChessboardUpgradeButton firstUpgradeButton;
	public List<GuildChessboardUpgradeButton> upgradeButtons;
	public TextMeshProUGUI pointsLeftText;
	public TextMeshProUGUI resetPointsCostText;
	public TextMeshProUGUI selectedUpgradeText;
	public GameObject upgradeButton;
	public Image upgradeButtonImage;
	public Image resetButtonImage;
	public GuildCard guildCard;
	/// <summary>
	/// The selected button. UpdateMenu relies on it being set, which TurnOnMenu does before its
	/// first call.
	/// </summary>
	private GuildChessboardUpgradeButton currentUpgradeButton;
	/// <summary>
	/// Cached by UpdateMenu and read by HasEnoughToReset and ButtonReset.
	/// </summary>
	private int resetPointsCost;

	public override void TurnOnMenu()
	{
		gameObject.SetActive(value: true);
		currentUpgradeButton = firstUpgradeButton;
		guildCard.UpdateGuildCard();
		UpdateMenu();
	}

	public void TurnOffMenu()
	{
		gameObject.SetActive(value: false);
	}

	private void UpdateMenu()
	{
		// Each button computes its grid coordinates during UpdateButton, so neighbour lookups use
		// the coordinates from the last refresh of each button.
		for (int i = 0; i < upgradeButtons.Count; i++)
		{
			upgradeButtons[i].UpdateButton(Singleton<GuildManager>.Instance.guildUpgradeDatabaseList[i]);
		}
		int unspentGuildUpgradePoints = Singleton<GuildManager>.Instance.GetUnspentGuildUpgradePoints();
		pointsLeftText.text = LocalizationManager.Localize("GuildBoardMenuPointsLeft") + " " + unspentGuildUpgradePoints.ToString("0");
		pointsLeftText.color = ((unspentGuildUpgradePoints > 0) ? Color.green : Color.red);
		// The reset price is 250 per spent point. For example, 6 spent points cost 1500.
		resetPointsCost = Singleton<GuildManager>.Instance.GetSpentGuildUpgradePoints() * 250;
		resetPointsCostText.text = resetPointsCost.ToString("0");
		DeselectAllUpgradeButtons();
		currentUpgradeButton.SetAsSelected();
		GuildUpgradeInfo guildUpgrade = currentUpgradeButton.GetGuildUpgrade();
		bool canUpgrade = CanUpgradeButton(currentUpgradeButton);
		string nameColorTag = (canUpgrade ? "<color=green>" : "<color=red>");
		selectedUpgradeText.text = nameColorTag + guildUpgrade.GetName() + "</color>";
		selectedUpgradeText.text += "\n\n" + guildUpgrade.GetDescription();
		int pointsInGuildUpgrade = Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(guildUpgrade);
		// The point count turns green once the upgrade is full.
		string pointsColorTag = ((pointsInGuildUpgrade >= guildUpgrade.totalPoints) ? "<color=green>" : "<color=white>");
		selectedUpgradeText.text += "\n\n" + LocalizationManager.Localize("GuildBoardMenuPointsAllocated") + "\n" + pointsColorTag + pointsInGuildUpgrade.ToString("0") + " / " + guildUpgrade.totalPoints.ToString("0") + "</color>";
		if (!canUpgrade)
		{
			selectedUpgradeText.text += "\n\n<color=red>" + LocalizationManager.Localize("GuildBoardMenuUnlockAdjacentFirst");
		}
		// The no-points warning appears only while the upgrade can still take points.
		if (!HasPointsToSpend() && pointsInGuildUpgrade < guildUpgrade.totalPoints)
		{
			selectedUpgradeText.text += "\n\n<color=red>" + LocalizationManager.Localize("GuildBoardMenuNoPointsLeft");
		}
		// Hidden once the upgrade is full, since no more points can go in.
		upgradeButton.SetActive(pointsInGuildUpgrade < guildUpgrade.totalPoints);
		upgradeButtonImage.color = ((canUpgrade && HasPointsToSpend()) ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor);
		resetButtonImage.color = ((!HasEnoughToReset()) ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor);
		resetPointsCostText.color = (HasEnoughToReset() ? Color.yellow : Color.red);
	}

	private void DeselectAllUpgradeButtons()
	{
		foreach (GuildChessboardUpgradeButton upgradeButton in upgradeButtons)
		{
			upgradeButton.SetAsDeselected();
		}
	}

	public void SelectUpgrade(GuildChessboardUpgradeButton upgradeButton)
	{
		DeselectAllUpgradeButtons();
		upgradeButton.SetAsSelected();
		currentUpgradeButton = upgradeButton;
		UpdateMenu();
	}

	public bool HasPointsToSpend()
	{
		return Singleton<GuildManager>.Instance.GetUnspentGuildUpgradePoints() > 0;
	}

	/// <summary>
	/// Diagonal neighbours don't count. For example, a button at (3,2) checks (3,3), (3,1), (2,2)
	/// and (4,2). Any one of them holding at least one point is enough. Missing neighbours at the
	/// grid edge return null and are skipped.
	/// </summary>
	public bool CanUpgradeButton(GuildChessboardUpgradeButton upgradeButton)
	{
		if (upgradeButton.noRequirements)
		{
			return true;
		}
		bool result = false;
		int xCoord = upgradeButton.GetXCoord();
		int yCoord = upgradeButton.GetYCoord();
		GuildChessboardUpgradeButton nextRowButton = GetButtonWithCoordinates(xCoord, yCoord + 1);
		GuildChessboardUpgradeButton previousRowButton = GetButtonWithCoordinates(xCoord, yCoord - 1);
		GuildChessboardUpgradeButton previousColumnButton = GetButtonWithCoordinates(xCoord - 1, yCoord);
		GuildChessboardUpgradeButton nextColumnButton = GetButtonWithCoordinates(xCoord + 1, yCoord);
		if (nextRowButton != null && Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(nextRowButton.GetGuildUpgrade()) > 0)
		{
			result = true;
		}
		if (previousRowButton != null && Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(previousRowButton.GetGuildUpgrade()) > 0)
		{
			result = true;
		}
		if (previousColumnButton != null && Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(previousColumnButton.GetGuildUpgrade()) > 0)
		{
			result = true;
		}
		if (nextColumnButton != null && Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(nextColumnButton.GetGuildUpgrade()) > 0)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Linear scan that returns the first button at the given coordinates, or null if none is
	/// there.
	/// </summary>
	public GuildChessboardUpgradeButton GetButtonWithCoordinates(int xCoord, int yCoord)
	{
		for (int i = 0; i < upgradeButtons.Count; i++)
		{
			if (upgradeButtons[i].GetXCoord() == xCoord && upgradeButtons[i].GetYCoord() == yCoord)
			{
				return upgradeButtons[i];
			}
		}
		return null;
	}

	/// <summary>
	/// With a cost of 0, this is true even at zero currency.
	/// </summary>
	private bool HasEnoughToReset()
	{
		return Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= resetPointsCost;
	}

	/// <summary>
	/// Repeats the checks that only color the button, so a red button does nothing when pressed.
	/// Each press adds one allocation through AllocateBuildUpgrade.
	/// </summary>
	public void ButtonUpgrade()
	{
		if (!CanUpgradeButton(currentUpgradeButton) || Singleton<GuildManager>.Instance.GetUnspentGuildUpgradePoints() <= 0)
		{
			return;
		}
		GuildUpgradeInfo guildUpgrade = currentUpgradeButton.GetGuildUpgrade();
		if (Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(guildUpgrade) < guildUpgrade.totalPoints)
		{
			Singleton<GuildManager>.Instance.AllocateBuildUpgrade(guildUpgrade);
			Singleton<AudioManager>.Instance.PlaySound("equipupgrade1");
			currentUpgradeButton.ActivateUpgradeEffect();
			Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();
			// The shop stock upgrade also restocks the town right away, so its effect shows
			// without waiting for another restock.
			if (guildUpgrade.upgradeID == "shopstock")
			{
				Singleton<TownManager>.Instance.RestockTown();
			}
			UpdateMenu();
		}
	}

	/// <summary>
	/// Charges the cached cost, refreshes the currency panel, clears every guild upgrade, then
	/// recomputes member stats and redraws.
	/// </summary>
	public void ButtonReset()
	{
		if (HasEnoughToReset())
		{
			Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-resetPointsCost);
			Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(showDungeonCurrency: false);
			Singleton<GuildManager>.Instance.ResetAllGuildUpgradePoints();
			Singleton<AudioManager>.Instance.PlaySound("buy");
			Singleton<GuildManager>.Instance.UpdateStatsOfAllGuildMembers();
			UpdateMenu();
		}
	}
}
