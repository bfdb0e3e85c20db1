/*
 * Shows one skill in the character description: its icon, its level, an optional bonus level and
 * an experience rate change. A single call to UpdateDisplay sets every element, and the topSkill
 * flag decides the yellow highlight and whether the bonus level can appear.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterDescriptionSkillDisplay : MonoBehaviour
{
    public Image skillIcon;
    public TextMeshProUGUI skillLevelText;
    public TextMeshProUGUI skillLevelBonusText;

    public TextMeshProUGUI bonusExpNumberText;
    public TextMeshProUGUI bonusExpTitleText;

    //Show top skill with yellow info
    public void UpdateDisplay(Sprite skillSprite, bool topSkill, int skillLevel, int bonusSkillLevel, float expBonus)
    {
        skillIcon.sprite = skillSprite;
        skillIcon.color = topSkill ? Color.yellow : Color.white;
        skillLevelText.text = skillLevel.ToString();
        // Levels that are not the top skill use a pale cyan with full alpha instead of yellow.
        skillLevelText.color = topSkill ? Color.yellow : new Color(0.5f, 1f, 1f, 1f);
        skillLevelBonusText.text = "";
        // The bonus level is shown only on the top skill and only when it is positive, so other
        // skills always leave this text empty.
        if (topSkill)
        {
            if (bonusSkillLevel > 0)
            {
                skillLevelBonusText.text = bonusSkillLevel.ToString();
            }
        }

        // The rate text is reset before the checks below, so an expBonus of exactly zero shows
        // nothing.
        bonusExpNumberText.text = "";
        bonusExpTitleText.gameObject.SetActive(false);

        if (expBonus > 0)
        {
            // The same percent formatting as the creation screen, so 0.3 becomes "+30%" and a
            // negative value keeps its own minus sign.
            bonusExpNumberText.text = "+" + ((expBonus * 100).ToString("0")) + "%";
            bonusExpTitleText.gameObject.SetActive(true);

            bonusExpNumberText.color = Color.green;
            bonusExpTitleText.color = Color.green;
        }
        if (expBonus < 0)
        {
            bonusExpNumberText.text = ((expBonus * 100).ToString("0")) + "%";
            bonusExpTitleText.gameObject.SetActive(true);

            bonusExpNumberText.color = Color.red;
            bonusExpTitleText.color = Color.red;
        }
    }
}
