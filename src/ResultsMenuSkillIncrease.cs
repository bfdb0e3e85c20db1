/*
 * Shows a skill's row on the results screen. It gives the level with a green "+levelUps" suffix
 * when the skill leveled up, the exp gained, and a bar filled by current over needed exp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultsMenuSkillIncrease : MonoBehaviour
{
    public TextMeshProUGUI levelText;
    public Image expBar;
    public TextMeshProUGUI expGainedText;
    public Image skillIcon;
    private string leveledUpString;

    [Space]
    public List<Color> levelUpColors;

    public void UpdatePanel(SkillInfo skill, int currentLevel, int expGained, float expCurrent, float expNeeded, int levelUps)
    {
        if (levelUps > 0)
        {
            leveledUpString = string.Format("+{0}", levelUps);
            levelText.color = Color.green;
        }
        else
        {
            leveledUpString = "";
            levelText.color = Color.white;
        }

        // The label, level and suffix are joined with spaces, so without level-ups the text ends
        // with a trailing space.
        levelText.text = string.Format("{0} {1} {2}", Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("SkillLevelName"), currentLevel, leveledUpString);
        // Gained exp is shown as at least 1, so a gain of 0 reads "+1".
        expGained = Mathf.Clamp(expGained, 1, 9999999);

        expGainedText.text = "+" + expGained.ToString("0");
        // For example, 30 of 120 needed exp fills a quarter of the bar.
        expBar.fillAmount = expCurrent / expNeeded;
        skillIcon.sprite = skill.skillIcon;
    }
}
