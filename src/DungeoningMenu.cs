/*
 * Runs the in-dungeon HUD: TurnOnMenu reads the current dungeon to choose the dungeon or boss
 * layout, binds the party cards and utility loadout, applies the stored speed and does the first
 * full refresh. After that, Update ticks the dungeon log, utility cooldowns and per-second party
 * dungeon time, while UpdateMenu redraws progress, speed buttons, belt items, mastery, quests and
 * god exp whenever other code or a button handler calls it. GainLoot turns dropped items into
 * inventory entries or auto-sold currency and shows them. The open/close handlers for the
 * inventory and quit panels record the pause state when a panel opens, so closing it only resumes
 * time if it was running before. The party helpers at the end apply healing, buffs and queries to
 * the living cards in partyCards.
 */
using Assets.SimpleLocalization.Scripts;
using Sirenix.Utilities;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DungeoningMenu : Singleton<DungeoningMenu>
{
    /// <summary>
    /// Rebuilt on each TurnOnMenu by UpdateParty from either the dungeoning or the bossing card
    /// slots. Every party-wide helper below iterates this list.
    /// </summary>
    [HideInInspector]
    public List<CharacterCard> partyCards;
    /// <summary>
    /// Fixed card slots. UpdateParty fills slot i with the party loadout's character ID at index i,
    /// so the loadout must hold at least as many IDs as there are slots.
    /// </summary>
    public List<CharacterCard> dungeoningPartyCards;
    public List<CharacterCard> bossingPartyCards;
    public RectTransform enemyPartyCardsParent;
    public TextMeshProUGUI currentDungeonDiveText;
    public TextMeshProUGUI inventoryButtonText;
    public Image dungeonProgressBar;
    public BarFlasher dungeonProgressBarFlasher;
    public InventoryMenu dungeonInventory;
    public GameObject inventoryMenu;
    public GameObject quitPanel;
    public TextMeshProUGUI quitPanelMessageText;
    public GameObject lootAquiredPanel;
    public List<ItemLootGainedIcon> itemLootGainedIcons;
    public DungeoningImportantMessagePanel importantMessagePanel;
    public Animator encounterBackground;
    public Image quitButtonImage;

    [Space]
    public TextMeshProUGUI nodeMasteryLevelText;
    public Image nodeMasteryIcon;
    public Transform nodeMasteryExpBarMax;
    public Image nodeMasteryExpBar;
    public Image nodeMasteryExpBarFlasherImage;
    public BarFlasher nodeMasteryExpBarFlasher;

    [Space]
    public List<int> speedButtonLevelUnlocks;
    public List<Image> speedButtonIcons;
    public List<Image> speedButtonImages;
    public List<GameObject> speedButtonLevelRequirementIcons;
    public List<Sprite> speedButtonIconSprites;
    public Sprite speedButtonPauseSprite;
    public GameObject pauseStateIcon;

    [Space]
    public ScreenEffectFlash screenEffectFlash;
    public Image dungeonFloorIcon;
    public Sprite dungeonFloorExitIconSprite;
    public Sprite dungeonFloorBossIconSprite;
    public GameObject questLogPanel;
    public List<QuestLogObjectivePanel> questLogObjectives;
    public TextMeshProUGUI questLogButtonText;
    /// <summary>
    /// Index-aligned with the loadout's cooldownTimes, cooldownMaxTimes, utilityItems and
    /// utilityItemQuantities, in both Update and UpdateMenu.
    /// </summary>
    public List<DungeoningUtilityBeltItem> dungeoningUtilityBeltItem;
    public List<DungeoningUtilityBeltItem> bossingUtilityBeltItem;
    public GameObject ambushTitle;
    public GameObject advantageTitle;
    public Image ambushEventBar;
    public Image advantageEventBar;
    public GameObject treasureFloorTitle;

    public TotalDamageTitle totalDamageTitle;

    public List<GameObject> dungeoningMenuObjects;
    public List<GameObject> bossingMenuObjects;

    public GameObject dungeonLogPanel;
    public RectTransform dungeonLogRect;
    public UnityEngine.UI.ScrollRect dungeonLogScrollRect;
    public TextMeshProUGUI dungeonLogText;
    public Image dungeonLogButtonImage;
    public Image dungeonLogToBottomButtonImage;

    public GameObject godExpStats;
    public List<GodDungeonExpStatus> godExpStatuses;

    public GodAbilityIcon godAbilityIcon;
    public RectTransform godAbilityIconTransform;
    /// <summary>
    /// TurnOnMenu picks one of these two positions for the god ability icon, depending on whether
    /// the dungeon is a boss dungeon.
    /// </summary>
    public Vector3 godAbilityIconNormalPosition;
    public Vector3 godAbilityIconRaidPosition;

    public GameObject abyssBackgroundFade;

    /// <summary>
    /// While true, UpdateDungeonLog pins the scroll view to its newest (bottom) text. Manual
    /// scrolling or the to-top button clears it.
    /// </summary>
    bool dungeonLogLockedToBottom = true;
    /// <summary>
    /// Starts at -1 so the first UpdateMastery always writes the level text. TurnOnMenu sets it
    /// back to -1 after its refresh, so the next mastery update rewrites the text again.
    /// </summary>
    int lastDungeonLevel = -1;

    /// <summary>
    /// Cycles 0 → 1 → 0 through ButtonDungeonLogSize. UpdateMenu maps 0 to a top inset of 380 and 1
    /// to 90.
    /// </summary>
    int dungeonLogSize;
    int dungeonLogSizeY;

    private bool bossingMode;
    /// <summary>
    /// Fetched once in TurnOnMenu. Update lowers its cooldownTimes in place.
    /// </summary>
    private DungeonUtilityLoadout currentDungeonUtilityLoadout;
    private float utilityUseTimer;
    /// <summary>
    /// Cooldowns fall in fixed 0.1 steps once this much time has built up, not by the exact elapsed
    /// frame time.
    /// </summary>
    private float utilityUseTime = 0.1f;
    private float dungeoningTimer;
    private float dungeonLogTimer;
    /// <summary>
    /// The inventory item count at the last UpdateMenu, used to spot changes while the loot bag is
    /// open.
    /// </summary>
    private int dungeonInventoryAmountBefore;
    private List<QuestInfo> questsInDungeon = new List<QuestInfo>();
    /// <summary>
    /// Records which of the five level-lock icons were shown before UpdateMenu recomputes them, so
    /// a newly unlocked speed can be detected.
    /// </summary>
    private List<bool> speedButtonsBefore;
    /// <summary>
    /// The pause state when the quit panel opened. ButtonCloseQuitPanel resumes time only if this
    /// is false.
    /// </summary>
    private bool _waspausedbeforequit;
    private bool waspausedwhenopeninginventory;

    /// <summary>
    /// Call order matters. The GameObject is activated first, because ChangeSpeed and UpdateMenu
    /// return early while it is inactive. speedButtonsBefore and the utility loadout are set before
    /// ChangeSpeed, because ChangeSpeed calls UpdateMenu, which uses both.
    /// </summary>
    public void TurnOnMenu()
    {
        lootAquiredPanel.SetActive(false);
        this.gameObject.SetActive(true);
        quitPanel.SetActive(false);
        ambushTitle.SetActive(false);
        advantageTitle.SetActive(false);
        screenEffectFlash.TurnOff();
        bossingMode = Singleton<DungeonManager>.Instance.GetCurrentDungeon().bossDungeon;

        // Both object lists are hidden first, and then only the chosen mode's list is shown, so no
        // leftovers from the other mode stay visible.
        for (int i = 0; i < dungeoningMenuObjects.Count; i++)
        {
            dungeoningMenuObjects[i].SetActive(false);
        }
        for (int i = 0; i < bossingMenuObjects.Count; i++)
        {
            bossingMenuObjects[i].SetActive(false);
        }

        if (bossingMode)
        {
            for (int i = 0; i < bossingMenuObjects.Count; i++)
            {
                bossingMenuObjects[i].SetActive(true);
            }

            // Boss layout raises the enemy cards to y 55; the normal layout uses y -10.
            enemyPartyCardsParent.anchoredPosition = new Vector2(0f, 55f);

            godAbilityIconTransform.anchoredPosition3D = godAbilityIconRaidPosition;
        }
        else
        {
            for (int i = 0; i < dungeoningMenuObjects.Count; i++)
            {
                dungeoningMenuObjects[i].SetActive(true);
            }

            enemyPartyCardsParent.anchoredPosition = new Vector2(0f, -10f);

            godAbilityIconTransform.anchoredPosition3D = godAbilityIconNormalPosition;
        }

        speedButtonsBefore = new List<bool>();

        currentDungeonUtilityLoadout = Singleton<DungeonManager>.Instance.GetDungeonUtilityLoadout();
        importantMessagePanel.gameObject.SetActive(false);

        // The abyss fade appears only in a dungeon that is both a boss dungeon and endless.
        abyssBackgroundFade.SetActive(bossingMode && Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon);

        // Restarts the idle state at normalized time 0 on layer 0, clearing any fade left from a
        // previous run.
        encounterBackground.Play("idle", 0, 0f);

        ChangeSpeed(Singleton<DungeonManager>.Instance.GetDungeonSpeed(), false);

        UpdateParty();
        UpdateMenu(true);

        utilityUseTimer = 0f;
        dungeoningTimer = 0f;
        dungeonInventoryAmountBefore = 0;
        lastDungeonLevel = -1;

        godExpStats.SetActive(Singleton<GodsManager>.Instance.AreGodShrinesUnlocked());

        godAbilityIcon.SetGodAbility();
    }

    public void TurnOffMenu()
    {
        this.gameObject.SetActive(false);
        lootAquiredPanel.SetActive(false);
    }

    /// <summary>
    /// The log refresh runs before the Display-state check, so the log keeps updating even while
    /// the rest of Update is skipped.
    /// </summary>
    void Update()
    {
        dungeonLogTimer += Time.deltaTime;
        if (dungeonLogTimer >= 0.2f)
        {
            UpdateDungeonLog();
        }

        // In the Display state, the quit hotkey, cooldown ticking and party dungeon time all stop.
        if (Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Display)
        {
            return;
        }

        HandleCheckingQuitMenu();

        // Each tick takes 0.1 from every positive cooldown. For example, 0.25 becomes 0.15, then
        // 0.05, then -0.05; from the next tick on, the slot is drawn with (0, 0). Resetting the
        // timer to 0 discards any extra frame time beyond 0.1.
        utilityUseTimer += Time.deltaTime;
        if (utilityUseTimer >= utilityUseTime)
        {
            for (int i = 0; i < currentDungeonUtilityLoadout.cooldownTimes.Count; i++)
            {
                if (currentDungeonUtilityLoadout.cooldownTimes[i] > 0f)
                {
                    currentDungeonUtilityLoadout.cooldownTimes[i] -= utilityUseTime;

                    if (bossingMode)
                    {
                        bossingUtilityBeltItem[i].UpdateCooldown(currentDungeonUtilityLoadout.cooldownTimes[i], currentDungeonUtilityLoadout.cooldownMaxTimes[i]);
                    }
                    else
                    {
                        dungeoningUtilityBeltItem[i].UpdateCooldown(currentDungeonUtilityLoadout.cooldownTimes[i], currentDungeonUtilityLoadout.cooldownMaxTimes[i]);
                    }
                }
                else
                {
                    if (bossingMode)
                    {
                        bossingUtilityBeltItem[i].UpdateCooldown(0f, 0f);
                    }
                    else
                    {
                        dungeoningUtilityBeltItem[i].UpdateCooldown(0f, 0f);
                    }
                }
            }

            utilityUseTimer = 0f;
        }

        // Once a second has built up, each living party member is credited with one unit of
        // dungeon time. Dead members and empty slots get nothing.
        dungeoningTimer += Time.deltaTime;
        if (dungeoningTimer >= 1f)
        {
            for (int i = 0; i < partyCards.Count; i++)
            {
                if (partyCards[i].ExistsAndIsAlive())
                {
                    partyCards[i].GetCharacterOnCard().DataAddDungeonTime(1);
                }
            }

            dungeoningTimer = 0f;
        }
    }

    /// <summary>
    /// Escape is ignored while the quit panel is already open. A second press would otherwise
    /// re-record the now-paused state, and closing the panel would then leave the game paused.
    /// </summary>
    private void HandleCheckingQuitMenu()
    {
        if (quitPanel.activeInHierarchy)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ButtonOpenQuitPanel();
        }
    }

    /// <summary>
    /// Returns early while the menu is inactive, so callers such as GainLoot can call it at any
    /// time. firstTimeUpdate turns off the automatic switch to newly unlocked speeds.
    /// </summary>
    public void UpdateMenu(bool firstTimeUpdate = false)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        currentDungeonDiveText.text = Singleton<DungeonManager>.Instance.GetCurrentDungeonDiveText();
        // Progress is the waypoint number divided by the number of dungeon pieces. The float casts
        // avoid integer division: 3 of 12 gives 0.25.
        dungeonProgressBar.fillAmount = (float)Singleton<DungeonManager>.Instance.GetCurrentWaypointNumber() / (float)Singleton<DungeonManager>.Instance.GetCurrentDungeonMap().dungeonPieceLocations.Count;
        dungeonProgressBarFlasher.barImage.fillAmount = dungeonProgressBar.fillAmount;

        int itemAmount = Singleton<SaveFile>.Instance.dungeonInventory.itemInventory.Count;
        // A count of zero leaves the button text empty instead of showing "0".
        string itemAmountString = itemAmount > 0 ? itemAmount.ToString("0") : "";
        inventoryButtonText.text = itemAmountString;

        dungeonFloorIcon.sprite = Singleton<DungeonManager>.Instance.IsFinalDungeonFloor() ? dungeonFloorBossIconSprite : dungeonFloorExitIconSprite;

        // If the count changed while the loot bag is open, ButtonOpenInventory is called again to
        // rebuild the list. Because the bag is already open, it does not re-record the pause
        // state.
        if (dungeonInventoryAmountBefore != itemAmount)
        {
            dungeonInventoryAmountBefore = itemAmount;
            if (inventoryMenu.activeInHierarchy)
            {
                ButtonOpenInventory();
            }
        }

        // Gameplay speeds 1–5 map to button indices 0–4.
        int currentSpeed = Singleton<GameplayManager>.Instance.GetGameplaySpeed() - 1;
        int trinketLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID);

        foreach (Image image in speedButtonIcons)
        {
            image.color = Color.white;
        }
        speedButtonIcons[currentSpeed].color = Color.green;

        for (int i = 0; i < speedButtonIcons.Count; i++)
        {
            speedButtonIcons[i].sprite = speedButtonIconSprites[i];
        }

        // While running, the current speed's icon shows the pause sprite, because pressing that
        // button again pauses (see ChangeSpeed). While paused, the separate pause indicator is
        // shown instead.
        if (Singleton<GameplayManager>.Instance.IsGamePaused() == false)
        {
            speedButtonIcons[currentSpeed].sprite = speedButtonPauseSprite;
            pauseStateIcon.SetActive(false);
        }
        else
        {
            pauseStateIcon.SetActive(true);
        }

        speedButtonImages[0].color = Singleton<MenuManager>.Instance.buttonBlueColor;
        for (int i = 0; i < speedButtonImages.Count; i++)
        {
            // Buttons whose unlock level is above the dungeon level are red and the rest are blue.
            // The current speed is then overridden to green.
            speedButtonImages[i].color = trinketLevel < speedButtonLevelUnlocks[i] ? Singleton<MenuManager>.Instance.buttonRedColor : Singleton<MenuManager>.Instance.buttonBlueColor;
        }

        speedButtonImages[currentSpeed].color = Singleton<MenuManager>.Instance.buttonGreenColor;

        // Reads exactly five lock icons, so that list and speedButtonLevelUnlocks need at least
        // five entries.
        speedButtonsBefore.Clear();
        for (int i = 0; i < 5; i++)
        {
            speedButtonsBefore.Add(speedButtonLevelRequirementIcons[i].activeInHierarchy);
        }

        // The first speed button never shows a lock.
        speedButtonLevelRequirementIcons[0].SetActive(false);
        speedButtonLevelRequirementIcons[1].SetActive(trinketLevel < speedButtonLevelUnlocks[1]);
        speedButtonLevelRequirementIcons[2].SetActive(trinketLevel < speedButtonLevelUnlocks[2]);
        speedButtonLevelRequirementIcons[3].SetActive(trinketLevel < speedButtonLevelUnlocks[3]);
        speedButtonLevelRequirementIcons[4].SetActive(trinketLevel < speedButtonLevelUnlocks[4]);

        // If a lock icon was visible before and is hidden now, at an index at or above the current
        // one, the speed jumps to that newly unlocked speed. Only the lowest such button is used,
        // because of the break. Example: running at speed 2 (index 1), the lock at index 3
        // disappears, 0 < 3, so ChangeSpeed(4) runs. Its nested UpdateMenu sees no further change.
        if (!firstTimeUpdate)
        {
            for (int i = 0; i < 5; i++)
            {
                if (speedButtonsBefore[i] == true && speedButtonLevelRequirementIcons[i].activeInHierarchy == false && currentSpeed - 1 < i)
                {
                    ChangeSpeed(i + 1, false);
                    break;
                }
            }
        }

        // Redraws each belt slot from the loadout entry with the same index.
        if (bossingMode)
        {
            for (int i = 0; i < bossingUtilityBeltItem.Count; i++)
            {
                bossingUtilityBeltItem[i].UpdateUtilityBeltItem(currentDungeonUtilityLoadout.utilityItems[i], currentDungeonUtilityLoadout.utilityItemQuantities[i]);

            }
        }
        else
        {
            for (int i = 0; i < dungeoningUtilityBeltItem.Count; i++)
            {
                dungeoningUtilityBeltItem[i].UpdateUtilityBeltItem(currentDungeonUtilityLoadout.utilityItems[i], currentDungeonUtilityLoadout.utilityItemQuantities[i]);
            }
        }

        dungeonLogButtonImage.color = dungeonLogPanel.activeInHierarchy ? Singleton<MenuManager>.Instance.buttonGreenColor : Singleton<MenuManager>.Instance.buttonBlueColor;

        // offsetMax sets the log rect's top edge that far below its parent's top. The smaller
        // inset for size 1 gives a taller log. Any other size would keep the previous value, but
        // ButtonDungeonLogSize only produces 0 and 1.
        switch (dungeonLogSize)
        {
            case 0:
                dungeonLogSizeY = 380;
                break;
            case 1:
                dungeonLogSizeY = 90;
                break;
        }
        dungeonLogRect.offsetMax = new Vector2(0, -dungeonLogSizeY);

        UpdateMastery();
        UpdateQuestLog();
        UpdateGodExp();
    }

    /// <summary>
    /// In boss mode, the character IDs of every party in GetCurrentPartyNumbers are joined in
    /// order, and card i takes ID i. For example, two parties of four fill eight cards, and the
    /// joined list must be at least as long as bossingPartyCards. The normal mode reads only the
    /// first party number.
    /// </summary>
    private void UpdateParty()
    {
        partyCards = new List<CharacterCard>();

        if (bossingMode)
        {
            List<int> playerPartyIDs = new List<int>();
            playerPartyIDs = Singleton<DungeonManager>.Instance.GetCurrentPartyNumbers();
            List<int> rosterIDs = new List<int>();
            for (int i = 0; i < playerPartyIDs.Count; i++)
            {
                PartyLoadout partyLoadout = Singleton<SaveFile>.Instance.partyLoadouts[playerPartyIDs[i]];
                for (int j = 0; j < partyLoadout.characterIDs.Count; j++)
                {
                    rosterIDs.Add(partyLoadout.characterIDs[j]);
                }
            }

            for (int i = 0; i < bossingPartyCards.Count; i++)
            {
                bossingPartyCards[i].InitializeCard(Singleton<SaveFile>.Instance.GetCharacterInRoster(rosterIDs[i]), i);
                bossingPartyCards[i].UpdateCard();
                partyCards.Add(bossingPartyCards[i]);
                partyCards[i].UpdateCard();
            }
        }
        else
        {
            int partyNumber = Singleton<DungeonManager>.Instance.GetCurrentPartyNumbers()[0];
            PartyLoadout partyLoadout = Singleton<SaveFile>.Instance.partyLoadouts[partyNumber];
            for (int i = 0; i < dungeoningPartyCards.Count; i++)
            {
                dungeoningPartyCards[i].InitializeCard(Singleton<SaveFile>.Instance.GetCharacterInRoster(partyLoadout.characterIDs[i]), i);
                dungeoningPartyCards[i].UpdateCard();
                partyCards.Add(dungeoningPartyCards[i]);
                partyCards[i].UpdateCard();
            }
        }

        // Every ability card on every bound card, living or not, has its delay maximum reset.
        foreach (CharacterCard card in partyCards)
        {
            foreach (AbilityCard abilityCard in card.abilityCards)
            {
                abilityCard.ResetDelayMax();
            }
        }
    }

    public void UpdateMastery()
    {
        string dungeonMasteryNameKey = Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID;
        int trinketLevel = Singleton<DungeonManager>.Instance.GetDungeonLevel(dungeonMasteryNameKey);

        // The level text is rewritten only when the level differs from the last one drawn. "Lv"
        // and the number sit on separate lines.
        if (lastDungeonLevel != trinketLevel)
        {
            nodeMasteryLevelText.text = "Lv\n" + trinketLevel.ToString("0");
            lastDungeonLevel = trinketLevel;
        }

        nodeMasteryIcon.color = Singleton<MasteryManager>.Instance.GetMasteryColor(trinketLevel);

        // The bar is exp divided by exp needed, for example 30 / 120 = 0.25. A maxed dungeon
        // overrides this with a full bar tinted like the mastery icon.
        nodeMasteryExpBar.fillAmount = (float)Singleton<DungeonManager>.Instance.GetDungeonExp(dungeonMasteryNameKey) / (float)Singleton<DungeonManager>.Instance.GetDungeonExpNeeded(dungeonMasteryNameKey);
        nodeMasteryExpBarFlasherImage.fillAmount = nodeMasteryExpBar.fillAmount;
        if (Singleton<DungeonManager>.Instance.IsDungeonMaxedOut(dungeonMasteryNameKey))
        {
            nodeMasteryExpBar.fillAmount = 1f;
            nodeMasteryExpBarFlasherImage.fillAmount = 1f;
            nodeMasteryExpBar.color = nodeMasteryIcon.color;
        }
        else
        {
            nodeMasteryExpBar.color = new Color(0.98f, 0.97f, 0.44f);
        }
    }

    /// <summary>
    /// Every objective panel is first cleared with null, so panels beyond the new quest count don't
    /// keep stale quests. A quest is added once for each matching dungeon monster, and then once
    /// for the first boss monster, which requires bossMonsters to be non-empty. questLogObjectives
    /// needs a panel for every quest found.
    /// </summary>
    public void UpdateQuestLog()
    {
        for (int i = 0; i < questLogObjectives.Count; i++)
        {
            questLogObjectives[i].UpdateLog(null);
        }

        questsInDungeon.Clear();
        for (int i = 0; i < Singleton<DungeonManager>.Instance.GetCurrentDungeon().monsters.Count; i++)
        {
            QuestInfo q = Singleton<QuestManager>.Instance.GetQuestWithMonster(Singleton<DungeonManager>.Instance.GetCurrentDungeon().monsters[i]);
            if (q != null)
            {
                questsInDungeon.Add(q);
            }
        }
        QuestInfo bossQuest = Singleton<QuestManager>.Instance.GetQuestWithMonster(Singleton<DungeonManager>.Instance.GetCurrentDungeon().bossMonsters[0]);
        if (bossQuest != null)
        {
            questsInDungeon.Add(bossQuest);
        }

        for (int i = 0; i < questsInDungeon.Count; i++)
        {
            questLogObjectives[i].UpdateLog(questsInDungeon[i]);
        }

        questLogButtonText.text = questsInDungeon.Count.ToString("0");
    }

    private void UpdateDungeonLog()
    {
        dungeonLogText.text = Singleton<DungeonManager>.Instance.GetDungeonLogString();

        //1 is the top for the scroll (inverted weird) and 0 is the bottom
        if (dungeonLogScrollRect.normalizedPosition.y <= 0.01f)
        {
            dungeonLogLockedToBottom = true;
        }

        // Pins the view to the bottom on each refresh, so newly added log lines stay in view.
        if (dungeonLogLockedToBottom)
        {
            dungeonLogScrollRect.normalizedPosition = new Vector2(0f, 0f);
        }

        // Yellow marks the to-bottom button while the view is unlocked and not following new text.
        dungeonLogToBottomButtonImage.color = dungeonLogLockedToBottom ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonYellowColor;
    }

    /// <summary>
    /// God status panels are always refreshed. The ability bar grows by 1 only when a god name is
    /// given, an ability is equipped (anything other than "none"), increasebar is true and the
    /// icon's god matches the one that gained exp.
    /// </summary>
    public void UpdateGodExp(string godThatGainedExp = "", bool increasebar = true)
    {
        for (int i = 0; i < godExpStatuses.Count; i++)
        {
            godExpStatuses[i].UpdateStatus();
        }

        if (godThatGainedExp.IsNullOrWhitespace())
        {
            return;
        }

        if (Singleton<SaveFile>.Instance.godAbilityEquipped == "none")
        {
            return;
        }

        if (increasebar && godAbilityIcon.GetGodIDOnAbility() == godThatGainedExp)
        {
            godAbilityIcon.Increase(1);
        }
    }

    /// <summary>
    /// Icons 0–10 show item slots and the last icon in the list shows currency, so at most 11 items
    /// are handled. Entries past the eleventh are not processed at all, neither added nor sold.
    /// </summary>
    public void GainLoot(List<ItemInfo> gainedItems, float additionalMagicFind, int currencyGained = 0)
    {
        foreach (ItemLootGainedIcon icon in itemLootGainedIcons)
        {
            icon.Clear();
        }

        int lootAddedToInventoryCounter = 0;
        int itemsGained = gainedItems.Count;
        if (itemsGained > 11)
        {
            itemsGained = 11;
        }

        for (int i = 0; i < itemsGained; i++)
        {
            if (gainedItems[i].itemType == ItemType.Equipment)
            {
                EquipItemInfo info = gainedItems[i] as EquipItemInfo;
                // Equipment drops are rolled from the item info, with unique legendaries allowed
                // by the dungeon's drop list and extra magic find applied.
                EquipItemObject e = Singleton<EquipMaker>.Instance.GenerateNewEquipFromSpecificEquip(info, Singleton<DungeonManager>.Instance.GetCurrentDungeon().itemDropList.CanDropUniqueLegendaries(), additionalMagicFind);

                // Equipment matched by the save file's filter is converted to its sell value
                // instead of being kept. Its icon slot stays empty, so shown icons can have gaps.
                bool equipShouldBeAutoSold = Singleton<SaveFile>.Instance.CheckEquipFilter(e);

                bool equipShouldGainSkillExp = Singleton<EquipMaker>.Instance.GetRarity(e.rarityID).rarityID == "common" ? false : true;

                if (Singleton<EquipMaker>.Instance.GetRarity(e.rarityID).rarityID == "legendary")
                {
                    Singleton<AudioManager>.Instance.PlaySound("gotlegendary");
                }

                if (equipShouldBeAutoSold)
                {
                    currencyGained += Singleton<InventoryMenuManager>.Instance.GetValueOfItem(e, InventoryMode.Sell);
                }
                else
                {
                    Singleton<SaveFile>.Instance.dungeonInventory.AddItem(e, 1);
                    e.NewItem();
                    itemLootGainedIcons[i].UpdateIcon(e);
                    lootAddedToInventoryCounter++;
                }

                // Any non-common equipment grants a little sense skill exp, whether it was kept or
                // auto-sold.
                if (equipShouldGainSkillExp)
                {
                    Singleton<DungeonManager>.Instance.GainSenseSkillExp(ExpGainAmountType.Little);
                }
            }
            else
            {
                // Non-equipment items become a fresh ItemObject carrying only the item ID, added
                // with quantity 1.
                ItemObject item = new ItemObject();
                item.itemID = gainedItems[i].itemID;
                item.NewItem();
                Singleton<SaveFile>.Instance.dungeonInventory.AddItem(item, 1);
                itemLootGainedIcons[i].UpdateIcon(item);
                lootAddedToInventoryCounter++;
            }
        }

        // The currency total combines the caller's amount and the auto-sale values. For example,
        // 50 passed in plus one item sold for 30 credits and shows 80.
        if (currencyGained > 0)
        {
            Singleton<SaveFile>.Instance.dungeonInventory.ChangeCurrencyAmount(currencyGained);
            itemLootGainedIcons[itemLootGainedIcons.Count - 1].CurrencyIcon(currencyGained);
        }

        // Refreshes the inventory count, and rebuilds the loot bag list if it is open, before
        // showing the loot panel.
        UpdateMenu();
        lootAquiredPanel.SetActive(true);
        // The log counts only items actually added, not auto-sold ones.
        Singleton<DungeonManager>.Instance.DrawGainItemsToDungeonLog(lootAddedToInventoryCounter, currencyGained);
    }

    public void CloseLootAquiredPanel()
    {
        lootAquiredPanel.SetActive(false);
    }

    public void EncounterBackgroundFadeIn()
    {
        encounterBackground.Play("fade in", 0, 0f);
    }

    public void EncounterBackgroundFadeOut()
    {
        encounterBackground.Play("fade out", 0, 0f);
    }

    public void FlashDungeonProgressBar()
    {
        dungeonProgressBarFlasher.FlashBar();
    }

    /// <summary>
    /// UpdateMenu can call this while the bag is already open. The pause state is recorded only on
    /// a real open, so it reflects the state before the bag appeared.
    /// </summary>
    public void ButtonOpenInventory()
    {
        bool inventoryAlreadyOpen = inventoryMenu.activeInHierarchy;
        inventoryMenu.SetActive(true);
        Singleton<MenuManager>.Instance.currencyPanel.TurnOnMenu();
        dungeonInventory.SetUpSoloInventoryMenu(LocalizationManager.Localize("DungeoningMenuLootObtainedTitle"), InventoryMode.Sell, InventoryBottomNumberDisplayMode.Value, false, false, null, Singleton<SaveFile>.Instance.dungeonInventory);

        if (Singleton<SaveFile>.Instance.pauseInLootBagOption && !inventoryAlreadyOpen)
        {
            waspausedwhenopeninginventory = Singleton<GameplayManager>.Instance.IsGamePaused();
            Singleton<GameplayManager>.Instance.PauseTimeScale();
        }
    }

    /// <summary>
    /// Time resumes only if the pause-in-loot-bag option is set and the game was running when the
    /// bag opened.
    /// </summary>
    public void ButtonCloseInventory()
    {
        inventoryMenu.SetActive(false);
        Singleton<MenuManager>.Instance.currencyPanel.TurnOnMenu(false);
        if (Singleton<SaveFile>.Instance.pauseInLootBagOption && !waspausedwhenopeninginventory)
        {
            Singleton<GameplayManager>.Instance.ResumeTimeScale();
        }
        UpdateMenu();
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    /// <summary>
    /// Rebuilds the quest list before showing it, so it matches the current dungeon.
    /// </summary>
    public void ButtonOpenQuestLog()
    {
        UpdateQuestLog();
        questLogPanel.SetActive(true);
    }

    public void ButtonCloseQuestLog()
    {
        questLogPanel.SetActive(false);
        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    /// <summary>
    /// The message is red while a battle is running and green otherwise. The game pauses only if it
    /// was running, and that state is recorded for ButtonCloseQuitPanel.
    /// </summary>
    public void ButtonOpenQuitPanel()
    {
        if (Singleton<BattleManager>.Instance.IsBattleHappening())
        {
            quitPanelMessageText.text = LocalizationManager.Localize("DungeoningMenuQuitLeaveNotOk");
            quitPanelMessageText.color = Singleton<MenuManager>.Instance.buttonRedColor;
        }
        else
        {
            quitPanelMessageText.text = LocalizationManager.Localize("DungeoningMenuQuitLeaveOk");
            quitPanelMessageText.color = Singleton<MenuManager>.Instance.buttonGreenColor;
        }
        quitPanel.SetActive(true);

        _waspausedbeforequit = Singleton<GameplayManager>.Instance.IsGamePaused();

        if (!_waspausedbeforequit)
        {
            Singleton<GameplayManager>.Instance.PauseTimeScale();
        }
    }

    public void ButtonCloseQuitPanel()
    {
        quitPanel.SetActive(false);

        if (!_waspausedbeforequit)
        {
            Singleton<GameplayManager>.Instance.ResumeTimeScale();
        }

        Singleton<ButtonMappingManager>.Instance.RestoreLastMapping();
    }

    /// <summary>
    /// Open panels are closed first, so their close handlers restore the pause state. The battle
    /// flag is read before EndFight is called, so it reflects the battle state at the moment of
    /// pressing.
    /// </summary>
    public void ButtonEndDungeon()
    {
        OnEndDungeon();

        bool isDuringBattle = Singleton<BattleManager>.Instance.IsBattleHappening();
        Singleton<BattleManager>.Instance.EndFight();
        Singleton<DungeonManager>.Instance.EndDungeon(isDuringBattle, true);
    }

    public void ButtonChangeSpeed(int speed)
    {
        ChangeSpeed(speed, true);
    }

    /// <summary>
    /// Passes the current speed with pausing allowed. A running game therefore pauses, while an
    /// already paused game takes ChangeSpeed's else branch and re-applies the current speed.
    /// </summary>
    public void ButtonPauseSpeed()
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        ChangeSpeed(Singleton<GameplayManager>.Instance.GetGameplaySpeed(), true);
    }

    /// <summary>
    /// Pressing the active speed while running pauses the game. Otherwise, speeds 2–5 require
    /// dungeon levels of 5, 10, 20 and 40. A request below the threshold returns without saving the
    /// speed or refreshing the menu: level 12 asking for speed 4 fails because 12 &lt; 20. Speed 1,
    /// and any value outside 2–5, is applied without a level check.
    /// </summary>
    private void ChangeSpeed(int speed, bool canPauseFromPress)
    {
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (canPauseFromPress == true && Singleton<GameplayManager>.Instance.GetGameplaySpeed() == speed && Singleton<GameplayManager>.Instance.IsGamePaused() == false)
        {
            Singleton<GameplayManager>.Instance.PauseTimeScale();
        }
        else
        {
            switch (speed)
            {
                case 2:
                    if (Singleton<DungeonManager>.Instance.GetDungeonLevel(Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID) < 5)
                    {
                        return;
                    }
                    break;
                case 3:
                    if (Singleton<DungeonManager>.Instance.GetDungeonLevel(Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID) < 10)
                    {
                        return;
                    }
                    break;
                case 4:
                    if (Singleton<DungeonManager>.Instance.GetDungeonLevel(Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID) < 20)
                    {
                        return;
                    }
                    // Speeds 4 and 5 both complete the same achievement whenever they are applied.
                    Singleton<AchievementManager>.Instance.CompleteAchievement("GottaGoFast");
                    break;
                case 5:
                    if (Singleton<DungeonManager>.Instance.GetDungeonLevel(Singleton<DungeonManager>.Instance.GetCurrentDungeon().dungeonID) < 40)
                    {
                        return;
                    }
                    Singleton<AchievementManager>.Instance.CompleteAchievement("GottaGoFast");
                    break;
            }

            // The speed is stored on the dungeon as well as applied to gameplay, and TurnOnMenu
            // restores it from there on the next run.
            Singleton<DungeonManager>.Instance.SetDungeonSpeed(speed);
            Singleton<GameplayManager>.Instance.SetGameplaySpeed(speed);
        }

        UpdateMenu();
    }

    /// <summary>
    /// Toggles the log panel. The following UpdateMenu recolours the log button to match.
    /// </summary>
    public void ButtonDungeonLogEnable()
    {
        dungeonLogPanel.SetActive(!dungeonLogPanel.activeInHierarchy);
        Singleton<AudioManager>.Instance.PlaySound("turnpage");
        UpdateMenu();
    }

    /// <summary>
    /// Normalized y of 1 is the top. Unlocking stops UpdateDungeonLog from snapping the view back
    /// to the bottom.
    /// </summary>
    public void ButtonDungeonLogToTop()
    {
        dungeonLogScrollRect.normalizedPosition = new Vector2(0f, 1f);
        dungeonLogLockedToBottom = false;
    }

    /// <summary>
    /// Any manual scroll unlocks the view. UpdateDungeonLog re-locks it if the user comes back to
    /// the bottom.
    /// </summary>
    public void ButtonDungeonLogScrollRect()
    {
        dungeonLogLockedToBottom = false;
    }

    public void ButtonDungeonLogToBottom()
    {
        dungeonLogLockedToBottom = true;

        dungeonLogScrollRect.normalizedPosition = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Cycles the size index 0 → 1 → 0, and UpdateMenu applies the matching top inset.
    /// </summary>
    public void ButtonDungeonLogSize()
    {
        dungeonLogSize++;
        if (dungeonLogSize >= 2)
        {
            dungeonLogSize = 0;
        }
        Singleton<AudioManager>.Instance.PlaySound("turnpage");
        UpdateMenu();
    }

    public void OnNextFloor()
    {

    }

    /// <summary>
    /// Only panels that are actually open are closed, so each close handler's resume and mapping
    /// restore runs at most once.
    /// </summary>
    public void OnEndDungeon()
    {
        if (questLogPanel.activeInHierarchy)
        {
            ButtonCloseQuestLog();
        }

        if (inventoryMenu.activeInHierarchy)
        {
            ButtonCloseInventory();
        }
    }

    /// <summary>
    /// Dead members and empty slots are skipped. Here healing goes through the card, while the
    /// combined helpers below call the character directly and also spawn number popups.
    /// </summary>
    public void RestoreLifeToEntireParty(int amount)
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                partyMember.RestoreLife(amount);
            }
        }
    }

    public void RestoreBarrierToEntireParty(int amount)
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                partyMember.RestoreBarrier(amount);
            }
        }
    }

    /// <summary>
    /// The amount is scaled by 1 + effectBonus and rounded: 40 with a bonus of 0.25 gives 50. The
    /// same value is applied to both life and barrier.
    /// </summary>
    public void RestoreLifeAndBarrierToEntireParty(int amount, float effectBonus)
    {
        int realAmount = (amount * (1f + effectBonus)).ToRoundedCappedInt();
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                partyMember.GetCharacterOnCard().RestoreLife(realAmount);
                partyMember.GetCharacterOnCard().RestoreBarrier(realAmount);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(realAmount, partyMember.transform, DisplayNumberType.RestoreLife);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(realAmount, partyMember.transform, DisplayNumberType.RestoreBarrier);
            }
        }
    }

    /// <summary>
    /// amount is a fraction of each member's own maximum. With max life 200, amount 0.1 and bonus
    /// 0.5, this gives 200 × 0.1 × 1.5 = 30 life. Barrier is computed the same way from maximum
    /// barrier.
    /// </summary>
    public void RestoreLifeAndBarrierToEntirePartyByPercent(float amount, float effectbonus)
    {
        effectbonus += 1;
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                int realAmountLife = (partyMember.GetCharacterOnCard().GetTotalStatInt("maximumlife") * amount * effectbonus).ToRoundedCappedInt();
                int realAmountBarrier = (partyMember.GetCharacterOnCard().GetTotalStatInt("maximumbarrier") * amount * effectbonus).ToRoundedCappedInt();
                partyMember.GetCharacterOnCard().RestoreLife(realAmountLife);
                partyMember.GetCharacterOnCard().RestoreBarrier(realAmountBarrier);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(realAmountLife, partyMember.transform, DisplayNumberType.RestoreLife);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(realAmountBarrier, partyMember.transform, DisplayNumberType.RestoreBarrier);
            }
        }
    }

    /// <summary>
    /// Resets abilities only on living members.
    /// </summary>
    public void ResetPartyAbilities()
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                partyMember.ResetAllAbilities();
            }
        }
    }

    /// <summary>
    /// DoesCharacterExist is checked first, so empty slots are never asked for a character.
    /// </summary>
    public bool IsAPartyMemberDead()
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.DoesCharacterExist() && partyMember.GetCharacterOnCard().IsDead())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the first dead member in card order, or null when none exists.
    /// </summary>
    public CharacterCard GetDeadPartyMember()
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.DoesCharacterExist() && partyMember.GetCharacterOnCard().IsDead())
            {
                return partyMember;
            }
        }
        return null;
    }

    public void GivePartyShrineBuff(StatusEffectInfo statusEffect, float effectBonus)
    {
        GivePartyShrineBuff(statusEffect, effectBonus, Color.cyan);
    }

    /// <summary>
    /// The multiplier is 1 + effectBonus + the guild bonus: 0.2 and 0.1 give 1.3. The screen flash
    /// plays even if no member is alive.
    /// </summary>
    public void GivePartyShrineBuff(StatusEffectInfo statusEffect, float effectBonus, Color flashColor)
    {
        float e = 1f + effectBonus;
        e += Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("positiveeventeffects");

        screenEffectFlash.TurnOnFlash1(flashColor);

        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive())
            {
                partyMember.GetCharacterOnCard().AddStatusEffect(statusEffect, e);
            }
        }
    }

    /// <summary>
    /// Only living members count, so a dead member is never reported as injured.
    /// </summary>
    public bool IsSomeoneInPartyWithLessThanMaxLife()
    {
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive() && partyMember.GetCharacterOnCard().IsCharacterInjured())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sums each living member's effect amount, read as a percent and divided by 100. The total is
    /// clamped to 0–0.9: 25 and 30 give 0.55, while three members at 40 give 1.2, which is capped
    /// to 0.9.
    /// </summary>
    public float GetAccuracyReductionFromPlayerParty()
    {
        float finalValue = 0f;
        foreach (CharacterCard partyMember in partyCards)
        {
            if (partyMember.ExistsAndIsAlive() && partyMember.GetCharacterOnCard().HasUniqueLegendaryEffectEquipped("EnemiesHaveLessAccuracy"))
            {
                finalValue += partyMember.GetCharacterOnCard().GetUniqueLegendaryEffectAmount("EnemiesHaveLessAccuracy") / 100f;
            }
        }

        return Mathf.Clamp(finalValue, 0f, 0.9f);
    }
}
