/*
 * Fills a character summary panel from one Character: name, level with any ascendancy count,
 * expedition points, face, race icon and the experience bar. The race icon is looked up by the
 * character's race ID through CharacterMaker, and the bar's fill compares the overall "level"
 * skill with GameplayManager's level cap.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterDisplayPanel : MonoBehaviour
{
    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI characterLevelText;
    public TextMeshProUGUI characterEPText;

    public CharacterFaceDisplay characterFaceDisplay;

    public Image characterRaceIcon;

    public Image expBar;

    public void UpdatePanel(Character character)
    {
        characterNameText.text = character.GetName();

        int ascendancyLevel = character.GetAscendancyLevel();
        // Ascendancy is appended in cyan brackets only when it is above zero, so an ascendancy of
        // 3 turns "Lv 40" into "Lv 40(3)".
        string ascendText = ascendancyLevel > 0 ? string.Format("<color=#00FFF4>({0})</color>", ascendancyLevel) : "";
        characterLevelText.text = "Lv " + character.GetSkillLevel("level", false).ToString("0") 
                                  + ascendText;

        characterEPText.text = "Ep <size=20><color=purple>" + character.GetTotalExpeditionPoints().ToString("0");

        characterFaceDisplay.GetCharactersFace(character);

        characterRaceIcon.sprite = Singleton<CharacterMaker>.Instance.GetRace(character.characterRaceID).raceIcon;

        //Update exp bar
        if (character.GetSkillLevel("level", false) >= Singleton<GameplayManager>.Instance.GetMaximumOverallLevel())
        {
            // At or above the level cap the bar shows as full and white, because no further level
            // progress remains to show.
            expBar.fillAmount = 1;
            expBar.color = Color.white;
        }
        else
        {
            // Both counts are cast to float before dividing so the fill is a fraction rather than
            // an integer result; for example 50 of 200 needed gives 0.25.
            expBar.fillAmount = ((float)character.GetSkillExp("level")) / ((float)character.GetSkillExpNeeded("level"));
            expBar.color = Color.yellow;
        }
    }

}
