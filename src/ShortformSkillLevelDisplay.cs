using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One compact skill row of the adventurer tooltip: icon, level, exp still needed and exp bar.
/// </summary>
public class ShortformSkillLevelDisplay : MonoBehaviour
{
    public Image skillIcon;
    public TextMeshProUGUI skillLevelText;
    public TextMeshProUGUI skillExpText;
    public Image skillExpBar;

    public void UpdateSkill(Sprite icon, string skillLevel, string skillExp, float skillExpPercentage, Color skillBarColor)
    {
        skillIcon.sprite = icon;
        skillLevelText.text = skillLevel;
        skillExpText.text = skillExp;
        skillExpBar.fillAmount = skillExpPercentage;
        skillExpBar.color = skillBarColor;
    }
}
