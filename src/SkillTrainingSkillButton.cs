/*
 * Shows one skill row in the training menu: the skill's name and level, its exp progress bar and
 * the race's exp-rate bonus, with a "+N" level-up count that can replace the rate readout. The
 * menu fills the row with UpdateSkillInfo on every redraw, which also resets the highlight, and
 * may then call ShowLevelUps and SetAsSelected or SetAsSubSelected. Pressing the row passes its
 * stored skill to the menu, which redraws every row.
 */
using TMPro;
using UnityEngine;
using UnityEngine .UI;

public class SkillTrainingSkillButton : MonoBehaviour
{
    public TextMeshProUGUI skillNameText;
    public TextMeshProUGUI levelUpsText;
    public Image buttonImage;
    public Image skillIconImage;
    public Image skillExpBar;
    public TextMeshProUGUI skillExpRateNumberText;
    public TextMeshProUGUI skillExpRateTitleText;
    public Color defaultBarColor;
    public Color maxedBarColor;


    /// <summary>
    /// Null until the first UpdateSkillInfo; the menu uses that to skip unused buttons.
    /// </summary>
    private SkillInfo skillInfo;
    

    public void UpdateSkillInfo(SkillInfo skillInfo, int currentSkillLevel, int expCurrent, int expNeeded, float expBonus)
    {
        // Resetting the colour first clears old highlights, and the menu puts back whichever still
        // apply.
        SetAsDeselected();

        this.gameObject.SetActive(true);
        this.skillInfo = skillInfo;


        levelUpsText.gameObject.SetActive(false);
        this.skillExpRateNumberText.gameObject.SetActive(true);
        this.skillExpRateTitleText.gameObject.SetActive(true);

        skillNameText.text = skillInfo.GetName() + " Lv " + currentSkillLevel.ToString("0");
        // Share of the exp needed for the next level, e.g. 30 of 120 fills a quarter of the bar.
        skillExpBar.fillAmount = (float)expCurrent / (float)expNeeded;

        skillIconImage.sprite = skillInfo.skillIcon;

        // expBonus is a fraction: 0.25 shows "+25%" in green, while -0.1 shows "-10%" in red, with
        // the minus sign coming from the number itself.
        if(expBonus > 0){
          skillExpRateNumberText.text = "+" + (expBonus*100).ToString("0") + "%";
          skillExpRateNumberText.color = Color.green;
          skillExpRateTitleText.color = Color.green;
        }
        else if(expBonus < 0){
          skillExpRateNumberText.text = (expBonus*100).ToString("0") + "%";
          skillExpRateNumberText.color = Color.red;
          skillExpRateTitleText.color = Color.red;
        }
        else{
          skillExpRateNumberText.text = "0%";
          skillExpRateNumberText.color = Color.white;
          skillExpRateTitleText.color = Color.white;
        }


        // At or above the maximum level the bar is drawn full in the maxed colour, whatever the
        // exp.
        if(currentSkillLevel >= skillInfo.maxLevel)
        {
            skillExpBar.fillAmount = 1;
            skillExpBar.color = maxedBarColor;
        }
        else
        {
            skillExpBar.color = defaultBarColor;
        }
    }
    /// <summary>
    /// Hides the exp-rate texts so the level-up count takes their place until the next
    /// UpdateSkillInfo; zero or fewer gains show an empty label.
    /// </summary>
    public void ShowLevelUps(int levelUps){

      this.levelUpsText.gameObject.SetActive(true);
      this.skillExpRateNumberText.gameObject.SetActive(false);
      this.skillExpRateTitleText.gameObject.SetActive(false);
      if(levelUps <= 0){
        this.levelUpsText.text = "";
      }
      else{
        this.levelUpsText.text = string.Format("+{0}", levelUps);
      }
    }

    public void SetAsDeselected()
    {
        SetColor(Singleton<MenuManager>.Instance.buttonBlueColor);
    }
    public void SetAsSelected()
    {
        SetColor(Singleton<MenuManager>.Instance.buttonYellowColor);
    }
    public void SetAsSubSelected()
    {
        SetColor(Singleton<MenuManager>.Instance.buttonGreenColor);
    }
    private void SetColor(Color color)
    {
        buttonImage.color = color;
        // Tints both the background and the icon.
        skillIconImage.color = color;
    }

    public SkillInfo GetSkillOnButton()
    {
        return skillInfo;
    }
    public void ButtonPress()
    {
        // The highlight shows at once; the menu's redraw then resets all rows and highlights this
        // one again.
        SetAsSelected();
        Singleton<MenuManager>.Instance.skillTrainingMenu.SelectSkillToTrain(skillInfo);
    }
    public void ButtonOver()
    {

    }
    public void ButtonExit()

    {
    }
}
