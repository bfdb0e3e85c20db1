/*
 * Pops up a change in expedition points: the new total, the signed difference coloured and arrowed
 * by direction, and a restarted "start" animation; an unchanged value shows nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using TMPro;

public class ExpeditionPointsChangePanel : MonoBehaviour
{
    public GameObject parentMenu;
    public TextMeshProUGUI currentEPText;
    public TextMeshProUGUI differenceEPText;
    public GameObject positiveArrow;
    public GameObject negativeArrow;
    public Color positiveChangeColor;
    public Color negativeChangeColor;
    [Space]
    public Animator animator;

    public void Display(int beforeEP, int afterEP)
    {
        int difference = afterEP - beforeEP;
        // No change means no pop-up, and the parent keeps whatever state it had.
        if(difference == 0)
        {
            return;
        }

        parentMenu.SetActive(true);

        currentEPText.text = afterEP.ToString("0");
        // For 100 -> 120 the texts read "120" and "20"; for 120 -> 100 they read "100" and "-20"
        // with the negative arrow.
        differenceEPText.text = difference.ToString("0");
        bool isPositive = difference > 0;
        positiveArrow.SetActive(isPositive);
        negativeArrow.SetActive(!isPositive);
        differenceEPText.color = isPositive ? positiveChangeColor : negativeChangeColor;

        // Restarts the state from its beginning on layer 0 even if it is already playing.
        animator.Play("start", 0, 0f);
    }

    public void TurnOffDisplay()
    {
        parentMenu.SetActive(false);
    }
}
