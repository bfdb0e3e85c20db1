/*
 * Shows none, the single or the double plus marker for the three listed plus types; any other
 * value leaves both markers as they were.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityPlusDisplay : MonoBehaviour
{
    public GameObject plus;
    public GameObject plusplus;

    public void UpdateDisplay(AbilityInfo ability)
    {
        switch (ability.plusType)
        {
            case PlusType.None:
                plus.SetActive(false);
                plusplus.SetActive(false);
                break;
            case PlusType.Plus:
                plus.SetActive(true);
                plusplus.SetActive(false);
                break;
            case PlusType.PlusPlus:
                plus.SetActive(false);
                plusplus.SetActive(true);
                break;
        }
    }
}
