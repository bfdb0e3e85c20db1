/*
 * Fills one skill row on the character creation screen with the skill's name, a colour-coded
 * level, an optional experience rate bonus and the skill's icon. UpdateSkillInfo stores the
 * SkillInfo it is given, and ButtonOver later passes that same SkillInfo to the description menu,
 * so UpdateSkillInfo must run before the row is hovered.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CharacterCreationSkillInfo : MonoBehaviour
{
    public TextMeshProUGUI skillNameText;
    public Image skillIconImage;
    public TextMeshProUGUI skillExpRateNumberText;
    public TextMeshProUGUI skillExpRateTitleText;
    private SkillInfo skillInfo;

    public void UpdateSkillInfo(SkillInfo skillInfo, int currentSkillLevel, int bonusSkillLevel, float expBonus)
    {
        this.skillInfo = skillInfo;

        // Colour precedence runs white, then light green for any level above 1, then teal whenever
        // bonusSkillLevel is positive, which overrides both; for example level 1 with a bonus of 2
        // shows teal.
        string skillColourCode = "<color=white>";
        if (currentSkillLevel > 1)
        {
            skillColourCode = "<color=#D1FF68>";
        }
        if(bonusSkillLevel > 0)
        {
            skillColourCode = "<color=#00FFA3>";
        }

        // The overall "level" entry reads as the name followed by the number, while every other
        // skill gets a " Lv " label before the number.
        if (skillInfo.skillID == "level")
        {
            skillNameText.text = skillInfo.GetName() + " " + skillColourCode + currentSkillLevel.ToString("0") + "</color>";
        }
        else
        {
            skillNameText.text = skillInfo.GetName() + " Lv " + skillColourCode + currentSkillLevel.ToString("0") + "</color>";
        }

        // The bonus text is cleared and its title hidden first, so a zero expBonus leaves the row
        // with no rate shown even if an earlier call displayed one.
        skillExpRateNumberText.text = "";
        skillExpRateTitleText.gameObject.SetActive(false);

        if (expBonus > 0)
        {
            // The fraction becomes a whole percent, so 0.25 shows "+25%".
            skillExpRateNumberText.text = "+" + ((expBonus * 100).ToString("0")) + "%";
            skillExpRateTitleText.gameObject.SetActive(true);

            skillExpRateNumberText.color = Color.green;
            skillExpRateTitleText.color = Color.green;
        }
        if (expBonus < 0)
        {
            // No sign is added here because the formatted negative number already carries its
            // minus, so -0.1 shows "-10%".
            skillExpRateNumberText.text = ((expBonus * 100).ToString("0")) + "%";
            skillExpRateTitleText.gameObject.SetActive(true);

            skillExpRateNumberText.color = Color.red;
            skillExpRateTitleText.color = Color.red;
        }

        skillIconImage.sprite = skillInfo.skillIcon;
    }

    public void ButtonOver()
    {
        Singleton<MenuManager>.Instance.descriptionMenu.DisplaySkillDescription(skillInfo);
    }

    public void ButtonExit()
    {
    }
}
