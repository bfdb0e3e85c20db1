/*
 * Drives the screen shown for one selected dungeon before play: picking parties, utility loadouts
 * and a god ability, browsing drops and monsters, buying back upgrade points, choosing an endless
 * or abyss floor, and starting either a live run or a timed expedition. SetDungeonToView must run
 * before TurnOnMenu, because TurnOnMenu builds the drop list, monster list and starting floor from
 * currentDungeonSelected. UpdateMenu then redraws every panel from that state, and nearly every
 * button handler changes one field and calls UpdateMenu again. Party choices live in the save
 * file's currentPartyIndices list, so they carry over between visits. Update polls once a second
 * to refresh the visible character cards.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeonViewMenu : MainMenu
{
	/// <summary>
	/// Only sets the one-time flag; repeated calls from TurnOnMenu return early and do nothing
	/// else.
	/// </summary>
	private void InitializeMenu()
	{
		if (this.hasInitializedAlready)
		{
			return;
		}
		this.hasInitializedAlready = true;
	}

	public override void TurnOnMenu()
	{
		base.TurnOnMenu();
		base.gameObject.SetActive(true);
		this.InitializeMenu();
		// Every roster character is restored to full life and barrier each time the menu opens.
		foreach (Character character in Singleton<SaveFile>.Instance.characterRoster)
		{
			character.SetLifeToFull();
			character.SetBarrierToFull();
		}
		this.TurnOffAllPanels();
		// Slot 0 is the value GetCurrentChangingLoadout reports until a utility loadout button
		// chooses another slot.
		this.currentChangingLoadout = 0;
		// The pending god ability starts as the one already equipped, so the select panel opens
		// showing the current choice.
		this.godAbilitySelected = Singleton<SaveFile>.Instance.godAbilityEquipped;
		// These three setup calls must come before UpdateMenu: it reads currentFloorChosen, pages
		// through dungeonViewItems using totalItemDropsPages, and expects the monster buttons to
		// be filled.
		this.SetUpStartingDungeonFloor();
		this.SetUpDroppableItemsList();
		this.SetUpMonstersList();
		// Panel 0 is the overview; this also highlights the first main button.
		this.ButtonGoToMenu(0);
		this.UpdateMenu();
		Singleton<TutorialManager>.Instance.StartTutorial("tut7dungeonstart");
		// The god ability button is shown only once god shrines are unlocked.
		this.godAbilitySelectButton.SetActive(Singleton<GodsManager>.Instance.AreGodShrinesUnlocked());
	}

	public void TurnOffMenu()
	{
		this.currentChangingLoadout = 0;
		base.gameObject.SetActive(false);
	}

	public override void GoBackOneStep()
	{
		// The else-if chain closes at most one overlay per call, checked in this order, and
		// base.GoBackOneStep runs whatever was closed.
		if (this.expeditionPanel.activeInHierarchy)
		{
			this.ButtonCloseExpeditionPanel();
		}
		else if (this.lootFilterMenu.gameObject.activeInHierarchy)
		{
			this.lootFilterMenu.TurnOffMenu();
		}
		else if (this.endlessDungeonFloorPanel.activeInHierarchy)
		{
			this.ButtonCloseEndlessDungeonFloorPanel();
		}
		base.GoBackOneStep();
	}

	public override void UpdateLayers()
	{
		// Layer 1 means only the base menu is open; any one of the sub panels or the loot filter
		// makes it layer 2. Update calls this every frame, so the value tracks whichever panels
		// are currently active.
		this.currentMenuLayer = 1;
		if (this.dungeonUpgradesPanel.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
		if (this.itemDropsPanel.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
		if (this.monstersPanel.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
		if (this.expeditionPanel.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
		if (this.lootFilterMenu.gameObject.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
		if (this.endlessDungeonFloorPanel.gameObject.activeInHierarchy)
		{
			this.currentMenuLayer = 2;
		}
	}

	private void Update()
	{
		this.UpdateLayers();
		// checkTimer accumulates frame time and is reset to 0 once it reaches a second, so at 60
		// frames per second the cards refresh about every 60 frames; any time past one second is
		// dropped, not carried over.
		this.checkTimer += Time.deltaTime;
		if (this.checkTimer >= 1f)
		{
			// Boss dungeons use the bossing card lists and other dungeons the dungeoning lists;
			// only cards on a panel that is active in the hierarchy are refreshed.
			if (!this.currentDungeonSelected.bossDungeon)
			{
				if (this.dungeonOverviewPanel.activeInHierarchy)
				{
					foreach (CharacterCard card in this.dungeoningPartyCardsOverview)
					{
						card.UpdateOnExpeditionPanel();
					}
				}
				if (this.partySetupPanel.activeInHierarchy)
				{
					foreach (CharacterCard card in this.dungeoningPartyCards)
					{
						card.UpdateOnExpeditionPanel();
					}
				}
			}
			else
			{
				if (this.dungeonOverviewPanel.activeInHierarchy)
				{
					foreach (CharacterCard card in this.bossingPartyCardsOverview)
					{
						card.UpdateOnExpeditionPanel();
					}
				}
				if (this.partySetupPanel.activeInHierarchy)
				{
					foreach (CharacterCard card in this.bossingPartyCards)
					{
						card.UpdateOnExpeditionPanel();
					}
				}
			}
			this.checkTimer = 0f;
		}
	}

	private void SetUpDroppableItemsList()
	{
		// Rebuilt from scratch on each TurnOnMenu, so drops from a previously viewed dungeon never
		// remain.
		this.dungeonViewItems = new List<ItemObject>();
		this.dungeonViewItems.Clear();
		foreach (DroppableItem droppableItem in this.currentDungeonSelected.itemDropList.droppableItems)
		{
			// Equipment drops become a generic piece of that equipment and materials are created
			// by item ID; drops of any other item type are not listed.
			if (droppableItem.itemInfo.itemType == ItemType.Equipment)
			{
				this.dungeonViewItems.Add(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(droppableItem.itemInfo as EquipItemInfo));
			}
			if (droppableItem.itemInfo.itemType == ItemType.Material)
			{
				this.dungeonViewItems.Add(Singleton<ItemDatabase>.Instance.CreateItem(droppableItem.itemInfo.itemID));
			}
		}
		// Unique legendary items are appended after the regular drops, so they always appear on
		// the last pages.
		if (this.currentDungeonSelected.itemDropList.uniqueLegendaryItems.Count > 0)
		{
			foreach (EquipItemInfo equipItemInfo in this.currentDungeonSelected.itemDropList.uniqueLegendaryItems)
			{
				this.dungeonViewItems.Add(Singleton<EquipMaker>.Instance.GenerateGenericSpecificEquip(equipItemInfo));
			}
		}
		// Page count is the item count divided by the button count, rounded up, with a minimum of
		// 1. For 13 items and 6 buttons the loop goes 13 to 7 (2 pages) and 7 to 1 (3 pages), then
		// stops; 0 items still gives 1 page.
		this.currentItemDropsPage = 1;
		int remainingItems = this.dungeonViewItems.Count;
		this.totalItemDropsPages = 1;
		int count = this.dungeonViewItemButtons.Count;
		while (remainingItems > count)
		{
			remainingItems -= count;
			this.totalItemDropsPages++;
		}
	}

	private void SetUpMonstersList()
	{
		// Every button is blanked first so buttons past the end of this dungeon's list stay empty.
		foreach (MonsterViewButton monsterViewButton in this.monsterViewButtons)
		{
			monsterViewButton.UpdateButton(null, 0);
		}
		List<MonsterInfo> list = new List<MonsterInfo>();
		// Regular monsters come first, then bosses; the combined count must not exceed
		// monsterViewButtons.Count or indexing fails.
		list.AddRange(this.currentDungeonSelected.monsters);
		list.AddRange(this.currentDungeonSelected.bossMonsters);
		for (int i = 0; i < list.Count; i++)
		{
			// Each button shows the monster and how many the guild has defeated, looked up by the
			// monster's ID.
			this.monsterViewButtons[i].UpdateButton(list[i], Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(list[i].GetID()));
		}
	}

	private void SetUpStartingDungeonFloor()
	{
		// Non-endless dungeons always start on floor 1.
		this.currentFloorChosen = 1;
		if (this.currentDungeonSelected.endlessDungeon)
		{
			// Picks the highest multiple of 10, up to 990, that the best endless floor has
			// reached. A best of 57 gives 50, a best of 9 leaves floor 1, and a best of 2000 still
			// stops at 990 because i ends at 99.
			for (int i = 1; i < 100; i++)
			{
				if (Singleton<SaveFile>.Instance.highestEndlessDungeonFloor >= i * 10)
				{
					this.currentFloorChosen = i * 10;
				}
			}
		}
	}

	public void UpdateMenu()
	{
		this.currentDungeonSelected.GetName();
		string dungeonID = this.currentDungeonSelected.dungeonID;
		// One PartyLoadout per entry in the saved party index list; normal dungeons read only the
		// first, boss dungeons read all of them.
		List<PartyLoadout> list = new List<PartyLoadout>();
		for (int i = 0; i < this.currentPartyIndexes.Count; i++)
		{
			list.Add(Singleton<SaveFile>.Instance.partyLoadouts[this.currentPartyIndexes[i]]);
		}
		int partyEP = 0;
		if (this.currentDungeonSelected.bossDungeon)
		{
			// For boss dungeons the character IDs of all chosen loadouts are flattened into one
			// list in loadout order. The card loop below indexes that list by card position, so it
			// must hold at least as many IDs as there are bossing cards.
			this.currentPartyCharacterIDs = new List<int>();
			for (int j = 0; j < list.Count; j++)
			{
				for (int k = 0; k < list[j].characterIDs.Count; k++)
				{
					this.currentPartyCharacterIDs.Add(list[j].characterIDs[k]);
				}
			}
			for (int l = 0; l < this.bossingPartyCards.Count; l++)
			{
				Character characterInRoster = Singleton<SaveFile>.Instance.GetCharacterInRoster(this.currentPartyCharacterIDs[l]);
				this.bossingPartyCards[l].InitializeCard(characterInRoster, l);
				this.bossingPartyCards[l].characterFaceDisplay.SetFaceMask(true);
				this.bossingPartyCards[l].UpdateCard();
				this.bossingPartyCardsOverview[l].InitializeCard(characterInRoster, l);
				this.bossingPartyCardsOverview[l].characterFaceDisplay.SetFaceMask(true);
				this.bossingPartyCardsOverview[l].UpdateCard();
				// Empty slots give a null character: the card is still initialised, but nothing is
				// added to the party EP.
				if (characterInRoster != null)
				{
					partyEP += characterInRoster.GetTotalExpeditionPoints();
				}
			}
			for (int m = 0; m < this.bossingPartyTexts.Count; m++)
			{
				// Index 0 is treated as no party and shown with the localized word for none; the
				// total shown is Count - 1 because slot 0 is not a real party. With 11 loadouts
				// and index 3 the label reads party 3 / 10.
				string partyLabel = this.currentPartyIndexes[m].ToString("0");
				if (this.currentPartyIndexes[m] <= 0)
				{
					partyLabel = LocalizationManager.Localize("WordNone");
				}
				this.bossingPartyTexts[m].text = LocalizationManager.Localize("RosterMenuPartyTitle") + " " + partyLabel + " / " + (Singleton<SaveFile>.Instance.partyLoadouts.Count - 1).ToString("0");
			}
		}
		else
		{
			this.currentPartyCharacterIDs = new List<int>();
			// Only the first party index is used here, and the card loop reads
			// list[0].characterIDs[i] directly, so that loadout needs at least as many IDs as
			// dungeoningPartyCards has cards.
			for (int n = 0; n < list[0].characterIDs.Count; n++)
			{
				this.currentPartyCharacterIDs.Add(list[0].characterIDs[n]);
			}
			for (int i = 0; i < this.dungeoningPartyCards.Count; i++)
			{
				Character characterInRoster = Singleton<SaveFile>.Instance.GetCharacterInRoster(list[0].characterIDs[i]);
				this.dungeoningPartyCards[i].InitializeCard(characterInRoster, i);
				this.dungeoningPartyCards[i].UpdateCard();
				this.dungeoningPartyCardsOverview[i].InitializeCard(characterInRoster, i);
				this.dungeoningPartyCardsOverview[i].UpdateCard();
				if (characterInRoster != null)
				{
					partyEP += characterInRoster.GetTotalExpeditionPoints();
				}
			}
			string partyLabel = this.currentPartyIndexes[0].ToString("0");
			if (this.currentPartyIndexes[0] <= 0)
			{
				partyLabel = LocalizationManager.Localize("WordNone");
			}
			this.dungeoningPartyText.text = LocalizationManager.Localize("RosterMenuPartyTitle") + " " + partyLabel + " / " + (Singleton<SaveFile>.Instance.partyLoadouts.Count - 1).ToString("0");
		}
		for (int i = 0; i < this.dungeonImageIcons.Count; i++)
		{
			this.dungeonImageIcons[i].sprite = this.currentDungeonSelected.dungeonIcon;
		}
		this.dungeonBackgroundImage.sprite = this.currentDungeonSelected.dungeonMenuBackground;
		this.dungeonBackgroundImage.color = this.currentDungeonSelected.dungeonMenuBackgroundColor;
		this.enterDungeonButtonIcon.sprite = this.currentDungeonSelected.dungeonIcon;
		this.dungeonNameText.text = this.currentDungeonSelected.GetName();
		int suggestedEP = this.currentDungeonSelected.GetSuggestedEP();
		// Green only when party EP is strictly above the suggestion; an exact match still shows
		// red.
		string epColorTag = (partyEP > suggestedEP) ? "<color=green>" : "<color=red>";
		string suggestedEPText = suggestedEP.ToString("n0");
		// The success chance is computed from the real numbers before the endless branch below
		// hides the suggested EP.
		this.dungeonSuccessChanceDisplay.UpdateDisplay(Singleton<ExpeditionManager>.Instance.GetExpeditionChance(partyEP, suggestedEP));
		// Endless dungeons hide the suggested EP behind grey question marks. Boss endless dungeons
		// take their floor from the abyss toggle; others show the floor chosen in the floor panel.
		if (this.currentDungeonSelected.endlessDungeon)
		{
			epColorTag = "<color=grey>";
			suggestedEPText = "???????";
			if (this.currentDungeonSelected.bossDungeon)
			{
				this.UpdateAbyssFloor();
			}
			else
			{
				this.dungeonSuccessChanceDisplay.UpdateCurrentFloorDisplay(this.currentFloorChosen);
			}
		}
		this.dungeonRecommendedLevelText.text = LocalizationManager.Localize("DungeonViewMenuRecommendedEP") + " " + epColorTag + suggestedEPText;
		int upgradePointsOfDungeon = Singleton<DungeonManager>.Instance.GetUpgradePointsOfDungeon(dungeonID);
		// The first label is blank when no points are available, while the second always shows the
		// number, including 0.
		this.dungeonUpgradePointsText.text = ((upgradePointsOfDungeon > 0) ? upgradePointsOfDungeon.ToString("0") : "");
		this.dungeonUpgradePointsText2.text = LocalizationManager.Localize("DungeonViewMenuUpgradePoints") + " " + upgradePointsOfDungeon.ToString("0");
		// Buttons are bound in pairs to six stat IDs, so at least 12 upgrade buttons must be
		// assigned.
		this.dungeonUpgradeButtons[0].InitializeButton("encounterrate");
		this.dungeonUpgradeButtons[1].InitializeButton("encounterrate");
		this.dungeonUpgradeButtons[2].InitializeButton("elitespawnrate");
		this.dungeonUpgradeButtons[3].InitializeButton("elitespawnrate");
		this.dungeonUpgradeButtons[4].InitializeButton("droprate");
		this.dungeonUpgradeButtons[5].InitializeButton("droprate");
		this.dungeonUpgradeButtons[6].InitializeButton("exprate");
		this.dungeonUpgradeButtons[7].InitializeButton("exprate");
		this.dungeonUpgradeButtons[8].InitializeButton("treasurefloorchance");
		this.dungeonUpgradeButtons[9].InitializeButton("treasurefloorchance");
		this.dungeonUpgradeButtons[10].InitializeButton("mimicspawnchance");
		this.dungeonUpgradeButtons[11].InitializeButton("mimicspawnchance");
		// Both object groups are hidden first and then only the group for the current mode is
		// shown, so switching between dungeon kinds never leaves both visible.
		for (int i = 0; i < this.dungeoningMenuObjects.Count; i++)
		{
			this.dungeoningMenuObjects[i].SetActive(false);
		}
		for (int i = 0; i < this.bossingMenuObjects.Count; i++)
		{
			this.bossingMenuObjects[i].SetActive(false);
		}
		if (this.currentDungeonSelected.bossDungeon)
		{
			for (int i = 0; i < this.bossingMenuObjects.Count; i++)
			{
				this.bossingMenuObjects[i].SetActive(true);
			}
		}
		else
		{
			for (int i = 0; i < this.dungeoningMenuObjects.Count; i++)
			{
				this.dungeoningMenuObjects[i].SetActive(true);
			}
		}
		// Endless dungeons show no party EP at all; epColorTag still holds the colour tag picked above.
		this.partyEPText.text = (this.currentDungeonSelected.endlessDungeon ? "" : (LocalizationManager.Localize("DungeonViewMenuPartyEP") + "<size=30>\n" + epColorTag + partyEP.ToString("0")));
		// With expeditions unlocked, the small enter and small send buttons share the bar;
		// otherwise only the large enter button is shown.
		bool active = Singleton<TownManager>.Instance.AreExpeditionsUnlocked();
		this.enterDungeonButtonSmall.SetActive(active);
		this.sendOnExpeditionButtonSmall.SetActive(active);
		this.enterDungeonButtonLarge.SetActive(!active);
		this.chooseEndlessFloorButton.SetActive(false);
		this.abyssFloorButton.SetActive(false);
		this.sendOnExpeditionButtonLarge.SetActive(false);
		// Endless dungeons drop the small send button and swap in either the abyss start toggle
		// (boss) or the floor chooser (non-boss).
		if (this.currentDungeonSelected.endlessDungeon)
		{
			if (this.currentDungeonSelected.bossDungeon)
			{
				this.sendOnExpeditionButtonSmall.SetActive(false);
				this.abyssFloorButton.SetActive(true);
				this.UpdateAbyssButton();
			}
			else
			{
				this.sendOnExpeditionButtonSmall.SetActive(false);
				this.chooseEndlessFloorButton.SetActive(true);
			}
		}
		// Expedition-only dungeons override everything above, leaving the large send button as the
		// only entry.
		if (this.currentDungeonSelected.expeditionOnlyDungeon)
		{
			this.enterDungeonButtonSmall.SetActive(false);
			this.enterDungeonButtonLarge.SetActive(false);
			this.chooseEndlessFloorButton.SetActive(false);
			this.sendOnExpeditionButtonSmall.SetActive(false);
			this.sendOnExpeditionButtonLarge.SetActive(true);
		}
		this.enterDungeonButtonText.text = LocalizationManager.Localize("DungeonViewMenuEnterDungeonButton") + " (x" + this.dungeonVisits.ToString() + ")";
		// A visit count of 999 or more is labelled as running until the inventory is full, not
		// with a number.
		if (this.dungeonVisits >= 999)
		{
			this.enterDungeonButtonText.text = LocalizationManager.Localize("DungeonViewMenuEnterButton") + " (" + LocalizationManager.Localize("DungeonViewMenuUntilFullInventoryMessage") + ")";
		}
		this.enterDungeonButtonText2.text = this.enterDungeonButtonText.text;
		// dungeonExpeditionTime is in seconds and is reduced with integer division. 600 gives 10
		// minutes; 5400 gives 90 minutes, which is 1 hour, and since hours are above 0 the text
		// reads 1 hour and the leftover 30 minutes are dropped.
		int expeditionMinutes = this.dungeonExpeditionTime / 60;
		int expeditionHours = expeditionMinutes / 60;
		string durationText = (expeditionHours > 0) ? LocalizationManager.Localize("DungeonViewMenuNumberOfHours") : LocalizationManager.Localize("DungeonViewMenuNumberOfMinutes");
		durationText = ((expeditionHours > 0) ? durationText.Replace("{x}", expeditionHours.ToString("0")) : durationText.Replace("{x}", expeditionMinutes.ToString("0")));
		this.sendOnExpeditionButtonText.text = LocalizationManager.Localize("DungeonViewMenuSendExpeditionButton") + " (" + durationText + ")";
		this.sendOnExpeditionButtonText2.text = this.sendOnExpeditionButtonText.text;
		int dungeonLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(dungeonID);
		this.masteryLevelText.text = "Lv " + dungeonLevel.ToString("0");
		this.masteryIcon.color = Singleton<MasteryManager>.Instance.GetMasteryColor(dungeonLevel);
		// Progress is current exp over exp needed, as floats; a maxed dungeon shows a full white
		// bar instead.
		this.masteryExpBar.fillAmount = (float)Singleton<DungeonManager>.Instance.GetDungeonExp(dungeonID) / (float)Singleton<DungeonManager>.Instance.GetDungeonExpNeeded(dungeonID);
		if (Singleton<DungeonManager>.Instance.IsDungeonMaxedOut(dungeonID))
		{
			this.masteryExpBar.fillAmount = 1f;
			this.masteryExpBar.color = Color.white;
		}
		foreach (DungeonViewItemButton dungeonViewItemButton in this.dungeonViewItemButtons)
		{
			dungeonViewItemButton.SetButtonAsEmpty();
		}
		int buttonIndex = 0;
		int count = this.dungeonViewItemButtons.Count;
		// The current page covers items from (page - 1) * count onward. With 6 buttons, page 3 and
		// 13 items, firstItemIndex is 12, so only item 12 goes into button 0 and the rest stay
		// empty.
		int firstItemIndex = (this.currentItemDropsPage - 1) * count;
		for (int itemIndex = firstItemIndex; itemIndex < firstItemIndex + count; itemIndex++)
		{
			if (itemIndex < this.dungeonViewItems.Count)
			{
				this.dungeonViewItemButtons[buttonIndex].UpdateButton(this.dungeonViewItems[itemIndex]);
				buttonIndex++;
			}
		}
		this.currentItemDropsPageText.text = this.currentItemDropsPage.ToString("0") + "/" + this.totalItemDropsPages.ToString("0");
		int currentLoadoutNumber = 0;
		// The loadout number is the 1-based position of the loadout that compares equal to the
		// current one; it stays 0 if none match and the last match wins. The total of 10 is fixed
		// text.
		for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
		{
			if (Singleton<SaveFile>.Instance.utilityLoadouts[i] == Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout())
			{
				currentLoadoutNumber = i + 1;
			}
		}
		this.currentUtilityLoadoutText.text = LocalizationManager.Localize("UtilityLoadoutMenuTitle") + " " + currentLoadoutNumber.ToString("0") + " / 10";
		UtilityLoadout currentUtilityLoadout = Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout();
		// Both the party setup and overview displays show the same item per slot, so the loadout
		// must have at least as many utility items as there are displays.
		for (int i = 0; i < this.utilityLoadoutDisplays.Count; i++)
		{
			this.utilityLoadoutDisplays[i].DisplayItem(currentUtilityLoadout.utilityItems[i], 0, false);
			this.utilityLoadoutDisplaysOverview[i].DisplayItem(currentUtilityLoadout.utilityItems[i], 0, false);
		}
		// The second utility loadout is used by the boss displays and is found the same way as the
		// first.
		int secondLoadoutNumber = 0;
		for (int i = 0; i < Singleton<SaveFile>.Instance.utilityLoadouts.Count; i++)
		{
			if (Singleton<SaveFile>.Instance.utilityLoadouts[i] == Singleton<MenuManager>.Instance.GetSecondUtilityLoadout())
			{
				secondLoadoutNumber = i + 1;
			}
		}
		this.currentUtilityLoadoutText2.text = LocalizationManager.Localize("UtilityLoadoutMenuTitle") + " " + secondLoadoutNumber.ToString("0") + " / 10";
		UtilityLoadout secondUtilityLoadout = Singleton<MenuManager>.Instance.GetSecondUtilityLoadout();
		for (int i = 0; i < this.utilityLoadoutDisplaysBoss.Count; i++)
		{
			this.utilityLoadoutDisplaysBoss[i].DisplayItem(secondUtilityLoadout.utilityItems[i], 0, false);
			this.utilityLoadoutDisplaysBossOverview[i].DisplayItem(secondUtilityLoadout.utilityItems[i], 0, false);
		}
		// Resetting costs 100 currency per point already spent, e.g. 7 spent points cost 700;
		// ButtonResetDungeonPoints charges this stored value.
		this.resetDungeonPointsCost = Singleton<DungeonManager>.Instance.GetDungeonSaveData(dungeonID).GetTotalPointsSpentOnUpgrades() * 100;
		this.resetPointsButtonCostText.text = this.resetDungeonPointsCost.ToString("0") + " Dr";
		// Each warning is shown from the same checks CanEnterDungeon uses, and both entry buttons
		// turn red when any of them fails.
		this.needatleast1personMessage.SetActive(this.NeedAtleastACharacterError());
		this.oneCharacterOnExpeditionMessage.SetActive(this.ACharacterOnExpeditionError());
		this.duplicateCharactersMessage.SetActive(this.DoDuplicateCharactersExistError());
		this.utilityLoadoutsSameMessage.SetActive(this.AreTheUtilityLoadoutsTheSame());
		this.enterDungeonButtonImage.color = (this.CanEnterDungeon() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor);
		this.sendOnExpeditionButtonImage.color = (this.CanEnterDungeon() ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor);
		this.UpdateGodAbilitySelectMenu();
		this.UpdateLootFilter();
	}

	private void UpdateAbyssButton()
	{
		string text = "";
		Sprite sprite = null;
		// The toggle chooses between starting at the highest abyss floor reached, with yellow
		// text, and starting at floor 1, with white text.
		if (this._useabysshighestfloor)
		{
			text = LocalizationManager.Localize("DungeonViewMenuAbyssButtonHighestFloor");
			sprite = this.abyssHighestGodVeinSprite;
			this.abyssFloorButtonText.color = Color.yellow;
		}
		else
		{
			text = LocalizationManager.Localize("DungeonViewMenuAbyssButtonStartingFloor");
			sprite = this.abyssStartFromBeginningSprite;
			this.abyssFloorButtonText.color = Color.white;
		}
		this.abyssFloorButtonText.text = text;
		this.abyssFloorButtonImage.sprite = sprite;
	}

	private void UpdateAbyssFloor()
	{
		// Recomputes the floor from the toggle, so flipping it changes the floor sent to
		// SetDungeonVisits when entering.
		this.currentFloorChosen = this.GetAbyssStartingFloor();
		this.dungeonSuccessChanceDisplay.UpdateCurrentFloorDisplay(this.currentFloorChosen);
	}

	private void UpdateLootFilter()
	{
		// Each image first takes the colour of the rarity at the same index, so
		// lootFilterRarityImages and equipRarities must line up and both hold at least seven
		// entries.
		for (int i = 0; i < this.lootFilterRarityImages.Count; i++)
		{
			this.lootFilterRarityImages[i].color = Singleton<EquipMaker>.Instance.equipRarities[i].rarityColor;
		}
		// Rarities the loot filter hides are drawn at 15% opacity and the rest fully opaque; the
		// fixed indexes 0 to 6 map common through unique legendary in that order.
		float filteredAlpha = 0.15f;
		this.lootFilterRarityImages[0].color = new Color(this.lootFilterRarityImages[0].color.r, this.lootFilterRarityImages[0].color.g, this.lootFilterRarityImages[0].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("common")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[1].color = new Color(this.lootFilterRarityImages[1].color.r, this.lootFilterRarityImages[1].color.g, this.lootFilterRarityImages[1].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("uncommon")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[2].color = new Color(this.lootFilterRarityImages[2].color.r, this.lootFilterRarityImages[2].color.g, this.lootFilterRarityImages[2].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("rare")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[3].color = new Color(this.lootFilterRarityImages[3].color.r, this.lootFilterRarityImages[3].color.g, this.lootFilterRarityImages[3].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("extraordinary")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[4].color = new Color(this.lootFilterRarityImages[4].color.r, this.lootFilterRarityImages[4].color.g, this.lootFilterRarityImages[4].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("epic")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[5].color = new Color(this.lootFilterRarityImages[5].color.r, this.lootFilterRarityImages[5].color.g, this.lootFilterRarityImages[5].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("legendary")) ? 1f : filteredAlpha);
		this.lootFilterRarityImages[6].color = new Color(this.lootFilterRarityImages[6].color.r, this.lootFilterRarityImages[6].color.g, this.lootFilterRarityImages[6].color.b, (!Singleton<SaveFile>.Instance.lootFilterOptions.CheckIfRarityIsFiltered("uniquelegendary")) ? 1f : filteredAlpha);
	}

	private void UpdateGodAbilitySelectMenu()
	{
		this.UpdateGodAbilitySelectButtons();
		this.godAbilitySelectGodAbilityChosenPanel.UpdatePanel();
		this.dungeonOverviewGodAbilityChosenPanel.UpdatePanel();
		// The literal string none means no pending ability: the name and delay are blanked and a
		// localized no-ability message is shown.
		if (this.godAbilitySelected == "none")
		{
			this.godAbilityNameText.text = "";
			this.godAbilityDescriptionText.text = LocalizationManager.Localize("DungeonViewMenuNoGodAbilityChosen");
			this.godAbilityDelayText.text = "";
			return;
		}
		GodAbilityInfo godAbilityInfo = Singleton<GodsManager>.Instance.GetGodAbilityInfo(this.godAbilitySelected);
		this.godAbilityNameText.text = godAbilityInfo.GetName().ToUpper();
		this.godAbilityDescriptionText.text = godAbilityInfo.GetDescription();
		// An equippable ability shows its delay in seconds, taken from the god's maximum ability
		// power, plus how to gain that god's favour, with a green equip button.
		if (Singleton<GodsManager>.Instance.CanEquipGodAbility(godAbilityInfo.abilityID))
		{
			this.godAbilityDelayText.color = new Color(0.54f, 0.93f, 1f, 1f);
			int godAbilityMaxPower = Singleton<GodsManager>.Instance.GetGodAbilityMaxPower(godAbilityInfo.god.godID);
			this.godAbilityDelayText.text = LocalizationManager.Localize("DescriptionMenuAbilityInfoDelay") + " " + LocalizationManager.Localize("DescriptionMenuAbilityInfoDelaySeconds").Replace("{x}", godAbilityMaxPower.ToString("0")) + "\n";
			this.godAbilityDelayText.text = this.godAbilityDelayText.text + LocalizationManager.Localize("GodSpeedUpAbilityDelay") + "\n";
			this.godAbilityDelayText.text = this.godAbilityDelayText.text + godAbilityInfo.god.GetHowToGainFavor();
			this.godAbilityEquipButtonImage.color = Singleton<MenuManager>.Instance.buttonGreenColor;
			return;
		}
		// Otherwise the text shows the requirement of the god at level 50 in red and the equip
		// button turns red.
		this.godAbilityDelayText.color = Color.red;
		this.godAbilityDelayText.text = LocalizationManager.Localize("DescriptionMenuAbilityInfoRequires") + "\n";
		this.godAbilityDelayText.text = this.godAbilityDelayText.text + godAbilityInfo.god.GetDisplayName() + " Lv 50";
		this.godAbilityEquipButtonImage.color = Singleton<MenuManager>.Instance.buttonRedColor;
	}

	private void UpdateGodAbilitySelectButtons()
	{
		for (int i = 0; i < this.godAbilitySelectButtons.Count; i++)
		{
			// Button 0 stands for no ability and gets null; button i shows database entry i - 1,
			// so there must be no more buttons than entries plus one.
			this.godAbilitySelectButtons[i].UpdateButton((i != 0) ? Singleton<GodsManager>.Instance.godAbilityDatabaseList[i - 1] : null);
			this.godAbilitySelectButtons[i].SetAsSelected(false);
		}
		// If nothing is equipped in the save, button 0 is highlighted and the pending choice is
		// not; otherwise the button matching godAbilitySelected is. When godAbilitySelected is
		// none no entry matches and no button is highlighted.
		if (string.IsNullOrEmpty(Singleton<SaveFile>.Instance.godAbilityEquipped))
		{
			this.godAbilitySelectButtons[0].SetAsSelected(true);
			return;
		}
		for (int j = 0; j < Singleton<GodsManager>.Instance.godAbilityDatabaseList.Count; j++)
		{
			if (Singleton<GodsManager>.Instance.godAbilityDatabaseList[j].abilityID == this.godAbilitySelected)
			{
				this.godAbilitySelectButtons[j + 1].SetAsSelected(true);
			}
		}
	}

	public int GetCurrentChangingLoadout()
	{
		return this.currentChangingLoadout;
	}

	public void SetDungeonFloor(int newFloor)
	{
		// The floor is set before closing the panel, because ButtonCloseEndlessDungeonFloorPanel
		// already redraws through UpdateMenu and must see the new value.
		this.currentFloorChosen = newFloor;
		this.ButtonCloseEndlessDungeonFloorPanel();
		this.dungeonOverviewPanel.SetActive(true);
		this.UpdateMenu();
	}

	public void SetSelectedGodAbility(string godAbilityID)
	{
		// Only the pending choice changes; ButtonEquipGodAbility writes it to the save file.
		this.godAbilitySelected = godAbilityID;
		this.UpdateMenu();
	}

	private void TurnOffAllPanels()
	{
		this.dungeonOverviewPanel.SetActive(false);
		this.partySetupPanel.SetActive(false);
		this.dungeonUpgradesPanel.SetActive(false);
		this.itemDropsPanel.SetActive(false);
		this.monstersPanel.SetActive(false);
		this.expeditionPanel.SetActive(false);
		this.endlessDungeonFloorPanel.SetActive(false);
		this.godAbilitySelectPanel.SetActive(false);
	}

	public void ButtonGoToMenu(int menu)
	{
		// Indexes 0 to 2 show a panel directly, 3 and 4 go through their open handlers, and 5
		// opens the loot filter menu over no panel. Any value is used to highlight
		// mainButtonImages, so it must be below that list's count.
		this.TurnOffAllPanels();
		switch (menu)
		{
		case 0:
			this.dungeonOverviewPanel.SetActive(true);
			break;
		case 1:
			this.partySetupPanel.SetActive(true);
			break;
		case 2:
			this.godAbilitySelectPanel.SetActive(true);
			break;
		case 3:
			this.ButtonOpenItemDropsPanel();
			break;
		case 4:
			this.ButtonOpenDungeonUpgradesPanel();
			break;
		case 5:
			this.ButtonChangeLootFilter();
			break;
		}
		foreach (Image image in this.mainButtonImages)
		{
			image.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		}
		this.mainButtonImages[menu].color = Singleton<MenuManager>.Instance.buttonGreenColor;
	}

	public void ButtonHandleBack()
	{
		Singleton<AudioManager>.Instance.PlaySound("menupress", 1f);
		// Expedition-only dungeons return to the expeditions menu; all others go back to dungeon
		// selection. Both pass this menu's sibling index.
		if (this.currentDungeonSelected.expeditionOnlyDungeon)
		{
			Singleton<MenuManager>.Instance.GoToMenu("ExpeditionsMenu", base.transform.GetSiblingIndex());
			return;
		}
		Singleton<MenuManager>.Instance.GoToMenu("DungeonSelectMenu", base.transform.GetSiblingIndex());
	}

	public void ButtonChangeLootFilter()
	{
		this.lootFilterMenu.TurnOnMenu(Singleton<SaveFile>.Instance.lootFilterOptions, ChangeLootFilterMode.LootFilter, false, null);
	}

	public void ButtonToggleAbyssStart()
	{
		// Redraws only the abyss floor and button, not the whole menu.
		this._useabysshighestfloor = !this._useabysshighestfloor;
		this.UpdateAbyssFloor();
		this.UpdateAbyssButton();
	}

	public void ButtonGoToDungeon()
	{
		// Does nothing if the menu manager refuses a menu change or any party check fails.
		if (!Singleton<MenuManager>.Instance.CanEnterANewMenu())
		{
			return;
		}
		if (!this.CanEnterDungeon())
		{
			return;
		}
		// Inventory items are marked old before the run, and expedition data is recorded from the
		// flattened character IDs before the dungeon starts.
		Singleton<SaveFile>.Instance.inventory.SetAllItemsAsOld();
		Singleton<ExpeditionManager>.Instance.StartNewDungeonExpeditionData(this.currentPartyCharacterIDs, this.currentDungeonSelected.dungeonID);
		// The chosen visit count and floor are handed over before StartDungeon is called with the
		// saved party indexes.
		Singleton<DungeonManager>.Instance.SetDungeonVisits(this.dungeonVisits, this.currentFloorChosen);
		Singleton<DungeonManager>.Instance.StartDungeon(this.currentDungeonSelected, this.currentPartyIndexes);
		Singleton<AudioManager>.Instance.PlaySound("titlestart", 1f);
		Singleton<TownManager>.Instance.RestockTown();
	}

	public void ButtonSendOnExpedition()
	{
		if (!this.CanEnterDungeon())
		{
			return;
		}
		this.expeditionPanel.SetActive(true);
		string text = LocalizationManager.Localize("DungeonViewMenuWillReturnMessage") + "\n\n";
		text = text.Replace("{dungeonLocation}", "<color=green>" + this.currentDungeonSelected.GetName() + "</color>");
		this.expeditionSentText.text = text;
		// The return time is the local time now plus the expedition length in seconds, shown with
		// the default DateTime format.
		DateTime t = DateTime.Now.AddSeconds((double)this.dungeonExpeditionTime);
		this.expeditionSentText.text += string.Format("\n{0}", t);
		// Boss expeditions send the first three party indexes, so the saved index list must hold
		// at least three; normal expeditions send only the first.
		if (this.currentDungeonSelected.bossDungeon)
		{
			Singleton<SaveFile>.Instance.StartBigExpedition(this.currentPartyIndexes[0], this.currentPartyIndexes[1], this.currentPartyIndexes[2], this.currentDungeonSelected.dungeonID, this.dungeonExpeditionTime);
		}
		else
		{
			Singleton<SaveFile>.Instance.StartExpedition(this.currentPartyIndexes[0], this.currentDungeonSelected.dungeonID, this.dungeonExpeditionTime);
		}
		Singleton<AchievementManager>.Instance.CompleteAchievement("SendOff");
		this.UpdateMenu();
		Singleton<AudioManager>.Instance.PlaySound("titlestart", 1f);
	}

	public void ButtonPartyNext(int partyIndex)
	{
		// Indexes wrap across 0 to Count - 1, where 0 is no party. With 11 loadouts, next from 10
		// wraps to 0 and back from 0 wraps to 10.
		this.currentPartyIndexes[partyIndex]++;
		if (this.currentPartyIndexes[partyIndex] > Singleton<SaveFile>.Instance.partyLoadouts.Count - 1)
		{
			this.currentPartyIndexes[partyIndex] = 0;
		}
		this.UpdateMenu();
	}

	public void ButtonPartyBack(int partyIndex)
	{
		this.currentPartyIndexes[partyIndex]--;
		if (this.currentPartyIndexes[partyIndex] < 0)
		{
			this.currentPartyIndexes[partyIndex] = Singleton<SaveFile>.Instance.partyLoadouts.Count - 1;
		}
		this.UpdateMenu();
	}

	public void ButtonIncreaseDungeonVisits()
	{
		// The visit count and expedition time are parallel lists read at the same index, so
		// dungeonExpeditionTimeChoices must be at least as long as dungeonVisitChoices. Stepping
		// past either end wraps around.
		this.currentDungeonVisitChoice++;
		if (this.currentDungeonVisitChoice >= this.dungeonVisitChoices.Count)
		{
			this.currentDungeonVisitChoice = 0;
		}
		this.dungeonVisits = this.dungeonVisitChoices[this.currentDungeonVisitChoice];
		this.dungeonExpeditionTime = this.dungeonExpeditionTimeChoices[this.currentDungeonVisitChoice];
		this.UpdateMenu();
	}

	public void ButtonDecreaseDungeonVisits()
	{
		this.currentDungeonVisitChoice--;
		if (this.currentDungeonVisitChoice < 0)
		{
			this.currentDungeonVisitChoice = this.dungeonVisitChoices.Count - 1;
		}
		this.dungeonVisits = this.dungeonVisitChoices[this.currentDungeonVisitChoice];
		this.dungeonExpeditionTime = this.dungeonExpeditionTimeChoices[this.currentDungeonVisitChoice];
		this.UpdateMenu();
	}

	public void ButtonEquipGodAbility()
	{
		// In the editor the equip check is skipped, so any selection can be equipped while
		// testing.
		if (!Singleton<GodsManager>.Instance.CanEquipGodAbility(this.godAbilitySelected) && !Application.isEditor)
		{
			return;
		}
		Singleton<SaveFile>.Instance.godAbilityEquipped = this.godAbilitySelected;
		// Equipping an ability sets the saved godAbilityPower back to 0.
		Singleton<SaveFile>.Instance.godAbilityPower = 0;
		Singleton<AudioManager>.Instance.PlaySound("equip", 1f);
		this.UpdateMenu();
	}

	public void ButtonItemDropsPageNext()
	{
		// Pages wrap from the last back to 1 and from 1 to the last, matching the range set by
		// SetUpDroppableItemsList.
		this.currentItemDropsPage++;
		if (this.currentItemDropsPage > this.totalItemDropsPages)
		{
			this.currentItemDropsPage = 1;
		}
		this.UpdateMenu();
	}

	public void ButtonItemDropsPageBack()
	{
		this.currentItemDropsPage--;
		if (this.currentItemDropsPage < 1)
		{
			this.currentItemDropsPage = this.totalItemDropsPages;
		}
		this.UpdateMenu();
	}

	public void ButtonChangeUtilityLoadout(int loadout)
	{
		// Records which loadout slot is being changed, read through GetCurrentChangingLoadout,
		// before opening the utility pack menu.
		this.currentChangingLoadout = loadout;
		Singleton<MenuManager>.Instance.changeUtilityPackMenu.TurnOnMenu();
	}

	public void ButtonResetDungeonPoints()
	{
		DungeonSaveData dungeonSaveData = Singleton<DungeonManager>.Instance.GetDungeonSaveData(this.currentDungeonSelected.dungeonID);
		// Nothing is charged if no points are spent or the player has less currency than the cost
		// computed in the last UpdateMenu.
		if (dungeonSaveData.GetTotalPointsSpentOnUpgrades() <= 0)
		{
			return;
		}
		if (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < this.resetDungeonPointsCost)
		{
			return;
		}
		Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-this.resetDungeonPointsCost);
		dungeonSaveData.ClearUpgradePoints();
		Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel(false);
		this.UpdateMenu();
	}

	public void ButtonOpenDungeonUpgradesPanel()
	{
		this.TurnOffAllPanels();
		this.dungeonUpgradesPanel.SetActive(true);
	}

	public void ButtonCloseDungeonUpgradesPanel()
	{
		// Closing any of these panels turns off every panel, the overview included, so none is
		// left visible.
		this.TurnOffAllPanels();
	}

	public void ButtonOpenItemDropsPanel()
	{
		this.TurnOffAllPanels();
		this.itemDropsPanel.SetActive(true);
	}

	public void ButtonCloseItemDropsPanel()
	{
		this.TurnOffAllPanels();
	}

	public void ButtonOpenMonstersPanel()
	{
		this.TurnOffAllPanels();
		this.monstersPanel.SetActive(true);
	}

	public void ButtonCloseMonstersPanel()
	{
		this.TurnOffAllPanels();
	}

	public void ButtonCloseExpeditionPanel()
	{
		this.expeditionPanel.SetActive(false);
		// Closing the expedition panel also restores the previous button mapping.
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	public void ButtonOpenEndlessDungeonFloorPanel()
	{
		this.TurnOffAllPanels();
		this.UpdateEndlessDungeonFloorsPanel();
		this.endlessDungeonFloorPanel.SetActive(true);
	}

	public void ButtonEndlessDungeonFloorPageNext()
	{
		this.currentEndlessDungeonFloorPage++;
		// Each entry of endlessDungeonFloorButtonGroups is one page, so the page count is that
		// list's size and stepping wraps around it.
		if (this.currentEndlessDungeonFloorPage > this.endlessDungeonFloorButtonGroups.Count)
		{
			this.currentEndlessDungeonFloorPage = 1;
		}
		this.UpdateEndlessDungeonFloorsPanel();
	}

	public void ButtonEndlessDungeonFloorPageBack()
	{
		this.currentEndlessDungeonFloorPage--;
		if (this.currentEndlessDungeonFloorPage < 1)
		{
			this.currentEndlessDungeonFloorPage = this.endlessDungeonFloorButtonGroups.Count;
		}
		this.UpdateEndlessDungeonFloorsPanel();
	}

	public void ButtonCloseEndlessDungeonFloorPanel()
	{
		this.TurnOffAllPanels();
		this.dungeonOverviewPanel.SetActive(true);
		this.UpdateMenu();
	}

	private void UpdateEndlessDungeonFloorsPanel()
	{
		// Button 0 is floor 1 and button i is floor i * 10, so button 3 selects floor 30; these
		// match the multiples of 10 chosen by SetUpStartingDungeonFloor.
		this.endlessDungeonFloorButtons[0].UpdateButton(1);
		for (int i = 1; i < this.endlessDungeonFloorButtons.Count; i++)
		{
			this.endlessDungeonFloorButtons[i].UpdateButton(i * 10);
		}
		for (int j = 0; j < this.endlessDungeonFloorButtonGroups.Count; j++)
		{
			// Only the group whose 1-based position equals the current page stays active.
			this.endlessDungeonFloorButtonGroups[j].SetActive(j + 1 == this.currentEndlessDungeonFloorPage);
		}
		this.endlessDungeonFloorPageText.text = string.Format("{0} / {1}", this.currentEndlessDungeonFloorPage, this.endlessDungeonFloorButtonGroups.Count);
	}

	public void SetDungeonToView(DungeonInfo dungeon)
	{
		this.currentDungeonSelected = dungeon;
	}

	public DungeonInfo GetCurrentDungeonSelected()
	{
		return this.currentDungeonSelected;
	}

	/// <summary>
	/// Reads the highest abyss floor from the save when the toggle is on, otherwise floor 1.
	/// </summary>
	public int GetAbyssStartingFloor()
	{
		if (this._useabysshighestfloor)
		{
			return Singleton<SaveFile>.Instance.highestAbyssFloor;
		}
		return 1;
	}

	/// <summary>
	/// Returns the save file's list itself, so incrementing an entry in the party buttons changes
	/// the saved party choice.
	/// </summary>
	private List<int> currentPartyIndexes
	{
		get
		{
			return Singleton<SaveFile>.Instance.currentPartyIndices;
		}
	}

	private bool NeedAtleastACharacterError()
	{
		// IDs of 0 or below mark empty slots; a list with no positive ID, including an empty one,
		// counts as having no character.
		foreach (int characterID in this.currentPartyCharacterIDs)
		{
			if (characterID > 0)
			{
				return false;
			}
		}
		return true;
	}

	private bool ACharacterOnExpeditionError()
	{
		foreach (int characterID in this.currentPartyCharacterIDs)
		{
			// Only real IDs are looked up, and one character already on an expedition is enough to
			// block entry.
			if (characterID > 0 && Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(Singleton<SaveFile>.Instance.GetCharacterInRoster(characterID)))
			{
				return true;
			}
		}
		return false;
	}

	private bool AreTheUtilityLoadoutsTheSame()
	{
		// Only boss dungeons use two utility loadouts, so the check is always false elsewhere.
		return this.currentDungeonSelected.bossDungeon && Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout() == Singleton<MenuManager>.Instance.GetSecondUtilityLoadout();
	}

	private bool DoDuplicateCharactersExistError()
	{
		// Compares every positive ID with every other slot; repeated empty slots (0 or below) are
		// not counted as duplicates.
		for (int i = 0; i < this.currentPartyCharacterIDs.Count; i++)
		{
			if (this.currentPartyCharacterIDs[i] > 0)
			{
				for (int j = 0; j < this.currentPartyCharacterIDs.Count; j++)
				{
					if (j != i && this.currentPartyCharacterIDs[i] == this.currentPartyCharacterIDs[j])
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	private bool CanEnterDungeon()
	{
		// The checks run in this order and the first failure is logged and stops the rest.
		if (this.NeedAtleastACharacterError())
		{
			Debug.Log("Need Atleast 1 Character");
			return false;
		}
		if (this.ACharacterOnExpeditionError())
		{
			Debug.Log("Theres a Character on an Expedition");
			return false;
		}
		if (this.DoDuplicateCharactersExistError())
		{
			Debug.Log("Duplicate Characters Exists");
			return false;
		}
		if (this.AreTheUtilityLoadoutsTheSame())
		{
			Debug.Log("Both Utility Loadouts Are The Same");
			return false;
		}
		return true;
	}

	public List<Image> mainButtonImages;

	public List<Image> dungeonImageIcons;

	public Image dungeonBackgroundImage;

	public TextMeshProUGUI dungeonNameText;

	public TextMeshProUGUI dungeonRecommendedLevelText;

	public DungeonSuccessChanceDisplay dungeonSuccessChanceDisplay;

	public TextMeshProUGUI partyEPText;

	public TextMeshProUGUI dungeonUpgradePointsText;

	public TextMeshProUGUI dungeonUpgradePointsText2;

	public GameObject dungeonOverviewPanel;

	public Image enterDungeonButtonIcon;

	public Image enterDungeonButtonImage;

	public Image sendOnExpeditionButtonImage;

	public GameObject enterDungeonButtonSmall;

	public GameObject enterDungeonButtonLarge;

	public GameObject sendOnExpeditionButtonSmall;

	public GameObject sendOnExpeditionButtonLarge;

	public TextMeshProUGUI enterDungeonButtonText;

	public TextMeshProUGUI enterDungeonButtonText2;

	public TextMeshProUGUI sendOnExpeditionButtonText;

	public TextMeshProUGUI sendOnExpeditionButtonText2;

	public GodAbilityChosenPanel dungeonOverviewGodAbilityChosenPanel;

	public GameObject abyssFloorButton;

	public Image abyssFloorButtonImage;

	public TextMeshProUGUI abyssFloorButtonText;

	public Sprite abyssHighestGodVeinSprite;

	public Sprite abyssStartFromBeginningSprite;

	public GameObject partySetupPanel;

	public TextMeshProUGUI dungeoningPartyText;

	public List<TextMeshProUGUI> bossingPartyTexts;

	public List<CharacterCard> dungeoningPartyCards;

	public List<CharacterCard> dungeoningPartyCardsOverview;

	public List<CharacterCard> bossingPartyCards;

	public List<CharacterCard> bossingPartyCardsOverview;

	public TextMeshProUGUI currentUtilityLoadoutText;

	public TextMeshProUGUI currentUtilityLoadoutText2;

	public List<ItemDisplay> utilityLoadoutDisplays;

	public List<ItemDisplay> utilityLoadoutDisplaysBoss;

	public List<ItemDisplay> utilityLoadoutDisplaysOverview;

	public List<ItemDisplay> utilityLoadoutDisplaysBossOverview;

	public GameObject needatleast1personMessage;

	public GameObject oneCharacterOnExpeditionMessage;

	public GameObject duplicateCharactersMessage;

	public GameObject utilityLoadoutsSameMessage;

	public Image masteryIcon;

	public TextMeshProUGUI masteryLevelText;

	public Image masteryExpBar;

	/// <summary>
	/// Index into the two parallel choice lists below, moved by the increase and decrease visit
	/// buttons.
	/// </summary>
	private int currentDungeonVisitChoice;

	public List<int> dungeonVisitChoices;

	public List<int> dungeonExpeditionTimeChoices;

	public GameObject godAbilitySelectButton;

	public GameObject godAbilitySelectPanel;

	public List<GodAbilitySelectButton> godAbilitySelectButtons;

	public GodAbilityChosenPanel godAbilitySelectGodAbilityChosenPanel;

	public TextMeshProUGUI godAbilityNameText;

	public TextMeshProUGUI godAbilityDescriptionText;

	public TextMeshProUGUI godAbilityDelayText;

	public Image godAbilityEquipButtonImage;

	public GameObject dungeonUpgradesPanel;

	public List<DungeonLevelUpgradeButton> dungeonUpgradeButtons;

	public TextMeshProUGUI resetPointsButtonCostText;

	public GameObject itemDropsPanel;

	public List<DungeonViewItemButton> dungeonViewItemButtons;

	public TextMeshProUGUI currentItemDropsPageText;

	public GameObject monstersPanel;

	public List<MonsterViewButton> monsterViewButtons;

	public GameObject expeditionPanel;

	public TextMeshProUGUI expeditionSentText;

	public List<GameObject> dungeoningMenuObjects;

	public List<GameObject> bossingMenuObjects;

	public List<Image> lootFilterRarityImages;

	public ChangeLootFilterMenu lootFilterMenu;

	public GameObject endlessDungeonFloorPanel;

	public List<EndlessDungeonFloorButton> endlessDungeonFloorButtons;

	public List<GameObject> endlessDungeonFloorButtonGroups;

	public TextMeshProUGUI endlessDungeonFloorPageText;

	public GameObject chooseEndlessFloorButton;

	private int currentMenuSelected;

	private List<ItemObject> dungeonViewItems;

	private int currentItemDropsPage = 1;

	private int totalItemDropsPages;

	private string godAbilitySelected;

	/// <summary>
	/// Rebuilt on every UpdateMenu from the selected party loadouts, and read by the entry checks
	/// and ButtonGoToDungeon.
	/// </summary>
	private List<int> currentPartyCharacterIDs;

	private int resetDungeonPointsCost;

	/// <summary>
	/// Floor sent to SetDungeonVisits when entering; set from the save on open, from the floor
	/// panel, or from the abyss toggle.
	/// </summary>
	private int currentFloorChosen = 1;

	private int currentEndlessDungeonFloorPage = 1;

	private int dungeonVisits = 1;

	/// <summary>
	/// Expedition length in seconds; 600 is the 10 minutes shown until a visit choice is picked.
	/// </summary>
	private int dungeonExpeditionTime = 600;

	/// <summary>
	/// True means abyss runs start at the highest floor reached, false means floor 1.
	/// </summary>
	private bool _useabysshighestfloor = true;

	private int currentChangingLoadout;

	private float checkTimer;

	private DungeonInfo currentDungeonSelected;

	private bool hasInitializedAlready;
}
