/*
 * Runs one encounter between the party cards and an opponent card panel. NewBattle fills the panel
 * picked by BattleType (BigBoss uses the bossing panel, every other type the dungeoning one),
 * resets the per-fight flags and timers, and applies party perks to the new opponents. Update
 * advances battleTimer every frame, drives the ambush/advantage event bar and, every half second,
 * calls CheckIfBattleIsFinished to record a win or a loss. CloseMenu must follow a finished
 * battle: it calls EndFight and then sends a loss or a win on to the dungeon. Targeting, stealing
 * and damage-number helpers use currentBattleType to pick the enemy panel.
 */
using Assets.SimpleLocalization.Scripts;
using System.Collections.Generic;
using UnityEngine;


public class BattleManager : Singleton<BattleManager>
{
    /// <summary>
    /// Panel shown for every battle type except BigBoss. Its cards are in dungeoningCharacterCards.
    /// </summary>
    public GameObject dungeoningOpponentCardsPanel;
    /// <summary>
    /// Panel shown only for BigBoss battles. Its cards are in bossingCharacterCards.
    /// </summary>
    public GameObject bossingOpponentCardsPanel;
    /// <summary>
    /// Opponent slots for non-BigBoss battles. NewBattle indexes this list by opponent position, so
    /// it needs at least as many cards as opponents.
    /// </summary>
    public List<CharacterCard> dungeoningCharacterCards;
    /// <summary>
    /// Opponent slots for BigBoss battles. The same size rule applies as for the dungeoning list.
    /// </summary>
    public List<CharacterCard> bossingCharacterCards;

    public GameObject numberPopupDisplayPrefab;
    public GameObject stealEffectPrefab;
    public GameObject normalityFailEffectPrefab;
    /// <summary>
    /// Used by IsBattlePaused: the battle clock stops while this ability is in use.
    /// </summary>
    public GodAbilityIcon GodAbility;

    
    /// <summary>
    /// True from NewBattle until a win or loss is detected. Stalemate timing, end checks and the
    /// pause test run only while it is set.
    /// </summary>
    private bool isBattleHappening;
    /// <summary>
    /// Latches after a win or loss so CheckIfBattleIsFinished stops re-running. EndFight clears it
    /// so the next battle can be checked.
    /// </summary>
    private bool hasBattleEnded;

    /// <summary>
    /// Passed to DungeonManager.FinishEncounter by CloseMenu. It is set for any elite or boss
    /// opponent, and always for BigBoss fights.
    /// </summary>
    private bool fightHadElitesOrBosses;
    private bool fightHasElite;
    /// <summary>
    /// Set when any opponent has race id "mimic". CloseMenu forwards it to FinishEncounter.
    /// </summary>
    private bool fightHadMimic;

    /// <summary>
    /// Seconds since NewBattle. Nothing stops it outside a battle. It drives the three-second
    /// ambush/advantage windows and the event bar.
    /// </summary>
    private float battleTimer;
    /// <summary>
    /// Collects frame time so the end-of-battle check runs about twice a second rather than every
    /// frame.
    /// </summary>
    private float checkEndOfBattleTimer;

