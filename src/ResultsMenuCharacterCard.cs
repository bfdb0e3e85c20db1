/*
 * Fills one character card on the expedition results screen. It compares current level, maximum
 * life, maximum barrier and expedition points with the values recorded before the expedition. A
 * null character leaves every status object hidden; otherwise each gain is added in green only
 * when it is positive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultsMenuCharacterCard : MonoBehaviour
{
	public CharacterFaceDisplay faceDisplay;
	public TextMeshProUGUI nameText;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI lifeAmountText;
	public TextMeshProUGUI barrierAmountText;
	public TextMeshProUGUI epGainedText;
	public List<GameObject> statusObjects;

	public void UpdateCard(Character character = null, ExpeditionPartyCharacterData expeditionCharacterData = null)
	{
		// Everything is hidden first, so a null character leaves the card empty.
		foreach(GameObject obj in statusObjects)
		{
			obj.SetActive(false);
		}

		// dead, no data
		if (character == null)
		{
			return;
		}

		foreach (GameObject go in statusObjects)
		{
			go.SetActive(true);
		}

		faceDisplay.GetCharactersFace(character); // main face icon
		nameText.text = character.GetName(); // name

		// Whenever character is given, expeditionCharacterData must be given too, because it is
		// read here without a check.
		int levelsGained = character.GetSkillLevel("level", false) - expeditionCharacterData.levelBeforeExpedition;
		// Gains are clamped to 0 to 99999, so a loss shows no suffix. For example, level 7 after 5
		// shows "Lv 7" plus a green "+2", and level 5 after 6 shows just "Lv 5".
		levelsGained = Mathf.Clamp(levelsGained, 0, 99999);
		string levelString = levelsGained > 0 ? "<color=green>+" + levelsGained.ToString("0") : "";
		levelText.text = "Lv " + character.GetSkillLevel("level", false).ToString("0") + levelString; // level

		int lifeIncrease = character.GetTotalStatInt("maximumlife") - expeditionCharacterData.lifeBeforeExpedition;
		lifeIncrease = Mathf.Clamp(lifeIncrease, 0, 99999);
		string lifeString = lifeIncrease > 0 ? "<color=green>+" + lifeIncrease.ToString("0") : "";
		// The displayed amount is the float stat rounded to a whole number, while the increase is
		// computed from the int stat.
		lifeAmountText.text = character.GetTotalStatFloat("maximumlife").ToString("0") + lifeString; // life amount

		int barrierIncrease = character.GetTotalStatInt("maximumbarrier") - expeditionCharacterData.barrierBeforeExpedition;
		barrierIncrease = Mathf.Clamp(barrierIncrease, 0, 99999);
		string barrierString = barrierIncrease > 0 ? "<color=green>+" + barrierIncrease.ToString("0") : "";
		barrierAmountText.text = character.GetTotalStatFloat("maximumbarrier").ToString("0") + barrierString; // barrier amount

		int epGained = character.GetTotalExpeditionPoints() - expeditionCharacterData.epBeforeExpedition;
		epGained = Mathf.Clamp(epGained, 0, 99999);
		// The EP text stays empty when nothing was gained.
		epGainedText.text = epGained > 0 ? "+" + epGained.ToString("0") + " Ep" : ""; // ep gained
	}
}
