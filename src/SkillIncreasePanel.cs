using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup over a character card when one of its skills gains exp: icon, level, exp gained and the
/// bar towards the next level. It removes itself after a while; GameplayManager keeps one per skill
/// on a card.
/// </summary>
public class SkillIncreasePanel : MonoBehaviour
{
    public Image skillIcon;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI expGainedText;
    public Image expBar;
    public float secondsShown = 2f;

    [HideInInspector]
    public string skillIdOnPanel;

    private float timer;

    public void UpdatePanel(SkillInfo skill, int currentLevel, int expGained, float expCurrent, float expNeeded)
    {
        skillIdOnPanel = skill.skillID;
        skillIcon.sprite = skill.skillIcon;
        levelText.text = string.Format("{0} {1}", Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("SkillLevelName"), currentLevel);
        expGainedText.text = "+" + expGained.ToString("0");
        expBar.fillAmount = expNeeded > 0f ? expCurrent / expNeeded : 1f;
        timer = secondsShown;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
