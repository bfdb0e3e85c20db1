/*
 * Fills one skill row on the character sheet: name with level, exp bar, icon, either the exp to
 * the next level or the race exp-rate bonus, a glow when the skill can ascend, and one pip per
 * ascension. UpdateSkillInfo reads lock and ascension state from the menu manager's current
 * character and keeps the skill so that hovering can open its description.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Assets.SimpleLocalization.Scripts;

public class CharacterStatsSkillInfo : MonoBehaviour
{
    public TextMeshProUGUI skillNameText;
    public TextMeshProUGUI skillExpNextText;
    public UnityEngine.UI.Image skillIconImage;
    public UnityEngine.UI.Image skillExpBar;
    public TextMeshProUGUI skillExpRateNumberText;
    public TextMeshProUGUI skillExpRateTitleText;

    public Color defaultBarColor;
    public Color maxedBarColor;
    public Sprite lockedSprite;

    SkillInfo skillInfo;

    public GameObject buttonGlowNotification;
    public List<GameObject> ascensionPips;

    /// <summary>
    /// Called by CharacterStatsMenu for each row; expBonus is a fraction, so 0.15 means +15%.
    /// </summary>
    public void UpdateSkillInfo(SkillInfo skillInfo, int currentSkillLevel, int expCurrent, int expNeeded, float expBonus, bool showExpRate)
    {
        this.skillInfo = skillInfo;

        string lv = "Lv";
        // The overall level row drops the Lv label and shows only the name and number.
        if (skillInfo.skillID == "level")
        {
            lv = "";
        }

        skillNameText.text = skillInfo.GetName() + " " + lv + " " + currentSkillLevel.ToString("0");
        // For example, 30 of 120 exp fills a quarter of the bar; the max-level branch below
        // overrides this with a full bar.
        skillExpBar.fillAmount = (float)expCurrent / (float)expNeeded;
        skillIconImage.sprite = skillInfo.skillIcon;

        Character character = Singleton<MenuManager>.Instance.GetCurrentCharacter();

        // A locked skill shows lockedSprite in place of its icon.
        if (character != null && character.IsSkillLocked(skillInfo.skillID))
        {
            skillIconImage.sprite = lockedSprite;
        }

        skillExpNextText.text = "";
        skillExpRateNumberText.text = "";
        skillExpRateTitleText.gameObject.SetActive(false);

        if (showExpRate)
        {
            // A bonus of exactly 0 leaves both texts blank and the title hidden.
            if (expBonus > 0)
            {
                skillExpRateNumberText.text = "+" + (expBonus * 100f).ToString("0") + "%";
                skillExpRateTitleText.gameObject.SetActive(true);
                skillExpRateNumberText.color = Color.green;
                skillExpRateTitleText.color = Color.green;
            }

            if (expBonus < 0)
            {
                skillExpRateNumberText.text = (expBonus * 100f).ToString("0") + "%";
                skillExpRateTitleText.gameObject.SetActive(true);
                skillExpRateNumberText.color = Color.red;
                skillExpRateTitleText.color = Color.red;
            }
        }
        else
        {
            // For example, needing 120 with 30 gained shows 90.
            skillExpNextText.text = (expNeeded - expCurrent).ToString("0");
        }



        // At or above maxLevel, the remaining-exp text is cleared and the bar is drawn full in
        // maxedBarColor.
        if (currentSkillLevel >= skillInfo.maxLevel)
        {
            skillExpNextText.text = "";
            skillExpBar.fillAmount = 1;
            skillExpBar.color = maxedBarColor;
        }
        else
        {
            skillExpBar.color = defaultBarColor;
        }

        if (skillInfo.skillID == "level")
        {
            buttonGlowNotification.SetActive(false);
        }
        else
        {
            buttonGlowNotification.SetActive(Singleton<MenuManager>.Instance.GetCurrentCharacter().CanAscendSkill(skillInfo.skillID));
        }

        for (int i = 0; i < ascensionPips.Count; i++)
        {
            ascensionPips[i].SetActive(false);
        }

        int ascendCount = Singleton<MenuManager>.Instance.GetCurrentCharacter().GetSkillAscendCount(skillInfo.skillID);
        // Keeps the count within the pips that exist: 5 ascensions with 3 pips lights all 3, and a
        // negative count lights none.
        ascendCount = Mathf.Clamp(ascendCount, 0, ascensionPips.Count);

        for (int i = 0; i < ascendCount; i++)
        {
            ascensionPips[i].SetActive(true);
        }
    }

    public void ButtonOver()
    {
        Singleton<MenuManager>.Instance.descriptionMenu.DisplaySkillDescription(skillInfo);
    }

    public void ButtonExit()
    {

    }
}
