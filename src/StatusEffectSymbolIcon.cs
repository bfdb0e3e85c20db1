/*
 * Shows one status effect's icon, tinted background and stack text, and on hover plays a select
 * sound and asks the tooltip menu to describe that effect for the stored character.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatusEffectSymbolIcon : MonoBehaviour
{
	public Image background;
	public Image statusEffectIcon;

	public TextMeshProUGUI stackSizeText;

	/// <summary>
	/// Set only by TurnOn; until it runs this stays null, so hovering shows no tooltip.
	/// </summary>
	CurrentStatusEffect currentStatusEffect;
	Character character;

	public void TurnOn(CurrentStatusEffect currentStatusEffect, string stackSizeString, Color effectColor, Character character)
	{
		gameObject.SetActive(true);

		background.color = effectColor;

		this.character = character;
		this.currentStatusEffect = currentStatusEffect;
		stackSizeText.text = stackSizeString;
		statusEffectIcon.sprite = currentStatusEffect.statusEffectIcon;
	}

	public void TurnOff()
	{
		gameObject.SetActive(false);
	}

	public void OnButtonOver() {
		Singleton<AudioManager>.Instance.PlayButtonSelectSound();

		if(currentStatusEffect != null) {
			Singleton<TooltipMenu>.Instance.DisplayCurrentStatusEffectTooltip(currentStatusEffect, character);
		}
	}

	public void OnButtonExit() {
		// Exiting clears every tooltip.
		Singleton<TooltipMenu>.Instance.TurnOffTooltips() ;
	}

}