    private BattleType currentBattleType;
    /// <summary>
    /// Side result of GetAmountOfDeadOpponents: true once three or more opponent slots hold no
    /// character.
    /// </summary>
    public bool hasEnemyTeamLost { get; private set; }
    [Space]
    public int stalemateTime = 300;
    /// <summary>
    /// Resets the per-fight state, fills the matching opponent panel and starts the party cards.
    /// Each opponentCharacters[i] goes into card slot i.
    /// </summary>
    public void NewBattle(List<Character> opponentCharacters, BattleType battleType = BattleType.Normal)
    {
        isBattleHappening = true;
        hasEnemyTeamLost = false;

        fightHadElitesOrBosses = false;
        fightHasElite = false;
        fightHadMimic = false;

        currentBattleType = battleType;

        // Restarting battleTimer reopens the three-second ambush/advantage windows that
        // CanCharacterAct and the effect queries test.
        battleTimer = 0;
        _currentbattleelapsedtime = 0f;

        MenuManager.Instance.dungeoningMenu.EncounterBackgroundFadeIn();

        if (battleType == BattleType.BigBoss)
        {
            // BigBoss path: opponents get full life and barrier only. The dungeon level scaling
            // and the party perk effects of the other branch are not applied here.
            bossingOpponentCardsPanel.SetActive(true);

            // Closes every slot first, so slots beyond this battle's opponent count do not show
            // cards from an earlier fight.
            foreach (CharacterCard card in bossingCharacterCards)
            {
                card.CloseCard();
            }

            for (int i = 0; i < opponentCharacters.Count; i++)
            {
                bossingCharacterCards[i].InitializeCard(opponentCharacters[i], i);
                Character newCharacter = bossingCharacterCards[i].GetCharacterOnCard();
                newCharacter.SetLifeToFull();
                newCharacter.SetBarrierToFull();

                bossingCharacterCards[i].UpdateCard();
                if (opponentCharacters[i].characterRaceID == "mimic")
                {
                    fightHadMimic = true;
                }
            }

            // A BigBoss fight counts as an elite/boss fight even when no opponent is flagged.
            fightHadElitesOrBosses = true;
        }
        else
        {
            dungeoningOpponentCardsPanel.SetActive(true);

            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                card.CloseCard();
            }

            for (int i = 0; i < opponentCharacters.Count; i++)
            {
                dungeoningCharacterCards[i].InitializeCard(opponentCharacters[i], i);
                Character newCharacter = dungeoningCharacterCards[i].GetCharacterOnCard();
                newCharacter.SetLifeToFull();
                newCharacter.SetBarrierToFull();

                if (battleType == BattleType.Boss)
                {
                    // In a Boss battle, every opponent is flagged as a boss. The swords5 reduction
                    // below checks this flag and so skips them.
                    newCharacter.isBoss = true;
                }
                else
                {
                    DungeonInfo newDungeonInfo = DungeonManager.Instance.GetCurrentDungeon();
                    // Normal, Ambush and Advantage opponents in a non-endless boss dungeon have
                    // their level doubled and clamped to 1..MaxLevel. For example, level 7 becomes
                    // 14, and level 0 becomes 1.
                    if (newDungeonInfo.bossDungeon && !newDungeonInfo.endlessDungeon)
                    {
                        int characterLevel = newCharacter.GetSkillLevel("level", false);
                        characterLevel *= 2;
                        characterLevel = Mathf.Clamp(characterLevel, 1, CharacterMaker.Instance.MaxLevel);
                        newCharacter.SetSkillLevel("level", characterLevel);
                    }
                }
                

                if (newCharacter.isBoss || newCharacter.isElite)
                {
                    fightHadElitesOrBosses = true;
                }

                if (newCharacter.isElite)
                {
                    fightHasElite = true;
                }

                // Starting life ratio for this opponent. Every alive party member with swords5
                // takes 0.1 off it unless the opponent is a boss. With two such members, the ratio
                // is 0.8 and the opponent starts at 80% life.
                float multiplier = 1;
                foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
                {
                    if (card.ExistsAndIsAlive())
                    {
                        Character targetCharacter = card.GetCharacterOnCard();

                        if (targetCharacter.HasPerkEquipped("swords5"))
                        {
                            if (!newCharacter.isBoss)
                            {
                                multiplier -= 0.1f;
                            }
                        }
                        if (targetCharacter.HasPerkEquipped("axes5"))
                        {
                            // Each alive axes5 holder puts a "shed" status on the opponent. The
                            // holder's axemastery stat is passed in and the holder is given as the
                            // source.
                            newCharacter.AddStatusEffect(StatusEffectDatabase.Instance.GetStatusEffectInfo("shed"), targetCharacter.GetTotalStatFloat("axemastery") , 1f, 1, targetCharacter);
                        }
                    }
                }

                // Runs after SetLifeToFull, so the ratio applies to a full life bar. With no
                // swords5 holders it stays at 1.
                newCharacter.SetLifeToRatio(multiplier);

                dungeoningCharacterCards[i].UpdateCard();
                if (newCharacter.characterRaceID == "mimic")
                {
                    fightHadMimic = true;
                }
            }
        }

        // Party cards are started only after every opponent is in place.
        foreach (CharacterCard card in GetPartyCharacterCards())
        {
            card.OnBattleStart();
        }

        // Has to run after currentBattleType is set, because the ambush duration depends on it.
        UpdateEventBarTimer();

