/*
 * Binds a Character to one slot of the battle UI, mirrors its life, barrier, level and experience
 * onto bars and texts, and sends its abilities to targets. InitializeCard has to run first,
 * because it links card and character both ways and fills the ability cards. Update then ticks
 * regeneration and status effects and calls UpdateCard, which redraws the card and reports deaths
 * to the battle and dungeon managers. UseAbility turns a target type into defending cards and
 * passes each pair to AbilityDatabase. Helper methods pick, ready, charge or reset ability cards
 * through a static scratch list shared by every card, and EmptyCard undoes the binding.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using Sirenix.Utilities;
using System;

public class CharacterCard : MonoBehaviour {

    public Animator animator;
    public TextMeshProUGUI characterNameText;
    /// <summary>
    /// These hold the level, life and barrier numbers. UseOverride is set true whenever the card
    /// should show no number, and false in UpdateCard just before SetValue writes a real one.
    /// </summary>
    public OptimizedIntTMP characterLevelText;
    public OptimizedIntTMP currentLifeText;
    public OptimizedIntTMP currentBarrierText;
    public CharacterFaceDisplay characterFaceDisplay;
    public Image monsterIcon;
    public EliteEnemyEffect eliteEnemyEffect;
    public GameObject maxLifeBar;
    public GameObject maxBarrierBar;
    public GameObject maxExpBar;
    public Image currentLifeBar;
    public Image currentBarrierBar;
    public Image currentExpBar;
    /// <summary>
    /// UpdateCard copies each bar's fill into its flasher image, and the BarFlasher of the same bar
    /// is flashed when a Hurt animation plays.
    /// </summary>
    public Image currentLifeBarFlasherImage;
    public Image currentBarrierBarFlasherImage;
    public BarFlasher currentLifeBarFlasher;
    public BarFlasher currentBarrierBarFlasher;

    public Color32 lifeTextColor;
    public Color32 barrierTextColor;
    public Color32 lifeBarColor;
    public Color32 barrierBarColor;
    /// <summary>
    /// Used for the life and barrier numbers of a dead party member; opponent cards keep their
    /// normal text colors when dead.
    /// </summary>
    public Color32 deadBarColor;
    public Color32 skillExpBarColor;

    /// <summary>
    /// Filled by equipped ability slot in InitializeCard, so it needs at least as many entries as
    /// the character has in equippedAbilityIDs.
    /// </summary>
    public List<AbilityCard> abilityCards;
    public UtilityUseCard utilityUseCard;
    public StatusEffectSymbol statusEffectSymbol;
    public CharacterCardPerks characterCardPerks;

    public GameObject gradient;

    public Transform skillIncreaseParentTransform;

    public GameObject onExpeditionPanel;
    public TextMeshProUGUI onExpeditionText;
    public GameObject onExpeditionWelcomeBackButton;

    [Space]
    public bool opponentCard;
    /// <summary>
    /// The only effect seen here is that the experience bar stays hidden on a party card.
    /// </summary>
    public bool compactCard;
    public bool dontShowSkillIncreases;

    /// <summary>
    /// Null while the slot is empty. UpdateCard, Update, EmptyCard and the battle and dungeon
    /// forwarders return early on null, while most other public methods read it directly and so
    /// expect a bound character.
    /// </summary>
    private Character characterOnCard;

    /// <summary>
    /// Seconds counted toward the next regeneration or status-effect tick in Update; each is set
    /// back to zero when its threshold is reached.
    /// </summary>
    private float lifeRegenTimer;
    private float barrierRegenTimer;
    private float statusEffectTickTimer;
    /// <summary>
    /// Use counters for every-Nth-use effects. InitializeCard zeros them, and each Can... method
    /// below advances its own counter and rolls it back to zero at its threshold.
    /// </summary>
    private int staffPerkMagicAbilityUseCount;
    private int daggerPerkAbilityUseCount;
    private int redMagicPerkMagicAbilityUseCount;
    private int ghostlyRagsUniqueEffectCount;
    /// <summary>
    /// Running total of amounts passed to StealFromCharacter; CanStealFrom allows stealing while it
    /// is below 10, and only InitializeCard resets it.
    /// </summary>
    private int itemsStolenFrom;
    /// <summary>
    /// Written by SetDodgeCrit and read by CritAfterDodging, and both honour it only while impkin2
    /// is equipped.
    /// </summary>
    private bool afterDodgeCrit;

    /// <summary>
    /// Temporary list of character cards used when picking targets.
    /// Because it's a static list, it is shared by all cards.
    /// </summary>
    private static List<CharacterCard> _tempcharactercardlist = new List<CharacterCard>();

    /// <summary>
    /// Temporary list of ability cards used when picking random abilities.
    /// Because it's a static list, it is shared by all cards.
    /// </summary>
    private static List<AbilityCard> _tempabilitycardlist = new List<AbilityCard>();

    //Initializing the card.
    public void InitializeCard(Character character, int cardPosition) {

        // Activates the parent first, so a card hidden by CloseCard can be used again. The
        // character is then linked back to this card through SetCard before any drawing happens.
        this.transform.parent.gameObject.SetActive(true);

        characterOnCard = character;
        if (characterOnCard != null) {
            characterOnCard.SetCard(this);
        }

        //To make sure no ability stays on from the last dungeon
        for (int i = 0; i < abilityCards.Count; i++) {
            abilityCards[i].SetCardAsEmpty();
        }
        foreach (AbilityCard abilityCard in abilityCards) {
            abilityCard.ResetAbility();
        }

        // Starts from the same hidden look that EmptyCard uses; the branches below switch on only
        // the parts this character needs.
        this.animator.Play("deactivated", 0, 0);
        currentLifeText.UseOverride = true;
        currentBarrierText.UseOverride = true;
        maxBarrierBar.gameObject.SetActive(false);
        characterFaceDisplay.gameObject.SetActive(false);
        monsterIcon.gameObject.SetActive(false);
        eliteEnemyEffect.DisableEffect();
        onExpeditionPanel.SetActive(false);

        afterDodgeCrit = false;
        itemsStolenFrom = 0;

        characterCardPerks.gameObject.SetActive(false);

        maxExpBar.SetActive(false);
        currentExpBar.gameObject.SetActive(false);

        // An empty slot stops here, so partyPosition, the animations and the perk counters are
        // left untouched.
        if (character == null) {
            statusEffectSymbol.gameObject.SetActive(false);
            maxLifeBar.SetActive(false);
            maxBarrierBar.SetActive(false);
            currentLifeBar.gameObject.SetActive(false);
            currentBarrierBar.gameObject.SetActive(false);
            this.characterNameText.text = "";
            characterLevelText.UseOverride = true;
            return;
        }

        character.partyPosition = cardPosition;

        if (opponentCard) {
            gradient.SetActive(true);
            // Random.Range with int bounds excludes the upper bound, so this picks enter animation
            // 1, 2 or 3.
            var randInt = UnityEngine.Random.Range(1, 4).ToString("0");
            if (Singleton<SaveFile>.Instance.characterDungeonAnimationsOption) {
                // The clip starts at a random point between 0 and 0.1 of its length, so opponents
                // entering together do not move in lockstep.
                this.animator.Play("opponent enter " + randInt, 0, UnityEngine.Random.Range(00f, 0.1f));
            } else {
                this.animator.Play("idle", 0, 0);
            }
        } else {
            this.animator.Play("idle", 0, 0);
        }

        this.characterNameText.text = characterOnCard.GetName();
        statusEffectSymbol.InitializeStatusEffectSymbols(character);

        characterOnCard.lifeCurrent = character.lifeCurrent;

        maxLifeBar.SetActive(true);
        currentLifeBar.gameObject.SetActive(true);

        // Only full party cards show experience; an opponent or compact card keeps the bar hidden
        // as set above.
        if (!this.opponentCard && !this.compactCard) {
            maxExpBar.SetActive(true);
            currentExpBar.gameObject.SetActive(true);
        }

        // The barrier bar appears only for characters with a positive maximum barrier, and
        // UpdateCard applies the same test before filling it.
        if (characterOnCard.GetTotalStatInt("maximumbarrier") > 0) {
            maxBarrierBar.gameObject.SetActive(true);
            currentBarrierBar.gameObject.SetActive(true);
        }

        currentLifeBar.color = lifeBarColor;
        currentLifeBarFlasher.barColor = lifeBarColor;
        currentBarrierBar.color = barrierBarColor;
        currentBarrierBarFlasher.barColor = barrierBarColor;

        foreach (AbilityCard abilityCard in abilityCards) {
            abilityCard.gameObject.SetActive(false);
        }

        // Slot i of equippedAbilityIDs fills abilityCards[i]. "none" leaves the slot empty,
        // "attack" stands for the equipped weapon's ability from GetWeaponAbility, and any other
        // ID is looked up in AbilityDatabase.
        for (int i = 0; i < characterOnCard.equippedAbilityIDs.Count; i++) {
            if (characterOnCard.equippedAbilityIDs[i] != "none") {

                //If it's not a weapon ability, just initialize along normal
                if (characterOnCard.equippedAbilityIDs[i] != "attack") {
                    abilityCards[i].InitializeCard(Singleton<AbilityDatabase>.Instance.GetAbility(characterOnCard.equippedAbilityIDs[i]));
                } else {

                    //If it IS a weapon ability, then we want to grab the weapon ability of the equipped item we want to used
                    abilityCards[i].InitializeCard(GetCharacterOnCard().GetWeaponAbility());
                }
            } else {
                abilityCards[i].SetCardAsEmpty();
            }
        }

        if (this.opponentCard) {
            this.monsterIcon.gameObject.SetActive(true);

            var race = Singleton<CharacterMaker>.Instance.GetRace(characterOnCard.characterRaceID);
            // Opponent races are cast to MonsterInfo, and the sprite depends on whether the
            // current dungeon is endless. The icon is sized at four times the race icon's texture
            // rectangle, so a 16 by 16 icon shows at 64 by 64.
            this.monsterIcon.sprite = (race as MonsterInfo).GetMonsterSprite(Singleton<DungeonManager>.Instance.GetCurrentDungeon().endlessDungeon);
            this.monsterIcon.rectTransform.sizeDelta = new Vector2(race.raceIcon.textureRect.width * 4f, race.raceIcon.textureRect.height * 4f);

            characterCardPerks.StartUp(characterOnCard);

            if (character.isElite) {
                eliteEnemyEffect.EnableEffect(race.raceIcon);
            }

        } else {

            SetUpCharacterFaceDisplay();

            // A party member away on an expedition gets the overlay panel, and
            // UpdateOnExpeditionPanel fills in its text and return button.
            if (Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(character)) {
                onExpeditionPanel.SetActive(true);
                UpdateOnExpeditionPanel();
            }
        }

        // The every-Nth-use counters start again on each initialization, so a fifth-use perk
        // counts from the first use after this call.
        staffPerkMagicAbilityUseCount = 0;
        daggerPerkAbilityUseCount = 0;
        redMagicPerkMagicAbilityUseCount = 0;
        ghostlyRagsUniqueEffectCount = 0;
    }

    /// <summary>
    /// Only stores the reference, with no SetCard back-link, no UI change and no counter reset.
    /// UpdateCard and the ability methods then work on this character while the card still shows
    /// whatever it showed before.
    /// </summary>
    public void SetCharacterWithoutInitializing(Character character) {
        characterOnCard = character;
    }

    /// <summary>
    /// Runs each frame, but does nothing while the dungeon is in its Display state, while the slot
    /// is empty, while the battle is paused or once the character is dead. In the dead case
    /// characterOnCard.Update at the end is skipped too.
    /// </summary>
    private void Update() {

        if (Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Display) {
            return;
        }

        if (characterOnCard == null) {
            return;
        }

        if (Singleton<BattleManager>.Instance.IsBattlePaused()) {
            return;
        }

        if (characterOnCard.IsDead()) {
            return;
        }

        //Passive Regen
        if (!this.opponentCard) {
            lifeRegenTimer += Time.deltaTime;
            barrierRegenTimer += Time.deltaTime;

            //Life Regen Passives
            if (lifeRegenTimer >= 5) {
                if (characterOnCard != null) {
                    int regenAmount = characterOnCard.GetTotalStatInt("liferegen");

                    if (Singleton<BattleManager>.Instance.IsBattleHappening()) {
                        // In battle the stat is scaled by a guild upgrade bonus, so a liferegen of
                        // 10 with a bonus of 1.5 gives 15.0, which converts to 15 every 5 seconds.
                        // Outside battle the raw stat is used.
                        regenAmount = (regenAmount * Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("liferegencombat")).ToRoundedCappedInt();
                    }

                    // This goes straight to the Character, not to this card's RestoreLife, so no
                    // number display and no toxic check from this class apply here.
                    characterOnCard.RestoreLife(regenAmount, false);
                    this.UpdateCard();
                }
                lifeRegenTimer = 0;
            }

            //Barrier Regen Passives
            if (barrierRegenTimer >= 2) {
                if (characterOnCard != null) {
                    int regenAmount = characterOnCard.GetTotalStatInt("barrierregen");

                    if (Singleton<BattleManager>.Instance.IsBattleHappening()) {
                        regenAmount = (regenAmount * Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("barrierregencombat")).ToRoundedCappedInt();
                    }

                    characterOnCard.RestoreBarrier(regenAmount, false);
                    this.UpdateCard();
                }
                barrierRegenTimer = 0;
            }
        }

        //Status Effects
        statusEffectTickTimer += Time.deltaTime;
        // Everything below happens once per second. The timer is set to zero rather than reduced
        // by one, so a long frame still gives a single tick and the extra time is dropped.
        if (statusEffectTickTimer >= 1f) {
            // Each of the five effects is checked on its own, so a character with both poison and
            // burn takes both in the same tick, in this order.
            if (characterOnCard.HasStatusEffect("poison")) {
                DoTStatusEffect("poison");
            }

            if (characterOnCard.HasStatusEffect("shed")) {
                DoTStatusEffect("shed");
            }

            if (characterOnCard.HasStatusEffect("burn")) {
                DoTStatusEffect("burn");
            }

            if (characterOnCard.HasStatusEffect("regenlife")) {
                DoTStatusEffect("regenlife");
            }

            if (characterOnCard.HasStatusEffect("regenbarrier")) {
                DoTStatusEffect("regenbarrier");
            }

            // During a battle this legendary effect poisons one random opponent each second with 1
            // to 3 stacks, because the int upper bound is excluded. It passes this character's
            // blackmagicmastery along with the stacks.
            if (characterOnCard.HasUniqueLegendaryEffectEquipped("GivePoisonStacksEverySecond") && Singleton<BattleManager>.Instance.IsBattleHappening()) {
                var amount = UnityEngine.Random.Range(1, 4);
                var target = Singleton<BattleManager>.Instance.GetRandomOpponentTarget();

                if (target != null) {
                    target.GetCharacterOnCard().AddStatusEffect(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("poison"), GetCharacterOnCard().GetTotalStatFloat("blackmagicmastery"), 1f, amount, null);
                }
            }

            // The effect is summed over the whole party, and each card loses that many percent of
            // its maximum life per second. For example, 3 copies and 200 maximum life give 200
            // times 0.03, which is 6 damage.
            var bonusFromEveryoneTakesLifeDamageTimer = Singleton<DungeonManager>.Instance.GetTotalUniqueLegendaryEffectsInParty("EveryoneTakesLifeDamagePerSecond");
            if (bonusFromEveryoneTakesLifeDamageTimer > 0) {

                var damageAmount = (characterOnCard.GetTotalStatInt("maximumlife") * (bonusFromEveryoneTakesLifeDamageTimer / 100f)).ToRoundedCappedInt();
                Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(Singleton<StatusEffectDatabase>.Instance.GetStatusEffectInfo("poison").effectAnimation, this.transform);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(damageAmount, this.transform, DisplayNumberType.Poison);
                characterOnCard.TakeDamage(damageAmount, DamageType.StatusEffect, 0, true);
                Singleton<GodsManager>.Instance.GainGodExp("goddeath", ExpGainAmountType.Normal);
            }

            // Durations are ticked down only after this second's damage and healing have been
            // applied.
            characterOnCard.TickDownAllStatusEffects();
            // After that, a living character with a ready revive ability may revive a fallen party
            // member, and UpdateCard redraws the card and reports any death caused this tick.
            CheckOnDeadPartyMembersAndRevive();
            this.UpdateCard();

            //We want to wait to see if the character card will be "resset" on party wipe
            if (characterOnCard.IsAdventurer() && !Singleton<BattleManager>.Instance.IsBattleHappening()) {
                Singleton<DungeonManager>.Instance.CheckPartyWipe();
            }
            statusEffectTickTimer = 0f;
        }
        // Reached every frame while the character is alive, after any once-per-second tick.
        characterOnCard.Update();
    }

    /// <summary>
    /// Update calls this only for effects the character currently has, so GetCurrentStatusEffect is
    /// expected to return one here.
    /// </summary>
    private void DoTStatusEffect(string statusEffectID) {
        var statusEffect = characterOnCard.GetCurrentStatusEffect(statusEffectID);
        // Damage effects scale with stacks: 4 damage per stack at 3 stacks gives 12. The
        // regeneration cases below ignore this amount and use currentEffect instead.
        var amount = ((float)statusEffect.currentDamagePerStack * (float)statusEffect.currentStack).ToRoundedCappedInt();

        switch (statusEffectID) {
            case "poison":
                Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(statusEffect.statusEffectInfo.effectAnimation, this.transform);

                // With this legendary effect, poison heals by the same amount instead of damaging;
                // the god experience for death is granted either way.
                if (characterOnCard.HasUniqueLegendaryEffectEquipped("RegenLifeWhenPoisoned")) {
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.RestoreLife);
                    characterOnCard.RestoreLife(amount, true);
                } else {
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.Poison);
                    characterOnCard.TakeDamage(amount, DamageType.StatusEffect, 0, true);
                }
                Singleton<GodsManager>.Instance.GainGodExp("goddeath", ExpGainAmountType.Little);
                break;

            case "shed":
                Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.Shed);
                characterOnCard.TakeDamage(amount, DamageType.StatusEffect, 0, true);
                Singleton<GodsManager>.Instance.GainGodExp("goddeath", ExpGainAmountType.Little);
                break;

            case "burn":
                Singleton<GameplayManager>.Instance.PlayAbilityEffectAnimation(statusEffect.statusEffectInfo.effectAnimation, this.transform);
                Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.Burn);
                // Burn passes false as the last TakeDamage argument, where poison and shed pass
                // true.
                characterOnCard.TakeDamage(amount, DamageType.StatusEffect, 0, false);
                Singleton<GodsManager>.Instance.GainGodExp("goddeath", ExpGainAmountType.Little);
                break;

            case "regenlife":
                var regenLifeValue = statusEffect.currentEffect.ToRoundedCappedInt();

                // While the character is toxic the heal number is hidden, but the restore call on
                // the Character is still made, and its result is decided inside Character.
                if (!characterOnCard.HasStatusEffect("toxic")) {
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(regenLifeValue, this.transform, DisplayNumberType.RestoreLife);
                }

                characterOnCard.RestoreLife(regenLifeValue, true);
                break;

            case "regenbarrier":
                var regenBarrierValue = statusEffect.currentEffect.ToRoundedCappedInt();

                if (!characterOnCard.HasStatusEffect("toxic")) {
                    Singleton<BattleManager>.Instance.CreateNumberDisplay(regenBarrierValue, this.transform, DisplayNumberType.RestoreBarrier);
                }

                characterOnCard.RestoreBarrier(regenBarrierValue, true);
                break;
        }
    }

    //Make it so that character card can update itself at any time throughout the dungeon
    public void UpdateCard() {

        // Can be called at any time during the dungeon; with no character it changes nothing and
        // leaves the empty look in place.
        if (characterOnCard == null) {
            return;
        }

        //Level
        characterLevelText.UseOverride = false;
        characterLevelText.SetValue(characterOnCard.GetSkillLevel("level", false));

        var currentLifeTextColor = lifeTextColor;
        var currentBarrierTextColor = barrierTextColor;

        //Life
        var currentLife = characterOnCard.lifeCurrent;
        currentLifeText.UseOverride = false;
        currentLifeText.SetValue(currentLife);
        // The fill is current life over maximum life, so 30 of 120 gives 0.25.
        currentLifeBar.fillAmount = (float)characterOnCard.lifeCurrent / (float)characterOnCard.GetTotalStatInt("maximumlife");

        //Barrier
        if (characterOnCard.GetTotalStatInt("maximumbarrier") > 0) {
            currentBarrierBar.fillAmount = (float)characterOnCard.barrierCurrent / (float)characterOnCard.GetTotalStatInt("maximumbarrier");
            int _currentbarrier = characterOnCard.barrierCurrent;
            currentBarrierText.UseOverride = false;
            currentBarrierText.SetValue(_currentbarrier);
        } else {
            currentBarrierBar.fillAmount = 0;
            currentBarrierText.UseOverride = true;
        }

        // The flasher images are kept at the same fill as the bars they belong to.
        currentLifeBarFlasherImage.fillAmount = currentLifeBar.fillAmount;
        currentBarrierBarFlasherImage.fillAmount = currentBarrierBar.fillAmount;

        // Death is handled on every redraw, not once. An opponent plays its dead animation and
        // runs the kill-based utility perk check. A party member's numbers turn deadBarColor and
        // the battle is asked whether it has finished.
        if (characterOnCard.IsDead()) {
            this.characterFaceDisplay.SetAsDead();

            if (this.opponentCard) {
                Singleton<BattleManager>.Instance.GetAmountOfDeadOpponents();

                this.PlayAnimation(CharacterCardAnimationType.Dead);
                Singleton<DungeonManager>.Instance.CheckGainUtilityUseOnKillPerk();
            } else {

                currentLifeTextColor = deadBarColor;
                currentBarrierTextColor = deadBarColor;

                Singleton<BattleManager>.Instance.CheckIfBattleIsFinished();
            }
        }


        currentLifeText.SetColor(currentLifeTextColor);
        currentBarrierText.SetColor(currentBarrierTextColor);

        // Drawn only while the experience bar is active, which InitializeCard allows for full
        // party cards. At the maximum overall level it shows full and white. Otherwise it is
        // yellow and filled by exp over exp needed, so 250 of 1000 gives 0.25.
        if (maxExpBar.activeInHierarchy) {

            if (characterOnCard.GetSkillLevel("level", false) >= Singleton<GameplayManager>.Instance.GetMaximumOverallLevel()) {
                currentExpBar.fillAmount = 1f;
                currentExpBar.color = Color.white;
            } else {
                currentExpBar.fillAmount = (float)characterOnCard.GetSkillExp("level") / (float)characterOnCard.GetSkillExpNeeded("level");
                currentExpBar.color = Color.yellow;
            }
        }
    }

    /// <summary>
    /// Public entry point for using an ability from this card. A given overrideTarget is hit
    /// directly unless katanas1 turns a counterattack into an all-opponent attack. Otherwise the
    /// target type, possibly changed by perks and forcesingletarget, picks the defending cards.
    /// After the hits the ability may repeat or trigger another ability, and then skill experience
    /// is granted.
    /// </summary>
    public void UseAbility(AbilityInfo ability, float abilityPowerBonus, CharacterCard overrideTarget = null, bool forcesingletarget = false) {

        var character = GetCharacterOnCard();
        var defendingCharacterCard = overrideTarget;
        var abilityTargetType = ability.targetType;

        if (!ability.soundEffectID.IsNullOrWhitespace()) {
            Singleton<AudioManager>.Instance.PlaySound(ability.soundEffectID);
        }

        // The target type is rewritten in order. Two-handing or the legendary effect spreads
        // physical and magic attacks to all opponents, katanas1 spreads counterattacks and drops
        // the given target, and whitemagic1 spreads white-magic heals and buffs to all allies.
        if (character.HasPerkEquipped("twohanding4", false) || character.HasUniqueLegendaryEffectEquipped("OffensiveAbilitiesTargetAllEnemies")) {
            if (ability.abilityType == AbilityType.PhysicalAttack || ability.abilityType == AbilityType.MagicAttack) {
                abilityTargetType = AbilityTargetType.AllOpponents;
            }
        }

        if (character.HasPerkEquipped("katanas1", false)) {
            if (ability.IsACounterAttackAbility()) {
                abilityTargetType = AbilityTargetType.AllOpponents;
                defendingCharacterCard = null;
            }
        }

        if (character.HasPerkEquipped("whitemagic1", false) && ability.skillCategory.skillID == "whitemagic") {
            if (ability.abilityType == AbilityType.Heal || ability.abilityType == AbilityType.Buff) {
                abilityTargetType = AbilityTargetType.AllAllies;
            }
        }

        // Applied after the perk rewrites, so forcing a single target wins over them. Only the two
        // multi-opponent types are collapsed, and AllAllies stays as it is.
        if (forcesingletarget) {
            switch (abilityTargetType) {
                case AbilityTargetType.AllOpponents:
                    abilityTargetType = AbilityTargetType.SingleOpponent;
                    break;
                case AbilityTargetType.RandomOpponents:
                    abilityTargetType = AbilityTargetType.SingleOpponent;
                    break;
            }
        }

        // The dungeon view menu is redrawn right away so the restored item use is visible.
        if (ability.HasUniqueAbilityEffect(UniqueAbilityEffect.RestoreRandomUtilityUse)) {
            Singleton<DungeonManager>.Instance.RestoreRandomItemUse();
            //Hack because it'll be complicated to do it otherwise.
            Singleton<MenuManager>.Instance.dungeonViewMenu.UpdateMenu();
        }

        if (defendingCharacterCard == null) {
            switch (abilityTargetType) {
                case AbilityTargetType.SingleOpponent:
                    // "Opponent" and "ally" are relative to this card. For an opponent card the
                    // single opponent comes from GetPlayerTarget and the single ally from
                    // GetOpponentTarget, and for a party card it is the other way round.
                    defendingCharacterCard = opponentCard ? Singleton<BattleManager>.Instance.GetPlayerTarget(ability) : Singleton<BattleManager>.Instance.GetOpponentTarget();
                    // With no target the whole method returns, so the katana follow-ups and the
                    // skill experience further down are skipped as well.
                    if (defendingCharacterCard == null) {
                        return;
                    }
                    UseAbility(ability, abilityPowerBonus, this, defendingCharacterCard);
                    break;

                case AbilityTargetType.SingleAlly:
                    defendingCharacterCard = opponentCard ? Singleton<BattleManager>.Instance.GetOpponentTarget() : Singleton<BattleManager>.Instance.GetPlayerTarget(ability);
                    if (defendingCharacterCard == null) {
                        return;
                    }
                    // A party member's single-target heal is redirected to the party member with
                    // the lowest life, unless it is a revive, in which case the picked target
                    // stays.
                    if (!opponentCard && ability.abilityType == AbilityType.Heal) {

                        if (!ability.HasUniqueAbilityEffect(UniqueAbilityEffect.ReviveTarget)) {
                            defendingCharacterCard = Singleton<BattleManager>.Instance.GetPlayerTargetWithLowestLife();
                        }
                    }
                    UseAbility(ability, abilityPowerBonus, this, defendingCharacterCard);
                    break;

                case AbilityTargetType.AllOpponents:
                    if (opponentCard) {
                        UseAbilityOnAll(ability, abilityPowerBonus, Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
                    } else {
                        UseAbilityOnAll(ability, abilityPowerBonus, Singleton<BattleManager>.Instance.GetEnemyCharacterCards());
                    }
                    break;

                case AbilityTargetType.AllAllies:
                    if (opponentCard) {
                        UseAbilityOnAll(ability, abilityPowerBonus, Singleton<BattleManager>.Instance.GetEnemyCharacterCards());
                    } else {
                        UseAbilityOnAll(ability, abilityPowerBonus, Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
                    }
                    break;

                case AbilityTargetType.Self:
                    UseAbility(ability, abilityPowerBonus, this, this);
                    break;

                // Hits up to two living cards of the opposing side through UseAbilityOnTwo.
                case AbilityTargetType.RandomOpponents:
                    if (opponentCard) {
                        UseAbilityOnTwo(ability, abilityPowerBonus, Singleton<MenuManager>.Instance.dungeoningMenu.partyCards);
                    } else {
                        UseAbilityOnTwo(ability, abilityPowerBonus, Singleton<BattleManager>.Instance.GetEnemyCharacterCards());
                    }
                    break;
            }
        } else {
            // An explicit target skips the target-type switch entirely, so an AllAllies or Self
            // ability given an overrideTarget hits only that card.
            UseAbility(ability, abilityPowerBonus, this, defendingCharacterCard);
        }

        //Gives a 25% chance of an extra physical attack while using a katana
        if (character.HasPerkEquipped("katanas2", false)) {
            if (ability.abilityType == AbilityType.PhysicalAttack && UnityEngine.Random.value <= .25f) {
                // The repeat goes back through this public method, so it can roll its own 25%
                // again and also grants the skill experience again. Chained this way, one use has
                // a 25% chance of at least two hits and about 6% of at least three.
                UseAbility(ability, abilityPowerBonus, overrideTarget);
            }
        }

        //Allows a katana user to activate a non counterattack ability when the counterattack goes off
        if (character.HasPerkEquipped("katanas5", false)) {
            // Half the time, a counterattack also fires a random non-counterattack ability from
            // this card.
            if (UnityEngine.Random.value <= 0.5f) {
                if (ability.IsACounterAttackAbility()) {
                    this.ActivateANonCounterattackAbility();
                }
            }
        }

        //Increase skill exp based on ability
        if (ability.skillIncreases.Count > 0) {
            foreach (var skillIncrease in ability.skillIncreases) {
                Singleton<AbilityDatabase>.Instance.GainSkillExp(skillIncrease.SkillThatIncreases.skillID, ExpGainAmountType.Normal, this, ability.GetExp(skillIncrease.halfExpGain), 1, 1f, true);
            }
        }

        //Increases Two Handing
        if (ability.abilityType == AbilityType.PhysicalAttack && character.IsTwoHanding()) {
            Singleton<AbilityDatabase>.Instance.GainSkillExp("twohanding", ExpGainAmountType.Normal, this, 0, 1, 1f, true);
        }
    }

    /// <summary>
    /// Each non-empty card is hit at most once. Living characters are hit by normal abilities, and
    /// dead ones only by abilities with targetDeadCharacters, so such an ability never touches the
    /// living.
    /// </summary>
    private void UseAbilityOnAll(AbilityInfo ability, float abilityPowerBonus, List<CharacterCard> characterCards) {
        foreach (var characterCard in characterCards) {

            if (characterCard.GetCharacterOnCard() != null) {
                if (!characterCard.GetCharacterOnCard().IsDead() && !ability.targetDeadCharacters) {
                    UseAbility(ability, abilityPowerBonus, this, characterCard);
                } else if (characterCard.GetCharacterOnCard().IsDead() && ability.targetDeadCharacters) {
                    UseAbility(ability, abilityPowerBonus, this, characterCard);
                }
            }
        }
    }

    /// <summary>
    /// Collects the living opposing cards in the shared scratch list and hits up to two of them.
    /// One living card is hit once, two are both hit, and with three, two different ones are picked
    /// at random. With none, nothing happens.
    /// </summary>
    private void UseAbilityOnTwo(AbilityInfo ability, float abilityPowerBonus, List<CharacterCard> characterCards) {
        _tempcharactercardlist.Clear();

        foreach (var characterCard in characterCards) {
            if (characterCard.GetCharacterOnCard() != null && !characterCard.GetCharacterOnCard().IsDead()) {
                _tempcharactercardlist.Add(characterCard);
            }
        }

        switch (_tempcharactercardlist.Count) {
            case 1:
                UseAbility(ability, abilityPowerBonus, this, _tempcharactercardlist[0]);
                break;
            case 2:
                UseAbility(ability, abilityPowerBonus, this, _tempcharactercardlist[0]);
                UseAbility(ability, abilityPowerBonus, this, _tempcharactercardlist[1]);
                break;
            case 3:
                var randomInt = UnityEngine.Random.Range(0, _tempcharactercardlist.Count);
                UseAbility(ability, abilityPowerBonus, this, _tempcharactercardlist[randomInt]);

                var randomInt2 = UnityEngine.Random.Range(0, _tempcharactercardlist.Count);
                // Rerolls until the second index differs from the first; with three candidates
                // there are always two other choices, so the loop ends.
                while (randomInt2 == randomInt) {
                    randomInt2 = UnityEngine.Random.Range(0, _tempcharactercardlist.Count);
                }
                UseAbility(ability, abilityPowerBonus, this, _tempcharactercardlist[randomInt2]);
                break;
        }
    }

    /// <summary>
    /// Every hit in this class ends here. If kitkin1 is equipped on this card's character, a magic
    /// attack gets a second hit with chance 0.05 times the attacking card's racial perk bonus, so a
    /// bonus of 2 gives 10%. In the reflect path the attacking card is not this one.
    /// </summary>
    private void UseAbility(AbilityInfo ability, float abilityPowerBonus, CharacterCard attackingCharacterCard, CharacterCard defendingCharacterCard) {

        Singleton<AbilityDatabase>.Instance.UseAbility(ability, abilityPowerBonus, attackingCharacterCard, defendingCharacterCard);

        if (ability.abilityType == AbilityType.MagicAttack && this.characterOnCard.HasPerkEquipped("kitkin1", false)) {

            var doubleHitChance = 0.05f * attackingCharacterCard.GetCharacterOnCard().GetRacialPerkBonus(true);

            if (UnityEngine.Random.value <= doubleHitChance) {
                Singleton<AbilityDatabase>.Instance.UseAbility(ability, abilityPowerBonus, attackingCharacterCard, defendingCharacterCard);
            }
        }
    }

    //Counter attack logic
    public void CheckAndActivateCounterAttackAbilities(AbilityInfo ability, float abilityPowerBonus, CharacterCard counterAttackTarget) {

        // Receives the incoming ability and its attacker. Each non-empty card whose wait condition
        // matches the ability type counters the attacker if it is ready, or always when
        // AlwaysCounterattack is equipped. Several cards can fire for one attack.
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (CanCounterAttackThis(abilityCard.GetAbility().whenReadyAction, ability.abilityType)) {
                    if (abilityCard.IsAbilityReady() || characterOnCard.HasUniqueLegendaryEffectEquipped("AlwaysCounterattack")) {
                        // A reflecting counter sends the incoming ability back with the attacker
                        // as both user and target, and stops the loop, so no other counter fires
                        // for this attack.
                        if (abilityCard.GetAbility().HasUniqueAbilityEffect(UniqueAbilityEffect.ReflectMagicWhenCountering)) {
                            UseAbility(ability, abilityPowerBonus, counterAttackTarget, counterAttackTarget);
                            return;
                        } else {
                            abilityCard.UseAbility(counterAttackTarget);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Readies every counterattack ability on the card, whatever its wait condition.
    /// </summary>
    public void ReadyAllCounterAttackAbilities() {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().IsACounterAttackAbility()) {
                    abilityCard.ReadyAbility();
                }
            }
        }
    }

    /// <summary>
    /// Readies one counterattack card picked at random from the shared scratch list, and does
    /// nothing when the card has none.
    /// </summary>
    public void ReadyARandomCounterAttackAbility() {
        _tempabilitycardlist.Clear();
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().IsACounterAttackAbility()) {
                    _tempabilitycardlist.Add(abilityCard);
                }
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            var randomInt = UnityEngine.Random.Range(0, _tempabilitycardlist.Count);
            _tempabilitycardlist[randomInt].ReadyAbility();
        }
    }

    /// <summary>
    /// Physical waits match physical attacks and magic waits match magic attacks.
    /// WaitUntilAnyAttack matches whatever ability type is passed in, heals and buffs included.
    /// </summary>
    private bool CanCounterAttackThis(WhenReadyAction readyAction, AbilityType abilityType) {
        if (readyAction == WhenReadyAction.WaitUntilPhysicallyAttacked && abilityType == AbilityType.PhysicalAttack) {
            return true;
        }
        if (readyAction == WhenReadyAction.WaitUntilMagicallyAttacked && abilityType == AbilityType.MagicAttack) {
            return true;
        }
        if (readyAction == WhenReadyAction.WaitUntilAnyAttack) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the readiness of the first card holding that ability ID, and false when none does;
    /// it tests GetAbility for null instead of calling IsAnEmptyCard.
    /// </summary>
    public bool CheckIfSpecificAbilityIsReady(string id) {
        foreach (var abilityCard in abilityCards) {
            var ability = abilityCard.GetAbility();
            if (ability != null) {
                if (ability.abilityID == id) {
                    return abilityCard.IsAbilityReady();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Works with ActivateOnBlockAbilities: this reports whether any ready WaitUntilBlocking
    /// ability exists, and that method fires every such ready ability.
    /// </summary>
    public bool CheckOnBlockAbilities() {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().whenReadyAction == WhenReadyAction.WaitUntilBlocking) {
                    if (abilityCard.IsAbilityReady()) {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void ActivateOnBlockAbilities() {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().whenReadyAction == WhenReadyAction.WaitUntilBlocking) {
                    if (abilityCard.IsAbilityReady()) {
                        abilityCard.UseAbility();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Run from Update once per second. Nothing happens if this character is dead or no party
    /// member is dead. Otherwise the first ready ReviveTarget ability is used and the loop stops,
    /// so at most one revive fires per card per tick.
    /// </summary>
    private void CheckOnDeadPartyMembersAndRevive() {
        if (characterOnCard.IsDead()) {
            return;
        }

        //Do nothing if nobody in the party is dead.
        if (!Singleton<DungeoningMenu>.Instance.IsAPartyMemberDead()) {
            return;
        }

        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.IsAbilityReady()) {
                    if (abilityCard.GetAbility().HasUniqueAbilityEffect(UniqueAbilityEffect.ReviveTarget)) {
                        abilityCard.UseAbility();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// chargeAmount is a percentage, so 25 becomes 0.25 before PowerUpAbility. Charging affects
    /// magic attacks, buffs and heals, while ImbueAllAbilities below does the same for physical
    /// attacks only.
    /// </summary>
    public void ChargeAllAbilities(float chargeAmount) {
        var chargeAmountMultiplied = chargeAmount / 100f;

        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().abilityType == AbilityType.MagicAttack || abilityCard.GetAbility().abilityType == AbilityType.Buff || abilityCard.GetAbility().abilityType == AbilityType.Heal) {
                    abilityCard.PowerUpAbility(chargeAmountMultiplied);
                }
            }
        }
    }

    public void ImbueAllAbilities(float chargeAmount) {
        var chargeAmountMultiplied = chargeAmount / 100f;

        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().abilityType == AbilityType.PhysicalAttack) {
                    abilityCard.PowerUpAbility(chargeAmountMultiplied);
                }
            }
        }
    }

    /// <summary>
    /// The random pickers all share one static scratch list that each call clears first, so its
    /// contents hold only until the next picker runs on any card.
    /// </summary>
    public void ActivateARandomAbility() {
        _tempabilitycardlist.Clear();
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                _tempabilitycardlist.Add(abilityCard);
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            _tempabilitycardlist[UnityEngine.Random.Range(0, _tempabilitycardlist.Count)].UseAbility();
        }
    }

    public void ActivateANonCounterattackAbility() {
        _tempabilitycardlist.Clear();
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (!abilityCard.GetAbility().IsACounterAttackAbility()) {
                    _tempabilitycardlist.Add(abilityCard);
                }
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            _tempabilitycardlist[UnityEngine.Random.Range(0, _tempabilitycardlist.Count)].UseAbility();
        }
    }

    /// <summary>
    /// Picks at random among non-empty cards of the given type, leaving out the card whose ability
    /// ID equals notAbilityID.
    /// </summary>
    public void ActivateARandomAbilityByType(AbilityType abilityTypeNeeded, string notAbilityID = "p") {
        _tempabilitycardlist.Clear();
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().abilityType == abilityTypeNeeded) {
                    //Note - By using notAbilityID, you can exclude an ability from this ability from the "random" selection. For example, if you
                    //use Mind Drain, you don't want to use an recharge itself when it starts becoming ready. This can, in theory, go
                    //out of control if you activated an ability that makes multiple abilities ready. Just BE CAREFUL.
                    if (abilityCard.GetAbility().abilityID != notAbilityID) {
                        _tempabilitycardlist.Add(abilityCard);
                    }
                }
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            _tempabilitycardlist[UnityEngine.Random.Range(0, _tempabilitycardlist.Count)].UseAbility();
        }
    }

    /// <summary>
    /// The filter keeps every ability that is not a physical attack, so heals and buffs can be
    /// picked along with magic attacks.
    /// </summary>
    public void ActivateARandomMagicAbility(string notAbilityID = "p") {
        _tempabilitycardlist.Clear();
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().abilityType != AbilityType.PhysicalAttack) {
                    //Note - By using notAbilityID, you can exclude an ability from this ability from the "random" selection. For example, if you
                    //use Mind Drain, you don't want to use an recharge itself when it starts becoming ready. This can, in theory, go
                    //out of control if you activated an ability that makes multiple abilities ready. Just BE CAREFUL.
                    if (abilityCard.GetAbility().abilityID != notAbilityID) {
                        _tempabilitycardlist.Add(abilityCard);
                    }
                }
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            _tempabilitycardlist[UnityEngine.Random.Range(0, _tempabilitycardlist.Count)].UseAbility();
        }
    }

    /// <summary>
    /// Lowers the delay of one random non-empty card. SetUpAbilityCardTempList fills the shared
    /// list, and the early return covers a card with no abilities.
    /// </summary>
    public void LowerDelayOfRandomAbilityByFlatAmount(float value) {
        SetUpAbilityCardTempList();
        if(_tempabilitycardlist.Count == 0) {
            return;
        }

        var abilityCard = _tempabilitycardlist.GetRandomItem();
        if(abilityCard == null) {
            Debug.Log("Ability card was null. It should not be.");
            return;
        }

        abilityCard.LowerDelayByFlatAmount(value);
    }

    /// <summary>
    /// Uses the same selection as the flat version, but lowers the chosen card's delay by a
    /// percentage instead.
    /// </summary>
    public void LowerDelayOfRandomAbilityByPercent(float value) {
        SetUpAbilityCardTempList();

        if (_tempabilitycardlist.Count == 0) {
            return;
        }
        var abilityCard = _tempabilitycardlist.GetRandomItem();
        if (abilityCard == null) {
            Debug.Log("Ability card was null. It should not be.");
            return;
        }

        abilityCard.LowerDelayByPercent(value);
    }

    /// <summary>
    /// Unlike the random versions, this and the percent version apply to every non-empty card.
    /// </summary>
    public void LowerDelayOfAllAbilitiesByFlatAmount(float value) {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                abilityCard.LowerDelayByFlatAmount(value);
            }
        }
    }

    public void LowerDelayOfAllAbilitiesByPercent(float value) {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                abilityCard.LowerDelayByPercent(value);
            }
        }
    }

    /// <summary>
    /// Fills the shared scratch list with non-empty cards, passing checkmeetsrequirements through
    /// to IsAnEmptyCard; the callers here use the default true.
    /// </summary>
    private void SetUpAbilityCardTempList(bool checkmeetsrequirements = true) {
        _tempabilitycardlist.Clear();

        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard(checkmeetsrequirements)) {
                _tempabilitycardlist.Add(abilityCard);
            }
        }
    }
    

    /// <summary>
    /// Resets one randomly picked non-empty ability card.
    /// </summary>
    public void ResetDelayOfRandomAbility() {
        _tempabilitycardlist.Clear();

        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                _tempabilitycardlist.Add(abilityCard);
            }
        }

        if (_tempabilitycardlist.Count > 0) {
            _tempabilitycardlist[UnityEngine.Random.Range(0, _tempabilitycardlist.Count)].ResetAbility();
        }
    }

    public void ResetDelayOfAllAbilitiesOfType(AbilityType type) {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard()) {
                if (abilityCard.GetAbility().abilityType == type) {
                   abilityCard.ResetAbility();
                }
            }
        }
    }

    /// <summary>
    /// Unlike the other loops here, this passes false to the requirement check of IsAnEmptyCard.
    /// </summary>
    public void ResetAllAbilities() {
        foreach (var abilityCard in abilityCards) {
            if (!abilityCard.IsAnEmptyCard(false)) {
                abilityCard.ResetAbility();
            }
        }
    }

    //Character card function that calls character function for restoring life (it only restores life to that specific character intentionally).
    public void RestoreLife(int amount, bool showNumberDisplay = true) {

        // Toxic blocks the heal completely, number display included; otherwise the character is
        // healed and UpdateCard redraws the bars.
        if (characterOnCard.HasStatusEffect("toxic")) {
            return;
        }

        if (showNumberDisplay) {
            Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.RestoreLife);
        }

        GetCharacterOnCard().RestoreLife(amount, true);
        this.UpdateCard();
    }

    public void RestoreBarrier(int amount, bool showNumberDisplay = true) {

        // Follows the same rules as RestoreLife, for barrier.
        if (characterOnCard.HasStatusEffect("toxic")) {
            return;
        }

        if (showNumberDisplay) {
            Singleton<BattleManager>.Instance.CreateNumberDisplay(amount, this.transform, DisplayNumberType.RestoreBarrier);
        }

        GetCharacterOnCard().RestoreBarrier(amount, true);
        this.UpdateCard();
    }

    /// <summary>
    /// Grants skill experience for surviving an encounter, scaled by powerlevelingscale and
    /// repeated iterations times; a dead or empty slot gets none. Each equipped ability's trained
    /// skills come first, then armor, weapon, block, two-handing, dodge and item lore.
    /// </summary>
    public void GainSurvivalExp(float powerlevelingscale, int iterations = 1) {

        if (!ExistsAndIsAlive()) {
            return;
        }

        var characterOnCard = GetCharacterOnCard();
        foreach (var equippedAbilityID in characterOnCard.equippedAbilityIDs) {
            if (equippedAbilityID != "none") {

                var ability = Singleton<AbilityDatabase>.Instance.GetAbility(equippedAbilityID);
                if (ability.skillIncreases.Count > 0) {
                    for (int i = 0; i < ability.skillIncreases.Count; i++) {
                        Singleton<AbilityDatabase>.Instance.GainSkillExp(ability.skillIncreases[i].SkillThatIncreases.skillID, ExpGainAmountType.Normal, this, ability.GetExp(ability.skillIncreases[i].halfExpGain), iterations, powerlevelingscale, false);
                    }
                }
            }
        }

        //Armor
        Singleton<AbilityDatabase>.Instance.GainArmorExp(this, iterations, powerlevelingscale, false);

        //Hand to Hand, Physical weapons
        if (characterOnCard.equippedEquipment[0] == null) {
            // Weapon slot 0 decides the weapon skill: bare hands train handtohand, and otherwise
            // the equipped item's own skill is trained.
            Singleton<AbilityDatabase>.Instance.GainSkillExp("handtohand", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
        } else {
            Singleton<AbilityDatabase>.Instance.GainSkillExp(characterOnCard.equippedEquipment[0].GetSkillIDAssociatedWithEquip(), ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
        }

        //Blocking
        if (characterOnCard.characterRaceID == "shellkin") {
            // Block training: shellkin always get it. Others need an offhand item that can block,
            // or no offhand item at all together with twohanding1.
            Singleton<AbilityDatabase>.Instance.GainSkillExp("block", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
        } else {
            var offhandItem = characterOnCard.GetEquipInSlot(EquipSlot.Offhand);
            if (offhandItem != null) {
                if (offhandItem.CanBlock()) {
                    Singleton<AbilityDatabase>.Instance.GainSkillExp("block", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
                }
            } else if (characterOnCard.HasPerkEquipped("twohanding1", false)) {
                Singleton<AbilityDatabase>.Instance.GainSkillExp("block", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
            } 
        }

        //Two-Handing
        if (characterOnCard.IsTwoHanding()) {
            Singleton<AbilityDatabase>.Instance.GainSkillExp("twohanding", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
        }

        //Dodging
        Singleton<AbilityDatabase>.Instance.GainSkillExp("dodge", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);

        //Item Lore
        if (Singleton<DungeonManager>.Instance.HasUsedUtilityItemThisEncounter()) {
            // Item lore trains only when a utility item was used this encounter.
            Singleton<AbilityDatabase>.Instance.GainSkillExp("itemlore", ExpGainAmountType.Normal, this, 0, iterations, powerlevelingscale, false);
        }

        // Stats are recalculated once, after every gain above.
        characterOnCard.UpdateStats();
    }

    //Perks
    public bool CritAfterDodging() {
        // Without impkin2, no crit after dodging is ever reported.
        if (this.characterOnCard.HasPerkEquipped("impkin2", false)) {
            return this.afterDodgeCrit;
        }
        return false;
    }

    public void SetDodgeCrit(bool set) {
        if (this.characterOnCard.HasPerkEquipped("impkin2", false)) {
            // Without impkin2 the flag is forced to false instead of being left as it was, so a
            // stored crit cannot outlive the perk.
            this.afterDodgeCrit = set;
            return;
        }
        this.afterDodgeCrit = false;
    }

    public bool CanIgnoreMagidDefenseWithStaffPerk() {
        if (!this.characterOnCard.HasPerkEquipped("staves2", false)) {
            return false;
        }
        // Returns true on every fifth call while staves2 is equipped. Calls one to four give
        // false, and the fifth gives true and sets the count back to zero. Each call counts, so it
        // should be called once per use it is meant to count.
        this.staffPerkMagicAbilityUseCount++;
        var result = staffPerkMagicAbilityUseCount == 5;
        if (this.staffPerkMagicAbilityUseCount >= 5) {
            this.staffPerkMagicAbilityUseCount = 0;
        }
        return result;
    }

    public bool CanCritWithDaggerPerk() {
        if (!this.characterOnCard.HasPerkEquipped("daggers4", false)) {
            return false;
        }

        // For a party member the count only advances while a dagger is in the weapon slot, and
        // opponent cards skip the weapon check. When the count advances, every sixth call returns
        // true.
        if (!this.opponentCard) {
            if(!this.characterOnCard.HasEquipInSlot(EquipSlot.Weapon)) {
                return false;
            }

            if(this.characterOnCard.GetEquipInSlot(EquipSlot.Weapon).GetSubItemType() != SubItemType.Dagger) {
                return false;
            }
        }

        this.daggerPerkAbilityUseCount++;
        var result = daggerPerkAbilityUseCount == 6;
        if (this.daggerPerkAbilityUseCount >= 6) {
            this.daggerPerkAbilityUseCount = 0;
        }
        return result;
    }

    public bool CanCritWithRedMagicPerk() {
        if (!this.characterOnCard.HasPerkEquipped("redmagic5", false)) {
            return false;
        }
        // Every second call returns true while redmagic5 is equipped: false, true, false, true.
        this.redMagicPerkMagicAbilityUseCount++;
        var result = redMagicPerkMagicAbilityUseCount == 2;
        if (this.redMagicPerkMagicAbilityUseCount >= 2) {
            this.redMagicPerkMagicAbilityUseCount = 0;
        }
        return result;
    }

    public bool CanDodgeWithGhostlyRags() {
        if (!this.characterOnCard.HasUniqueLegendaryEffectEquipped("YouAlwaysDodgeSecondAbilities")) {
            return false;
        }
        // Uses the same alternation as the red magic counter, driven by the
        // YouAlwaysDodgeSecondAbilities effect.
        this.ghostlyRagsUniqueEffectCount++;
        var result = ghostlyRagsUniqueEffectCount == 2;
        if (this.ghostlyRagsUniqueEffectCount >= 2) {
            this.ghostlyRagsUniqueEffectCount = 0;
        }
        return result;
    }

    public void StealFromCharacter(int amount) {
        this.itemsStolenFrom += amount;
    }

    public bool CanStealFrom() {
        // For example, stealing 7 and then 4 gives 11, after which stealing is refused until
        // InitializeCard runs again.
        return this.itemsStolenFrom < 10;
    }

    public void PlayAnimation(CharacterCardAnimationType animationType) {
        // Attack and hurt animations follow the animations option. The death animation plays
        // regardless, and a hurt always flashes both bars, even when the barrier bar is hidden.
        switch (animationType) {
            case CharacterCardAnimationType.Attack:
                if (Singleton<SaveFile>.Instance.characterDungeonAnimationsOption) {
                    animator.SetTrigger(opponentCard ? "opponent attack" : "player attack");
                }
                break;
            case CharacterCardAnimationType.Hurt:
                if (Singleton<SaveFile>.Instance.characterDungeonAnimationsOption) {
                    animator.SetTrigger("hurt");
                }

                currentLifeBarFlasher.FlashBar();
                currentBarrierBarFlasher.FlashBar();
                break;
            case CharacterCardAnimationType.Dead:                
                animator.Play("opponent dead");
                break;
        }
    }

    public void PlayDeathCry() {
        // Casts the race to MonsterInfo, so it is meant for monster cards.
        Singleton<AudioManager>.Instance.PlaySound(((MonsterInfo)Singleton<CharacterMaker>.Instance.GetRace(this.characterOnCard.characterRaceID)).deathcryid);
    }

    public void OpponentDeath() {
        
        // Only opponent cards react. The card is cleared before the battle is asked whether it is
        // over, so that check sees this opponent gone.
        if (!this.opponentCard) {
            return;
        }

        this.EmptyCard();
        Singleton<BattleManager>.Instance.CheckIfBattleIsFinished();
    }

    public Character GetCharacterOnCard() {
        return characterOnCard;
    }

    public bool DoesCharacterExist() {
        return GetCharacterOnCard() != null;
    }

    public bool ExistsAndIsAlive() {
        if (GetCharacterOnCard() != null) {
            if (!GetCharacterOnCard().IsDead()) {
                return true;
            }
        }

        return false;
    }

    //Makes it so under advantage/ambush, one side is not able to act.
    public bool CanAct() {
        // Advantage stops opponents and ambush stops party members; if both were on, no card could
        // act.
        var canAct = true;

        if (Singleton<BattleManager>.Instance.IsAdvantageBattleEffectOn()) {
            if (this.opponentCard) {
                canAct = false;
            }
        }

        if (Singleton<BattleManager>.Instance.IsAmbushBattleEffectOn()) {
            if (!this.opponentCard) {
                canAct = false;
            }
        }

        return canAct;
    }

    public float GetAbilitySpeedModifier() {
        var total = characterOnCard.GetAbilitySpeedModifier();

        // The side with the upper hand gets 1.25 times the modifier, so 1.0 becomes 1.25. That
        // side is the opponents in an Ambush battle and the party members in an Advantage battle.
        if ((Singleton<BattleManager>.Instance.GetCurrentBattleType() == BattleManager.BattleType.Ambush && opponentCard) ||
            (Singleton<BattleManager>.Instance.GetCurrentBattleType() == BattleManager.BattleType.Advantage && !opponentCard)) {
            total *= 1.25f;
        }

        return total;
    }

    public void SetUpCharacterFaceDisplay() {
        characterFaceDisplay.gameObject.SetActive(true);
        characterFaceDisplay.GetCharactersFace(characterOnCard);
    }

    public void UpdateOnExpeditionPanel() {
        if (characterOnCard == null) {
            return;
        }

        if (!Singleton<ExpeditionManager>.Instance.IsCharacterOnAnExpedition(characterOnCard)) {
            return;
        }

        // Shows the countdown while time is left. Once time runs out, the return button appears,
        // and the sound and overview refresh happen only on the call that first shows it, because
        // later calls find the button already active.
        if (Singleton<ExpeditionManager>.Instance.TimeLeftInExpedition(characterOnCard) > 0) {
            string time = Singleton<ExpeditionManager>.Instance.FullTimeLeftInExpedition(characterOnCard, 0);
            onExpeditionText.text = "On Expedition\nBack In: <color=purple>" + time;
            onExpeditionWelcomeBackButton.SetActive(false);
        } else {

            if (!onExpeditionWelcomeBackButton.activeInHierarchy) {
                onExpeditionWelcomeBackButton.SetActive(true);
                Singleton<AudioManager>.Instance.PlaySound("wonbattle");

                Singleton<MenuManager>.Instance.overviewPanel.UpdatePanel();
            }

        }
    }

    public void ButtonReturnFromExpedition() {
        // Turns the expedition this character is in back into dungeon data.
        Singleton<ExpeditionManager>.Instance.ConvertExpeditionToDungeonData(Singleton<ExpeditionManager>.Instance.GetExpeditionCharacterIsIn(characterOnCard));
    }

    public void EmptyCard() {
        // Does nothing on an already empty card. Otherwise it drops the character reference first
        // and hides every part InitializeCard may have shown, gradient and perk panel included,
        // while the parent stays active.
        if (characterOnCard == null) {
            return;
        }

        characterOnCard = null;

        foreach (var abilityCard in abilityCards) {
            abilityCard.SetCardAsEmpty();
        }

        this.animator.Play("deactivated", 0, 0);
        currentLifeText.UseOverride = true;
        characterFaceDisplay.gameObject.SetActive(false);
        monsterIcon.gameObject.SetActive(false);
        eliteEnemyEffect.DisableEffect();
        statusEffectSymbol.gameObject.SetActive(false);
        maxLifeBar.SetActive(false);
        maxBarrierBar.SetActive(false);
        maxExpBar.SetActive(false);
        currentLifeBar.gameObject.SetActive(false);
        currentBarrierBar.gameObject.SetActive(false);
        currentExpBar.gameObject.SetActive(false);
        this.characterNameText.text = "";
        characterLevelText.UseOverride = true;
        characterCardPerks.gameObject.SetActive(false);
        gradient.SetActive(false);
    }

    public void OnButtonOver() {
        // Hovering shows the monster tooltip for monsters and the adventurer tooltip otherwise,
        // and nothing on an empty card.
        if (DoesCharacterExist()) {
            if (characterOnCard.IsMonster()) {
                Singleton<TooltipMenu>.Instance.DisplayMonsterTooltip(this.characterOnCard, Singleton<CharacterMaker>.Instance.GetRace(this.characterOnCard.characterRaceID) as MonsterInfo);
            } else {
                Singleton<TooltipMenu>.Instance.DisplayAdventurerTooltip(this.characterOnCard);
            }
        }
    }

    public void OnButtonExit() {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }

    public void OnBattleStart() {
        // This and the other battle and dungeon event forwarders ignore empty slots and pass the
        // event on to the character.
        if (this.characterOnCard == null) {
            return;
        }

        this.characterOnCard.OnBattleStart();
    }

    public void OnBattleEnd() {
        if (this.characterOnCard == null) {
            return;
        }

        this.characterOnCard.OnBattleEnd();
    }

    public void OnDungeonStart() {
        if (this.characterOnCard == null) {
            return;
        }

        this.characterOnCard.OnDungeonStart();
    }

    public void OnDungeonEndsForGood() {
        if (this.characterOnCard == null) {
            return;
        }

        this.characterOnCard.OnDungeonEndsForGood();
    }

    public void CloseCard() {
        // The counterpart of InitializeCard: it empties the card and hides its parent, which
        // InitializeCard activates again.
        EmptyCard();
        this.transform.parent.gameObject.SetActive(false);
    }
}
