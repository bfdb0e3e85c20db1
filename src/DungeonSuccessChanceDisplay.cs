/*
 * Shows either a success chance, with text tinted from red at 0 to green at 1, or a starting floor
 * in fixed colors, on the same two text fields.
 */
using Assets.SimpleLocalization.Scripts;
using TMPro;
using UnityEngine;

public class DungeonSuccessChanceDisplay : MonoBehaviour
{
	public void UpdateDisplay(float chance)
	{
		// Clamping makes the red and green parts add up to 1. For example, 0.75 gives the color
		// (0.25, 0.75, 0) and the text "75.00%", and an input of 1.3 shows as pure green
		// "100.00%".
		chance = Mathf.Clamp(chance, 0f, 1f);
		float a = 1f - chance;
		a = Mathf.Clamp(a, 0f, 1f);
		Color color = new Color(a, chance, 0f);
		this.successChanceText.text = LocalizationManager.Localize("DungeonViewMenuSuccessChanceTitle");
		this.successChanceText.color = color;
		this.successChanceNumberText.color = color;
		this.successChanceNumberText.text = (chance * 100f).ToString("0.00") + "%";
	}

	public void UpdateCurrentFloorDisplay(int floor)
	{
		this.successChanceText.text = LocalizationManager.Localize("DungeonViewMenuStartingFloorTitle");
		this.successChanceText.color = Color.white;
		this.successChanceNumberText.text = string.Format("{0}", floor);
		this.successChanceNumberText.color = Color.cyan;
	}

	public TextMeshProUGUI successChanceText;

	public TextMeshProUGUI successChanceNumberText;
}