        if (battleType == BattleType.Ambush)
        {
            MenuManager.Instance.dungeoningMenu.ambushTitle.SetActive(true);
        }
        if (battleType == BattleType.Advantage)
        {
            MenuManager.Instance.dungeoningMenu.advantageTitle.SetActive(true);
        }
    }

    /// <summary>
    /// Per-frame driver. The stalemate clock updates first, then the battle clock and the throttled
    /// end check, then the event bar.
    /// </summary>
    private void Update()
    {
        HandleBattleTimer();

        battleTimer += Time.deltaTime;
        // Keeps the float from growing without bound. Resetting it to 100 rather than 0 keeps it
        // past the three-second windows, so they do not open again.
        if (battleTimer > 9999f)
        {
            battleTimer = 100;
        }

        checkEndOfBattleTimer += Time.deltaTime;
        // Throttle: with 60 frames per second, the end check runs about every 30 frames instead of
        // every frame.
        if (checkEndOfBattleTimer > 0.5f)
        {
            if (isBattleHappening)
            {
                CheckIfBattleIsFinished();
            }
            checkEndOfBattleTimer = 0;
        }

        // event bar stuff
        if (MenuManager.Instance.dungeoningMenu.gameObject.activeInHierarchy)
        {
            // When the window has run out, both bars are forced to empty instead of going
            // negative.
            if (battleTimer > eventBarTimer)
            {
                MenuManager.Instance.dungeoningMenu.advantageEventBar.fillAmount = 0;
                MenuManager.Instance.dungeoningMenu.ambushEventBar.fillAmount = 0;
            }
            else
            {
                // Remaining fraction of the window. With eventBarTimer 3 and battleTimer 1.5, both
                // bars show 0.5.
                float fillAmount = (float)eventBarTimer - battleTimer;
                MenuManager.Instance.dungeoningMenu.advantageEventBar.fillAmount = fillAmount / (float)eventBarTimer;
                MenuManager.Instance.dungeoningMenu.ambushEventBar.fillAmount = fillAmount / (float)eventBarTimer;
            }
        }
    }
    /// <summary>
    /// Whole seconds the event bar covers. It is set by UpdateEventBarTimer at battle start: 3
    /// seconds, or longer for ambushes when AmbushesTakeLonger is equipped.
    /// </summary>
    private int eventBarTimer;

    /// <summary>
    /// Battle time that does not grow while the battle is paused. It is used only for the stalemate
    /// limit and is reset in NewBattle.
    /// </summary>
    private float _currentbattleelapsedtime;
    /// <summary>
    /// Enforces the auto-lose stalemate option and advances the unpaused clock. It does nothing
    /// outside a battle.
    /// </summary>
    private void HandleBattleTimer()
    {
        if (isBattleHappening)
        {
            // Kills every living party member once the limit is passed. The next throttled
            // CheckIfBattleIsFinished then sees an all-dead party and records a loss.
            if (SaveFile.Instance.autoLoseStalematesOption && _currentbattleelapsedtime > stalemateTime)
            {
                DungeonManager.Instance.AddToDungeonLogString(LocalizationManager.Localize("DungeonLogStalemateMessage"));
                foreach (CharacterCard card in GetPartyCharacterCards())
                {
                    if (card.ExistsAndIsAlive())
                    {
                        Debug.Log("A");
                        card.GetCharacterOnCard().KillCharacter();
                        card.UpdateCard();
                    }
                }
            }
            
            // While the god ability is in use the clock is frozen, so time spent on it does not
            // count toward a stalemate.
            if (!IsBattlePaused())
            {
                _currentbattleelapsedtime += Time.deltaTime;
            }
        }      
    }
    /// <summary>
    /// Shows a pooled popup number on the target. It returns early when the option is off, when the
    /// effect limit is reached, or when the amount is zero or negative.
    /// </summary>
    public void CreateNumberDisplay(int numberAmount, Transform targetTransform, DisplayNumberType numberDisplayType)
    {
        if (!SaveFile.Instance.seeDamageNumbersOption)
        {
            return;
        }

        if (EffectsParentManager.Instance.ReachedEffectLimit())
        {
            return;
        }
        // Miss and Kill popups are shown whatever the amount. Every other type needs a positive
        // amount.
        if (numberAmount <= 0 && numberDisplayType != DisplayNumberType.Miss && numberDisplayType != DisplayNumberType.Kill)
        {
            return;
        }

        DisplayPopupNumber damageNumber = EffectsParentManager.Instance.GetPooledDamageNumber(numberPopupDisplayPrefab);
        damageNumber.transform.SetParent(targetTransform);
        damageNumber.InitializeDisplayNumber(numberAmount, numberDisplayType);

        float randomArea = 40;
        float randomAreaY = 25;
        // Random offset of up to ±40 horizontally and ±25 vertically from the target, so hits that
        // land together do not stack on one spot.
        damageNumber.transform.localPosition = new Vector2(Random.Range(-randomArea, randomArea), Random.Range(-randomAreaY, randomAreaY));
        GameplayManager.Instance.effectsParentManager.AddNumberEffect(damageNumber.gameObject);
    }

    /// <summary>
    /// Rolls itemAmount random drops from the current dungeon when the card can be stolen from.
    /// Otherwise it only shows an empty steal effect. StealFromCharacter(itemAmount) runs in both
    /// cases.
    /// </summary>
    public void StealItem(CharacterCard characterCard, int itemAmount = 1) // steals the item, adds it to inventory
    {
        if (characterCard.CanStealFrom())
        {
            int stolenMoney = 0;
            bool filteredOut = false;
            for (int i = 0; i < itemAmount; i++)
            {
                // Reset on each roll, so the currency and effect of one roll never carry into the
                // next.
                stolenMoney = 0;
                filteredOut = false;
                List<ItemInfo> droppableItems = DungeonManager.Instance.GetCurrentDungeon().GetDroppableItems(1, 10);
                // Uniform pick from the dungeon's droppable list. Equipment is then rolled as a
                // new piece using the dungeon's unique-legendary setting and the party's magic
                // find.
                ItemInfo droppedItemInfo = droppableItems[Random.Range(0, droppableItems.Count)];

                ItemObject item = new ItemObject();

                if (droppedItemInfo.itemType == ItemType.Equipment)
                {
                    EquipItemInfo droppedEquipItemInfo = droppedItemInfo as EquipItemInfo;
                    EquipItemObject droppedEquip = EquipMaker.Instance.GenerateNewEquipFromSpecificEquip(droppedEquipItemInfo, DungeonManager.Instance.GetCurrentDungeon().itemDropList.CanDropUniqueLegendaries(), DungeonManager.Instance.GetPartyMagicFind());
                    item = droppedEquip;

                    string playerGainedItemRarityName = EquipMaker.Instance.GetRarity(droppedEquip.rarityID).rarityID;

                    // Equipment caught by the player's filter is not added to the inventory. Its
                    // sell value is paid as currency instead.
                    filteredOut = SaveFile.Instance.CheckEquipFilter(droppedEquip);

                    // Any equipment rarity other than "common" gives a little sense skill
                    // experience, whether or not the filter caught it.
                    bool countsForSenseExp = playerGainedItemRarityName != "common";

                    if (playerGainedItemRarityName == "legendary")
                    {
                        AudioManager.Instance.PlaySound("gotlegendary");
                    }
                    if (filteredOut)
                    {
                        stolenMoney += InventoryMenuManager.Instance.GetValueOfItem(item, InventoryMode.Sell);
                    }

                    if (countsForSenseExp)
                    {
                        DungeonManager.Instance.GainSenseSkillExp(ExpGainAmountType.Little);
                    }
                }
                else
                {
                    // A non-equipment drop becomes a plain item that carries only the drop's
                    // itemID.
                    item.itemID = droppedItemInfo.itemID;
                }

                if (filteredOut)
                {
                    SaveFile.Instance.dungeonInventory.ChangeCurrencyAmount(stolenMoney);
                }
                else
                {
                    SaveFile.Instance.dungeonInventory.AddItem(item, 1);
                }

                
                // The visual effect is skipped at the effect limit, but the item or currency above
                // is still granted.
                if (!EffectsParentManager.Instance.ReachedEffectLimit())
                {
                    GameObject stealEffect = Instantiate(stealEffectPrefab, characterCard.transform);
                    if (filteredOut)
                    {
                        stealEffect.GetComponent<StealUIEffect>().UpdateEffect(stolenMoney);
                    }
                    else
                    {
                        stealEffect.GetComponent<StealUIEffect>().UpdateEffect(item);
                    }
                    

                    float randomArea = 20;
                    stealEffect.transform.localPosition = new Vector2(Random.Range(-randomArea, randomArea), Random.Range(-randomArea, randomArea));
                    GameplayManager.Instance.effectsParentManager.AddAbilityEffect(stealEffect);
                }

            }
        }
        else
        {
            if (!EffectsParentManager.Instance.ReachedEffectLimit())
            {
                GameObject stealEffect = Instantiate(stealEffectPrefab, characterCard.transform);
                // Shows an empty steal effect on a card that cannot be stolen from.
                stealEffect.GetComponent<StealUIEffect>().UpdateEffect((ItemObject)null);

                float randomArea = 20;
                stealEffect.transform.localPosition = new Vector2(Random.Range(-randomArea, randomArea), Random.Range(-randomArea, randomArea));
                GameplayManager.Instance.effectsParentManager.AddAbilityEffect(stealEffect);
            }

        }
        // Runs whether or not anything was stolen.
        characterCard.StealFromCharacter(itemAmount);
        MenuManager.Instance.dungeoningMenu.UpdateMenu();
    }

    /// <summary>
    /// Steals currency worth GetCurrencyAmount(0.5f) from the dungeon and records it in the
    /// expedition data. A card that cannot be stolen from shows an effect with 0.
    /// </summary>
    public void StealCurrency(CharacterCard characterCard) // steals the currency, adds it to inventory
    {
        int stolenMoney = 0;
        if (characterCard.CanStealFrom())
        {
            stolenMoney = DungeonManager.Instance.GetCurrentDungeon().GetCurrencyAmount(0.5f);
            SaveFile.Instance.dungeonInventory.ChangeCurrencyAmount(stolenMoney);

            ExpeditionManager.Instance.dungeonExpeditionData.AddCurrencyGainedData(stolenMoney);

            if (!EffectsParentManager.Instance.ReachedEffectLimit())
            {
                GameObject stealEffect = Instantiate(stealEffectPrefab, characterCard.transform);
                stealEffect.GetComponent<StealUIEffect>().UpdateEffect(stolenMoney);

                float randomArea = 20;
                stealEffect.transform.localPosition = new Vector2(Random.Range(-randomArea, randomArea), Random.Range(-randomArea, randomArea));
                GameplayManager.Instance.effectsParentManager.AddAbilityEffect(stealEffect);
            }
        }
        else
        {
            if (!EffectsParentManager.Instance.ReachedEffectLimit())
            {
                GameObject stealEffect = Instantiate(stealEffectPrefab, characterCard.transform);
                stealEffect.GetComponent<StealUIEffect>().UpdateEffect(stolenMoney);

                float randomArea = 20;
                stealEffect.transform.localPosition = new Vector2(Random.Range(-randomArea, randomArea), Random.Range(-randomArea, randomArea));
                GameplayManager.Instance.effectsParentManager.AddAbilityEffect(stealEffect);
            }
        }
        // Always counts as one steal from the card, even when nothing was gained.
        characterCard.StealFromCharacter(1);
        MenuManager.Instance.dungeoningMenu.UpdateMenu();
    }

    /// <summary>
    /// Called about every half second from Update while a battle runs. A party loss is checked
    /// first and wins over a win found in the same call.
    /// </summary>
    public void CheckIfBattleIsFinished()
    {
        if (hasBattleEnded)
        {
            return;
        }

        if (!isBattleHappening)
        {
            return;
        }

        hasPlayerTeamLost = false;
        int amountOfDeadPlayers = 0;
        // An empty party slot counts as dead. With an empty party list, 0 >= 0 also counts as a
        // loss.
        foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
        {
            if (card.GetCharacterOnCard() == null)
            {
                amountOfDeadPlayers++;
            }
            else
            {
                if (card.GetCharacterOnCard().IsDead())
                {
                    amountOfDeadPlayers++;
                }
            }
        }

        if (amountOfDeadPlayers >= MenuManager.Instance.dungeoningMenu.partyCards.Count)
        {
            hasPlayerTeamLost = true;
        }

        if (hasPlayerTeamLost)
        {
            // The dungeon goes to Display state. hasPlayerTeamLost stays set so CloseMenu can
            // later end the dungeon.
            MenuManager.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BattleEncounterLost, 0);
            DungeonManager.Instance.SetDungeonState(DungeonState.Display);

            hasBattleEnded = true;
            isBattleHappening = false;
            return;
        }


        // Victory needs three opponent slots to be empty, not merely dead. This holds for both
        // panels, so a panel with fewer than three cards could never be won this way. A team loss
        // in the same check returns before this block runs.
        if (GetAmountOfDeadOpponents() >= 3)
        {
            // Both panels are closed, whichever one was used.
            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                card.CloseCard();
            }
            foreach (CharacterCard card in bossingCharacterCards)
            {
                card.CloseCard();
            }

            foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
            {
                if (card.ExistsAndIsAlive())
                {
                    // Only party members still alive gain survival experience. The scale depends
                    // on this card and on the whole party.
                    card.GainSurvivalExp(CharacterMaker.Instance.GetSurvivalEXPScale(card, GetPartyCharacterCards()),1);
                }
            }


            MenuManager.Instance.dungeoningMenu.importantMessagePanel.DisplayImportantMessage(DungeoningImportantMessagePanel.ImportantDungeonMessageType.BattleEncounterWon, 0);
            DungeonManager.Instance.SetDungeonState(DungeonState.Exploring);

            hasBattleEnded = true;
            isBattleHappening = false;

            // Removes the ambush/advantage banner that NewBattle may have shown.
            MenuManager.Instance.dungeoningMenu.advantageTitle.SetActive(false);
            MenuManager.Instance.dungeoningMenu.ambushTitle.SetActive(false);
        }
    }

    /// <summary>
    /// Picks a party card for an opponent ability: living characters, or only dead ones when the
    /// ability targets the dead. Earlier slots are weighted higher.
    /// </summary>
    public CharacterCard GetPlayerTarget(AbilityInfo ability)
    {
        List<CharacterCard> targetsCandidateList = new List<CharacterCard>();

        foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
        {
            if (card.GetCharacterOnCard() != null)
            {
                if (!card.GetCharacterOnCard().IsDead() && !ability.targetDeadCharacters)
                {
                    targetsCandidateList.Add(card);
                }
                else if (card.GetCharacterOnCard().IsDead() && ability.targetDeadCharacters)
                {
                    targetsCandidateList.Add(card);
                }
            }
        }

        if (targetsCandidateList.Count == 0)
        {
            return null;
        }

        List<CharacterCard> moreCommonTargetsCandidateList = new List<CharacterCard>();
        // Candidate i is added (count - i) times. With three candidates, the weights are 3, 2 and
        // 1 out of 6, so the first slot is picked half the time.
        for (int i = 0; i < targetsCandidateList.Count; i++)
        {
            for (int j = 0; j < targetsCandidateList.Count - i; j++)
            {
                moreCommonTargetsCandidateList.Add(targetsCandidateList[i]);
            }
        }

        return moreCommonTargetsCandidateList[Random.Range(0, moreCommonTargetsCandidateList.Count)];
    }

    /// <summary>
    /// Choice depends on the party targeting setting: 1 random, 2 lowest life, 3 highest life. Any
    /// other value gives null.
    /// </summary>
    public CharacterCard GetOpponentTarget()
    {
        switch (SaveFile.Instance.partyTargetAiOption)
        {
            case 1:
                return GetRandomOpponentTarget();
            case 2:
                return GetOpponentTargetWithLowestLife();
            case 3:
                return GetOpponentTargetWithHighestLife();

        }
        return null;
    }
    /// <summary>
    /// Uniform pick among living characters on the enemy panel for the current battle type. Returns
    /// null when none are alive.
    /// </summary>
    public CharacterCard GetRandomOpponentTarget()
    {
        List<CharacterCard> targetsCandidateList = new List<CharacterCard>();

        if (currentBattleType == BattleType.BigBoss)
        {
            foreach (CharacterCard card in bossingCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }
        else
        {
            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }
        if (targetsCandidateList.Count > 0)
        {
            return targetsCandidateList[Random.Range(0, targetsCandidateList.Count)];
        }
        return null;
    }

    /// <summary>
    /// True when a party slot holds a character that is not alive. Empty slots do not count.
    /// </summary>
    public bool IsAnyAllyDead()
    {
        foreach (CharacterCard card in GetPartyCharacterCards())
        {
            if (card.DoesCharacterExist() && !card.ExistsAndIsAlive())
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Living opponent with the lowest current life, compared by absolute value and not as a ratio.
    /// On a tie the earlier slot is kept. Returns null when none are alive.
    /// </summary>
    public CharacterCard GetOpponentTargetWithLowestLife()
    {
        List<CharacterCard> targetsCandidateList = new List<CharacterCard>();

        CharacterCard target = null;

        if (currentBattleType == BattleType.BigBoss)
        {
            foreach (CharacterCard card in bossingCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }
        else
        {
            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }
        

        foreach (CharacterCard card in targetsCandidateList)
        {
            if (target == null)
            {
                target = card;
            }
            else
            {
                // Strict comparison: an equal life value does not replace the current pick.
                if (card.GetCharacterOnCard().lifeCurrent < target.GetCharacterOnCard().lifeCurrent)
                {
                    target = card;
                }
            }
        }
        return target;
    }
    /// <summary>
    /// Mirror of the lowest-life search. It keeps the first opponent with the highest current life,
    /// or returns null.
    /// </summary>
    public CharacterCard GetOpponentTargetWithHighestLife()
    {
        List<CharacterCard> targetsCandidateList = new List<CharacterCard>();

        CharacterCard target = null;

        if (currentBattleType == BattleType.BigBoss)
        {
            foreach (CharacterCard card in bossingCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }
        else
        {
            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
                {
                    targetsCandidateList.Add(card);
                }
            }
        }


        foreach (CharacterCard card in targetsCandidateList)
        {
            if (target == null)
            {
                target = card;
            }
            else
            {
                if (card.GetCharacterOnCard().lifeCurrent > target.GetCharacterOnCard().lifeCurrent)
                {
                    target = card;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Picks the living party member with the lowest life-to-max ratio. For example, 30/100 (0.3)
    /// loses to 40/200 (0.2), so the second is chosen. Ties keep the earlier slot.
    /// </summary>
    public CharacterCard GetPlayerTargetWithLowestLife()
    {
        List<CharacterCard> targetsCandidateList = new List<CharacterCard>();

        CharacterCard target = null;

        foreach (CharacterCard card in MenuManager.Instance.dungeoningMenu.partyCards)
        {
            if (card.GetCharacterOnCard() != null && !card.GetCharacterOnCard().IsDead())
            {
                targetsCandidateList.Add(card);
            }
        }

        foreach (CharacterCard card in targetsCandidateList)
        {
            if (target == null)
            {
                target = card;
            }
            else
            {
                if (card.GetCharacterOnCard().GetLifeToMaxLifeRatio() < target.GetCharacterOnCard().GetLifeToMaxLifeRatio())
                {
                    target = card;
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Random living party member that has the EnemyMagicAbilitiesAlwaysTargetYou unique effect, or
    /// null.
    /// </summary>
    public CharacterCard GetPlayerLightningRod()
    {
        return GetRandomCharacterWithUniqueLegendaryEffect(GetPartyCharacterCards(), "EnemyMagicAbilitiesAlwaysTargetYou");
    }
    public CharacterCard GetEnemyLightningRod()
    {
        return GetRandomCharacterWithUniqueLegendaryEffect(GetEnemyCharacterCards(), "EnemyMagicAbilitiesAlwaysTargetYou");
    }

    /// <summary>
    /// Random living party member with the "guardian" status, or null. The paladin and enemy
    /// versions below differ only in the status id or the side searched.
    /// </summary>
    public CharacterCard GetPlayerGuardian()
    {
        return GetRandomCharacterWithStatusEffect(GetPartyCharacterCards(), "guardian");
    }

    public CharacterCard GetPlayerPaladin()
    {
        return GetRandomCharacterWithStatusEffect(GetPartyCharacterCards(), "paladin");
    }

    public CharacterCard GetEnemyGuardian()
    {
        return GetRandomCharacterWithStatusEffect(GetEnemyCharacterCards(), "guardian");
    }

    public CharacterCard GetEnemyPaladin()
    {
        return GetRandomCharacterWithStatusEffect(GetEnemyCharacterCards(), "paladin");
    }

    /// <summary>
    /// Sums 0.04 times the racial perk bonus for every living squeakin1 holder on the chosen side.
    /// Two holders with a bonus of 1 give 0.08.
    /// </summary>
    public float GetPackMentalityBonus(bool onplayers)
    {
        List<CharacterCard> cards = null;
        if (onplayers)
        {
            cards = GetPartyCharacterCards();
        }
        else
        {
            cards = GetEnemyCharacterCards();
        }

        float bonus = 0f;
        foreach (CharacterCard card in cards)
        {
            if (card.ExistsAndIsAlive())
            {
                Character cardchara = card.GetCharacterOnCard();
                if (cardchara.HasPerkEquipped("squeakin1"))
                {
                    bonus += 0.04f * cardchara.GetRacialPerkBonus(true);
                }
            }
        }
        return bonus;
    }

    /// <summary>
    /// Scratch list shared by the two random-pick helpers. It is cleared at the start of each call,
    /// so its contents are only valid inside one call.
    /// </summary>
    private List<CharacterCard> _tempcardlist = new List<CharacterCard>();

    private CharacterCard GetRandomCharacterWithStatusEffect(List<CharacterCard> characters, string statuseffectid)
    {
        _tempcardlist.Clear();
        foreach (CharacterCard card in characters)
        {
            if (card.ExistsAndIsAlive() && card.GetCharacterOnCard().HasStatusEffect(statuseffectid))
            {
                _tempcardlist.Add(card);
            }
        }
        if (_tempcardlist.Count == 0)
        {
            return null;
        }
        // With one match there is nothing to randomise, so it is returned directly.
        if (_tempcardlist.Count == 1)
        {
            return _tempcardlist[0];
        }
        return _tempcardlist[Random.Range(0, _tempcardlist.Count)];
    }

    private CharacterCard GetRandomCharacterWithUniqueLegendaryEffect(List<CharacterCard> characters, string uniqueeffectid)
    {
        _tempcardlist.Clear();
        foreach (CharacterCard card in characters)
        {
            if (card.ExistsAndIsAlive() && card.GetCharacterOnCard().HasUniqueLegendaryEffectEquipped(uniqueeffectid))
            {
                _tempcardlist.Add(card);
            }
        }
        if (_tempcardlist.Count == 0)
        {
            return null;
        }
        if (_tempcardlist.Count == 1)
        {
            return _tempcardlist[0];
        }
        return _tempcardlist[Random.Range(0, _tempcardlist.Count)];
    }
    /// <summary>
    /// Grants mastery experience only when the current battle is a BigBoss fight. Otherwise the
    /// call does nothing.
    /// </summary>
    public void GainBigBossMasteryExp()
    {
        if (currentBattleType == BattleType.BigBoss)
        {
            DungeonManager.Instance.GetMasteryExp(ExpGainAmountType.Normal);
        }
    }
    /// <summary>
    /// Counts opponent slots with no character; slots with a dead character are not counted. The
    /// count is also stored in hasEnemyTeamLost as three or more.
    /// </summary>
    public int GetAmountOfDeadOpponents()
    {
        int amountOfDeadOpponents = 0;

        if (currentBattleType == BattleType.BigBoss)
        {
            foreach (CharacterCard card in bossingCharacterCards)
            {
                if (card.GetCharacterOnCard() == null)
                {
                    amountOfDeadOpponents++;
                }
            }
        }
        else
        {
            foreach (CharacterCard card in dungeoningCharacterCards)
            {
                if (card.GetCharacterOnCard() == null)
                {
                    amountOfDeadOpponents++;
                }
            }
        }
        hasEnemyTeamLost = amountOfDeadOpponents >= 3;
        return amountOfDeadOpponents;
    }
    
    public List<CharacterCard> GetPartyCharacterCards()
    {
        return MenuManager.Instance.dungeoningMenu.partyCards;
    }
    /// <summary>
    /// Enemy side for the current battle type: the bossing cards for BigBoss, otherwise the
    /// dungeoning cards.
    /// </summary>
    public List<CharacterCard> GetEnemyCharacterCards()
    {
        if (currentBattleType == BattleType.BigBoss)
        {
            return bossingCharacterCards;
        }
        return dungeoningCharacterCards;
    }
    public bool IsBattleHappening()
    {
        return isBattleHappening;
    }
    public bool IsAmbushBattleHappening()
    {
        return isBattleHappening && currentBattleType == BattleType.Ambush;
    }
    public BattleType GetCurrentBattleType()
    {
        return currentBattleType;
    }

    /// <summary>
    /// True only during the first three seconds of an Ambush battle. This uses the fixed 3 seconds,
    /// not eventBarTimer.
    /// </summary>
    public bool IsAmbushBattleEffectOn()
    {
        return battleTimer < 3f && currentBattleType == BattleType.Ambush;
    }

    public bool IsAdvantageBattleEffectOn()
    {
        return battleTimer < 3f && currentBattleType == BattleType.Advantage;
    }

    /// <summary>
    /// Opponents cannot act for the first three seconds of an Advantage battle, and party cards for
    /// the first three seconds of an Ambush battle. Every other case may act.
    /// </summary>
    public bool CanCharacterAct(CharacterCard characterCard)
    {
        if (characterCard.opponentCard)
        {
            if (currentBattleType == BattleType.Advantage)
            {
                if (battleTimer < 3f)
                {
                    return false;
                }
            }
        }
        else
        {
            if (currentBattleType == BattleType.Ambush)
            {
                if (battleTimer < 3f)
                {
                    return false;
                }
            }
        }


        return true;
    }

    public bool DoesEncounterHaveAnElite()
    {
        if (fightHasElite)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Sets the event bar length. In an Ambush, each living AmbushesTakeLonger holder adds
    /// amount/100 to a multiplier of 1. For example, one holder with 25 gives RoundToInt(3 × 1.25)
    /// = 4 seconds.
    /// </summary>
    private void UpdateEventBarTimer()
    {
        if (currentBattleType == BattleType.Ambush)
        {
            float multiplier = 1;
            for (int i = 0; i < MenuManager.Instance.dungeoningMenu.partyCards.Count; i++)
            {
                if (MenuManager.Instance.dungeoningMenu.partyCards[i].ExistsAndIsAlive())
                {
                    Character cardCharacter = MenuManager.Instance.dungeoningMenu.partyCards[i].GetCharacterOnCard();
                    if (cardCharacter.HasUniqueLegendaryEffectEquipped("AmbushesTakeLonger"))
                    {
                        multiplier += cardCharacter.GetUniqueLegendaryEffectAmount("AmbushesTakeLonger") / 100f;
                    }                  
                }
            }

            eventBarTimer = Mathf.RoundToInt(3f * multiplier);
            Debug.Log($"total ambush time: {eventBarTimer} | total bonus: {multiplier}");
        }
        else
        {
            eventBarTimer = 3;
        }
        
    }

    /// <summary>
    /// Empties both panels, fades the background and ends the party cards. hasBattleEnded is
    /// cleared here so the next battle's end check can run.
    /// </summary>
    public void EndFight()
    {
        hasBattleEnded = false;
        isBattleHappening = false;

        // The other fight flags are not reset here. CloseMenu still reads fightHadElitesOrBosses
        // and fightHadMimic after this call, and NewBattle resets them.
        fightHasElite = false;

        dungeoningOpponentCardsPanel.SetActive(false);
        bossingOpponentCardsPanel.SetActive(false);
        foreach (CharacterCard card in dungeoningCharacterCards)
        {
            card.EmptyCard();
        }
        foreach (CharacterCard card in bossingCharacterCards)
        {
            card.EmptyCard();
        }

        MenuManager.Instance.dungeoningMenu.EncounterBackgroundFadeOut();

        foreach (CharacterCard card in GetPartyCharacterCards())
        {
            card.OnBattleEnd();
        }
    }

    /// <summary>
    /// Must come after a finished battle. EndFight runs first, and hasPlayerTeamLost is then used
    /// to choose between ending the dungeon and finishing the encounter.
    /// </summary>
    public void CloseMenu()
    {
        EndFight();
        if (hasPlayerTeamLost)
        {
            DungeoningMenu.Instance.OnEndDungeon();
            DungeonManager.Instance.EndDungeon(true, false);
        }
        else
        {          
            bool fightHadElites = fightHadElitesOrBosses;

            DungeonManager.Instance.FinishEncounter(fightHadElites, fightHadMimic);

            // Boss and BigBoss wins clear the dungeon and check the boss achievements. A BigBoss
            // win also unlocks Raider.
            if (currentBattleType == BattleType.Boss || currentBattleType == BattleType.BigBoss)
            {
                DungeonManager.Instance.ClearCurrentDungeon();

                if (currentBattleType == BattleType.BigBoss)
                {
                    AchievementManager.Instance.CompleteAchievement("Raider");
                }
                CheckBossDefeatAchievements();
            }
        }
        // Cleared last so the next battle starts without a recorded loss.
        hasPlayerTeamLost = false;
    }


    /// <summary>
    /// A one-member party unlocks MainCharacter, plus NowImTheBoss in a boss dungeon. Then the
    /// dungeon id picks one clear achievement. An id not listed unlocks none.
    /// </summary>
    private void CheckBossDefeatAchievements()
    {
        if (DungeonManager.Instance.GetCurrentPartySize() == 1)
        {
            if (DungeonManager.Instance.GetCurrentDungeon().bossDungeon)
            {
                AchievementManager.Instance.CompleteAchievement("NowImTheBoss");
                AchievementManager.Instance.CompleteAchievement("MainCharacter");
            }
            else
            {
                AchievementManager.Instance.CompleteAchievement("MainCharacter");
            }
        }

        switch (DungeonManager.Instance.GetCurrentDungeon().dungeonID)
        {
            case "dungeon1":
                AchievementManager.Instance.CompleteAchievement("Dungeon1");
                break;
            case "dungeon2":
                AchievementManager.Instance.CompleteAchievement("Dungeon2");
                break;
            case "dungeon3":
                AchievementManager.Instance.CompleteAchievement("Dungeon3");
                break;
            case "dungeon4":
                AchievementManager.Instance.CompleteAchievement("Dungeon4");
                break;
            case "dungeon5":
                AchievementManager.Instance.CompleteAchievement("Dungeon5");
                break;
            case "dungeon6":
                AchievementManager.Instance.CompleteAchievement("Dungeon6");
                break;
            case "dungeon7":
                AchievementManager.Instance.CompleteAchievement("Dungeon7");
                break;
            case "dungeon8":
                AchievementManager.Instance.CompleteAchievement("Dungeon8");
                break;
            case "dungeon9":
                AchievementManager.Instance.CompleteAchievement("Dungeon9");
                break;
            case "dungeon10":
                AchievementManager.Instance.CompleteAchievement("Dungeon10");
                break;
            case "dungeon11":
                AchievementManager.Instance.CompleteAchievement("Dungeon11");
                break;
            case "dungeon12":
                AchievementManager.Instance.CompleteAchievement("Dungeon12");
                break;
            case "dungeon13":
                AchievementManager.Instance.CompleteAchievement("Dungeon13");
                break;
            case "bossDungeon10":
                AchievementManager.Instance.CompleteAchievement("LegendsOfDragaea");
                break;
        }
    }

    /// <summary>
    /// Paused only while a battle runs and the god ability is in use. The stalemate clock stops
    /// during this, but battleTimer keeps running.
    /// </summary>
    public bool IsBattlePaused()
    {
        if (!IsBattleHappening())
        {
            return false;
        }

        if (GodAbility.IsUsingAbility())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Set by CheckIfBattleIsFinished on a party wipe and kept until CloseMenu has used it and
    /// clears it.
    /// </summary>
    private bool hasPlayerTeamLost;

    /// <summary>
    /// Only BigBoss switches to the bossing panel. Boss marks opponents as bosses, and
    /// Ambush/Advantage add the three-second action freeze and the event bar.
    /// </summary>
    public enum BattleType
    {
        Normal = 0,
        Ambush = 1,
        Advantage = 2,
        Boss = 3,
        BigBoss = 4,
    }
}
