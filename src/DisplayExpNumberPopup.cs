/*
 * Shows text such as "+12 Sense EXP" for a skill gain and destroys its own GameObject when
 * DestroyDisplay is called.
 */
using UnityEngine;
using TMPro;

public class DisplayExpNumberPopup : MonoBehaviour
{
    public TextMeshProUGUI expText;

    public void InitializeDisplayNumber(int amount, string skillName)
    {
        expText.text = "+" + amount.ToString("0") + " " + skillName + " EXP";
    }

    public void DestroyDisplay()
    {
        Destroy(gameObject);
    }


}
