/*
 * Shows the god ability equipped in the save file, with its icon, god face and name, and shows its
 * tooltip on hover.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GodAbilityChosenPanel : MonoBehaviour
{
    public Image godAbilityIconImage;
    public Image godFaceIconImage;
    public TextMeshProUGUI godAbilityNameText;
    public void UpdatePanel()
    {
        // The string "none" means no ability is equipped; the panel hides and skips the lookup.
        if (Singleton<SaveFile>.Instance.godAbilityEquipped == "none")
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        var ability = Singleton<GodsManager>.Instance.GetGodAbilityInfo(Singleton<SaveFile>.Instance.godAbilityEquipped);
        godAbilityIconImage.sprite = ability.abilityIcon;
        godFaceIconImage.sprite = ability.god.iconLong;
        godFaceIconImage.color = ability.god.mainColor;
        godAbilityNameText.text = ability.GetName();
    }
    public void OnButtonOver()
    {
        // The ability is looked up again from the save file on each hover, so the tooltip matches
        // the current choice.
        Singleton<TooltipMenu>.Instance.DisplayGodAbilityTooltip(Singleton<GodsManager>.Instance.GetGodAbilityInfo(Singleton<SaveFile>.Instance.godAbilityEquipped));
    }
    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
}
