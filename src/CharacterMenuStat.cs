/*
 * Shows one stat's name and amount in the character menu and marks values that sit at the stat's
 * cap. UpdateStat stores the StatInfo for ButtonPress to pass to the description menu, while
 * SetAsEmpty clears it and hides the row.
 */
using UnityEngine;
using TMPro;

public class CharacterMenuStat : MonoBehaviour
{
    [Space]
    public Color NormalColor = Color.white;

    public Color CappedColor = Color.white;

    public TextMeshProUGUI statNameText;
    public TextMeshProUGUI statAmountText;

    StatInfo statInfo;

    public void UpdateStat(StatInfo statInfo, float statAmount, string statAmountString)
    {
        // The row is switched back on here because SetAsEmpty hides it.
        gameObject.SetActive(true);

        this.statInfo = statInfo;

        statNameText.text = statInfo.GetName();

        string statAmountValue = statAmountString;
        Color statAmountColor = NormalColor;

        //check stat caps
        if (Singleton<StatDatabase>.Instance.ShouldShowCap(statInfo) &&
            !Mathf.Approximately(statInfo.maxAmount, 0) &&
            Mathf.Approximately(statAmount, statInfo.maxAmount))
        {
            // The cap marker and CappedColor are used only when StatDatabase allows showing the
            // cap, maxAmount is non-zero and the amount is approximately equal to it; a stat with
            // a max of 100 at 100 gets the marker, at 99 it does not.
            statAmountValue += Singleton<StatDatabase>.Instance.CappedStatIndicator;
            statAmountColor = CappedColor;
        }

        statAmountText.text = statAmountValue;
        statAmountText.color = statAmountColor;
    }

    public void SetAsEmpty()
    {
        // After this ButtonPress hands a null StatInfo to the description menu until UpdateStat
        // runs again.
        statInfo = null;
        gameObject.SetActive(false);
    }

    public void ButtonPress()
    {
        Singleton<MenuManager>.Instance.descriptionMenu.DisplayStatDescription(statInfo);
    }
}
