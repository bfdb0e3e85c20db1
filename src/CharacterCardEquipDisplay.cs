/*
 * Runs a character card's ability timer. The equipped item's ability sets a delay, or a fallback
 * "punch" ability does when the slot is empty. Each frame the delay counts down, then the ability
 * fires through the parent card and the timer restarts. UpdateDisplay or SetAsEmpty must run
 * before Update, because they set abilityInfoOnCard, which Update reads every frame. The delay
 * bar's fill shows how much of the delay is left. PowerUpAbility stores a one-shot bonus, which
 * the next activation uses and then clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCardEquipDisplay : MonoBehaviour
{
	public CharacterCard characterCardParent;
	public Image delayBar;
	public Image delayBarMax;
    public Image activationOverlay;
    public Animator abilityActivateAnimator;

    public GameObject powerUpBackground;
    /// <summary>
    /// Pending power bonus for the next activation. Only PowerUpAbility raises it, and it is reset
    /// to 0 after each use.
    /// </summary>
    private float abilityPowerBonus;

    private AbilityInfo abilityInfoOnCard;
	
	private float delayCurrent;
	private float delayMax;

	public void UpdateDisplay(EquipItemObject equip) {
		// Zeroing the timer before SetUpAbility means a new item never inherits the countdown of
		// the previous one.
		ClearDisplay();
		SetUpAbility(equip.GetAbility());

		delayBar.sprite = equip.GetIcon();
		delayBarMax.sprite = equip.GetIcon();
		activationOverlay.sprite = equip.GetIcon();
	}
	
	private void SetUpAbility(AbilityInfo ability) {
		abilityInfoOnCard = ability;

		Character characterOnCard = characterCardParent.GetCharacterOnCard();

		delayMax = abilityInfoOnCard.baseDelay;
		if (abilityInfoOnCard.abilityType == AbilityType.Melee) {
			delayMax += characterOnCard.GetTotalStatFloat("meleedelay");
		}
		
		// The speed bonus is read for every ability type and clamped to [0, 0.99], so the delay
		// never drops to zero. Example: base 2, melee delay 0.5 and bonus 0.2 give (2 + 0.5) × 0.8
		// = 2.
		float speedBonus = characterOnCard.GetTotalStatFloat("meleespeedbonus");
		speedBonus = Mathf.Clamp(speedBonus, 0f, 0.99f);

		delayMax *= (1f - speedBonus);

		delayCurrent = delayMax;
	}
	
	public void SetAsEmpty() {
		ClearDisplay();
		
		AbilityInfo punch = Singleton<AbilityDatabase>.Instance.GetAbility("punch");
		delayBar.sprite = punch.abilityIcon;
		delayBarMax.sprite = punch.abilityIcon;
		activationOverlay.sprite = punch.abilityIcon;
		SetUpAbility(punch);
	}

	private void ClearDisplay() {
		delayMax = 0f;
		delayCurrent = 0f;
	}

	void Update() {
		// Three cases hold the timer full and the bar empty. The first is outside combat when the
		// ability isn't usable outside combat. The second is in combat after the enemy team has
		// lost, for the same kind of ability. The third is the Display state, whatever the
		// ability.
		if(
			(Singleton<DungeonManager>.Instance.GetCurrentDungeonState() != DungeonState.Combat && !abilityInfoOnCard.usableOutsideCombat) || 
			(
				Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Combat && 
				!abilityInfoOnCard.usableOutsideCombat && 
				Singleton<BattleManager>.Instance.hasEnemyTeamLost
			) || 
			(
				Singleton<DungeonManager>.Instance.GetCurrentDungeonState() == DungeonState.Display
			)
		) 
		{
			delayCurrent = delayMax;
			this.delayBar.fillAmount = 0f;
			return;
		}
		
		// A dead character's bar stays full and its timer does not advance.
		if (characterCardParent.GetCharacterOnCard().IsDead()) {
			this.delayBar.fillAmount = 1f;
			return;
		}
		
		// The countdown is scaled by the character's ability speed modifier. At 2, a 3 second
		// delay elapses in 1.5 seconds.
		delayCurrent -= (Time.deltaTime * characterCardParent.GetCharacterOnCard().GetAbilitySpeedModifier());
		if(delayCurrent <= 0) {
            characterCardParent.UseAbility(abilityInfoOnCard, abilityPowerBonus);

            abilityActivateAnimator.Play("activate", 0, 0f);

            // The bonus is spent on this activation, so the background that marks a powered-up
            // ability is hidden again.
            abilityPowerBonus = 0;
            powerUpBackground.SetActive(false);

			delayCurrent = delayMax;
		}

		// The fill runs from 1 just after a reset down toward 0 as activation nears.
		this.delayBar.fillAmount = delayCurrent / delayMax;
	}

    public void PowerUpAbility(float bonus) {
        // Only a larger bonus replaces the stored one. Smaller ones are dropped until the next
        // activation clears it.
        if(abilityPowerBonus < bonus) {
            abilityPowerBonus = bonus;
            powerUpBackground.SetActive(true);
        }
    }
}
