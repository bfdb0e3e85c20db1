/*
 * Drives one shared Unity description popup for items, equipment, stats, skills, abilities, status
 * effects, hireable characters, monsters, gods and locations. Most display entry points first call
 * ResetDescriptions to hide every sub-panel and button, then turn on only what they need and fill
 * text built in one reused StringBuilder. Inventory entry points store the item, the inventory
 * mode and the originating button in private fields. SetupBottomButtons reads that stored context
 * to choose the action buttons, and ButtonBottom, ButtonBuyAndEquip, ButtonLock and
 * ButtonAscendSkill act on it later. A quantity selector repeats through Update on an accelerating
 * timer while a hold flag is set, and ButtonCloseMenu clears the stored context before hiding the
 * object.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class DescriptionMenu : MonoBehaviour
{
	public RectTransform descriptionPanel;
	public TextMeshProUGUI descriptionText;
	public TextMeshProUGUI bottomDescriptionText;
	public Image itemIcon;
	public Image rarityBackground;
	public GameObject highQualityIcon;
	public GameObject lockedIcon;
	public GameObject dismantleDescriptionPanel;
	public TextMeshProUGUI dismantleCurrencyCostText;
	/// <summary>
	/// Gain slots filled by position from the dismantling menu's possible gains, so the list needs
	/// at least as many entries as an item can yield.
	/// </summary>
	public List<DismantlingMenuItemGained> dismantlePossibleItems;
	public GameObject equippedDescriptionPanel;
	/// <summary>
	/// The fields ending in 2 form a second, side panel that shows the item already equipped in the
	/// candidate's slot, filled by DisplayEquippedEquipDescription and
	/// DisplayEquippedUtilityItemDescription.
	/// </summary>
	public TextMeshProUGUI descriptionText2;
	public Image itemIcon2;
	public Image rarityBackground2;
	public GameObject highQualityIcon2;
	public GameObject lockedIcon2;
	[Space]
	public CharacterDisplayPanel characterDisplayPanel;
	public GameObject changeCharacterButton;
	public GameObject characterDescriptionPanel;
	public CharacterFaceDisplay characterDescriptionFaceDisplay;
	public Image characterRaceIcon;
	public TextMeshProUGUI characterDescriptionText;
	public TextMeshProUGUI characterDescriptionBonusStatsText;
	/// <summary>
	/// Indexed in step with SkillDatabase.skillDatabaseList in DisplayCharacterDescription, so it
	/// needs at least one entry per database skill.
	/// </summary>
	public List<CharacterDescriptionSkillDisplay> characterDescriptionSkills;
	/// <summary>
	/// Three entries, read by index 0 to 2: the race's second starting ability, then its first and
	/// second starting perks.
	/// </summary>
	public List<Image> characterDescriptionPerkIcons;
	public List<TextMeshProUGUI> characterDescriptionPerkDescriptions;
	public Image raceInfoAbilitySkillIcon;
	public GameObject monsterDescriptionPanel;
	public Image monsterImageIcon;
	public Image monsterDefeatedAmountBar;
	public TextMeshProUGUI monsterPageButtonText;
	public TextMeshProUGUI monsterNameText;
	public TextMeshProUGUI monstersDefeatedText;
	public TextMeshProUGUI monsterDefeatedUpgradeText;
	/// <summary>
	/// Pip i is lit yellow when i is below the computed pipsFilled, so the number of pips caps how
	/// many reached thresholds can show.
	/// </summary>
	public List<Image> monsterDefeatThresholdPips;
	public Image monsterLocationIconImage;
	public TextMeshProUGUI monsterLocationInfoText;
	/// <summary>
	/// Name and number lists run in parallel and are written by fixed indices 0 to 20 in
	/// ViewMonsterInfo, so each needs at least 21 entries.
	/// </summary>
	public List<TextMeshProUGUI> monsterStatNameTexts;
	public List<TextMeshProUGUI> monsterStatNumberTexts;
	/// <summary>
	/// Indexed by the monster's starting ability position, so it needs at least as many buttons as
	/// the monster has starting abilities.
	/// </summary>
	public List<AbilityViewButton> monsterAbilityButtons;
	public Sprite questionMarkSprite;
	public GameObject beastiaryMonsterDefaultInfo;
	public GameObject beastiaryMonsterExtraInfo;
	/// <summary>
	/// Selects which bestiary page is visible; DisplayMonsterDescription resets it to DefaultInfo
	/// and ButtonSwitchMonsterInfoState flips it.
	/// </summary>
	private BeastiaryMonsterState monsterState;
	public GameObject statusEffectPanel;
	public Image statusEffectPanelIcon;
	public TextMeshProUGUI statusEffectPanelTitleText;
	public TextMeshProUGUI statusEffectPanelDescriptionText;
	public TextMeshProUGUI statusEffectPanelPageText;
	public GameObject statusEffectPanelButtonRight;
	public GameObject statusEffectPanelButtonLeft;
	public GameObject changeUtilityLoadoutButton;
	public GameObject utilityLoadoutButtons;
	/// <summary>
	/// Both utility lists are indexed by loadout slot in GetDescriptionOfItem, where the selected
	/// marker follows the current utility slot.
	/// </summary>
	public List<GameObject> equippedUtilityItemButtonSelected;
	public List<ItemDisplay> equippedUtilityItemDisplays;
	public GameObject bottomButton;
	public GameObject bottomCurrencyBackground;
	public Image bottomButtonImage;
	public Image bottomButtonIconImage;
	public GameObject bottomBuyAndEquipButton;
	public GameObject bottomBuyAndEquipCurrencyBackground;
	public GameObject bottomAscendSkillButton;
	public Image bottomAscendSkillButtonImage;
	public Image bottomBuyAndEquipButtonImage;
	public TextMeshProUGUI bottomBuyAndEquipButtonText;
	public Sprite purchaseSpriteIcon;
	public Sprite equipSpriteIcon;
	public Sprite unequipSpriteIcon;
	public Sprite dismantleSpriteIcon;
	public TextMeshProUGUI bottomButtonText;
	public TextMeshProUGUI ascendSkillButtonText;
	public Sprite lockSprite;
	public Sprite unlockSprite;
	public Image lockButtonImage;
	public GameObject lockButton;
	public TextMeshProUGUI lockButtonText;
	/// <summary>
	/// Last item shown; UpdateQuantityMenu prices from it, the Buy and Gamble branch of
	/// SetupBottomButtons checks it, and GetDescriptionOfLastItem re-renders it.
	/// </summary>
	private ItemObject currentItemObject;
	private MonsterInfo currentMonsterInfo;
	/// <summary>
	/// Chooses the text, price and button branch in DisplayEquipDescription and SetupBottomButtons;
	/// ButtonCloseMenu sets it back to Default.
	/// </summary>
	private InventoryMode currentInventoryMode = InventoryMode.Default;
	/// <summary>
	/// These three button references tell ButtonBottom and ButtonLock what to act on;
	/// ButtonCloseMenu nulls all three so a later press cannot reach a closed context.
	/// </summary>
	private InventoryButton currentInventoryButton;
	private EquipmentMenuEquipButton currentEquipmentMenuEquipButton;
	private TavernMenuButton currentTavernMenuButton;
	public GameObject quantityMenuPanel;
	public TextMeshProUGUI quantityText;
	public Image quantityBar;
	/// <summary>
	/// The ability whose inflicted status effects the status panel pages through; it is the weapon
	/// ability when a basic weapon attack was described.
	/// </summary>
	private AbilityInfo currentAbility;
	/// <summary>
	/// Repeat interval for a held quantity button: it starts at 0.2 seconds and shrinks 0.005 per
	/// step down to 0.01, which takes 38 steps (0.2 - 38 × 0.005 = 0.01). ButtonChangeQuantityUp
	/// restores 0.2.
	/// </summary>
	private float changeQuantityTimerAmount = 0.2f;
	/// <summary>
	/// quantityCurrent stays within 1 and quantityMax through ChangeQuantity; both are set to the
	/// stack size when a stack larger than zero is displayed.
	/// </summary>
	private int quantityCurrent;
	private int quantityMax;
	/// <summary>
	/// Index into currentAbility.statusEffectsInflicted; the Next and Back buttons wrap it around
	/// the ends.
	/// </summary>
	private int currentDisplayingStatusEffect;
	/// <summary>
	/// Hold flags; the increase and decrease buttons set one and clear the other, so at most one is
	/// true at a time.
	/// </summary>
	private bool increaseQuantity;
	private bool decreaseQuantity;
	private float changeQuantityTimer;
	/// <summary>
	/// True only when GetDescriptionOfItem received an inventory button whose menu asks for the
	/// expedition-point difference; otherwise DisplayEquipDescription skips that calculation.
	/// </summary>
	private bool showEPChange;
	/// <summary>
	/// One builder shared by every text method; each clears it first, so a caller must take the
	/// returned string before another builder method runs.
	/// </summary>
	StringBuilder _sb = new();
	/// <summary>
	/// Skill ID offered for locking and ascending; an empty string means no skill context, and
	/// ResetDescriptions and ButtonCloseMenu both empty it.
	/// </summary>
	string skillToAscend;

	public void ActivateMenu(bool activate)
	{
		gameObject.SetActive(activate);
	}

	/// <summary>
	/// Clears every stored context before hiding, so no later button press can act on a stale item,
	/// equip slot, hire or skill, then hands input mapping back to its previous state.
	/// </summary>
	public void ButtonCloseMenu()
	{
		currentInventoryMode = InventoryMode.Default;
		currentInventoryButton = null;
		currentEquipmentMenuEquipButton = null;
		currentTavernMenuButton = null;
		skillToAscend = "";
		ActivateMenu(false);
		Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
	}

	/// <summary>
	/// Only the quantity panel uses the per-frame work; while a hold flag is set a countdown fires
	/// ChangeQuantity and each firing shortens the next wait.
	/// </summary>
	private void Update()
	{
		if (!quantityMenuPanel.activeInHierarchy)
		{
			return;
		}

		if (increaseQuantity || decreaseQuantity)
		{
			changeQuantityTimer -= Time.deltaTime;
			if (changeQuantityTimer <= 0f)
			{
				// The interval shrinks before being used, so the first repeat waits 0.195 seconds,
				// the tenth 0.15, and from the 38th step onward 0.01.
				changeQuantityTimerAmount -= 0.005f;
				changeQuantityTimerAmount = Mathf.Clamp(changeQuantityTimerAmount, 0.01f, 9999f);
				changeQuantityTimer = changeQuantityTimerAmount;
				ChangeQuantity();
			}
		}
	}

	/// <summary>
	/// Shows the quantity selector and reprices the bottom buttons for the chosen amount. For
	/// example, 3 of a 12-stack worth 5 each gives a bar fill of 0.25, the text "3 / 12" and a
	/// price of 15.
	/// </summary>
	private void UpdateQuantityMenu()
	{
		quantityMenuPanel.SetActive(true);
		quantityBar.fillAmount = (float)quantityCurrent / (float)quantityMax;
		quantityText.text = quantityCurrent.ToString("0") + " / " + quantityMax.ToString("0");
		SetupBottomButtons(currentItemObject.GetValue() * quantityCurrent);
	}

	/// <summary>
	/// Static item info: name, description and drop location, each block separated by a blank line;
	/// no buttons or quantity are set up.
	/// </summary>
	public void DisplayItemDescription(ItemInfo item)
	{
		ResetDescriptions();
		ActivateMenu(true);
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = item.itemIcon;
		highQualityIcon.SetActive(false);
		_sb.Clear();
		_sb.Append(item.GetName());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(item.GetDescription());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(item.GetDropLocationDescription());
		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Does not call ActivateMenu itself; GetDescriptionOfItem activates the menu before routing
	/// here. The item becomes currentItemObject so the later quantity pricing and buy checks read
	/// it.
	/// </summary>
	public void DisplayItemDescription(ItemObject item, int itemQuantity)
	{
		ResetDescriptions();
		descriptionPanel.gameObject.SetActive(true);
		currentItemObject = item;
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = item.GetIcon();
		highQualityIcon.SetActive(false);
		_sb.Clear();
		_sb.Append(item.GetName());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(item.GetDescription());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append("<color=yellow>");
		_sb.Append(item.GetValue().ToString("0"));
		_sb.Append(" Dr");
		_sb.Append("</color>");
		descriptionText.text = _sb.ToString();
		lockedIcon.SetActive(item.isLocked);

		// A quantity of zero (no inventory button) leaves quantityCurrent and quantityMax as they
		// were from the previous item.
		if (itemQuantity > 0)
		{
			quantityCurrent = itemQuantity;
			quantityMax = itemQuantity;
		}

		// The quantity panel and the bottom buttons are set up only when none of the three dungeon
		// menus is visible; otherwise both stay hidden as ResetDescriptions left them.
		if (!Singleton<MenuManager>.Instance.dungeoningMenu.gameObject.activeInHierarchy && !Singleton<MenuManager>.Instance.dungeonViewMenu.gameObject.activeInHierarchy && !Singleton<MenuManager>.Instance.dungeonResultsMenu.gameObject.activeInHierarchy)
		{
			UpdateQuantityMenu();
		}
	}

	/// <summary>
	/// Does not activate the menu and relies on currentInventoryMode having been set by the caller,
	/// since that mode picks the icon, the text builder and the price.
	/// </summary>
	public void DisplayEquipDescription(EquipItemObject equip)
	{
		ResetDescriptions();
		itemIcon.gameObject.SetActive(true);
		// In Gamble mode the real icon, rarity background and lock marker are withheld; only a
		// generic icon for the item's sub-type is shown.
		itemIcon.sprite = currentInventoryMode == InventoryMode.Gamble ? Singleton<ItemDatabase>.Instance.GetGambleItemIcon(equip.GetSubItemType()) : equip.GetIcon();
		if (currentInventoryMode != InventoryMode.Gamble)
		{
			// A unique legendary replaces the rarity looked up from the item's rarityID, so its
			// background color comes from the unique legendary rarity.
			EquipRarity rarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
			if (equip.IsUniqueLegendary())
			{
				rarity = Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity();
			}

			// Common items get no background; other rarities use their color at alpha 150 of 255.
			if (rarity.rarityID != "common")
			{
				rarityBackground.gameObject.SetActive(true);
				rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
			}

			lockedIcon.SetActive(equip.isLocked);
		}

		descriptionText.text = currentInventoryMode == InventoryMode.Gamble ? GetGambleEquipDescription(equip) : GetEquipDescription(equip, currentInventoryMode);

		// Single-pass block: each break skips the expedition-point line, which is shown only for
		// non-utility gear, when showEPChange is set, outside Gamble and Dismantle modes, and when
		// the difference is not zero.
		do
		{
			if (equip.GetEquipSlot() == EquipSlot.Utility)
				break;

			if (!showEPChange)
				break;

			if (currentInventoryMode == InventoryMode.Gamble)
				break;

			if (currentInventoryMode == InventoryMode.Dismantle)
				break;

			Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();
			int epBefore = character.GetTotalExpeditionPoints();

			// The candidate is equipped on the UI character after it copies the current character,
			// not on the current character itself, so epAfter reflects the swap while epBefore
			// comes from the current one.
			Character characterTemp = Singleton<MenuManager>.Instance.GetUICharacter();
			characterTemp.ApplyClone(character);
			characterTemp.EquipEquipment(equip);
			int epAfter = characterTemp.GetTotalExpeditionPoints();

			EPDifferenceTypeInfo diff = Singleton<MenuManager>.Instance.GetEPDifference(epBefore, epAfter);
			if (diff.difference == 0)
				break;

			// Only positive differences get an explicit plus; for example 120 before and 135 after
			// prints "+15" followed by the localized stat name, in the color returned with the
			// difference.
			var prefix = diff.difference > 0 ? "+" : "";
			bottomDescriptionText.text = prefix + diff.difference.ToString() + " " + LocalizationManager.Localize("StatExpeditionPowerName");
			bottomDescriptionText.color = diff.color;
		} while (false);

		// Runs after the expedition-point block, so an unmet guild rank replaces that line with
		// the red rank requirement.
		if (!equip.MeetsGuildRankRequirements())
		{
			string requirementString = LocalizationManager.Localize("QuestMenuRequiresRank");
			requirementString = requirementString.Replace("{x}", Singleton<QuestManager>.Instance.GetQuestRankString(equip.rankRequired));
			bottomDescriptionText.text = requirementString;
			bottomDescriptionText.color = Color.red;
		}

		// Cost text turns red when currency is short; every gain slot is emptied first so fewer
		// gains than last time leave no stale entries, then gains fill slots in order with the
		// chance shown as a whole percent (0.372 becomes 37).
		if (currentInventoryMode == InventoryMode.Dismantle)
		{
			dismantleDescriptionPanel.SetActive(true);
			var dismantlingMenu = Singleton<MenuManager>.Instance.dismantlingMenu;
			string colorTag = Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(dismantlingMenu.GetDismantleCost()) ? "" : "<color=red>";
			dismantleCurrencyCostText.text = colorTag + dismantlingMenu.GetDismantleCost().ToString("0");

			for (var i = 0; i < dismantlePossibleItems.Count; i++)
			{
				dismantlePossibleItems[i].SetAsEmpty();
			}

			var j = 0;
			foreach (var kvp in dismantlingMenu.GetPossibleItemGainsFromItem(equip))
			{
				dismantlePossibleItems[j].DisplayItem(kvp.Key, 0, Mathf.RoundToInt(kvp.Value * 100));
				j++;
			}
		}

		// Gamble mode prices by gamble value; every other mode asks InventoryMenuManager for the
		// value under the current mode.
		var itemBuyValue = currentInventoryMode == InventoryMode.Gamble ? 
			equip.GetGambleValue() : 
			Singleton<InventoryMenuManager>.Instance.GetValueOfItem(equip, currentInventoryMode);

		SetupBottomButtons(itemBuyValue);
	}

	/// <summary>
	/// Does not reset the panels, so it must run after DisplayEquipDescription; in reverse order
	/// that reset would hide this panel. The equipped text uses Sell mode for its value line, and
	/// the whole panel shifts 250 units right so both descriptions fit.
	/// </summary>
	public void DisplayEquippedEquipDescription(EquipSlot equipSlot)
	{
		// Fetched before the slot check but used only when the slot is occupied.
		var equip = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetEquipInSlot(equipSlot);

		if (Singleton<MenuManager>.Instance.GetCurrentCharacter().HasEquipInSlot(equipSlot))
		{
			var equipRarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
			descriptionText2.text = GetEquipDescription(equip, InventoryMode.Sell);
			itemIcon2.gameObject.SetActive(true);
			itemIcon2.sprite = equip.GetIcon();

			if (equipRarity.rarityID != "common")
			{
				rarityBackground2.gameObject.SetActive(true);
				rarityBackground2.color = new Color32(equipRarity.rarityColor.r, equipRarity.rarityColor.g, equipRarity.rarityColor.b, 150);
			}

			lockedIcon2.SetActive(equip.isLocked);
		}
		else
		{
			descriptionText2.text = LocalizationManager.Localize("DescriptionMenuNothingEquipped");
		}

		descriptionPanel.anchoredPosition = new Vector2(250, 0);
		descriptionPanel.gameObject.SetActive(true);
		equippedDescriptionPanel.SetActive(true);
	}

	/// <summary>
	/// Same layout as the equipped-gear panel, reading the current loadout's item at the given
	/// slot; a null entry shows the empty-slot message instead.
	/// </summary>
	public void DisplayEquippedUtilityItemDescription(int slot)
	{
		descriptionPanel.gameObject.SetActive(true);
		var equip = Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[slot];

		if (equip == null)
		{
			descriptionText2.text = LocalizationManager.Localize("DescriptionMenuNoUtilityItemInSlot");
		}
		else
		{
			var equipRarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
			descriptionText2.text = GetEquipDescription(equip, InventoryMode.Sell);
			itemIcon2.gameObject.SetActive(true);
			itemIcon2.sprite = equip.GetIcon();

			if (equipRarity.rarityID != "common")
			{
				rarityBackground2.gameObject.SetActive(true);
				rarityBackground2.color = new Color32(equipRarity.rarityColor.r, equipRarity.rarityColor.g, equipRarity.rarityColor.b, 150);
			}

			lockedIcon2.SetActive(equip.isLocked);
		}

		descriptionPanel.anchoredPosition = new Vector2(250, 0);
		descriptionPanel.gameObject.SetActive(true);
		equippedDescriptionPanel.SetActive(true);
	}

	/// <summary>
	/// Lines in order: display name; type and slot; tier; rarity; for utility gear its use
	/// condition and effect; unique legendary effects; displayed base stats; skill requirements;
	/// bonus stats; and the value unless upgrading. Also makes the description panel visible as a
	/// side step.
	/// </summary>
	public string GetEquipDescription(EquipItemObject equip, InventoryMode inventoryMode)
	{
		_sb.Clear();
		descriptionPanel.gameObject.SetActive(true);
		var isUniqueLeg = equip.IsUniqueLegendary();
		var equipRarity = isUniqueLeg ? Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity() : Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
		_sb.Append(equip.GetDisplayName());
		_sb.AppendLine();
		var grayColor = "<color=#ADADAD>";
		// A blank type name drops the type and its comma, leaving only the slot name.
		_sb.Append(equip.GetEquipTypeName() == "" ? "" : equip.GetEquipTypeName() + ", ");
		_sb.Append(equip.GetEquipSlotName());

		_sb.AppendLine();
		_sb.Append(grayColor);
		_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoTier"));
		_sb.Append(" </color>");
		_sb.Append(equip.GetTier().ToString());

		_sb.AppendLine();
		_sb.Append(grayColor);
		_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoRarity"));
		_sb.Append(" </color>");
		_sb.Append(equipRarity.rarityColorTag);
		_sb.Append(equipRarity.GetName());
		_sb.Append("</color>");

		if (equip.GetEquipSlot() == EquipSlot.Utility)
		{
			_sb.AppendLine();
			_sb.Append("<color=grey>");
			_sb.Append(equip.GetUseCondition());
			_sb.Append("</color>");

			var power = equip.GetUtilityItemEffectiveness();
			// The effect text receives the raw effectiveness as power and half of it, rounded to a
			// whole number, as its use level.
			var useLevel = Mathf.RoundToInt(equip.GetUtilityItemEffectiveness() / 2);
			_sb.AppendLine();
			_sb.Append("<color=green>");
			_sb.Append(equip.GetSpecialEffectDescription(power, useLevel));
			_sb.Append("</color>");
		}

		if (isUniqueLeg)
		{
			var effects = equip.GetUniqueLegendaryEffects();
			foreach (var effect in effects)
			{
				_sb.AppendLine();
				_sb.Append(effect.GetDisplay(equip.tier));
			}
		}

		var equipStats = equip.GetEquipBaseStats();
		foreach (var baseStat in equipStats)
		{
			// Stats not flagged for item descriptions produce no line at all.
			if (!baseStat.stat.displayInItemDescriptions)
				continue;

			string additionalSign = "";
			// Normal rounds to a whole number (12.6 shows "13"), Float keeps one decimal, and
			// Percent scales by 100 with one decimal (0.125 shows "12.5%").
			switch (baseStat.stat.statDisplayType)
			{
				case StatDisplayType.Normal:
					additionalSign = equip.GetBaseStat(baseStat.stat.statID).ToString("0");
					break;

				case StatDisplayType.Float:
					additionalSign = equip.GetBaseStat(baseStat.stat.statID).ToString("0.0");
					break;

				case StatDisplayType.Percent:
					additionalSign = (equip.GetBaseStat(baseStat.stat.statID) * 100).ToString("0.0") + "%";
					break;
			}

			// For the uses stat, a larger count from GetUtilityItemUses replaces the base number
			// in light blue; for example base 3 and 5 from the item shows a light-blue 5.
			if (baseStat.stat.statID == "uses")
			{
				var extraUsesWithItem = equip.GetUtilityItemUses();
				if (extraUsesWithItem > Extensions.ToCappedInt(equip.GetBaseStat(baseStat.stat.statID)))
				{
					additionalSign = string.Format("<color=lightblue>{0}</color>", extraUsesWithItem);
				}
			}

			_sb.AppendLine();
			_sb.Append(grayColor);
			_sb.Append(baseStat.stat.GetName());
			_sb.Append(": </color>");
			_sb.Append(additionalSign);
		}

		// Listed in white when the current character meets the requirements and in red when not.
		if (equip.CheckIfHasSkillRequirements())
		{
			string requiredSkillColorCode = "<color=white>";
			if (!equip.MeetsRequirementsToEquip(Singleton<MenuManager>.Instance.GetCurrentCharacter()))
			{
				requiredSkillColorCode = "<color=red>";
			}

			_sb.AppendLine();
			_sb.Append(requiredSkillColorCode);
			_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoRequires"));
			_sb.Append(" ");
			_sb.Append(equip.GetRequiredSkillsForEquipInfo(false));
			_sb.Append("</color>");
		}

		// statBonuses is read by the same index as bonusStatsOnEquip, so it must hold at least
		// that many entries.
		if (equip.bonusStatsOnEquip.Count > 0)
		{
			var statBonuses = equip.GetStatBonuses();
			for (var i = 0; i < equip.bonusStatsOnEquip.Count; i++)
			{
				var stat2 = Singleton<StatDatabase>.Instance.GetStat(statBonuses[i].statID);
				string percentSign = "";
				float statValue = statBonuses[i].GetStatAmount(equip);
				var statValueStr = statValue.ToString("0");
				// Percent bonuses scale by 100 with one decimal (0.05 shows "5.0%"); a stat hidden
				// by showNumber keeps only its plus sign and name, and the range text appears only
				// when the save option is on and the number is shown.
				if (stat2.statDisplayType == StatDisplayType.Percent)
				{
					percentSign = "%";
					statValue *= 100f;
					statValueStr = statValue.ToString("0.0");
				}

				var plusSign = stat2.showPlus ? "+" : "";
				if (!stat2.showNumber)
					statValueStr = "";

				var statRangeStr = "";
				if (Singleton<SaveFile>.Instance.seeBonusStatRangesOption && stat2.showNumber)
				{
					statRangeStr = statBonuses[i].GetStatRange(equip);
				}

				_sb.AppendLine();
				_sb.Append("<color=lightblue>");
				_sb.Append(plusSign);
				_sb.Append(statValueStr);
				_sb.Append(statRangeStr);
				_sb.Append(percentSign);
				_sb.Append(" ");
				_sb.Append(stat2.GetName());
				_sb.Append("</color>");
			}
		}

		// Only UpgradeEquip mode hides the value line; every other mode prints the mode-specific
		// value.
		bool showValue = true;
		if (inventoryMode == InventoryMode.UpgradeEquip)
		{
			showValue = false;
		}

		if (showValue)
		{
			_sb.AppendLine();
			_sb.Append("<color=yellow>");
			_sb.Append(Singleton<InventoryMenuManager>.Instance.GetValueOfItem(equip, inventoryMode).ToString("0"));
			_sb.Append(" Dr");
			_sb.Append("</color>");
		}

		return _sb.ToString();
	}

	/// <summary>
	/// Mirrors the GetEquipDescription layout but masks name, tier, rarity, utility texts and every
	/// stat; it keeps the type and slot names, one line per displayed base stat, the requirement
	/// list requested with true, and the gamble price. The requirement line is always white because
	/// no character check is made.
	/// </summary>
	public string GetGambleEquipDescription(EquipItemObject equip)
	{
		_sb.Clear();
		descriptionPanel.gameObject.SetActive(true);
		_sb.Append("????????");
		_sb.AppendLine();
		var grayColor = "<color=#ADADAD>";
		_sb.Append(equip.GetEquipTypeName() == "" ? "" : equip.GetEquipTypeName() + ", ");
		_sb.Append(equip.GetEquipSlotName());

		_sb.AppendLine();
		_sb.Append(grayColor);
		_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoTier"));
		_sb.Append(" </color>");
		_sb.Append("??");

		_sb.AppendLine();
		_sb.Append(grayColor);
		_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoRarity"));
		_sb.Append(" </color>");
		_sb.Append("???????");

		if (equip.GetEquipSlot() == EquipSlot.Utility)
		{
			_sb.AppendLine();
			_sb.Append("<color=grey>");
			_sb.Append("??????????????");
			_sb.Append("</color>");

			_sb.AppendLine();
			_sb.Append("<color=green>");
			_sb.Append("?????????????????????");
			_sb.Append("</color>");
		}

		var equipStats = equip.GetEquipBaseStats();
		foreach (var baseStat in equipStats)
		{
			if (!baseStat.stat.displayInItemDescriptions)
				continue;

			_sb.AppendLine();
			_sb.Append(grayColor);
			_sb.Append("????????");
			_sb.Append(": </color>");
			_sb.Append("???");
		}

		if (equip.CheckIfHasSkillRequirements())
		{
			string requiredSkillColorCode = "<color=white>";

			_sb.AppendLine();
			_sb.Append(requiredSkillColorCode);
			_sb.Append(LocalizationManager.Localize("DescriptionMenuItemInfoRequires"));
			_sb.Append(" ");
			_sb.Append(equip.GetRequiredSkillsForEquipInfo(true));
			_sb.Append("</color>");
		}

		_sb.AppendLine();
		_sb.Append("<color=yellow>");
		_sb.Append(equip.GetGambleValue().ToString("0"));
		_sb.Append(" Dr");
		_sb.Append("</color>");

		return _sb.ToString();
	}

	/// <summary>
	/// Shows a stat's name and description; the cap line appears only when the database says to
	/// show it and maxAmount is not zero, printed as a percent (0.75 becomes "75%").
	/// </summary>
	public void DisplayStatDescription(StatInfo statInfo)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);

		_sb.Clear();
		_sb.Append(statInfo.GetName());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(statInfo.GetDescription());
		if (Singleton<StatDatabase>.Instance.ShouldShowCap(statInfo) && !Mathf.Approximately(statInfo.maxAmount, 0))
		{
			_sb.AppendLine();
			_sb.AppendLine();
			_sb.Append(LocalizationManager.Localize("DescriptionMenuMaxStatMessage").Replace("{x}", (statInfo.maxAmount * 100).ToString("0") + "%"));
		}

		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Lists name, description, how to level, and the per-level gains, then prepares the lock and
	/// ascend buttons. Percent gains scale by 100 with two decimals, so 0.0025 shows "+0.25%".
	/// </summary>
	public void DisplaySkillDescription(SkillInfo skillInfo)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = skillInfo.skillIcon;
		_sb.Clear();
		_sb.Append(skillInfo.GetName().ToUpper());
		_sb.AppendLine();
		_sb.Append(skillInfo.GetDescription());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuSkillInfoHowToLevelUp"));
		_sb.AppendLine();
		_sb.Append(skillInfo.GetIncreaseDescription());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuSkillInfoIncreasedPerLevel"));
		_sb.AppendLine();
		// The level skill also lists the current character's race gains for maximum life and
		// barrier per level ahead of the regular stat increases.
		if (skillInfo.skillID == "level")
		{
			var currentRace = Singleton<CharacterMaker>.Instance.GetRace(Singleton<MenuManager>.Instance.GetCurrentCharacter().characterRaceID);
			_sb.Append("+");
			_sb.Append(currentRace.maximumLifePerLevel);
			_sb.Append(" ");
			_sb.Append(Singleton<StatDatabase>.Instance.GetStat("maximumlife").GetName());
			_sb.AppendLine();
			_sb.Append("+");
			_sb.Append(currentRace.maximumBarrierPerLevel);
			_sb.Append(" ");
			_sb.Append(Singleton<StatDatabase>.Instance.GetStat("maximumbarrier").GetName());
			_sb.AppendLine();
		}
		foreach (StatIncrease statIncrease in skillInfo.statIncreases)
		{
			var value = statIncrease.increaseAmountPerLevel;
			var displayStr = value.ToString("0");
			if (statIncrease.statThatIncreases.statDisplayType == StatDisplayType.Percent)
			{
				value *= 100f;
				displayStr = value.ToString("0.00") + "%";
			}

			var statName = statIncrease.statThatIncreases.GetName();
			_sb.Append("+");
			_sb.Append(displayStr);
			_sb.Append(" ");
			_sb.Append(statName);
			_sb.AppendLine();
		}
		descriptionText.text = _sb.ToString();

		SetupBottomButtonsForSkill(skillInfo);
	}

	/// <summary>
	/// A basic weapon attack is replaced by the character's weapon ability and icon, so the text,
	/// currentAbility and the status panel all describe what the weapon actually does.
	/// </summary>
	public void DisplayAbilityDescription(AbilityInfo abilityInfo, Character character)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		var ability = abilityInfo;
		currentAbility = ability;
		itemIcon.sprite = ability.abilityIcon;
		if (ability.basicWeaponAttack)
		{
			ability = character.GetWeaponAbility();
			currentAbility = ability;
			itemIcon.sprite = character.GetWeaponIcon();
		}

		descriptionText.text = GetAbilityDescription(ability, character);

		// The status panel opens on the first effect only when the ability inflicts at least one.
		// Paging reads currentAbility, which is the described ability, including the weapon
		// replacement.
		if (ability.statusEffectsInflicted.Count > 0)
		{
			ShowStatusEffectPanel(0);
		}
	}

	/// <summary>
	/// Builds the ability card: name, type, description with {power} filled, scaling stat, power,
	/// accuracy, delay, experience gains, requirements for adventurers, and per-enemy hit chances
	/// during battle.
	/// </summary>
	public string GetAbilityDescription(AbilityInfo abilityForDescription, Character character)
	{
		_sb.Clear();
		_sb.Append("<color=yellow>");
		_sb.Append(abilityForDescription.GetName().ToUpper());
		_sb.Append("</color>");
		_sb.AppendLine();
		_sb.Append(abilityForDescription.GetAbilityTypeName());
		_sb.AppendLine();
		_sb.Append(abilityForDescription.GetDescription().Replace("{power}", abilityForDescription.GetPower(character).ToString("0")));
		_sb.AppendLine();
		if (abilityForDescription.abilityScalingStat != null)
		{
			var scalingStatString = LocalizationManager.Localize("DescriptionMenuAbilityInfoScalesWithStat");
			scalingStatString = scalingStatString.Replace("{x}", abilityForDescription.abilityScalingStat.GetName());
			_sb.AppendLine();
			_sb.Append("<color=purple>");
			_sb.Append(scalingStatString);
			_sb.Append("</color>");
		}

		var colorTag = "<color=#75A9FF>";

		var abilityPower = abilityForDescription.GetPower(character);
		// Power line only for a positive basePower, e.g. "240 (x2 <stat name>)" where the bracket
		// shows basePower and the stat chosen below.
		if (abilityForDescription.basePower > 0)
		{
			string powerScaleStatString = "";
			// A PowerScaleStat not listed here leaves the stat name empty in the bracket.
			switch (abilityForDescription.powerScaleStat)
			{
				case PowerScaleStat.MeleeAttack:
					powerScaleStatString = LocalizationManager.Localize("StatMeleeAttackName");
					break;

				case PowerScaleStat.MagicPower:
					powerScaleStatString = LocalizationManager.Localize("StatMagicPowerName");
					break;

				case PowerScaleStat.MaximumLife:
					powerScaleStatString = LocalizationManager.Localize("StatMaximumLifeName");
					break;

				case PowerScaleStat.MaximumBarrier:
					powerScaleStatString = LocalizationManager.Localize("StatMaximumBarrierName");
					break;

				case PowerScaleStat.Level:
					powerScaleStatString = LocalizationManager.Localize("SkillLevelName");
					break;

				case PowerScaleStat.PhysicalDefense:
					powerScaleStatString = LocalizationManager.Localize("StatPhysicalDefenseName");
					break;

				case PowerScaleStat.MagicalDefense:
					powerScaleStatString = LocalizationManager.Localize("StatMagicalDefenseName");
					break;

				case PowerScaleStat.Agility:
					powerScaleStatString = LocalizationManager.Localize("StatAgilityName");
					break;
			}

			_sb.AppendLine();
			_sb.Append(colorTag);
			_sb.Append(LocalizationManager.Localize("DescriptionMenuAbilityInfoPower"));
			_sb.Append("</color> ");
			_sb.Append(abilityPower.ToString("0"));
			_sb.Append(" ");
			_sb.Append("<color=grey>(<size=15>x</size>");
			_sb.Append(abilityForDescription.basePower.ToString());
			_sb.Append(" ");
			_sb.Append(powerScaleStatString);
			_sb.Append(")</color>");
		}

		var hitChance = abilityForDescription.GetAccuracy(character);
		// Shown only for a positive accuracy; any accuracyStat other than MeleeAccuracy is labeled
		// with the magic accuracy name.
		if (hitChance > 0)
		{
			string accuracyNameText = "";
			if (abilityForDescription.accuracyStat == AccuracyStat.MeleeAccuracy)
			{
				accuracyNameText = LocalizationManager.Localize("StatMeleeAccuracyName");
			}
			else
			{
				accuracyNameText = LocalizationManager.Localize("StatMagicAccuracyName");
			}

			_sb.AppendLine();
			_sb.Append(colorTag);
			_sb.Append(LocalizationManager.Localize("DescriptionMenuAbilityInfoAccuracy"));
			_sb.Append("</color> ");
			_sb.Append(hitChance.ToString());
			_sb.Append(" ");
			_sb.Append("<color=grey>(<size=15>x</size>");
			_sb.Append(abilityForDescription.baseAccuracy.ToString());
			_sb.Append(" ");
			_sb.Append(accuracyNameText);
			_sb.Append(")</color>");
		}

		var delayString = LocalizationManager.Localize("DescriptionMenuAbilityInfoDelaySeconds");
		string speedBonusStat = "";
		if (abilityForDescription.speedBonusStat == SpeedBonusStat.MeleeSpeedBonus)
		{
			speedBonusStat = LocalizationManager.Localize("StatMeleeSpeedBonusName");
		}
		else
		{
			speedBonusStat = LocalizationManager.Localize("StatMagicSpeedBonusName");
		}

		// Delay prints as current and base with at most one decimal, e.g. "1.5 (2)"; basic weapon
		// attacks omit the speed-bonus stat label.
		delayString = delayString.Replace("{x}", abilityForDescription.GetDelay(character).ToString("0.#") + " (" + abilityForDescription.GetBaseDelay(character).ToString("0.#") + ")");
		_sb.AppendLine();
		_sb.Append(colorTag);
		_sb.Append(LocalizationManager.Localize("DescriptionMenuAbilityInfoDelay"));
		_sb.Append("</color> ");
		_sb.Append(delayString);
		if (!abilityForDescription.basicWeaponAttack)
		{
			_sb.Append(" <color=grey>(");
			_sb.Append(speedBonusStat);
			_sb.Append(")</color>");
		}

		// One purple line per skill the ability trains, with the experience from GetExp for this
		// character and the skill's half-gain flag.
		if (abilityForDescription.skillIncreases.Count > 0)
		{
			_sb.AppendLine();
			foreach (var skillIncrease in abilityForDescription.skillIncreases)
			{
				var expGain = abilityForDescription.GetExp(character, skillIncrease.SkillThatIncreases.skillID, skillIncrease.halfExpGain);
				var grantsExpString = LocalizationManager.Localize("DescriptionMenuAbilityInfoGrantsExpUse");
				grantsExpString = grantsExpString.Replace("{skillExp}", expGain.ToString("0"));
				grantsExpString = grantsExpString.Replace("{skillName}", skillIncrease.SkillThatIncreases.GetName());
				_sb.AppendLine();
				_sb.Append("<color=purple>");
				_sb.Append(grantsExpString);
				_sb.Append("</color>");
			}
		}

		if (character.IsAdventurer())
		{
			// The Requires header is written once when any of the three requirement kinds exists;
			// each kind then adds a green or red line.
			if (abilityForDescription.skillRequirements.Count > 0 || abilityForDescription.requiredRace != null || abilityForDescription.requiredEquipTypes.Count > 0)
			{
				_sb.AppendLine();
				_sb.AppendLine();
				_sb.Append(LocalizationManager.Localize("DescriptionMenuAbilityInfoRequires"));
			}

			if (abilityForDescription.skillRequirements.Count > 0)
			{
				// Only the first skill requirement is shown, with the character's current level of
				// that skill in brackets unless the character is a monster.
				var skillReq = abilityForDescription.skillRequirements[0];
				string reqColor = abilityForDescription.MeetsSkillRequirements(character) ? "<color=green>" : "<color=red>";
				string skillReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoRequiredSkill");
				skillReqString = skillReqString.Replace("{skillName}", skillReq.requiredSkill.GetName());
				skillReqString = skillReqString.Replace("{skillLevel}", skillReq.requiredAmount.ToString("0"));
				string currentCharSkillLevel = "(" + character.GetSkillLevel(skillReq.requiredSkill.skillID, false) + ")";
				if (character.IsMonster())
				{
					currentCharSkillLevel = "";
				}

				_sb.AppendLine();
				_sb.Append(reqColor);
				_sb.Append(skillReqString);
				_sb.Append(" ");
				_sb.Append(currentCharSkillLevel);
				_sb.Append("</color>");
			}

			if (abilityForDescription.requiredEquipTypes.Count > 0)
			{
				string weaponReqColor = abilityForDescription.MeetsWeaponRequirements(character) ? "<color=green>" : "<color=red>";
				var weaponReqString = "";

				// When both fist and knuckle types are required they print as one combined
				// "name/name" entry, so the count that picks the template drops by one.
				var hasFist = false;
				var hasKnuckle = false;
				for (int i = 0; i < abilityForDescription.requiredEquipTypes.Count; i++)
                {
					if (abilityForDescription.requiredEquipTypes[i].displayName == "EquipTypeNameFist")
					{
						hasFist = true;
					}
					else if (abilityForDescription.requiredEquipTypes[i].displayName == "EquipTypeNameKnuckle")
					{
						hasKnuckle = true;
					}
                }

				var requiredWeaponTypeCount = abilityForDescription.requiredEquipTypes.Count;
				if (hasFist && hasKnuckle)
                {
					requiredWeaponTypeCount--;
				}

				// Counts of 1 to 4 pick a template with that many {weapontypeN} slots; any other
				// count leaves the string empty, so the line is blank.
				switch (requiredWeaponTypeCount)
				{
					case 1:
						weaponReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoEquipTypeReq1");
						break;

					case 2:
						weaponReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoEquipTypeReq2");
						break;

					case 3:
						weaponReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoEquipTypeReq3");
						break;

					case 4:
						weaponReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoEquipTypeReq4");
						break;
				}

				// Each shown type fills the next numbered slot. For [sword, fist, knuckle]: sword
				// fills 1, fist fills 2 as the fist/knuckle pair, and knuckle is skipped without
				// advancing the index.
				int weaponTypeIndex = 1;
				for (int i = 0; i < abilityForDescription.requiredEquipTypes.Count; i++)
				{
					string weaponTypesComboched = "";
					if (hasFist && hasKnuckle)
                    {
						if (abilityForDescription.requiredEquipTypes[i].displayName == "EquipTypeNameFist")
                        {
							weaponTypesComboched = abilityForDescription.requiredEquipTypes[i].GetName();
							weaponTypesComboched += "/";
							for (int j = 0; j < abilityForDescription.requiredEquipTypes.Count; j++)
							{
								if (abilityForDescription.requiredEquipTypes[j].displayName == "EquipTypeNameKnuckle")
                                {
									weaponTypesComboched += abilityForDescription.requiredEquipTypes[j].GetName();
									break;
                                }
							}
                        } else if (abilityForDescription.requiredEquipTypes[i].displayName == "EquipTypeNameKnuckle")
                        {
							continue;
                        } else
                        {
							weaponTypesComboched = abilityForDescription.requiredEquipTypes[i].GetName();
						}
					} else
                    {
						weaponTypesComboched = abilityForDescription.requiredEquipTypes[i].GetName();
					}
					weaponReqString = weaponReqString.Replace("{weapontype" + weaponTypeIndex.ToString() + "}", weaponTypesComboched);
					weaponTypeIndex++;
				}

				_sb.AppendLine();
				_sb.Append(weaponReqColor);
				_sb.Append(weaponReqString);
				_sb.Append("</color>");
			}

			// The race line reuses the green or red rule, based on whether the character matches
			// the required race.
			if (abilityForDescription.requiredRace != null)
			{
				string weaponReqColor = abilityForDescription.MeetsRaceRequirements(character) ? "<color=green>" : "<color=red>";
				string raceReqString = LocalizationManager.Localize("DescriptionMenuAbilityInfoRaceRequired");
				raceReqString = raceReqString.Replace("{raceName}", abilityForDescription.requiredRace.GetName());
				_sb.AppendLine();
				_sb.Append(weaponReqColor);
				_sb.Append(raceReqString);
				_sb.Append("</color>");
			}
		}

		// Only while a battle runs and only for an adventurer using an opponent-targeting ability:
		// one hit-chance line per living enemy card, e.g. 0.835 shows "83.5%", with one blank line
		// before the first.
		if (Singleton<BattleManager>.Instance != null && Singleton<BattleManager>.Instance.IsBattleHappening() && character.IsAdventurer())
		{
			var showHitChance = false;

			switch (abilityForDescription.targetType)
			{
				case AbilityTargetType.SingleOpponent:
					showHitChance = true;
					break;

				case AbilityTargetType.AllOpponents:
					showHitChance = true;
					break;

				case AbilityTargetType.RandomOpponents:
					showHitChance = true;
					break;
			}

			if (showHitChance)
            {
				var opponents = Singleton<BattleManager>.Instance.GetEnemyCharacterCards();
				bool addedNewLine = false;
				foreach (var opp in opponents)
				{
					if (opp.ExistsAndIsAlive())
					{
						if (!addedNewLine)
						{
							addedNewLine = true;
							_sb.AppendLine();
						}

						_sb.AppendLine();
						var hitChanceText = LocalizationManager.Localize("DescriptionMenuHitChanceInfo");
						var hitChance2 = Singleton<AbilityDatabase>.Instance.CalculateHitChance(abilityForDescription, character, opp.GetCharacterOnCard());
						hitChanceText = hitChanceText.Replace("{x}", (hitChance2 * 100).ToString("0.#") + "%");
						hitChanceText = hitChanceText.Replace("{c}", opp.GetCharacterOnCard().GetNameAndPartyPosition());
						_sb.Append(hitChanceText);
					}
				}
			}
		}

		return _sb.ToString();
	}

	/// <summary>
	/// Standalone status-effect card; the description is requested with 0 as its value.
	/// </summary>
	public void ShowStatusEffectDescription(StatusEffectInfo statusEffect)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = statusEffect.icon;
		_sb.Clear();
		_sb.Append(statusEffect.GetName().ToUpper());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(statusEffect.GetDescription(0));
		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Steps forward and wraps; with three effects, moving next from index 2 returns to 0.
	/// </summary>
	public void ShowStatusEffectNext()
	{
		currentDisplayingStatusEffect++;
		if (currentDisplayingStatusEffect >= currentAbility.statusEffectsInflicted.Count)
		{
			currentDisplayingStatusEffect = 0;
		}

		ShowStatusEffectPanel(currentDisplayingStatusEffect);
	}

	/// <summary>
	/// Steps back and wraps; with three effects, moving back from index 0 goes to 2.
	/// </summary>
	public void ShowStatusEffectBack()
	{
		currentDisplayingStatusEffect--;
		if (currentDisplayingStatusEffect < 0)
		{
			currentDisplayingStatusEffect = currentAbility.statusEffectsInflicted.Count - 1;
		}

		ShowStatusEffectPanel(currentDisplayingStatusEffect);
	}

	/// <summary>
	/// The page counter and arrows appear only for more than one effect, e.g. "1/3"; a single
	/// effect shows just the title, and the arrows stay hidden from ResetDescriptions.
	/// </summary>
	private void ShowStatusEffectPanel(int statusEffectNumber)
	{
		currentDisplayingStatusEffect = statusEffectNumber;
		Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
		statusEffectPanel.SetActive(true);
		if (currentAbility.statusEffectsInflicted.Count > 1)
		{
			statusEffectPanelButtonLeft.SetActive(true);
			statusEffectPanelButtonRight.SetActive(true);
			_sb.Clear();
			_sb.Append(LocalizationManager.Localize("DescriptionMenuAbilityInfoStatusEffectTitle"));
			_sb.AppendLine();
			_sb.Append((currentDisplayingStatusEffect + 1).ToString("0"));
			_sb.Append("/");
			_sb.Append(currentAbility.statusEffectsInflicted.Count.ToString("0"));
			statusEffectPanelPageText.text = _sb.ToString();
		}
		else
		{
			statusEffectPanelPageText.text = LocalizationManager.Localize("DescriptionMenuAbilityInfoStatusEffectTitle");
		}

		statusEffectPanelIcon.sprite = currentAbility.statusEffectsInflicted[statusEffectNumber].statusEffect.icon;
		statusEffectPanelTitleText.text = currentAbility.statusEffectsInflicted[statusEffectNumber].statusEffect.GetName().ToUpper();
		// The description receives the current menu character's total of the effect's bonus stat,
		// not a value from the character the ability was described for.
		statusEffectPanelDescriptionText.text = currentAbility.statusEffectsInflicted[statusEffectNumber].statusEffect.GetDescription(currentCharacter.GetTotalStatFloat(currentAbility.statusEffectsInflicted[statusEffectNumber].statBonus.statID));
	}

	/// <summary>
	/// Hire card for a tavern character: face, race, skills with best ones marked, race gains per
	/// level, the race's second starting ability and first two perks, and a hire button whose color
	/// and text depend on currency and roster space.
	/// </summary>
	public void DisplayCharacterDescription(TavernMenuButton tavernMenuButton)
	{
		currentTavernMenuButton = tavernMenuButton;
		var c = tavernMenuButton.GetCharacterOnButton();
		var characterRaceInfo = Singleton<CharacterMaker>.Instance.GetRace(c.characterRaceID);
		ActivateMenu(true);
		ResetDescriptions();
		characterDescriptionPanel.SetActive(true);
		characterDescriptionFaceDisplay.GetCharactersFace(c);
		characterRaceIcon.sprite = characterRaceInfo.raceIcon;
		characterDescriptionText.text = c.GetName() + "\n" + characterRaceInfo.GetName();
		var bestSkills = new List<SkillInfo>();
		bestSkills = c.GetBestSkills();
		// One skill display per database skill, flagged when the skill is among the character's
		// best and given the race's experience-rate bonus for it.
		for (var i = 0; i < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; i++)
		{
			var skillInfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[i];
			var result = false;

			foreach (var bestSkill in bestSkills)
			{
				if (skillInfo.skillID == bestSkill.skillID)
				{
					result = true;
				}
			}

			characterDescriptionSkills[i].UpdateDisplay(skillInfo.skillIcon, result, c.GetSkillLevel(skillInfo.skillID, false), 0, characterRaceInfo.GetExpRateBonus(skillInfo.skillID));
		}

		characterDescriptionBonusStatsText.text = LocalizationManager.Localize("CharacterCreationMenuMaxLifePerLevel") + " <color=green>" + characterRaceInfo.maximumLifePerLevel.ToString("0") + "</color>";
		characterDescriptionBonusStatsText.text += "\n" + LocalizationManager.Localize("CharacterCreationMenuMaxBarrierPerLevel") + " <color=#00FFDE>" + characterRaceInfo.maximumBarrierPerLevel.ToString("0") + "</color>";
		// Fixed indices require the race to have at least two starting abilities and two starting
		// perks.
		characterDescriptionPerkIcons[0].sprite = characterRaceInfo.startingAbilities[1].abilityInfo.abilityIcon;
		characterDescriptionPerkIcons[1].sprite = characterRaceInfo.startingPerks[0].perkIcon;
		characterDescriptionPerkIcons[2].sprite = characterRaceInfo.startingPerks[1].perkIcon;
		raceInfoAbilitySkillIcon.sprite = characterRaceInfo.startingAbilities[1].abilityInfo.skillCategory.skillIcon;
		characterDescriptionPerkDescriptions[0].text = characterRaceInfo.startingAbilities[1].abilityInfo.GetName().ToUpper() + "\n" + characterRaceInfo.startingAbilities[1].abilityInfo.GetDescription();
		characterDescriptionPerkDescriptions[1].text = characterRaceInfo.startingPerks[0].GetName().ToUpper() + "\n" + characterRaceInfo.startingPerks[0].GetDescription();
		characterDescriptionPerkDescriptions[2].text = characterRaceInfo.startingPerks[1].GetName().ToUpper() + "\n" + characterRaceInfo.startingPerks[1].GetDescription();
		bottomButton.SetActive(true);
		bottomButtonIconImage.sprite = purchaseSpriteIcon;
		// The button turns blue only when currency covers the cost and the roster is below its
		// maximum; a full roster also replaces the label.
		var result2 = Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= tavernMenuButton.GetCost() && Singleton<SaveFile>.Instance.characterRoster.Count < Singleton<TownManager>.Instance.GetMaxRosterSize();
		bottomButtonImage.color = result2 ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
		bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuCharacterInfoHire") + " (" + tavernMenuButton.GetCost().ToString("0") + " Dr)";
		bottomButtonText.color = result2 ? Color.white : Color.red;
		if (Singleton<SaveFile>.Instance.characterRoster.Count >= Singleton<TownManager>.Instance.GetMaxRosterSize())
		{
			bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuCharacterInfoGuildFull");
		}
	}

	/// <summary>
	/// Race card text: name in yellow, description, and maximum life per level.
	/// </summary>
	public void DisplayRaceDescription(RaceInfo raceInfo)
	{
		ActivateMenu(true);
		ResetDescriptions();

		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = raceInfo.raceIcon;
		_sb.Clear();
		_sb.Append("<color=yellow>");
		_sb.Append(raceInfo.GetName());
		_sb.Append("</color>");
		_sb.AppendLine();
		_sb.Append(raceInfo.GetDescription());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append("Maximum Life Per Level: <color=green>");
		_sb.Append(raceInfo.maximumLifePerLevel.ToString("0"));
		_sb.Append("</color>");
		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Every new monster opens on the default page; ViewMonsterInfo fills both pages at once and
	/// shows only the selected one.
	/// </summary>
	public void DisplayMonsterDescription(MonsterInfo monster)
	{
		ActivateMenu(true);
		ResetDescriptions();
		monsterDescriptionPanel.SetActive(true);
		currentMonsterInfo = monster;
		monsterState = BeastiaryMonsterState.DefaultInfo;
		ViewMonsterInfo(monster);
	}

	/// <summary>
	/// Reveals bestiary details in tiers by pipsFilled, the number of defeat thresholds reached.
	/// For example, a maximum of 100, a threshold of 20 and 45 defeats give 45 / 20 = 2 pips by
	/// integer division and a bar fill of 0.45.
	/// </summary>
	private void ViewMonsterInfo(MonsterInfo monster)
	{
		// Default Info
		int amountOfMonsterDefeated = Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(monster.GetID());
		int monsterDefeatBonusMax = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusMax();
		monstersDefeatedText.text = LocalizationManager.Localize("DescriptionMenuMonsterInfoDefeated") + " " + amountOfMonsterDefeated.ToString("0") + "/" + monsterDefeatBonusMax.ToString("0");

		var bonusName = monster.statDefeatBonus.GetName();
		int pipsFilled = Mathf.Clamp(amountOfMonsterDefeated, 0, monsterDefeatBonusMax) / Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusThreshold();
		// A completed bestiary sets pipsFilled to the threshold value instead of the division
		// result.
		if (Singleton<GameplayManager>.Instance.completedBeastiary)
		{
			pipsFilled = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusThreshold();
		}

		// The bonus is pips times the per-threshold stat, scaled to a percent when needed; 2 pips
		// at 0.01 show "+2%" plus the stat name.
		var bonusAmount = pipsFilled * monster.statPerDefeatBonus;
		if (monster.statDefeatBonus.statDisplayType == StatDisplayType.Percent)
		{
			bonusAmount *= 100;
		}

		var bonusSign = monster.statDefeatBonus.statDisplayType == StatDisplayType.Percent ? "%" : "";
		monsterDefeatedUpgradeText.text = "+" + bonusAmount.ToString("0") + bonusSign + " " + bonusName;
		// With no defeats the bonus, name and location are masked and the icon is drawn black as a
		// silhouette.
		if (amountOfMonsterDefeated <= 0)
		{
			monsterDefeatedUpgradeText.text = "+??????????????";
		}

		monsterDefeatedUpgradeText.text += "\n" + "<size=16>" + LocalizationManager.Localize("DescriptionMenuMonsterInfoToAllGuildMembers");
		monsterNameText.text = amountOfMonsterDefeated > 0 ? monster.GetName().ToUpper() : "??????????";
		monsterDefeatedAmountBar.fillAmount = Mathf.Clamp(amountOfMonsterDefeated, 0, monsterDefeatBonusMax) / (float)monsterDefeatBonusMax;
		monsterDefeatedAmountBar.color = amountOfMonsterDefeated >= monsterDefeatBonusMax ? Color.yellow : Color.white;
		for (var i = 0; i < monsterDefeatThresholdPips.Count; i++)
		{
			monsterDefeatThresholdPips[i].color = i < pipsFilled ? Color.yellow : Color.grey;
		}

		monsterImageIcon.sprite = monster.raceIcon;
		// The icon is sized to twice the sprite's texture rectangle so sprites keep their relative
		// scale.
		monsterImageIcon.rectTransform.sizeDelta = new Vector2(monster.raceIcon.textureRect.width * 2, monster.raceIcon.textureRect.height * 2);
		monsterImageIcon.color = amountOfMonsterDefeated > 0 ? Color.white : Color.black;
		// One pip reveals the dungeon; two reveal the floor range.
		if (pipsFilled >= 1)
		{
			var dungeonInfo = Singleton<DungeonManager>.Instance.GetDungeonMonsterCanBeFoundAt(monster.GetID());
			monsterLocationIconImage.sprite = dungeonInfo.dungeonIcon;
			monsterLocationInfoText.text = dungeonInfo.GetName();
			if (pipsFilled >= 2)
			{
				// The floor is the last position of this monster in the dungeon's monster list
				// plus one, e.g. index 3 gives floor 4; when that reaches the dungeon's floor
				// count no end floor is printed.
				var floorStart = 1;
				for (var i = 0; i < dungeonInfo.monsters.Count; i++)
				{
					if (dungeonInfo.monsters[i].GetID() == monster.GetID())
					{
						floorStart = i + 1;
					}
				}

				var showFloorEnd = floorStart < dungeonInfo.floors ? " To " + dungeonInfo.floors.ToString("0") : "";
				monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " " + floorStart.ToString("0") + showFloorEnd;
			}
			else
			{
				monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " ?? To ??";
			}
		}
		else
		{
			monsterLocationIconImage.sprite = questionMarkSprite;
			monsterLocationInfoText.text = "????????????????";
			monsterLocationInfoText.text += "\n" + LocalizationManager.Localize("DescriptionMenuMonsterInfoDungeonFloors") + " ?? To ??";
		}

		// Monster Extra Info
		for (var i = 0; i < monsterAbilityButtons.Count; i++)
		{
			monsterAbilityButtons[i].TurnOffButton();
		}

		// Stats come from a monster character built by CreateMonster with 0. Expedition points,
		// life and barrier show at one pip; attack, magic power and accuracies at two; speeds and
		// crits at three; agility, defenses and resistances at four; level, steals, thorns and
		// reflect at five.
		if (pipsFilled >= 1)
		{
			var monsterCharacter = Singleton<CharacterMaker>.Instance.CreateMonster(monster, 0);
			var level = monsterCharacter.GetSkillLevel("level", false);
			var maxLife = monsterCharacter.GetTotalStatInt("maximumlife");
			var maxBarrier = monsterCharacter.GetTotalStatInt("maximumbarrier");
			var atk = monsterCharacter.GetTotalStatInt("meleeattack");
			var accuracyMelee = monsterCharacter.GetTotalStatInt("meleeaccuracy");
			float speedMelee = monsterCharacter.GetTotalStatFloat("meleespeedbonus") * 100;
			float critMelee = monsterCharacter.GetTotalStatFloat("meleecritchance");
			var power = monsterCharacter.GetTotalStatInt("magicpower");
			var accuracyMagic = monsterCharacter.GetTotalStatInt("magicaccuracy");
			float speedMagic = monsterCharacter.GetTotalStatFloat("magicspeedbonus") * 100;
			float critMagic = monsterCharacter.GetTotalStatFloat("magiccritchance");
			var agi = monsterCharacter.GetTotalStatInt("agility");
			var pdef = monsterCharacter.GetTotalStatInt("physicaldefense");
			var mdef = monsterCharacter.GetTotalStatInt("magicaldefense");
			float ailmentResistance = monsterCharacter.GetTotalStatFloat("ailmentresistance") * 100;
			float controlResistance = monsterCharacter.GetTotalStatFloat("controlresistance") * 100;
			var lifesteal = monsterCharacter.GetTotalStatInt("lifesteal");
			var barriersteal = monsterCharacter.GetTotalStatInt("barriersteal");
			float thorns = monsterCharacter.GetTotalStatFloat("thorns") * 100;
			float reflect = monsterCharacter.GetTotalStatFloat("reflect") * 100;
			var ep = monsterCharacter.GetTotalExpeditionPoints();

			monsterStatNameTexts[0].text = LocalizationManager.Localize("StatExpeditionPowerName") + "\n";
			monsterStatNameTexts[1].text = pipsFilled >= 5 ? LocalizationManager.Localize("SkillLevelName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[2].text = LocalizationManager.Localize("StatMaximumLifeName") + "\n";
			monsterStatNameTexts[3].text = LocalizationManager.Localize("StatMaximumBarrierName") + "\n";
			monsterStatNameTexts[4].text = pipsFilled >= 2 ? LocalizationManager.Localize("StatMeleeAttackName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[5].text = pipsFilled >= 2 ? LocalizationManager.Localize("StatMeleeAccuracyName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[6].text = pipsFilled >= 3 ? LocalizationManager.Localize("StatMeleeSpeedBonusName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[7].text = pipsFilled >= 3 ? LocalizationManager.Localize("StatMeleeCritChanceName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[8].text = pipsFilled >= 2 ? LocalizationManager.Localize("StatMagicPowerName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[9].text = pipsFilled >= 2 ? LocalizationManager.Localize("StatMagicAccuracyName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[10].text = pipsFilled >= 3 ? LocalizationManager.Localize("StatMagicSpeedBonusName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[11].text = pipsFilled >= 3 ? LocalizationManager.Localize("StatMagicCritChanceName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[12].text = pipsFilled >= 4 ? LocalizationManager.Localize("StatAgilityName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[13].text = pipsFilled >= 4 ? LocalizationManager.Localize("StatPhysicalDefenseName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[14].text = pipsFilled >= 4 ? LocalizationManager.Localize("StatMagicalDefenseName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[15].text = pipsFilled >= 4 ? LocalizationManager.Localize("StatAilmentResistanceName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[16].text = pipsFilled >= 4 ? LocalizationManager.Localize("StatControlResistanceName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[17].text = pipsFilled >= 5 ? LocalizationManager.Localize("StatLifeStealName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[18].text = pipsFilled >= 5 ? LocalizationManager.Localize("StatBarrierStealName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[19].text = pipsFilled >= 5 ? LocalizationManager.Localize("StatThornsName") + "\n" : "?????" + "\n";
			monsterStatNameTexts[20].text = pipsFilled >= 5 ? LocalizationManager.Localize("StatReflectName") + "\n" : "?????" + "\n";

			monsterStatNumberTexts[0].text = ep.ToString("0") + "\n";
			monsterStatNumberTexts[1].text = pipsFilled >= 5 ? (level.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[2].text = maxLife.ToString("0") + "\n";
			monsterStatNumberTexts[3].text = maxBarrier.ToString("0") + "\n";
			monsterStatNumberTexts[4].text = pipsFilled >= 2 ? (atk.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[5].text = pipsFilled >= 2 ? (accuracyMelee.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[6].text = pipsFilled >= 3 ? (speedMelee.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[7].text = pipsFilled >= 3 ? (critMelee.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[8].text = pipsFilled >= 2 ? (power.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[9].text = pipsFilled >= 2 ? (accuracyMagic.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[10].text = pipsFilled >= 3 ? (speedMagic.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[11].text = pipsFilled >= 3 ? (critMagic.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[12].text = pipsFilled >= 4 ? (agi.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[13].text = pipsFilled >= 4 ? (pdef.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[14].text = pipsFilled >= 4 ? (mdef.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[15].text = pipsFilled >= 4 ? (ailmentResistance.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[16].text = pipsFilled >= 4 ? (controlResistance.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[17].text = pipsFilled >= 5 ? (lifesteal.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[18].text = pipsFilled >= 5 ? (barriersteal.ToString("0") + "\n") : "?????" + "\n";
			monsterStatNumberTexts[19].text = pipsFilled >= 5 ? (thorns.ToString("0.0") + "%\n") : "?????" + "\n";
			monsterStatNumberTexts[20].text = pipsFilled >= 5 ? (reflect.ToString("0.0") + "%\n") : "?????" + "\n";
			for (var i = 0; i < monster.startingAbilities.Count; i++)
			{
				var abilityInfo = monster.startingAbilities[i].abilityInfo;
				if (abilityInfo.basicWeaponAttack)
				{
					abilityInfo = monsterCharacter.GetWeaponAbility();
				}

				// Ability i is revealed once pipsFilled reaches i, so at one pip abilities 0 and 1
				// show and the rest display as unknown.
				var result = pipsFilled >= i;
				monsterAbilityButtons[i].gameObject.SetActive(true);
				if (result)
				{
					monsterAbilityButtons[i].UpdateButton(abilityInfo, monsterCharacter, false);
				}
				else
				{
					monsterAbilityButtons[i].SetAsUnknown();
				}
			}
		}
		else
		{
			// Without any pip every stat line and known ability shows as unknown.
			for (var i = 0; i < monsterStatNameTexts.Count; i++)
			{
				monsterStatNameTexts[i].text = "?????" + "\n";
			}

			for (var i = 0; i < monsterStatNumberTexts.Count; i++)
			{
				monsterStatNumberTexts[i].text = "?????" + "\n";
			}

			for (var i = 0; i < monster.startingAbilities.Count; i++)
			{
				monsterAbilityButtons[i].SetAsUnknown();
			}
		}

		// Only the selected page is active, and the page button reads 1/2 or 2/2 to match.
		beastiaryMonsterDefaultInfo.SetActive(monsterState == BeastiaryMonsterState.DefaultInfo);
		beastiaryMonsterExtraInfo.SetActive(monsterState == BeastiaryMonsterState.ExtraInfo);
		if (monsterState == BeastiaryMonsterState.DefaultInfo)
		{
			monsterPageButtonText.text = LocalizationManager.Localize("WordInfo") + " 1/2";
		}

		if (monsterState == BeastiaryMonsterState.ExtraInfo)
		{
			monsterPageButtonText.text = LocalizationManager.Localize("WordInfo") + " 2/2";
		}
	}

	/// <summary>
	/// God card: favor level, experience toward the next level with its percentage (30 of 120 gives
	/// "25.00%"), stat totals with grey for zero, and how to gain favor.
	/// </summary>
	public string GetGodDescription(GodInfo godInfo)
	{
		_sb.Clear();
		_sb.Append(godInfo.GetDisplayName().ToUpper());
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuGodInfoFavorLevel").Replace("{x}", Singleton<GodsManager>.Instance.GetGodLevel(godInfo.godID).ToString("0")));

		int currentExp = Singleton<GodsManager>.Instance.GetCurrentGodExp(godInfo.godID);
		int currentExpNeeded = Singleton<GodsManager>.Instance.GetGodExpNeeded(godInfo.godID);
		float percentageToNextLevel = ((float)currentExp / (float)currentExpNeeded) * 100f;

		_sb.AppendLine();
		_sb.Append(currentExp);
		_sb.Append(" / ");
		_sb.Append(currentExpNeeded);
		_sb.Append(" (");
		_sb.Append(percentageToNextLevel.ToString("0.00"));
		_sb.Append("%)");
		_sb.AppendLine();

		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuGodInfoStatBonuses"));
		_sb.AppendLine();
		for (var i = 0; i < godInfo.statUpgrades.Count; i++)
		{
			var total = Singleton<GodsManager>.Instance.GetTotalUpgradedStat(godInfo.godID, godInfo.statUpgrades[i].stat.statID);
			// Each god stat is signed by its negativeStat flag rather than by the sign of the
			// total.
			var sign = godInfo.statUpgrades[i].negativeStat ? "-" : "+";
			var tag = total == 0 ? "<color=grey>" : "<color=white>";
			_sb.Append("<size=24>");
			_sb.Append(tag);
			_sb.Append(sign);
			_sb.Append(total);
			_sb.Append("</size> ");
			_sb.Append(godInfo.statUpgrades[i].stat.GetName());
			_sb.Append("</color>");
			_sb.AppendLine();
		}

		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuGodInfoHowToGainFavor"));
		_sb.AppendLine();
		_sb.Append(godInfo.GetHowToGainFavor());
		return _sb.ToString();
	}

	public void ShowAscendancyDescription(Character character)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);
		bottomDescriptionText.text = GetAscendancyDescription(character);
	}

	/// <summary>
	/// Lists every god's stat with the ascendancy bonus multiplied by the character's ascendancy
	/// level, e.g. a bonus of 2 at level 3 shows 6; zero values are grey.
	/// </summary>
	public string GetAscendancyDescription(Character character)
	{
		_sb.Clear();
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionAscendancyInfo"));
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append("<i>");
		_sb.Append(LocalizationManager.Localize("DescriptionAscendancyTotalBonuses"));
		_sb.Append("</i>");
		_sb.AppendLine();

		var ascendancyLevel = character.GetAscendancyLevel();

		for (var i = 0; i < Singleton<GodsManager>.Instance.godDatabaseList.Count; i++)
		{
			var godInfo = Singleton<GodsManager>.Instance.godDatabaseList[i];
			for (var j = 0; j < godInfo.statUpgrades.Count; j++)
			{
				var stat = godInfo.statUpgrades[j].stat;
				var value = Singleton<GodsManager>.Instance.GetTotalAscendancyStatBonus(godInfo.godID, stat.statID) * ascendancyLevel;
				var sign = godInfo.statUpgrades[j].negativeStat ? "-" : "+";
				var tag = value == 0 ? "<color=grey>" : "<color=white>";
				var endString = "\n";
				_sb.Append("<size=24>");
				_sb.Append(tag);
				_sb.Append(sign);
				_sb.Append(value);
				_sb.Append("</size> ");
				_sb.Append(stat.GetName());
				_sb.Append("</color>");
				_sb.Append(endString);
			}
		}

		return _sb.ToString();
	}

	/// <summary>
	/// Flips between the two bestiary pages and redraws the stored monster.
	/// </summary>
	public void ButtonSwitchMonsterInfoState()
	{
		if (monsterState == BeastiaryMonsterState.DefaultInfo)
		{
			monsterState = BeastiaryMonsterState.ExtraInfo;
		}
		else if (monsterState == BeastiaryMonsterState.ExtraInfo)
		{
			monsterState = BeastiaryMonsterState.DefaultInfo;
		}

		ViewMonsterInfo(currentMonsterInfo);
	}

	/// <summary>
	/// Title card: display name, a blank line, then the description.
	/// </summary>
	public void DisplayTitleDescription(TitleInfo titleInfo)
	{
		ActivateMenu(true);
		ResetDescriptions();

		_sb.Clear();
		_sb.Append(titleInfo.displayName);
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(titleInfo.description);
		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Previews the next level: sprite at index currentLevel + 1 with the icon doubled in size
	/// (ResetDescriptions restores scale 1), and upgrade lines taken from the costs entry at
	/// currentLevel, each localized behind a "+ ". The sprite list must be longer than currentLevel
	/// + 1.
	/// </summary>
	public void DisplayLocationUpgradeDescription(LocationInfo locationForDescription)
	{
		ActivateMenu(true);
		ResetDescriptions();
		descriptionPanel.gameObject.SetActive(true);
		var currentLevel = Singleton<TownManager>.Instance.GetLevelOfLocation(locationForDescription);
		itemIcon.gameObject.SetActive(true);
		itemIcon.transform.localScale = new Vector3(2f, 2f, 2f);
		itemIcon.sprite = locationForDescription.locationSprites[currentLevel + 1];
		_sb.Clear();
		_sb.AppendLine();
		_sb.Append(locationForDescription.GetName());
		_sb.Append(" Lv ");
		_sb.Append((currentLevel + 1).ToString("0"));
		_sb.AppendLine();
		_sb.AppendLine();
		_sb.Append(LocalizationManager.Localize("DescriptionMenuLocationUpgradeInfo"));
		_sb.AppendLine();

		for (var i = 0; i < locationForDescription.locationUpgradeCosts[currentLevel].upgradeDescriptions.Count; i++)
		{
			var upgradeString = locationForDescription.locationUpgradeCosts[currentLevel].upgradeDescriptions[i];
			_sb.Append("+ ");
			_sb.Append(LocalizationManager.Localize(upgradeString));
			_sb.AppendLine();
		}

		descriptionText.text = _sb.ToString();
	}

	/// <summary>
	/// Fills five placeholders: the first four get an "x" prefix, the fifth prints the bare value.
	/// </summary>
	public string GetWorldSettingsDescription(float worldsetting1, float worldsetting2, float worldsetting3, float worldsetting4, float worldsetting5)
	{
		return LocalizationManager.Localize("WorldSettingsMenuViewSettings")
			.Replace("{x1}", "<color=yellow>x" + worldsetting1 + "</color>")
			.Replace("{x2}", "<color=yellow>x" + worldsetting2 + "</color>")
			.Replace("{x3}", "<color=yellow>x" + worldsetting3 + "</color>")
			.Replace("{x4}", "<color=yellow>x" + worldsetting4 + "</color>")
			.Replace("{x5}", "<color=yellow>" + worldsetting5 + "</color>");
	}

	public void DisplayWorldSettingsDescription(float worldsetting1, float worldsetting2, float worldsetting3, float worldsetting4, float worldsetting5)
	{
		ActivateMenu(true);
		ResetDescriptions();
		descriptionPanel.gameObject.SetActive(true);
		descriptionText.text = GetWorldSettingsDescription(worldsetting1, worldsetting2, worldsetting3, worldsetting4, worldsetting5);
	}

	public void DisplayGenericDescription(string description)
	{
		ActivateMenu(true);
		ResetDescriptions();

		descriptionPanel.gameObject.SetActive(true);
		descriptionText.text = description;
	}

	/// <summary>
	/// Re-renders the stored item, mode and button; ButtonChangeToUtilitySlot uses it so the
	/// comparison follows the newly selected slot.
	/// </summary>
	public void GetDescriptionOfLastItem()
	{
		GetDescriptionOfItem(currentItemObject, currentInventoryMode, currentInventoryButton);
	}

	/// <summary>
	/// Stores the item, mode and button, then picks a layout: gear in the equipment menu, or
	/// non-utility gear while bartering, sits beside the equipped item with the character panel;
	/// utility gear in its own menu or while bartering shows the loadout slots; other gear shows
	/// alone; non-equipment routes to the quantity view.
	/// </summary>
	public void GetDescriptionOfItem(ItemObject itemObject, InventoryMode inventoryMode, InventoryButton inventoryButton)
	{
		ActivateMenu(true);
		currentItemObject = itemObject;
		currentEquipmentMenuEquipButton = null;
		showEPChange = false;
		// Unity's implicit bool on objects makes this a null check; without a button the
		// expedition-point line and a stack quantity are not available.
		if (inventoryButton) {
			currentInventoryButton = inventoryButton;
			showEPChange = inventoryButton.inventoryMenu.ShowEPDifference();
		}
		currentInventoryMode = inventoryMode;

		if (itemObject.GetItemType() == ItemType.Equipment)
		{
			if (Singleton<MenuManager>.Instance.equipmentMenu.gameObject.activeInHierarchy || (Singleton<MenuManager>.Instance.barteringMenu.gameObject.activeInHierarchy && (itemObject as EquipItemObject).GetEquipSlot() != EquipSlot.Utility))
			{				
				EquipItemObject equip = itemObject as EquipItemObject;
				DisplayEquipDescription(equip);
				// Must follow DisplayEquipDescription, whose reset would otherwise hide the
				// equipped-item panel.
				DisplayEquippedEquipDescription(equip.GetEquipSlot());
				changeCharacterButton.SetActive(true);
				characterDisplayPanel.gameObject.SetActive(true);					
				characterDisplayPanel.UpdatePanel(Singleton<MenuManager>.Instance.GetCurrentCharacter());
			}
			else if (Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy || (Singleton<MenuManager>.Instance.barteringMenu.gameObject.activeInHierarchy && (itemObject as EquipItemObject).GetEquipSlot() == EquipSlot.Utility))
			{
				EquipItemObject utility = itemObject as EquipItemObject;
				DisplayEquipDescription(utility);
				DisplayEquippedUtilityItemDescription(Singleton<MenuManager>.Instance.GetCurrentUtilitySlot());
				changeUtilityLoadoutButton.SetActive(true);
				utilityLoadoutButtons.SetActive(true);
				// Each loadout slot shows its item or empty state, and only the current utility
				// slot gets the selected marker.
				for (var i = 0; i < equippedUtilityItemDisplays.Count; i++)
				{
					if (Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[i] == null)
					{
						equippedUtilityItemDisplays[i].SetAsEmpty();
					}
					else
					{
						equippedUtilityItemDisplays[i].DisplayItem(Singleton<MenuManager>.Instance.GetCurrentUtilityLoadout().utilityItems[i], 0, true);
					}

					equippedUtilityItemButtonSelected[i].SetActive(i == Singleton<MenuManager>.Instance.GetCurrentUtilitySlot());
				}
			}
			else
			{
				var equip = (itemObject as EquipItemObject);
				DisplayEquipDescription(equip);
			}
		}
		else
		{
			var quantity = 0;
			if (inventoryButton)
			{
				quantity = inventoryButton.GetItemQuantity();
			}

			DisplayItemDescription(itemObject, quantity);
		}
	}

	/// <summary>
	/// Viewing equipped gear always uses Equipment mode with only the equip button as context, so
	/// the bottom button offers unequip; a utility item also makes its slot the current utility
	/// slot.
	/// </summary>
	public void GetDescriptionOfEquippedItem(ItemObject itemObject, EquipmentMenuEquipButton equipButton)
	{
		ActivateMenu(true);
		currentInventoryButton = null;
		currentEquipmentMenuEquipButton = equipButton;
		changeUtilityLoadoutButton.SetActive(false);
		utilityLoadoutButtons.SetActive(false);
		if ((itemObject as EquipItemObject).GetEquipSlot() == EquipSlot.Utility)
		{
			Singleton<MenuManager>.Instance.SetCurrentUtilitySlot(equipButton.equipSlot);
		}

		currentInventoryMode = InventoryMode.Equipment;
		DisplayEquipDescription(itemObject as EquipItemObject);
	}

	/// <summary>
	/// Default mode with no button context, so SetupBottomButtons hides the bottom and lock
	/// buttons.
	/// </summary>
	public void GetDescriptionOfEquip(ItemObject itemObject)
	{
		ActivateMenu(true);
		currentInventoryButton = null;
		currentEquipmentMenuEquipButton = null;
		changeUtilityLoadoutButton.SetActive(false);
		utilityLoadoutButtons.SetActive(false);
		currentInventoryMode = InventoryMode.Default;
		DisplayEquipDescription(itemObject as EquipItemObject);
	}

	public void DisplayEmptySlotDescription()
	{
		ActivateMenu(true);
		ResetDescriptions();
		descriptionText.text = LocalizationManager.Localize("WordNothing");
	}

	/// <summary>
	/// Order matters: in Sell mode a locked item stops everything first, then the inventory action
	/// runs with the selected quantity (or 0 when no quantity panel is visible), then an unequip,
	/// then a hire only if affordable and the roster has room. The hire checks return early,
	/// leaving the menu open.
	/// </summary>
	public void ButtonBottom()
	{
		if (currentInventoryMode == InventoryMode.Sell && currentInventoryButton.GetItemOnButton().isLocked)
		{
			return;
		}

		if (currentInventoryButton != null)
		{
			if(quantityMenuPanel.activeInHierarchy)
				currentInventoryButton.DoItem(quantityCurrent);
			else
				currentInventoryButton.DoItem(0);
        }

		if (currentEquipmentMenuEquipButton != null)
		{
			currentEquipmentMenuEquipButton.UnequipEquip();
		}

		if (currentTavernMenuButton != null && Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() < currentTavernMenuButton.GetCost())
		{
			return;
		}

		if (currentTavernMenuButton != null && Singleton<SaveFile>.Instance.characterRoster.Count >= Singleton<TownManager>.Instance.GetMaxRosterSize())
		{
			return;
		}

		if (currentTavernMenuButton != null)
		{
			Singleton<SaveFile>.Instance.inventory.ChangeCurrencyAmount(-currentTavernMenuButton.GetCost());
			currentTavernMenuButton.HireCharacter();
		}

		ButtonCloseMenu();
		Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel();
	}

	/// <summary>
	/// Needs an inventory button whose item the current character can equip; otherwise the press
	/// does nothing and the menu stays open.
	/// </summary>
	public void ButtonBuyAndEquip()
	{
		if (currentInventoryButton == null)
		{
			return;
		}

		var character = Singleton<MenuManager>.Instance.GetCurrentCharacter();
		var equip = currentInventoryButton.GetItemOnButton() as EquipItemObject;
		if (!equip.MeetsRequirementsToEquip(character))
		{
			return;
		}

		currentInventoryButton.BuyAndEquipItem();
		ButtonCloseMenu();
		Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel();
	}

	/// <summary>
	/// An empty skillToAscend logs and returns; otherwise the skill is ascended, the menu closes
	/// and the currency and skill views refresh.
	/// </summary>
	public void ButtonAscendSkill()
	{
		if (string.IsNullOrEmpty(skillToAscend))
		{
			Debug.Log("no skill to ascend");
			return;
		}

		Singleton<MenuManager>.Instance.GetCurrentCharacter().AscendSkill(skillToAscend);
		ButtonCloseMenu();
		Singleton<MenuManager>.Instance.currencyPanel.UpdatePanel();
		Singleton<MenuManager>.Instance.characterStatsMenu.ShowSkills();
		Singleton<AudioManager>.Instance.PlaySound("ascend");
	}

	/// <summary>
	/// Toggles the lock for whichever context is set: an inventory item is re-pressed to redraw,
	/// equipped gear is re-described, and a skill refreshes its buttons and the skills list. The
	/// utility menu also refreshes when open.
	/// </summary>
	public void ButtonLock()
	{
		if (currentInventoryButton != null)
		{
			currentInventoryButton.LockItem();
			currentInventoryButton.ButtonPress();
		}

		if (currentEquipmentMenuEquipButton != null)
		{
			currentEquipmentMenuEquipButton.LockItem();
			GetDescriptionOfEquippedItem(currentEquipmentMenuEquipButton.GetItemOnButton(), currentEquipmentMenuEquipButton);
		}

		if (!string.IsNullOrEmpty(skillToAscend))
		{
			var ch = Singleton<MenuManager>.Instance.GetCurrentCharacter();
			if (ch == null)
			{
				Debug.LogError("Attemping to lock a skill on a null character.");
			}
			else
			{
				ch.ToggleSkillLock(skillToAscend);
				SetupBottomButtonsForSkill(skillToAscend);
				Singleton<MenuManager>.Instance.characterStatsMenu.ShowSkills();
			}
        }

		if (Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy)
        {
			Singleton<MenuManager>.Instance.itemUtilityEquipMenu.UpdateMenu();
        }
	}

	/// <summary>
	/// Configures the bottom buttons for currentInventoryMode with itemValue as the displayed
	/// price, starting from a blue button, then turns on the currency panel.
	/// </summary>
	public void SetupBottomButtons(int itemValue)
	{
		bottomButtonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
		switch (currentInventoryMode)
		{
			case InventoryMode.Default:

				bottomButton.SetActive(false);
				lockButton.SetActive(false);
				break;

			case InventoryMode.Sell:

				bottomButton.SetActive(true);
				bottomCurrencyBackground.SetActive(true);
				bottomButtonIconImage.sprite = purchaseSpriteIcon;
				// Sell mode turns the button red for a locked item, matching the early return in
				// ButtonBottom.
				bottomButtonImage.color = currentInventoryButton.GetItemOnButton().isLocked ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor;
				lockButton.SetActive(true);
				bool showIconAsLocked = currentInventoryButton.GetItemOnButton().isItemLocked();
				SetLockButtonState(showIconAsLocked);
				bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsSell") + "\n" + itemValue.ToString("0") + " Dr";
				break;

			case InventoryMode.Buy:
			case InventoryMode.Gamble:

				bottomButton.SetActive(true);
				bottomBuyAndEquipButton.SetActive(true);
				// Buy-and-equip hides when the quantity panel is visible, for utility gear, or
				// when the current character is on an expedition.
				if (quantityMenuPanel.activeInHierarchy)
                {
					bottomBuyAndEquipButton.SetActive(false);
                }
				bottomCurrencyBackground.SetActive(true);
				bottomBuyAndEquipCurrencyBackground.SetActive(true);
				bottomButtonIconImage.sprite = purchaseSpriteIcon;
				lockButton.SetActive(false);
				bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsBuy") + "\n" + itemValue.ToString("0") + " Dr";
				bottomBuyAndEquipButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsBuyAndEquip") + "\n" + itemValue.ToString("0") + " Dr";
				// Affordability needs both enough currency and the item's guild rank;
				// buy-and-equip also needs the character to meet non-utility equip requirements.
				// At the shopitems location the inventory-space check is skipped.
				var meetsValueReq = Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= itemValue && currentItemObject.MeetsGuildRankRequirements();
				var canPurchase = Singleton<SaveFile>.Instance.inventory.CheckIfCanAddToInventory();
				var meetsEquipReq = true;
				if (Singleton<MenuManager>.Instance.GetCurrentLocation().locationID == "shopitems")
				{
					canPurchase = true;
				}
				if (currentItemObject.GetItemType() == ItemType.Equipment)
				{
					if ((currentItemObject as EquipItemObject).GetEquipSlot() != EquipSlot.Utility)
					{
						meetsEquipReq = (currentItemObject as EquipItemObject).MeetsRequirementsToEquip(Singleton<MenuManager>.Instance.GetCurrentCharacter());
					}
					if((currentItemObject as EquipItemObject).GetEquipSlot() == EquipSlot.Utility)
					{
						bottomBuyAndEquipButton.SetActive(false);
					}
					if (Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(Singleton<MenuManager>.Instance.GetCurrentCharacter()))
                    {
						bottomBuyAndEquipButton.SetActive(false);
                    }
				}
				var buyAndEquipAfforable = meetsEquipReq && meetsValueReq;
				bottomButtonText.color = meetsValueReq ? Color.white : Color.red;
				bottomButtonImage.color = meetsValueReq ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
				bottomBuyAndEquipButtonText.color = buyAndEquipAfforable ? Color.white : Color.red;
				bottomBuyAndEquipButtonImage.color = buyAndEquipAfforable ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
				// A full inventory overrides both labels with the inventory-full message and turns
				// both buttons red.
				if (!canPurchase)
				{
					bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuInventoryFull");
					bottomButtonImage.color = Color.red;
					bottomBuyAndEquipButtonText.text = bottomButtonText.text;
					bottomBuyAndEquipButtonImage.color = Color.red;
				}

				break;

			case InventoryMode.Equipment:

				// The equip button hides while the character is on an expedition unless the
				// utility equip menu is open.
				bottomButton.SetActive(!Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(Singleton<MenuManager>.Instance.GetCurrentCharacter()) || Singleton<MenuManager>.Instance.itemUtilityEquipMenu.gameObject.activeInHierarchy);
				bottomButtonIconImage.sprite = equipSpriteIcon;
				lockButton.SetActive(true);
				bool showIconAsLocked2 = false;
				// Exactly one of the two button contexts selects the label: an equipped-slot
				// button offers unequip, an inventory button offers equip.
				if (currentInventoryButton == null && currentEquipmentMenuEquipButton != null)
				{
					showIconAsLocked2 = currentEquipmentMenuEquipButton.GetItemOnButton().isItemLocked();
					bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsUnequip");
					bottomButtonIconImage.sprite = unequipSpriteIcon;
				}
				else if (currentEquipmentMenuEquipButton == null && currentInventoryButton != null)
				{
					showIconAsLocked2 = currentInventoryButton.GetItemOnButton().isItemLocked();
					bottomButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonsEquip");
				}

				SetLockButtonState(showIconAsLocked2);
				break;

			case InventoryMode.Dismantle:

				bottomButtonIconImage.sprite = dismantleSpriteIcon;
				bottomButton.SetActive(true);
				lockButton.SetActive(true);
				bottomCurrencyBackground.SetActive(true);
				bottomButtonText.text = string.Format("{0}\n{1} Dr", LocalizationManager.Localize("MenuNameDismantle"), Singleton<MenuManager>.Instance.dismantlingMenu.GetDismantleCost());
				var hasEnoughCurrency = Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(Singleton<MenuManager>.Instance.dismantlingMenu.GetDismantleCost());
				bottomButtonText.color = hasEnoughCurrency ? Color.white : Color.red;
				bottomButtonImage.color = hasEnoughCurrency ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
				break;
		}

		Singleton<MenuManager>.Instance.currencyPanel.TurnOnMenu();
	}

	/// <summary>
	/// True means the item is locked, so the button offers Unlock with the unlock sprite; false
	/// offers Lock.
	/// </summary>
	private void SetLockButtonState(bool value)
	{
		lockButtonText.text = value ? LocalizationManager.Localize("DescriptionMenuBottomButtonsUnlock") : LocalizationManager.Localize("DescriptionMenuBottomButtonsLock");
		lockButtonImage.sprite = value ? unlockSprite : lockSprite;
	}

	private void SetupBottomButtonsForSkill(SkillInfo skillInfo)
	{
		SetupBottomButtonsForSkill(skillInfo.skillID);
	}

	/// <summary>
	/// Sets skillToAscend, shows the lock button and the locked marker for the skill, then offers
	/// the ascend button only when the skill level is at least 999 and the ascendancy level is
	/// below 999999999.
	/// </summary>
	private void SetupBottomButtonsForSkill(string skillID)
    {
		// Dont show lock button for level.
		if (skillID == "level")
			return;
		
		skillToAscend = skillID;
		var character = Singleton<MenuManager>.Instance.GetCurrentCharacter();

		lockButton.SetActive(true);
		bool showIconAsLocked = character.IsSkillLocked(skillToAscend);
		lockedIcon.SetActive(showIconAsLocked);
		SetLockButtonState(showIconAsLocked);

		var character2 = Singleton<MenuManager>.Instance.GetCurrentCharacter();
		if (character2.GetAscendancyLevel() >= 999999999)
		{
			return;
		}

		if (character2.GetSkillLevel(skillID, false) >= 999)
		{
			bottomAscendSkillButton.SetActive(true);
			ascendSkillButtonText.text = LocalizationManager.Localize("DescriptionMenuBottomButtonAscendSkill");
		}
	}

	/// <summary>
	/// Hold starts are picked up by Update while the quantity panel is active.
	/// </summary>
	public void ButtonIncreaseQuantity()
	{
		increaseQuantity = true;
		decreaseQuantity = false;
	}

	public void ButtonDecreaseQuantity()
	{
		increaseQuantity = false;
		decreaseQuantity = true;
	}

	/// <summary>
	/// Releasing stops the repeat and zeroes the timer, so the next hold fires on its first frame
	/// at the full 0.2-second pace.
	/// </summary>
	public void ButtonChangeQuantityUp()
	{
		increaseQuantity = false;
		decreaseQuantity = false;
		changeQuantityTimer = 0f;
		changeQuantityTimerAmount = 0.2f;
	}

	/// <summary>
	/// One step per call, clamped to 1 at the bottom and quantityMax at the top; at 10 of 10 an
	/// increase stays at 10.
	/// </summary>
	private void ChangeQuantity()
	{
		if (increaseQuantity)
		{
			quantityCurrent++;
			if (quantityCurrent > quantityMax)
			{
				quantityCurrent = quantityMax;
			}
		}

		if (decreaseQuantity)
		{
			quantityCurrent--;
			if (quantityCurrent < 1)
			{
				quantityCurrent = 1;
			}
		}

		UpdateQuantityMenu();
	}

	public void ButtonOneQuantity()
	{
		quantityCurrent = 1;
		UpdateQuantityMenu();
	}

	public void ButtonHalfQuantity()
	{
		// Integer division happens before rounding, so a stack of 7 selects 3.
		quantityCurrent = Mathf.RoundToInt(quantityMax / 2);
		UpdateQuantityMenu();
	}

	public void ButtonAllQuantity()
	{
		quantityCurrent = quantityMax;
		UpdateQuantityMenu();
	}

	public void ButtonChangeCharacter()
	{
		Singleton<MenuManager>.Instance.changeCharacterMenu.TurnOnMenu();
	}
	public void ButtonChangeUtilityLoadout()
	{
		Singleton<MenuManager>.Instance.changeUtilityPackMenu.TurnOnMenu();
	}

	/// <summary>
	/// Switches the compared utility slot, then re-renders the stored item so the side panel and
	/// slot markers follow.
	/// </summary>
	public void ButtonChangeToUtilitySlot(int slot)
	{
		Singleton<MenuManager>.Instance.SetCurrentUtilitySlot(slot);
		GetDescriptionOfLastItem();
	}

	/// <summary>
	/// Returns every sub-panel, icon, button and text to its hidden or empty default, restores the
	/// panel position and icon scale, and empties skillToAscend. The stored item, mode and button
	/// references are left in place.
	/// </summary>
	private void ResetDescriptions()
	{
		descriptionPanel.anchoredPosition = new Vector2(0, 0);
		descriptionPanel.gameObject.SetActive(false);
		equippedDescriptionPanel.SetActive(false);
		characterDescriptionPanel.SetActive(false);
		statusEffectPanel.SetActive(false);
		monsterDescriptionPanel.SetActive(false);
		itemIcon.gameObject.SetActive(false);
		itemIcon.transform.localScale = new Vector3(1f, 1f, 1f);
		itemIcon2.gameObject.SetActive(false);
		rarityBackground.gameObject.SetActive(false);
		rarityBackground2.gameObject.SetActive(false);
		highQualityIcon.SetActive(false);
		highQualityIcon2.SetActive(false);
		lockedIcon.SetActive(false);
		lockedIcon2.SetActive(false);
		dismantleDescriptionPanel.SetActive(false);
		lockButton.SetActive(false);
		bottomButton.SetActive(false);
		bottomBuyAndEquipButton.SetActive(false);
		bottomAscendSkillButton.SetActive(false);
		bottomCurrencyBackground.SetActive(false);
		bottomBuyAndEquipCurrencyBackground.SetActive(false);
		descriptionText.text = "";
		bottomDescriptionText.text = "";
		descriptionText2.text = "";
		bottomButtonText.color = Color.white;
		changeCharacterButton.SetActive(false);
		characterDisplayPanel.gameObject.SetActive(false);
		changeUtilityLoadoutButton.SetActive(false);
		utilityLoadoutButtons.SetActive(false);
		quantityMenuPanel.SetActive(false);
		statusEffectPanelButtonLeft.SetActive(false);
		statusEffectPanelButtonRight.SetActive(false);
		skillToAscend = "";
    }
}
