/*
 * Drives one on-screen tooltip that shows details for equipment, items, abilities, status effects,
 * perks, adventurers, monsters and gods. Each public Display method first checks CanShowTooltips,
 * then calls StartTooltip to clear the previous tooltip and place the panels on the side of the
 * screen away from the cursor, and then fills and shows one of three panels. Some Display methods
 * record a character, a status effect and a flag in shared fields. Update uses those every half
 * second to close a tooltip whose subject has died or expired, and to rebuild an adventurer
 * tooltip. Update also replays the popup animation when the main panel reappears after a pause.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipMenu : Singleton<TooltipMenu>
{
	/// <summary>
	/// Builds the text for equipment and gamble-equipment tooltips; other tooltips use the
	/// describer reached through MenuManager instead.
	/// </summary>
	public DescriptionMenu descriptionMenu;

	public RectTransform descriptionPanel;

	public TextMeshProUGUI descriptionText;

	/// <summary>
	/// Secondary line under the main text; equipment tooltips put the power difference or the rank
	/// requirement here, and the ascendancy tooltip puts its whole description here.
	/// </summary>
	public TextMeshProUGUI bottomDescriptionText;

	public Image itemIcon;

	public Image rarityBackground;

	public GameObject lockedIcon;

	public GameObject dismantleDescriptionPanel;

	public TextMeshProUGUI dismantleCurrencyCostText;

	/// <summary>
	/// Slots for the items dismantling might yield; each possible gain fills the next slot in
	/// enumeration order, and unused slots are left empty.
	/// </summary>
	public List<DismantlingMenuItemGained> dismantlePossibleItems;

	public RectTransform adventurerDescriptionPanel;

	public TextMeshProUGUI adventurerNameText;

	public Image adventurerRaceIcon;

	/// <summary>
	/// Row 0 always holds expedition power; later rows take the main stats in stat-database order.
	/// </summary>
	public List<EquipmentMenuStat> adventurerStats;

	/// <summary>
	/// Indexed in step with the skill database list, so entry j shows skill j.
	/// </summary>
	public List<ShortformSkillLevelDisplay> adventurerSkills;

	/// <summary>
	/// Default skill experience bar colour; skills at max level use yellow instead.
	/// </summary>
	public Color adventurerSkillExpBarColor;

	public RectTransform monsterDescriptionPanel;

	public TextMeshProUGUI monsterNameText;

	public Image monsterImageIcon;

	public Image monsterDefeatedAmountBar;

	public TextMeshProUGUI monstersDefeatedText;

	public TextMeshProUGUI monsterDefeatedUpgradeText;

	/// <summary>
	/// One pip per defeat tier; pip i is lit when the monster's tier is above i.
	/// </summary>
	public List<Image> monsterDefeatThresholdPips;

	/// <summary>
	/// Twenty-one rows in fixed order, expedition power first and reflect last, matched index for
	/// index with monsterStatNumberTexts.
	/// </summary>
	public List<TextMeshProUGUI> monsterStatNameTexts;

	public List<TextMeshProUGUI> monsterStatNumberTexts;

	public Animator tooltipAnimator;

	/// <summary>
	/// The five displaying flags mark which tooltip is open so Update knows what to watch;
	/// ResetTooltips clears all of them.
	/// </summary>
	private bool displayingAbilityTooltip;

	private bool displayingCurrentStatusEffectTooltip;

	private bool displayingPerkTooltip;

	private bool displayingCharacterTooltip;

	private bool displayingMonsterTooltip;

	/// <summary>
	/// Subject of ability, perk, adventurer, monster and status effect tooltips; Update closes the
	/// tooltip when it becomes null or dead.
	/// </summary>
	private Character currentTooltipCharacter;

	private CurrentStatusEffect currentTooltipStatusEffect;

	/// <summary>
	/// Accumulates frame time so the checks in Update run about twice a second instead of every
	/// frame.
	/// </summary>
	private float updateTimer;

	/// <summary>
	/// Time the main panel has been hidden, capped at 10 seconds; the popup animation plays only
	/// after a gap longer than a quarter second.
	/// </summary>
	private float downtimeTimer;

	private void Start()
	{
		// Starts with all panels hidden and every flag cleared.
		ResetTooltips();
	}

	private void Update()
	{
		// Only the main description panel drives the animation; the adventurer and monster panels
		// don't affect it.
		if (descriptionPanel.gameObject.activeInHierarchy)
		{
			// A gap over 0.25 s means the tooltip is appearing fresh, so the popup plays; moving
			// straight from one tooltip to another skips it.
			if (downtimeTimer > 0.25f)
			{
				tooltipAnimator.PlayIfActive("popup");
			}
			downtimeTimer = 0f;
		}
		else
		{
			tooltipAnimator.PlayIfActive("idle");
			downtimeTimer += Time.deltaTime;
			// The clamp stops the timer from growing while the tooltip stays closed for a long
			// time.
			downtimeTimer = Mathf.Clamp(downtimeTimer, 0f, 10f);
		}
		updateTimer += Time.deltaTime;
		// Checks run once the timer passes 0.5 s and the timer then restarts at zero, so a dead or
		// expired subject can stay on screen for up to half a second.
		if (updateTimer > 0.5f)
		{
			if (displayingAbilityTooltip)
			{
				if (currentTooltipCharacter == null)
				{
					TurnOffTooltips();
				}
				else if (currentTooltipCharacter.IsDead())
				{
					TurnOffTooltips();
				}
			}
			if (displayingPerkTooltip)
			{
				if (currentTooltipCharacter == null)
				{
					TurnOffTooltips();
				}
				else if (currentTooltipCharacter.IsDead())
				{
					TurnOffTooltips();
				}
			}
			// An adventurer tooltip is rebuilt rather than checked, so its stats and skill bars
			// keep up with changes to the character.
			if (displayingCharacterTooltip)
			{
				DisplayAdventurerTooltip(currentTooltipCharacter);
			}
			if (displayingMonsterTooltip)
			{
				if (currentTooltipCharacter == null)
				{
					TurnOffTooltips();
				}
				else if (currentTooltipCharacter.IsDead())
				{
					TurnOffTooltips();
				}
			}
			if (displayingCurrentStatusEffectTooltip)
			{
				if (currentTooltipCharacter == null)
				{
					TurnOffTooltips();
				}
				else
				{
					if (currentTooltipCharacter.IsDead())
					{
						TurnOffTooltips();
					}
					// A status effect tooltip closes when the effect is gone or its duration has
					// run out, except for effects marked with no duration.
					if (currentTooltipStatusEffect == null)
					{
						TurnOffTooltips();
					}
					else if (currentTooltipStatusEffect.currentDuration <= 0f && !currentTooltipStatusEffect.noDuration)
					{
						TurnOffTooltips();
					}
				}
			}
			updateTimer = 0f;
		}
	}

	/// <summary>
	/// Common start for every Display method: clear the old tooltip and its tracked subject, then
	/// position the panels from the cursor.
	/// </summary>
	private void StartTooltip()
	{
		ResetTooltips();
		SetTooltipPositions();
	}

	private bool CanShowTooltips()
	{
		// Tooltips never show on mobile; on other platforms they follow the player's save-file
		// setting.
		if (Singleton<GameplayManager>.Instance.IsOnMobileDevice())
		{
			return false;
		}
		return Singleton<SaveFile>.Instance.showTooltipsOption;
	}

	/// <summary>
	/// viewEPDifference adds a line showing how expedition power would change if the item were
	/// equipped. Passing an inventory menu in dismantle mode also shows the dismantle cost and
	/// possible yields.
	/// </summary>
	public void DisplayEquipTooltip(EquipItemObject equip, bool viewEPDifference = true, InventoryMenu inventoryMenu = null)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = equip.GetIcon();
		// A unique legendary uses its own rarity in place of the one given by its rarity ID.
		EquipRarity rarity = Singleton<EquipMaker>.Instance.GetRarity(equip.rarityID);
		if (equip.IsUniqueLegendary())
		{
			rarity = Singleton<EquipMaker>.Instance.GetUniqueLegendaryRarity();
		}
		// Common items get no tinted background; it stays hidden from ResetTooltips. Other
		// rarities use their colour at alpha 150 of 255.
		if (rarity.rarityID != "common")
		{
			rarityBackground.gameObject.SetActive(true);
			rarityBackground.color = new Color32(rarity.rarityColor.r, rarity.rarityColor.g, rarity.rarityColor.b, 150);
		}
		lockedIcon.SetActive(equip.isLocked);
		// With no inventory menu the description is built as if for selling.
		InventoryMode inventoryMode = InventoryMode.Sell;
		if (inventoryMenu != null)
		{
			inventoryMode = inventoryMenu.GetInventoryMode();
		}
		descriptionText.text = descriptionMenu.GetEquipDescription(equip, inventoryMode);
		// Utility-slot items never show a power difference.
		if (!(equip.GetEquipSlot() == EquipSlot.Utility) && viewEPDifference)
		{
			Character currentCharacter = Singleton<MenuManager>.Instance.GetCurrentCharacter();
			int currentExpeditionPoints = currentCharacter.GetTotalExpeditionPoints();
			// The trial runs on the character from GetUICharacter: it takes a clone of the current
			// character, equips the item in slot 0, and its total is compared with the current
			// character's.
			Character character = Singleton<MenuManager>.Instance.GetUICharacter();
			character.ApplyClone(currentCharacter);
			character.EquipEquipment(equip, 0);
			int trialExpeditionPoints = character.GetTotalExpeditionPoints();
			EPDifferenceTypeInfo epDifference = Singleton<MenuManager>.Instance.GetEPDifference(currentExpeditionPoints, trialExpeditionPoints);
			// Only a nonzero difference is shown; a gain gets an explicit "+", and a loss already
			// carries its minus sign, for example "+12" or "-5".
			if (epDifference.difference != 0)
			{
				string sign = ((epDifference.difference > 0) ? "+" : "");
				bottomDescriptionText.text = sign + epDifference.difference + " " + LocalizationManager.Localize("StatExpeditionPowerName");
				bottomDescriptionText.color = epDifference.color;
			}
		}
		// This runs after the power difference, so an unmet rank requirement replaces that line
		// with red text.
		if (!equip.MeetsGuildRankRequirements())
		{
			string rankRequirementText = LocalizationManager.Localize("QuestMenuRequiresRank");
			rankRequirementText = rankRequirementText.Replace("{x}", Singleton<QuestManager>.Instance.GetQuestRankString(equip.rankRequired));
			bottomDescriptionText.text = rankRequirementText;
			bottomDescriptionText.color = Color.red;
		}
		// Everything after this applies only when dismantling from an inventory menu.
		if (inventoryMenu == null || inventoryMode != InventoryMode.Dismantle)
		{
			return;
		}
		dismantleDescriptionPanel.SetActive(true);
		DismantlingMenu dismantlingMenu = Singleton<MenuManager>.Instance.dismantlingMenu;
		// The cost turns red when the player can't afford it; the rich-text tag is left open and
		// colours the rest of the text.
		string costColorTag = (Singleton<SaveFile>.Instance.inventory.HasEnoughCurrency(dismantlingMenu.GetDismantleCost()) ? "" : "<color=red>");
		dismantleCurrencyCostText.text = costColorTag + dismantlingMenu.GetDismantleCost().ToString("0");
		// Every slot is emptied first, so slots left from a previous item with more yields don't
		// stay visible.
		for (int i = 0; i < dismantlePossibleItems.Count; i++)
		{
			dismantlePossibleItems[i].SetAsEmpty();
		}
		int slotIndex = 0;
		using Dictionary<ItemInfo, float>.Enumerator enumerator = dismantlingMenu.GetPossibleItemGainsFromItem(equip).GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<ItemInfo, float> current = enumerator.Current;
			// Chances come as fractions and show as whole percentages, for example 0.35 becomes
			// 35.
			dismantlePossibleItems[slotIndex].DisplayItem(current.Key, 0, Mathf.RoundToInt(current.Value * 100f));
			slotIndex++;
		}
	}

	/// <summary>
	/// The icon comes from the item's sub type rather than from the item, so the exact item isn't
	/// revealed.
	/// </summary>
	public void DisplayGambleEquipTooltip(EquipItemObject equip)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = Singleton<ItemDatabase>.Instance.GetGambleItemIcon(equip.GetSubItemType());
		descriptionText.text = descriptionMenu.GetGambleEquipDescription(equip);
	}

	/// <summary>
	/// Shows the name, description and where the material drops, with a blank line between each
	/// part.
	/// </summary>
	public void DisplayMaterialItemTooltip(ItemInfo item)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = item.itemIcon;
		descriptionText.text = item.GetName();
		descriptionText.text += "\n\n" + item.GetDescription();
		descriptionText.text += "\n\n" + item.GetDropLocationDescription();
		lockedIcon.SetActive(value: false);
	}

	/// <summary>
	/// Adds a yellow value in Dr after the description; the value depends on the inventory mode and
	/// falls back to sell mode when there is no menu.
	/// </summary>
	public void DisplayItemTooltip(ItemObject item, InventoryMenu inventoryMenu = null)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = item.GetIcon();
		descriptionText.text = item.GetName();
		descriptionText.text += "\n\n" + item.GetDescription();
		InventoryMode inventoryMode = InventoryMode.Sell;
		if (inventoryMenu != null)
		{
			inventoryMode = inventoryMenu.GetInventoryMode();
		}
		descriptionText.text += "\n\n<color=yellow>" + Singleton<InventoryMenuManager>.Instance.GetValueOfItem(item, inventoryMode).ToString("0") + " Dr";
		lockedIcon.SetActive(item.isLocked);
	}

	/// <summary>
	/// Shows only the icon, name and description; the inventory menu argument is not used.
	/// </summary>
	public void DisplayItemTooltip(ItemInfo item, InventoryMenu inventoryMenu = null)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = item.itemIcon;
		descriptionText.text = item.GetName();
		descriptionText.text += "\n\n" + item.GetDescription();
		lockedIcon.SetActive(value: false);
	}

	/// <summary>
	/// Tracks the character so the tooltip closes if it is removed or dies.
	/// </summary>
	public void DisplayAbilityTooltip(AbilityInfo abilityInfo, Character character)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		displayingAbilityTooltip = true;
		currentTooltipCharacter = character;
		itemIcon.gameObject.SetActive(true);
		AbilityInfo shownAbility = abilityInfo;
		itemIcon.sprite = shownAbility.abilityIcon;
		// A basic weapon attack is shown as the character's actual weapon ability, with the
		// weapon's icon.
		if (shownAbility.basicWeaponAttack)
		{
			shownAbility = character.GetWeaponAbility();
			itemIcon.sprite = character.GetWeaponIcon();
		}
		descriptionText.text = Singleton<MenuManager>.Instance.descriptionMenu.GetAbilityDescription(shownAbility, character);
	}

	/// <summary>
	/// Tracks both the character and the effect; Update closes the tooltip when either goes away or
	/// the effect's duration runs out.
	/// </summary>
	public void DisplayCurrentStatusEffectTooltip(CurrentStatusEffect currentStatusEffect, Character character)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		currentTooltipCharacter = character;
		currentTooltipStatusEffect = currentStatusEffect;
		displayingCurrentStatusEffectTooltip = true;
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = currentStatusEffect.statusEffectIcon;
		descriptionText.text = currentStatusEffect.statusEffectInfo.GetName() + "\n\n";
		descriptionText.text += currentStatusEffect.GetDescription();
	}

	/// <summary>
	/// Perk name in capitals, then its description, then for non-racial perks a skill requirement
	/// line in green or red.
	/// </summary>
	public void DisplayPerkTooltip(string perkID, Character character, bool showRequirements = true)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		currentTooltipCharacter = character;
		displayingPerkTooltip = true;
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		PerkInfo perk = Singleton<SkillDatabase>.Instance.GetPerk(perkID);
		itemIcon.sprite = perk.perkIcon;
		descriptionText.text = perk.GetName().ToUpper();
		descriptionText.text += "\n\n" + perk.GetDescription();
		if (!perk.racialPerk && showRequirements)
		{
			int skillLevelRequirement = perk.GetSkillLevelRequirement();
			// The requirement counts as met at the required skill level, or once the skill has
			// been ascended at least once whatever its level.
			bool requirementMet = character.GetSkillLevel(perk.belongsToSkill.skillID) >= skillLevelRequirement || character.GetSkillAscendCount(perk.belongsToSkill.skillID) > 0;
			// The gameplay setting for ignoring perk requirements always shows the line as met.
			if (Singleton<GameplayManager>.Instance.ignorePerkRequirements)
			{
				requirementMet = true;
			}
			string requirementColorTag = (requirementMet ? "<color=green>" : "<color=red>");
			// The "level" skill needs no "Lv" between its name and the number; other skills read
			// like "<skill> Lv 10".
			string levelSeparator = ((perk.belongsToSkill.skillID == "level") ? " " : " Lv ");
			descriptionText.text += "\n\n" + requirementColorTag + perk.belongsToSkill.GetName() + levelSeparator + skillLevelRequirement.ToString("0");
		}
	}

	/// <summary>
	/// Passes the five world setting values straight to the describer; only the text is shown, with
	/// no icon.
	/// </summary>
	public void DisplayWorldSettingsTooltip(float worldsetting1, float worldsetting2, float worldsetting3, float worldsetting4, float worldsetting5)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		descriptionText.text = Singleton<MenuManager>.Instance.descriptionMenu.GetWorldSettingsDescription(worldsetting1, worldsetting2, worldsetting3, worldsetting4, worldsetting5);
	}

	/// <summary>
	/// Update calls this again every half second while it is open. Each call goes through
	/// StartTooltip, which also clears and re-sets the flag and the character.
	/// </summary>
	public void DisplayAdventurerTooltip(Character character)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		displayingCharacterTooltip = true;
		currentTooltipCharacter = character;
		adventurerNameText.text = character.GetName();
		adventurerRaceIcon.sprite = Singleton<CharacterMaker>.Instance.GetRace(character.characterRaceID).raceIcon;
		adventurerDescriptionPanel.gameObject.SetActive(true);
		int statRow = 1;
		int totalExpeditionPoints = character.GetTotalExpeditionPoints();
		// Values over 1000 are shown in whole thousands with "K", for example 2500 becomes "2K";
		// exactly 1000 shows as "1000".
		string expeditionPowerText = ((totalExpeditionPoints > 1000) ? ((totalExpeditionPoints / 1000).ToString("0") + "K") : totalExpeditionPoints.ToString("0"));
		adventurerStats[0].UpdateStat(LocalizationManager.Localize("StatExpeditionPowerName"), expeditionPowerText, 0f, false);
		for (int i = 0; i < Singleton<StatDatabase>.Instance.statDatabaseList.Count; i++)
		{
			// Only main stats marked for item descriptions get a row; statRow moves on only for
			// those, so rows stay packed with no gaps.
			if (Singleton<StatDatabase>.Instance.statDatabaseList[i].statGroup == StatInfo.StatGroup.MainStat && Singleton<StatDatabase>.Instance.statDatabaseList[i].displayInItemDescriptions)
			{
				StatInfo statInfo = Singleton<StatDatabase>.Instance.statDatabaseList[i];
				string statAmount = "";
				bool isCapped = false;
				float totalStatFloat = character.GetTotalStatFloat(statInfo.statID);
				// A stat counts as capped when its cap should be shown, the cap is nonzero, and
				// the total is about equal to the cap.
				if (Singleton<StatDatabase>.Instance.ShouldShowCap(statInfo) && !Mathf.Approximately(statInfo.maxAmount, 0f) && Mathf.Approximately(totalStatFloat, statInfo.maxAmount))
				{
					isCapped = true;
				}
				switch (statInfo.statDisplayType)
				{
				case StatDisplayType.Normal:
					statAmount = character.GetTotalStatInt(statInfo.statID).ToString("0");
					break;
				case StatDisplayType.Float:
					statAmount = totalStatFloat.ToString("0.#");
					break;
				case StatDisplayType.Percent:
					// Percent stats are stored as fractions, so 0.125 shows as "12.5%".
					statAmount = (totalStatFloat * 100f).ToString("0.#") + "%";
					break;
				}
				adventurerStats[statRow].UpdateStat(statInfo.GetName(), statAmount, 0f, isCapped);
				statRow++;
			}
		}
		for (int j = 0; j < Singleton<SkillDatabase>.Instance.skillDatabaseList.Count; j++)
		{
			SkillInfo skillInfo = Singleton<SkillDatabase>.Instance.skillDatabaseList[j];
			string skillLevel = $"Lv {character.GetSkillLevel(skillInfo.skillID)}";
			int skillExp = character.GetSkillExp(skillInfo.skillID);
			int skillExpNeeded = character.GetSkillExpNeeded(skillInfo.skillID);
			// Bar fill is experience over experience needed, for example 30 of 120 gives 0.25 with
			// 90 shown as remaining; the clamp keeps the remaining count from going negative.
			float skillExpPercentage = (float)skillExp / (float)skillExpNeeded;
			int skillExpRemaining = skillExpNeeded - skillExp;
			skillExpRemaining = Mathf.Clamp(skillExpRemaining, 0, 999999999);
			string skillExpText = skillExpRemaining.ToString("0");
			Color skillBarColor = adventurerSkillExpBarColor;
			// At max level the remaining text is blank and the bar is full and yellow.
			if (character.GetSkillLevel(skillInfo.skillID) >= skillInfo.maxLevel)
			{
				skillExpText = "";
				skillBarColor = Color.yellow;
				skillExpPercentage = 1f;
			}
			adventurerSkills[j].UpdateSkill(skillInfo.skillIcon, skillLevel, skillExpText, skillExpPercentage, skillBarColor);
		}
	}

	/// <summary>
	/// character may be null; a monster is then built from the info when stats are needed. Stats
	/// are revealed in tiers earned by defeating the monster.
	/// </summary>
	public void DisplayMonsterTooltip(Character character, MonsterInfo monster)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		currentTooltipCharacter = character;
		displayingMonsterTooltip = true;
		monsterDescriptionPanel.gameObject.SetActive(true);
		int amountOfMonsterDefeated = Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(monster.GetID());
		int monsterDefeatedBonusMax = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusMax();
		monstersDefeatedText.text = LocalizationManager.Localize("DescriptionMenuMonsterInfoDefeated") + " " + amountOfMonsterDefeated.ToString("0") + "/" + monsterDefeatedBonusMax.ToString("0");
		string bonusStatName = monster.statDefeatBonus.GetName();
		// Tier is defeats, capped at the bonus maximum, integer-divided by the threshold; for
		// example 37 defeats with a threshold of 10 gives tier 3.
		int tierReached = Mathf.Clamp(amountOfMonsterDefeated, 0, monsterDefeatedBonusMax) / Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusThreshold();
		if (Singleton<GameplayManager>.Instance.completedBeastiary)
		{
			// A completed bestiary sets the tier to the threshold value itself, whatever the
			// defeat count.
			tierReached = Singleton<GuildManager>.Instance.GetMonsterDefeatedBonusThreshold();
		}
		// Guild bonus is the per-tier amount times the tier; for a percent stat 0.01 at tier 3
		// gives 0.03, which shows as "+3%".
		float defeatBonus = monster.statPerDefeatBonus * (float)tierReached;
		if (monster.statDefeatBonus.statDisplayType == StatDisplayType.Percent)
		{
			defeatBonus *= 100f;
		}
		string percentSign = ((monster.statDefeatBonus.statDisplayType == StatDisplayType.Percent) ? "%" : "");
		monsterDefeatedUpgradeText.text = "+" + defeatBonus.ToString("0") + percentSign + " " + bonusStatName;
		// An undefeated monster hides its bonus, and its name below, behind question marks.
		if (amountOfMonsterDefeated <= 0)
		{
			monsterDefeatedUpgradeText.text = "+??????????????";
		}
		monsterDefeatedUpgradeText.text += " " + LocalizationManager.Localize("DescriptionMenuMonsterInfoToAllGuildMembers");
		monsterNameText.text = ((amountOfMonsterDefeated > 0) ? monster.GetName().ToUpper() : "??????????");
		// Bar fill is capped defeats over the maximum, for example 37 of 50 gives 0.74; it turns
		// yellow at or above the maximum.
		monsterDefeatedAmountBar.fillAmount = (float)Mathf.Clamp(amountOfMonsterDefeated, 0, monsterDefeatedBonusMax) / (float)monsterDefeatedBonusMax;
		monsterDefeatedAmountBar.color = ((amountOfMonsterDefeated >= monsterDefeatedBonusMax) ? Color.yellow : Color.white);
		for (int i = 0; i < monsterDefeatThresholdPips.Count; i++)
		{
			monsterDefeatThresholdPips[i].color = ((i < tierReached) ? Color.yellow : Color.grey);
		}
		monsterImageIcon.sprite = monster.raceIcon;
		// The icon is sized to twice its sprite's texture size, so a 32 by 32 sprite becomes 64 by
		// 64.
		monsterImageIcon.rectTransform.sizeDelta = new Vector2(monster.raceIcon.textureRect.width * 2f, monster.raceIcon.textureRect.height * 2f);
		// Below tier 1 every stat row is hidden, and no monster character is made.
		if (tierReached < 1)
		{
			for (int i = 0; i < monsterStatNameTexts.Count; i++)
			{
				monsterStatNameTexts[i].text = "?????\n";
			}
			for (int j = 0; j < monsterStatNumberTexts.Count; j++)
			{
				monsterStatNumberTexts[j].text = "?????\n";
			}
			return;
		}
		Character statCharacter = character;
		if (character == null)
		{
			// With no live character, a monster character is made from the info only to read its
			// stats.
			statCharacter = Singleton<CharacterMaker>.Instance.CreateMonster(monster, 0);
		}
		int level = statCharacter.GetSkillLevel("level");
		int maximumLife = statCharacter.GetTotalStatInt("maximumlife");
		int maximumBarrier = statCharacter.GetTotalStatInt("maximumbarrier");
		int meleeAttack = statCharacter.GetTotalStatInt("meleeattack");
		int meleeAccuracy = statCharacter.GetTotalStatInt("meleeaccuracy");
		// Speed bonuses, resistances, thorns and reflect are stored as fractions and scaled to
		// percent here; crit chances are shown as stored, with a "%" added.
		float meleeSpeedBonus = statCharacter.GetTotalStatFloat("meleespeedbonus") * 100f;
		float meleeCritChance = statCharacter.GetTotalStatFloat("meleecritchance");
		int magicPower = statCharacter.GetTotalStatInt("magicpower");
		int magicAccuracy = statCharacter.GetTotalStatInt("magicaccuracy");
		float magicSpeedBonus = statCharacter.GetTotalStatFloat("magicspeedbonus") * 100f;
		float magicCritChance = statCharacter.GetTotalStatFloat("magiccritchance");
		int agility = statCharacter.GetTotalStatInt("agility");
		int physicalDefense = statCharacter.GetTotalStatInt("physicaldefense");
		int magicalDefense = statCharacter.GetTotalStatInt("magicaldefense");
		float ailmentResistance = statCharacter.GetTotalStatFloat("ailmentresistance") * 100f;
		float controlResistance = statCharacter.GetTotalStatFloat("controlresistance") * 100f;
		int lifeSteal = statCharacter.GetTotalStatInt("lifesteal");
		int barrierSteal = statCharacter.GetTotalStatInt("barriersteal");
		float thorns = statCharacter.GetTotalStatFloat("thorns") * 100f;
		float reflect = statCharacter.GetTotalStatFloat("reflect") * 100f;
		int totalExpeditionPoints = statCharacter.GetTotalExpeditionPoints();
		// Expedition power, life and barrier show from tier 1. Attack and accuracy need tier 2,
		// speed and crit tier 3, agility, defenses and resistances tier 4, and level, steals,
		// thorns and reflect tier 5.
		monsterStatNameTexts[0].text = LocalizationManager.Localize("StatExpeditionPowerName") + "\n";
		monsterStatNameTexts[1].text = ((tierReached >= 5) ? (LocalizationManager.Localize("SkillLevelName") + "\n") : "?????\n");
		monsterStatNameTexts[2].text = LocalizationManager.Localize("StatMaximumLifeName") + "\n";
		monsterStatNameTexts[3].text = LocalizationManager.Localize("StatMaximumBarrierName") + "\n";
		monsterStatNameTexts[4].text = ((tierReached >= 2) ? (LocalizationManager.Localize("StatMeleeAttackName") + "\n") : "?????\n");
		monsterStatNameTexts[5].text = ((tierReached >= 2) ? (LocalizationManager.Localize("StatMeleeAccuracyName") + "\n") : "?????\n");
		monsterStatNameTexts[6].text = ((tierReached >= 3) ? (LocalizationManager.Localize("StatMeleeSpeedBonusName") + "\n") : "?????\n");
		monsterStatNameTexts[7].text = ((tierReached >= 3) ? (LocalizationManager.Localize("StatMeleeCritChanceName") + "\n") : "?????\n");
		monsterStatNameTexts[8].text = ((tierReached >= 2) ? (LocalizationManager.Localize("StatMagicPowerName") + "\n") : "?????\n");
		monsterStatNameTexts[9].text = ((tierReached >= 2) ? (LocalizationManager.Localize("StatMagicAccuracyName") + "\n") : "?????\n");
		monsterStatNameTexts[10].text = ((tierReached >= 3) ? (LocalizationManager.Localize("StatMagicSpeedBonusName") + "\n") : "?????\n");
		monsterStatNameTexts[11].text = ((tierReached >= 3) ? (LocalizationManager.Localize("StatMagicCritChanceName") + "\n") : "?????\n");
		monsterStatNameTexts[12].text = ((tierReached >= 4) ? (LocalizationManager.Localize("StatAgilityName") + "\n") : "?????\n");
		monsterStatNameTexts[13].text = ((tierReached >= 4) ? (LocalizationManager.Localize("StatPhysicalDefenseName") + "\n") : "?????\n");
		monsterStatNameTexts[14].text = ((tierReached >= 4) ? (LocalizationManager.Localize("StatMagicalDefenseName") + "\n") : "?????\n");
		monsterStatNameTexts[15].text = ((tierReached >= 4) ? (LocalizationManager.Localize("StatAilmentResistanceName") + "\n") : "?????\n");
		monsterStatNameTexts[16].text = ((tierReached >= 4) ? (LocalizationManager.Localize("StatControlResistanceName") + "\n") : "?????\n");
		monsterStatNameTexts[17].text = ((tierReached >= 5) ? (LocalizationManager.Localize("StatLifeStealName") + "\n") : "?????\n");
		monsterStatNameTexts[18].text = ((tierReached >= 5) ? (LocalizationManager.Localize("StatBarrierStealName") + "\n") : "?????\n");
		monsterStatNameTexts[19].text = ((tierReached >= 5) ? (LocalizationManager.Localize("StatThornsName") + "\n") : "?????\n");
		monsterStatNameTexts[20].text = ((tierReached >= 5) ? (LocalizationManager.Localize("StatReflectName") + "\n") : "?????\n");
		monsterStatNumberTexts[0].text = totalExpeditionPoints.ToString("0") + "\n";
		monsterStatNumberTexts[1].text = ((tierReached >= 5) ? (level.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[2].text = maximumLife.ToString("0") + "\n";
		monsterStatNumberTexts[3].text = maximumBarrier.ToString("0") + "\n";
		monsterStatNumberTexts[4].text = ((tierReached >= 2) ? (meleeAttack.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[5].text = ((tierReached >= 2) ? (meleeAccuracy.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[6].text = ((tierReached >= 3) ? (meleeSpeedBonus.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[7].text = ((tierReached >= 3) ? (meleeCritChance.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[8].text = ((tierReached >= 2) ? (magicPower.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[9].text = ((tierReached >= 2) ? (magicAccuracy.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[10].text = ((tierReached >= 3) ? (magicSpeedBonus.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[11].text = ((tierReached >= 3) ? (magicCritChance.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[12].text = ((tierReached >= 4) ? (agility.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[13].text = ((tierReached >= 4) ? (physicalDefense.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[14].text = ((tierReached >= 4) ? (magicalDefense.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[15].text = ((tierReached >= 4) ? (ailmentResistance.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[16].text = ((tierReached >= 4) ? (controlResistance.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[17].text = ((tierReached >= 5) ? (lifeSteal.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[18].text = ((tierReached >= 5) ? (barrierSteal.ToString("0") + "\n") : "?????\n");
		monsterStatNumberTexts[19].text = ((tierReached >= 5) ? (thorns.ToString("0.0") + "%\n") : "?????\n");
		monsterStatNumberTexts[20].text = ((tierReached >= 5) ? (reflect.ToString("0.0") + "%\n") : "?????\n");
	}

	/// <summary>
	/// God name and details come from the describer, shown with the god's icon.
	/// </summary>
	public void DisplayGodTooltip(GodInfo godInfo)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = godInfo.icon;
		descriptionText.text = Singleton<MenuManager>.Instance.descriptionMenu.GetGodDescription(godInfo);
	}

	public void DisplayGodAbilityTooltip(GodAbilityInfo godAbility)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		itemIcon.gameObject.SetActive(true);
		itemIcon.sprite = godAbility.abilityIcon;
		descriptionText.text = godAbility.GetName().ToUpper();
		descriptionText.text += "\n" + godAbility.GetDescription();
		// The ability's max power fills the "{x}" in the localized delay-in-seconds text.
		int godAbilityMaxPower = Singleton<GodsManager>.Instance.GetGodAbilityMaxPower(godAbility.god.godID);
		descriptionText.text += "\n\n" + LocalizationManager.Localize("DescriptionMenuAbilityInfoDelay") + " " + LocalizationManager.Localize("DescriptionMenuAbilityInfoDelaySeconds").Replace("{x}", godAbilityMaxPower.ToString("0")) + "\n";
		descriptionText.text += LocalizationManager.Localize("GodSpeedUpAbilityDelay") + "\n";
		descriptionText.text += godAbility.god.GetHowToGainFavor();
	}

	/// <summary>
	/// Only the bottom line is filled; the main text stays empty from ResetTooltips.
	/// </summary>
	public void DisplayAscendancyInfoTooltip(Character character)
	{
		if (!CanShowTooltips())
		{
			return;
		}
		StartTooltip();
		descriptionPanel.gameObject.SetActive(true);
		bottomDescriptionText.text = Singleton<MenuManager>.Instance.descriptionMenu.GetAscendancyDescription(character);
	}

	private void SetTooltipPositions()
	{
		Vector2 position = Singleton<SelectionCursor>.Instance.GetPosition();
		// The cursor's y is flipped against the screen height; only x decides the side, so the
		// flip has no effect on the result.
		Vector2 flippedPosition = new Vector2(position.x, Screen.height - position.y);
		// Cursor on the left half puts the panels 250 units right, and on the right half 250 units
		// left. Screen.width / 2 is integer division, and at the exact midpoint both tests pass,
		// so the second one (left) wins.
		if (flippedPosition.x <= (float)(Screen.width / 2))
		{
			int rightOffset = 250;
			descriptionPanel.anchoredPosition = new Vector2(rightOffset, 0f);
			adventurerDescriptionPanel.anchoredPosition = new Vector2(rightOffset, 0f);
			monsterDescriptionPanel.anchoredPosition = new Vector2(rightOffset, 0f);
		}
		if (flippedPosition.x >= (float)(Screen.width / 2))
		{
			int leftOffset = -250;
			descriptionPanel.anchoredPosition = new Vector2(leftOffset, 0f);
			adventurerDescriptionPanel.anchoredPosition = new Vector2(leftOffset, 0f);
			monsterDescriptionPanel.anchoredPosition = new Vector2(leftOffset, 0f);
		}
	}

	/// <summary>
	/// Sets every panel, icon, text and tracked field back to the closed state; each Display method
	/// relies on this so nothing from the last tooltip shows through.
	/// </summary>
	private void ResetTooltips()
	{
		displayingAbilityTooltip = false;
		displayingCurrentStatusEffectTooltip = false;
		displayingPerkTooltip = false;
		displayingCharacterTooltip = false;
		displayingMonsterTooltip = false;
		currentTooltipCharacter = null;
		currentTooltipStatusEffect = null;
		descriptionPanel.anchoredPosition = new Vector2(0f, 0f);
		descriptionPanel.gameObject.SetActive(false);
		adventurerDescriptionPanel.anchoredPosition = new Vector2(0f, 0f);
		adventurerDescriptionPanel.gameObject.SetActive(false);
		monsterDescriptionPanel.anchoredPosition = new Vector2(0f, 0f);
		monsterDescriptionPanel.gameObject.SetActive(false);
		itemIcon.gameObject.SetActive(false);
		rarityBackground.gameObject.SetActive(false);
		lockedIcon.SetActive(value: false);
		dismantleDescriptionPanel.SetActive(false);
		descriptionText.text = "";
		bottomDescriptionText.text = "";
	}

	/// <summary>
	/// Public way for other menus, and for Update when a subject goes away, to close whatever
	/// tooltip is open.
	/// </summary>
	public void TurnOffTooltips()
	{
		ResetTooltips();
	}
}
