/*
 * One cell of the guild upgrade board. It derives its grid position from its place among its
 * siblings and shows its upgrade's icon and point count. Its color shows whether it is reachable
 * (blue or red) or already has points (green). A press forwards to the menu, which selects it and
 * redraws.
 */
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GuildChessboardUpgradeButton : MonoBehaviour
{
	public Image buttonImage;
	public Image upgradeIconImage;
	public TextMeshProUGUI upgradesAllocatedText;
	public GameObject buttonHighlight;
	public GameObject starIcon;
	public GameObject upgradeEffect;
	[Space]
	public bool noRequirements;
	private GuildUpgradeInfo guildUpgradeOnButton;
	private int xCoord;
	private int yCoord;

	public void UpdateButton(GuildUpgradeInfo guildUpgrade)
	{
		// Row width is 7, and coordinates start at 1. For example, sibling index 9 gives x = 10,
		// which wraps to x = 3 in row y = 2.
		xCoord = base.transform.GetSiblingIndex() + 1;
		yCoord = 1;
		int gridWidth = 7;
		while (xCoord > gridWidth)
		{
			xCoord -= gridWidth;
			yCoord++;
		}
		guildUpgradeOnButton = guildUpgrade;
		upgradeIconImage.sprite = guildUpgrade.upgradeIcon;
		int pointsInGuildUpgrade = Singleton<GuildManager>.Instance.GetPointsInGuildUpgrade(guildUpgrade);
		// Grey shows an empty upgrade, white a partly filled one. When the upgrade is full, the
		// count drops its color tag and the whole text turns green.
		string pointsLabel = "<color=grey>";
		if (pointsInGuildUpgrade > 0)
		{
			pointsLabel = "<color=white>";
		}
		pointsLabel = pointsLabel + pointsInGuildUpgrade.ToString("0") + "</color>";
		upgradesAllocatedText.color = Color.white;
		if (pointsInGuildUpgrade >= guildUpgrade.totalPoints)
		{
			pointsLabel = pointsInGuildUpgrade.ToString("0");
			upgradesAllocatedText.color = Color.green;
		}
		upgradesAllocatedText.text = pointsLabel + "/" + guildUpgrade.totalPoints.ToString("0");
		starIcon.SetActive(pointsInGuildUpgrade >= guildUpgrade.totalPoints);
		if (noRequirements || Singleton<MenuManager>.Instance.guildChessboardMenu.CanUpgradeButton(this))
		{
			buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		}
		else
		{
			buttonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
		}
		// Any point turns the cell green and lights the icon, overriding the reachable or blocked
		// color set above.
		if (pointsInGuildUpgrade >= 1)
		{
			upgradeIconImage.color = Color.white;
			buttonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
		}
		else
		{
			upgradeIconImage.color = Color.black;
		}
	}

	public void SetAsSelected()
	{
		buttonHighlight.SetActive(value: true);
	}

	public void SetAsDeselected()
	{
		buttonHighlight.SetActive(value: false);
	}

	public void ActivateUpgradeEffect()
	{
		upgradeEffect.SetActive(value: true);
	}

	public int GetXCoord()
	{
		return xCoord;
	}

	public int GetYCoord()
	{
		return yCoord;
	}

	public GuildUpgradeInfo GetGuildUpgrade()
	{
		return guildUpgradeOnButton;
	}

	public void ButtonPress()
	{
		Singleton<MenuManager>.Instance.guildChessboardMenu.SelectUpgrade(this);
	}
}
