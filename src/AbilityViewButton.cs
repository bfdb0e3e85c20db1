/*
 * A read-only button that shows an ability for a given character, or a greyed unknown placeholder.
 * Pressing it opens the ability's description and hovering shows a tooltip, both for the stored
 * character. Unknown entries ignore presses and hovers, and tooltips can be turned off per fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AbilityViewButton : MonoBehaviour
{
    public Image abilityIcon;
    public Image buttonImage;
    public AbilityPlusDisplay abilityPlusDisplay;
    public TextMeshProUGUI abilityNameText;

    public Sprite unknownSpriteIcon;

    private AbilityInfo abilityOnButton;
    private Character characterOnButton;

    private bool unknownAbility;
    private bool allowTooltips;

    public void UpdateButton(AbilityInfo ability, Character character, bool allowTooltips)
    {
        // The button is cleared before the new ability and character are stored, so nothing from a
        // previous fill carries over.
        ClearButton();

        abilityOnButton = ability;

        characterOnButton = character;

        this.allowTooltips = allowTooltips;

        // Reset so a button reused after SetAsUnknown responds to presses and hovers again.
        unknownAbility = false;

        gameObject.SetActive(true);

        abilityIcon.sprite = abilityOnButton.abilityIcon;
        abilityPlusDisplay.UpdateDisplay(abilityOnButton);

        if (abilityOnButton.basicWeaponAttack)
        {
            abilityIcon.sprite = character.GetWeaponIcon();
            abilityNameText.text = character.GetWeaponAbility().GetName();
        }
        else
        {
            abilityNameText.text = abilityOnButton.GetName();
        }

        buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
    }

    public void SetAsUnknown()
    {
        gameObject.SetActive(true);
        unknownAbility = true;

        // ClearButton also drops any stored ability and character, so an unknown entry carries
        // neither.
        ClearButton();

        abilityIcon.sprite = unknownSpriteIcon;
        abilityNameText.text = "?????????????????";

        buttonImage.color = Singleton<MenuManager>.Instance.buttonGreyColor;
    }

    private void ClearButton()
    {
        abilityNameText.text = "";
        abilityOnButton = null;
        characterOnButton = null;
    }

    public void TurnOffButton()
    {
        ClearButton();
        gameObject.SetActive(false);
    }

    public void ButtonPress()
    {
        // Unknown entries never open a description.
        if (unknownAbility)
            return;

        Singleton<MenuManager>.Instance.descriptionMenu.DisplayAbilityDescription(abilityOnButton, characterOnButton);
        // The tooltip is closed so it doesn't stay over the description that opens.
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }

    private bool IsAbilityOnButton()
    {
        return abilityOnButton != null;
    }

    #region Tooltips And Mouse Over Events
    public void OnButtonOver()
    {
        if (unknownAbility)
            return;

        // With tooltips disabled the hover does nothing at all, including the sound.
        if (!allowTooltips)
            return;

        Singleton<AudioManager>.Instance.PlayButtonSelectSound();

        if (IsAbilityOnButton())
        {
            Singleton<TooltipMenu>.Instance.DisplayAbilityTooltip(abilityOnButton, characterOnButton);
        }
    }

    public void OnButtonExit()
    {
        Singleton<TooltipMenu>.Instance.TurnOffTooltips();
    }
    #endregion
}
