/*
 * Map button for one location. It draws the location's sprite and level and shows an upgrade badge
 * when an upgrade is affordable. On press it forwards the location to the home or shopping
 * district menu and marks itself selected. Hover glow, deselection and the build effect are driven
 * by separate calls.
 */
using TMPro;
using UnityEngine;

public class MapLocationButton : MonoBehaviour
{
	public LocationInfo locationInfo;

	public TextMeshProUGUI locationNameText;

	public Renderer locationIcon;

	public Animator locationIconGlowAnimator;

	public Renderer locationIconGlow;

	public bool homeMenuButton;

	public GameObject selectedObject;

	public GameObject selectedButtonObject;

	public GameObject upgradeCloudParticle;

	public GameObject upgradeNotification;

	private void Start()
	{
		UpdateLocation();
	}

	public void UpdateLocation()
	{
		// The level indexes locationSprites directly, so the list needs one sprite per level from
		// 0, such as five sprites for a location with four upgrade cost entries.
		int levelOfLocation = Singleton<TownManager>.Instance.GetLevelOfLocation(locationInfo);
		locationNameText.text = "";
		if (levelOfLocation > 0)
		{
			locationNameText.text = "\n Lv " + levelOfLocation;
		}
		locationIcon.material.mainTexture = locationInfo.locationSprites[levelOfLocation].texture;
		locationIconGlow.material.mainTexture = locationInfo.locationSprites[levelOfLocation].texture;
		locationIconGlow.gameObject.SetActive(false);
		// The badge needs the level below the number of cost entries as well as TownManager's
		// affordability check; the && skips that check at max level.
		upgradeNotification.SetActive(Singleton<TownManager>.Instance.GetLevelOfLocation(locationInfo) < locationInfo.locationUpgradeCosts.Count && Singleton<TownManager>.Instance.HasEnoughToUpgradeLocation(locationInfo));
	}

	public void ButtonPress()
	{
		if (homeMenuButton)
		{
			Singleton<MenuManager>.Instance.homeMenu.ButtonSelectLocation(locationInfo);
		}
		else
		{
			Singleton<MenuManager>.Instance.shoppingDistrictMenu.ButtonSelectLocation(locationInfo);
		}
		SetAsSelected();
	}

	public void ButtonPressOn()
	{
		locationIconGlow.gameObject.SetActive(true);
		// Restarts the glow animation from time 0 on each hover.
		locationIconGlowAnimator.Play("glow", 0, 0f);
		Singleton<AudioManager>.Instance.PlaySound("menuselect", 1f);
	}

	private void SetAsSelected()
	{
		selectedObject.SetActive(true);
		selectedButtonObject.SetActive(true);
	}

	public void SetAsDeselected()
	{
		selectedObject.SetActive(false);
		selectedButtonObject.SetActive(false);
		locationIconGlow.gameObject.SetActive(false);
	}

	public void UpgradeLocationEffect()
	{
		// Deactivating before activating makes an already active particle object go through
		// activation again.
		upgradeCloudParticle.SetActive(false);
		upgradeCloudParticle.SetActive(true);
		Singleton<MenuManager>.Instance.cameraController.ShakeCamera();
		Singleton<AudioManager>.Instance.PlaySound("buildbuilding", 1f);
	}

	public void TurnOffEffects()
	{
		upgradeCloudParticle.SetActive(false);
	}
}
