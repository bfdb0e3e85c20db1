/*
 * Runs the world-map dungeon menu through five tabs stored as lastMainButtonPressed: 0 dungeons, 1
 * second dungeons, 2 bosses, 3 second bosses, 4 postgame. Each tab method moves the camera,
 * records its index and calls UpdateMenu. UpdateMenu hides every button list, fills only the
 * current tab's buttons from the DungeonManager databases, recolors the tabs, sets which tabs are
 * visible and refreshes the featured icons and mist UI. Tab 1 is gated by the save file's
 * clearedTheMists flag. Until that flag is set, pressing tab 1 opens a mist panel that shows which
 * of five gods reached the required plus upgrade. ButtonClearTheMists plays the opening, and
 * ClearTheMists sets the flag and switches to tab 1.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonSelectMenu : MainMenu
{
	public override void TurnOnMenu()
	{
		// The flag is true only when arriving from GodsShrineMenu. It is passed to the camera move
		// made by the tab method below, and UpdateMenu clears it afterward, so only that first
		// move can teleport.
		this.shouldteleport = (Singleton<MenuManager>.Instance.GetLastMenuID() == "GodsShrineMenu");
		base.gameObject.SetActive(true);
		Singleton<GameplayManager>.Instance.ChangeEnvironmentLighting(Color.white, Color.black, Color.black);
		// There is no default case, so a stored value outside 0–4 calls no tab method and
		// UpdateMenu does not run.
		switch (this.lastMainButtonPressed)
		{
		case 0:
			this.ButtonViewDungeons();
			break;
		case 1:
			// If the mists are not cleared, this opens the mist panel instead of the tab and skips
			// UpdateMenu.
			this.ButtonViewDungeonsTwo();
			break;
		case 2:
			this.ButtonViewBosses();
			break;
		case 3:
			this.ButtonViewBossesTwo();
			break;
		case 4:
			this.ButtonViewPostgame();
			break;
		}
		// Runs after the tab switch, so it also closes a mist panel that case 1 just opened; the
		// menu therefore never opens with the panel up.
		this.mistPanel.SetActive(false);
		Singleton<TutorialManager>.Instance.StartTutorial("tut6worldmap");
		Singleton<MenuManager>.Instance.UpdateGodShrineTownButtons();
	}

	public void TurnOffMenu()
	{
		base.gameObject.SetActive(false);
	}

	private void UpdateMenu()
	{
		// Clearing the flag here means any later tab switch moves the camera normally instead of
		// teleporting.
		this.shouldteleport = false;
		// All five lists are hidden first; each button in the current tab then shows itself again
		// in UpdateButton, if its dungeon's prerequisite is met.
		for (int i = 0; i < this.dungeonSelectButtons.Count; i++)
		{
			this.dungeonSelectButtons[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < this.dungeonSelectButtons2.Count; i++)
		{
			this.dungeonSelectButtons2[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < this.bossDungeonSelectButtons.Count; i++)
		{
			this.bossDungeonSelectButtons[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < this.bossDungeonSelectButtons2.Count; i++)
		{
			this.bossDungeonSelectButtons2[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < this.postgameDungeonSelectButtons.Count; i++)
		{
			this.postgameDungeonSelectButtons[i].gameObject.SetActive(false);
		}
		switch (this.lastMainButtonPressed)
		{
		case 0:
			for (int i = 0; i < this.dungeonSelectButtons.Count; i++)
			{
				// Buttons map to database entries by index: button i of tab 0 shows
				// dungeonDatabase[i].
				this.dungeonSelectButtons[i].UpdateButton(Singleton<DungeonManager>.Instance.dungeonDatabase[i]);
			}
			break;
		case 1:
			for (int i = 0; i < this.dungeonSelectButtons2.Count; i++)
			{
				// Tab 1 is offset by 10, so second-list button 0 shows dungeonDatabase[10]. The
				// database needs at least Count + 10 entries.
				this.dungeonSelectButtons2[i].UpdateButton(Singleton<DungeonManager>.Instance.dungeonDatabase[i + 10]);
			}
			break;
		case 2:
			for (int i = 0; i < this.bossDungeonSelectButtons.Count; i++)
			{
				this.bossDungeonSelectButtons[i].UpdateButton(Singleton<DungeonManager>.Instance.bossDungeonDatabase[i]);
			}
			break;
		case 3:
			for (int i = 0; i < this.bossDungeonSelectButtons2.Count; i++)
			{
				// Boss tab 3 uses the same offset of 10 into bossDungeonDatabase that tab 1 uses
				// into dungeonDatabase.
				this.bossDungeonSelectButtons2[i].UpdateButton(Singleton<DungeonManager>.Instance.bossDungeonDatabase[i + 10]);
			}
			break;
		case 4:
			for (int i = 0; i < this.postgameDungeonSelectButtons.Count; i++)
			{
				this.postgameDungeonSelectButtons[i].UpdateButton(Singleton<DungeonManager>.Instance.postgameDungeonDatabase[i]);
			}
			break;
		}
		// Every tab is reset to blue before the current one is made green. lastMainButtonPressed
		// must therefore be a valid index into topButtonImages.
		for (int i = 0; i < this.topButtonImages.Count; i++)
		{
			this.topButtonImages[i].color = Singleton<MenuManager>.Instance.buttonBlueColor;
		}
		this.topButtonImages[this.lastMainButtonPressed].color = Singleton<MenuManager>.Instance.buttonGreenColor;
		this.displayFeaturedItemsButtonImage.color = (this.displayFeaturedItems ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor);
		// Each tab appears only once its gating dungeon ID has been cleared. The postgame tab
		// requires "bossDungeon10".
		this.dungeons2Button.SetActive(Singleton<DungeonManager>.Instance.HasDungeonBeenCleared("dungeon10"));
		this.bossesButton.SetActive(Singleton<DungeonManager>.Instance.HasDungeonBeenCleared("dungeon1"));
		this.bosses2Button.SetActive(Singleton<DungeonManager>.Instance.HasDungeonBeenCleared("dungeon11"));
		this.postgameButton.SetActive(Singleton<DungeonManager>.Instance.HasDungeonBeenCleared("bossDungeon10"));
		// This runs after the buttons are filled, because the featured icons read the dungeon each
		// button has just stored.
		this.UpdateFeaturedIcons();
		this.UpdateMistButton();
		this.UpdateMistPanel();
		// This check comes after the postgame button's cleared test, so disabling postgame content
		// always wins. If it were moved before that test, the test would show the button again.
		if (!Singleton<GameplayManager>.Instance.enablePostgameContent)
		{
			this.postgameButton.SetActive(false);
		}
	}

	/// <summary>
	/// All five lists are refreshed, hidden ones included, so switching tabs later shows icons that
	/// match the current toggle.
	/// </summary>
	private void UpdateFeaturedIcons()
	{
		for (int i = 0; i < this.dungeonSelectButtons.Count; i++)
		{
			this.dungeonSelectButtons[i].UpdateFeaturedItemIcons(this.displayFeaturedItems);
		}
		for (int i = 0; i < this.dungeonSelectButtons2.Count; i++)
		{
			this.dungeonSelectButtons2[i].UpdateFeaturedItemIcons(this.displayFeaturedItems);
		}
		for (int i = 0; i < this.bossDungeonSelectButtons.Count; i++)
		{
			this.bossDungeonSelectButtons[i].UpdateFeaturedItemIcons(this.displayFeaturedItems);
		}
		for (int i = 0; i < this.bossDungeonSelectButtons2.Count; i++)
		{
			this.bossDungeonSelectButtons2[i].UpdateFeaturedItemIcons(this.displayFeaturedItems);
		}
		for (int i = 0; i < this.postgameDungeonSelectButtons.Count; i++)
		{
			this.postgameDungeonSelectButtons[i].UpdateFeaturedItemIcons(this.displayFeaturedItems);
		}
	}

	private void UpdateMistButton()
	{
		// Once the mists are cleared, the mist button gives way to the normal icon and text of the
		// second dungeon tab.
		if (Singleton<SaveFile>.Instance.clearedTheMists)
		{
			this.mistButton.SetActive(false);
			this.dungeons2ButtonIcon.SetActive(true);
			this.dungeons2ButtonText.SetActive(true);
			return;
		}
		this.mistButton.SetActive(true);
		this.dungeons2ButtonIcon.SetActive(false);
		this.dungeons2ButtonText.SetActive(false);
		// Each crystal lights on its own when its god's plus upgrade reaches the threshold. With
		// the threshold at 5, a godwarfare level of 4 leaves crystal 0 off and a level of 5 turns
		// it on.
		this.mistButtonCrystals[0].SetActive(Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godwarfare") >= this.godPlusUpgradeRequiredForMists);
		this.mistButtonCrystals[1].SetActive(Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godknowledge") >= this.godPlusUpgradeRequiredForMists);
		this.mistButtonCrystals[2].SetActive(Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godprotection") >= this.godPlusUpgradeRequiredForMists);
		this.mistButtonCrystals[3].SetActive(Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godlife") >= this.godPlusUpgradeRequiredForMists);
		this.mistButtonCrystals[4].SetActive(Singleton<GodsManager>.Instance.GetGodPlusUpgrade("goddeath") >= this.godPlusUpgradeRequiredForMists);
		// The complete sprite appears only when all gods meet the threshold, the same test that
		// CanClearTheMists uses.
		this.mistButtonImage.sprite = (Singleton<GodsManager>.Instance.AreAllGodsAtPlusUpgrade(this.godPlusUpgradeRequiredForMists) ? this.mistButtonComplete : this.mistButtonIncomplete);
	}

	private void UpdateMistPanel()
	{
		// After clearing, the panel is never reopened by ButtonViewDungeonsTwo, so its colors are
		// left as they are.
		if (Singleton<SaveFile>.Instance.clearedTheMists)
		{
			return;
		}
		bool warfareReached = Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godwarfare") >= this.godPlusUpgradeRequiredForMists;
		bool knowledgeReached = Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godknowledge") >= this.godPlusUpgradeRequiredForMists;
		bool protectionReached = Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godprotection") >= this.godPlusUpgradeRequiredForMists;
		bool lifeReached = Singleton<GodsManager>.Instance.GetGodPlusUpgrade("godlife") >= this.godPlusUpgradeRequiredForMists;
		bool deathReached = Singleton<GodsManager>.Instance.GetGodPlusUpgrade("goddeath") >= this.godPlusUpgradeRequiredForMists;
		// lifeAndDeathReached needs life and death, and warfareKnowledgeAndProtectionReached needs warfare, knowledge and protection.
		bool lifeAndDeathReached = lifeReached && deathReached;
		bool warfareKnowledgeAndProtectionReached = warfareReached && knowledgeReached && protectionReached;
		// Index order in these panel lists is death, life, warfare, protection, knowledge. The big
		// crystals use the transparent colors, while icons, texts and tiny crystals use the solid
		// ones.
		this.mistPanelBigCrystals[0].color = (deathReached ? this.mistPanelTransparentGreenCrystalColor : this.mistPanelTransparentRedCrystalColor);
		this.mistPanelBigCrystals[1].color = (lifeReached ? this.mistPanelTransparentGreenCrystalColor : this.mistPanelTransparentRedCrystalColor);
		this.mistPanelBigCrystals[2].color = (warfareReached ? this.mistPanelTransparentGreenCrystalColor : this.mistPanelTransparentRedCrystalColor);
		this.mistPanelBigCrystals[3].color = (protectionReached ? this.mistPanelTransparentGreenCrystalColor : this.mistPanelTransparentRedCrystalColor);
		this.mistPanelBigCrystals[4].color = (knowledgeReached ? this.mistPanelTransparentGreenCrystalColor : this.mistPanelTransparentRedCrystalColor);
		this.mistPanelGodIcons[0].color = (deathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodIcons[1].color = (lifeReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodIcons[2].color = (warfareReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodIcons[3].color = (protectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodIcons[4].color = (knowledgeReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodPlusTexts[0].color = (deathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodPlusTexts[1].color = (lifeReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodPlusTexts[2].color = (warfareReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodPlusTexts[3].color = (protectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelGodPlusTexts[4].color = (knowledgeReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		// The first two top crystals follow death and life separately; the other five turn green
		// only when both are reached.
		this.mistPanelTopTinyCrystals[0].color = (deathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[1].color = (lifeReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[2].color = (lifeAndDeathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[3].color = (lifeAndDeathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[4].color = (lifeAndDeathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[5].color = (lifeAndDeathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelTopTinyCrystals[6].color = (lifeAndDeathReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		// Bottom crystal 2 needs warfare and protection, crystal 3 needs protection and knowledge,
		// and the rest need all three. For example, warfare and protection reached without
		// knowledge turns only crystal 2 green.
		this.mistPanelBottomTinyCrystals[0].color = (warfareKnowledgeAndProtectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelBottomTinyCrystals[1].color = (warfareKnowledgeAndProtectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelBottomTinyCrystals[2].color = ((warfareReached && protectionReached) ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelBottomTinyCrystals[3].color = ((protectionReached && knowledgeReached) ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelBottomTinyCrystals[4].color = (warfareKnowledgeAndProtectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
		this.mistPanelBottomTinyCrystals[5].color = (warfareKnowledgeAndProtectionReached ? this.mistPanelGreenCrystalColor : this.mistPanelRedCrystalColor);
	}

	private bool CanClearTheMists()
	{
		return Singleton<GodsManager>.Instance.AreAllGodsAtPlusUpgrade(this.godPlusUpgradeRequiredForMists);
	}

	public void ClearTheMists()
	{
		// The flag must be set before ButtonViewDungeonsTwo runs below; otherwise that call would
		// reopen the mist panel instead of showing tab 1.
		Singleton<SaveFile>.Instance.clearedTheMists = true;
		this.mistPanel.SetActive(false);
		this.mistButton.SetActive(false);
		this.dungeons2ButtonIcon.SetActive(true);
		this.dungeons2ButtonText.SetActive(true);
		this.ButtonViewDungeonsTwo();
		// Button mapping is restored after the panel closes, as ButtonTurnOffMistPanel does.
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
		Singleton<AchievementManager>.Instance.CompleteAchievement("OpenTheMists");
	}

	public void ButtonViewDungeons()
	{
		Singleton<CameraController>.Instance.ViewNewLocation(this.worldMapCameraTarget, this.shouldteleport);
		this.lastMainButtonPressed = 0;
		this.UpdateMenu();
	}

	public void ButtonViewDungeonsTwo()
	{
		// Until the mists are cleared, this tab opens the mist panel and leaves the camera, the
		// tab index and the lists untouched.
		if (!Singleton<SaveFile>.Instance.clearedTheMists)
		{
			this.ButtonTurnOnMistPanel();
			return;
		}
		Singleton<CameraController>.Instance.ViewNewLocation(this.worldMapTwoCameraTarget, this.shouldteleport);
		this.lastMainButtonPressed = 1;
		this.UpdateMenu();
	}

	private void ButtonTurnOnMistPanel()
	{
		// Shown again each time because ButtonClearTheMists hides it once the opening starts.
		this.clearMistsButton.SetActive(true);
		this.mistPanel.SetActive(true);
	}

	public void ButtonTurnOffMistPanel()
	{
		this.mistPanel.SetActive(false);
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	public void ButtonViewBosses()
	{
		Singleton<CameraController>.Instance.ViewNewLocation(this.worldMapCameraTarget, this.shouldteleport);
		this.lastMainButtonPressed = 2;
		this.UpdateMenu();
	}

	public void ButtonViewBossesTwo()
	{
		Singleton<CameraController>.Instance.ViewNewLocation(this.worldMapTwoCameraTarget, this.shouldteleport);
		this.lastMainButtonPressed = 3;
		this.UpdateMenu();
	}

	public void ButtonViewPostgame()
	{
		// The postgame tutorial is requested every time this tab is viewed.
		Singleton<TutorialManager>.Instance.StartTutorial("tutendlessdungeon");
		Singleton<CameraController>.Instance.ViewNewLocation(this.postGameCameraTarget, this.shouldteleport);
		this.lastMainButtonPressed = 4;
		this.UpdateMenu();
	}

	public void ButtonDisplayFeaturedItems()
	{
		// Only the featured icons and the toggle color refresh here; the rest of the menu is left
		// as it is.
		this.displayFeaturedItems = !this.displayFeaturedItems;
		this.displayFeaturedItemsButtonImage.color = (this.displayFeaturedItems ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor);
		this.UpdateFeaturedIcons();
	}

	public void ButtonClearTheMists()
	{
		// Nothing happens unless every god meets the plus-upgrade threshold.
		if (!this.CanClearTheMists())
		{
			return;
		}
		this.clearMistsButton.SetActive(false);
		// Starts the "open" state on layer 0 from normalized time 0, so the animation always plays
		// from the beginning.
		this.mistPanelAnimator.Play("open", 0, 0f);
		Singleton<AudioManager>.Instance.PlaySound("mistgateopen", 1f);
	}

	public void SelectDungeon(DungeonInfo dungeon)
	{
		// The viewed dungeon and the current dungeon are both set before navigating, so
		// DungeonViewMenu opens with them already in place.
		Singleton<MenuManager>.Instance.dungeonViewMenu.SetDungeonToView(dungeon);
		Singleton<DungeonManager>.Instance.SetCurrentDungeon(dungeon);
		Singleton<MenuManager>.Instance.GoToMenu("DungeonViewMenu", 0);
	}

	public void SetLastMainButtonPress(int i)
	{
		// Only stores the tab index, with no refresh; it takes effect at the next TurnOnMenu,
		// where values 0–4 select a tab.
		this.lastMainButtonPressed = i;
	}

	public List<DungeonSelectButton> dungeonSelectButtons;

	public List<DungeonSelectButton> dungeonSelectButtons2;

	public List<DungeonSelectButton> bossDungeonSelectButtons;

	public List<DungeonSelectButton> bossDungeonSelectButtons2;

	public List<DungeonSelectButton> postgameDungeonSelectButtons;

	/// <summary>
	/// The current tab, 0–4. It also indexes topButtonImages.
	/// </summary>
	private int lastMainButtonPressed;

	private bool displayFeaturedItems;

	public List<Image> topButtonImages;

	public Image displayFeaturedItemsButtonImage;

	public Transform worldMapCameraTarget;

	public Transform worldMapTwoCameraTarget;

	public Transform postGameCameraTarget;

	public GameObject dungeons2Button;

	public GameObject bossesButton;

	public GameObject bosses2Button;

	public GameObject postgameButton;

	/// <summary>
	/// True only between entering from the shrine menu and the next UpdateMenu.
	/// </summary>
	private bool shouldteleport;

	public GameObject mistButton;

	public GameObject dungeons2ButtonText;

	public GameObject dungeons2ButtonIcon;

	public Image mistButtonImage;

	public Sprite mistButtonIncomplete;

	public Sprite mistButtonComplete;

	public List<GameObject> mistButtonCrystals;

	public GameObject mistPanel;

	public GameObject clearMistsButton;

	public List<Image> mistPanelBigCrystals;

	public List<Image> mistPanelGodIcons;

	public List<TextMeshProUGUI> mistPanelGodPlusTexts;

	public List<Image> mistPanelTopTinyCrystals;

	public List<Image> mistPanelBottomTinyCrystals;

	public Color mistPanelGreenCrystalColor;

	public Color mistPanelTransparentGreenCrystalColor;

	public Color mistPanelRedCrystalColor;

	public Color mistPanelTransparentRedCrystalColor;

	public Animator mistPanelAnimator;

	/// <summary>
	/// Private and not serialized, so this threshold stays 5 and cannot be changed in the
	/// Inspector. It is shared by the mist button, the mist panel and the clear check.
	/// </summary>
	private int godPlusUpgradeRequiredForMists = 5;
}
