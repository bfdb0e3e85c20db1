/*
 * Shows one perk's icon on a character card; TurnOn stores the perk and character that hovering
 * later passes to the tooltip menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCardPerkIcon : MonoBehaviour
{
    public void TurnOn(PerkInfo perk, Character character)
    {
        base.gameObject.SetActive(true);
        this.character = character;
        this.perk = perk;
        this.statusEffectIcon.sprite = perk.perkIcon;
    }

    public void TurnOff()
    {
        base.gameObject.SetActive(false);
    }

    public void OnButtonOver()
    {
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();
        // The perk stays null until TurnOn runs, so hovering first only plays the sound.
        if (this.perk != null)
        {
            Singleton<TooltipMenu>.Instance.DisplayPerkTooltip(this.perk.perkID, this.character, false);
        }
    }

    public void OnButtonExit()
    {
        // Clears all tooltips.
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }

    public Image statusEffectIcon;

    private PerkInfo perk;

    private Character character;
}
