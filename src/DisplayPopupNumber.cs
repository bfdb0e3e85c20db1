/*
 * Lays out a floating combat number one character per slot, where numberParents and numberTexts
 * are parallel lists with one glyph each. InitializeDisplayNumber picks a colour from the display
 * type and clears every slot. It then either spells a four-letter word for Miss, Kill or Fail, or
 * writes the clamped amount digit by digit. Amounts of seven to nine digits are shortened to
 * millions with one decimal digit and a rich-text M suffix. DestroyDisplay passes the object to
 * EffectsParentManager instead of calling Destroy itself.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

public class DisplayPopupNumber : MonoBehaviour
{
    public List<GameObject> numberParents;
    public List<TextMeshProUGUI> numberTexts;
    public GameObject extraCharacterFrontParent;
    public TextMeshProUGUI extraCharacterFrontText;

    /// <summary>
    /// TextMeshPro rich-text suffix for millions: a smaller M in grey, or in orange for crits.
    /// </summary>
    private string millionSymbol = "<size=30><color=grey>M</color></size>";
    private string millionSymbolCrit = "<size=30><color=orange>M</color></size>";

    public void InitializeDisplayNumber(int amount, DisplayNumberType displayType)
    {
        // Hidden by default and shown only for the two restore types, whose front character sits
        // in its own slot.
        extraCharacterFrontParent.SetActive(false);
        // Clamping keeps the string between one and nine digits, so every length has a case below;
        // negative input shows as 0.
        amount = Mathf.Clamp(amount, 0, 999999999);

        // Types without a case below stay white.
        Color color = Color.white;
        switch (displayType)
        {
            case DisplayNumberType.Crit:
                color = Color.yellow;
                break;
            case DisplayNumberType.RestoreLife:
                color = new Color(1f, 0, 0.65f, 1);
                extraCharacterFrontParent.SetActive(true);
                break;
            case DisplayNumberType.RestoreBarrier:
                color = Color.cyan;
                extraCharacterFrontParent.SetActive(true);
                break;
            case DisplayNumberType.Poison:
                color = Color.green;
                break;
            case DisplayNumberType.Burn:
                color = Color.red;
                break;
            case DisplayNumberType.Miss:
                color = new Color(0.6f, 0.6f, 0.6f, 1);
                break;
            case DisplayNumberType.Kill:
                color = Color.red;
                break;
            case DisplayNumberType.Fail:
                color = new Color(0.65f, 0.0f, 1f, 1);
                break;
        }
        foreach (TextMeshProUGUI number in numberTexts)
        {
            number.color = color;
        }
        extraCharacterFrontText.color = color;

        // Both lists are indexed together, so numberTexts needs at least as many entries as
        // numberParents; clearing every slot first means no slot keeps text from before this call.
        for (int i = 0; i < numberParents.Count; i++)
        {
            numberParents[i].SetActive(false);
            numberTexts[i].text = "";
        }
        // Word types return before the amount is read, so their amount has no effect on the
        // display.
        if (displayType == DisplayNumberType.Miss)
        {
            numberParents[0].SetActive(true);
            numberParents[1].SetActive(true);
            numberParents[2].SetActive(true);
            numberParents[3].SetActive(true);

            numberTexts[0].text = "M";
            numberTexts[1].text = "I";
            numberTexts[2].text = "S";
            numberTexts[3].text = "S";
            return;
        }
        if (displayType == DisplayNumberType.Kill)
        {
            numberParents[0].SetActive(true);
            numberParents[1].SetActive(true);
            numberParents[2].SetActive(true);
            numberParents[3].SetActive(true);

            numberTexts[0].text = "K";
            numberTexts[1].text = "I";
            numberTexts[2].text = "L";
            numberTexts[3].text = "L";
            return;
        }
        if (displayType == DisplayNumberType.Fail)
        {
            numberParents[0].SetActive(true);
            numberParents[1].SetActive(true);
            numberParents[2].SetActive(true);
            numberParents[3].SetActive(true);

            numberTexts[0].text = "F";
            numberTexts[1].text = "A";
            numberTexts[2].text = "I";
            numberTexts[3].text = "L";
            return;
        }
        // The switch needs at least six slots, because lengths six and nine both use index 5.
        string amountString = amount.ToString("0");
        switch (amountString.Length)
        {
            case 1:
                numberParents[0].SetActive(true);

                numberTexts[0].text = amountString [0].ToString();
                break;
            case 2:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                break;
            case 3:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = amountString[2].ToString();
                break;
            case 4:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = amountString[2].ToString();
                numberTexts[3].text = amountString[3].ToString();
                break;
            case 5:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);
                numberParents[4].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = amountString[2].ToString();
                numberTexts[3].text = amountString[3].ToString();
                numberTexts[4].text = amountString[4].ToString();
                break;
            case 6:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);
                numberParents[4].SetActive(true);
                numberParents[5].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = amountString[2].ToString();
                numberTexts[3].text = amountString[3].ToString();
                numberTexts[4].text = amountString[4].ToString();
                numberTexts[5].text = amountString[5].ToString();
                break;
            // Seven digits show as millions with one decimal digit, truncated rather than rounded:
            // 1234567 becomes 1.2M across four slots.
            case 7:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = ".";
                numberTexts[2].text = amountString[1].ToString();
                numberTexts[3].text = GetMillionSymbolString(displayType);
                break;
            // Eight digits: 12345678 becomes 12.3M across five slots.
            case 8:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);
                numberParents[4].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = ".";
                numberTexts[3].text = amountString[2].ToString();
                numberTexts[4].text = GetMillionSymbolString(displayType);
                break; 
            // Nine digits: 123456789 becomes 123.4M across six slots; this is the largest case
            // because of the clamp, so 999999999 shows as 999.9M.
            case 9:
                numberParents[0].SetActive(true);
                numberParents[1].SetActive(true);
                numberParents[2].SetActive(true);
                numberParents[3].SetActive(true);
                numberParents[4].SetActive(true);
                numberParents[5].SetActive(true);

                numberTexts[0].text = amountString[0].ToString();
                numberTexts[1].text = amountString[1].ToString();
                numberTexts[2].text = amountString[2].ToString();
                numberTexts[3].text = ".";
                numberTexts[4].text = amountString[3].ToString();
                numberTexts[5].text = GetMillionSymbolString(displayType);
                break;
        }
    }

    /// <summary>
    /// Only Crit uses the orange suffix; every other type gets the grey one.
    /// </summary>
    private string GetMillionSymbolString(DisplayNumberType displayType)
    {
        switch (displayType)
        {
            case DisplayNumberType.Crit:
                return millionSymbolCrit;
            default:
                return millionSymbol;
        }
    }
    public void DestroyDisplay()
    {
        EffectsParentManager.Instance.RemoveNumberEffect(this);
    }
}
