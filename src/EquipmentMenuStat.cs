/*
 * Fills one stat row with a name, an amount text and an experience-bar fill, appending the stat
 * database's capped indicator when the stat is capped. DisplayAsUniqueEffect reuses the row for a
 * sentence, with the name and bar cleared.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EquipmentMenuStat : MonoBehaviour
{
    public TextMeshProUGUI statNameText;
    public TextMeshProUGUI statAmountText;
    public Image expBar;

    public void UpdateStat (string statName, string statAmountString, float expBarFillAmount, bool iscapped)
    {
        statNameText.text = statName;
        statAmountText.text = statAmountString;
        expBar.fillAmount = expBarFillAmount;

        if (iscapped)
        {
            statAmountText.text += Singleton<StatDatabase>.Instance.CappedStatIndicator;
        }
    }

    public void DisplayAsUniqueEffect (string sentence)
    {
        SetAsEmpty();
        statAmountText.text = sentence;
    }

    public void SetAsEmpty()
    {
        statNameText.text = "";
        statAmountText.text = "";
        expBar.fillAmount = 0;
    }
}
