/*
 * Shows one tavern character for hire on a button, or an empty slot that cannot be pressed.
 * UpdateButton fills in the face, name, level, hire cost and best-skill icons, then tints the
 * button by whether the player can afford the character. SetButtonAsEmpty clears all of that.
 * GetCost and HireCharacter read the stored character, so they only work after UpdateButton.
 * ButtonPress checks the flag and opens the description menu with this button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TavernMenuButton : MonoBehaviour
{
    public Button button;

    public Image buttonImage;

    public Image characterRaceIcon;

    public CharacterFaceDisplay characterFaceDisplay;

    public TextMeshProUGUI characterNameText;

    public TextMeshProUGUI levelText;

    public TextMeshProUGUI costText;

    public List<Image> bestSkillIcons;

    public int tableNumber;

    public float levelScale;

    private TavernCharacter tavernCharacterOnButton;

    /// <summary>
    /// Set by UpdateButton and cleared by SetButtonAsEmpty; ButtonPress shows a description only
    /// while it is true.
    /// </summary>
    private bool isCharacterOnButton;

    public void UpdateButton(TavernCharacter tavernCharacter)
    {
        tavernCharacterOnButton = tavernCharacter;
        isCharacterOnButton = true;
        characterRaceIcon.gameObject.SetActive(value: true);
        characterFaceDisplay.GetCharactersFace(tavernCharacter.character);
        characterNameText.text = tavernCharacter.character.characterName;
        levelText.text = "Lv " + tavernCharacter.character.GetSkillLevel("level").ToString("0");
        costText.text = GetCost().ToString("0") + " Dr";

        // Slot i takes sprite i, so the returned list needs at least as many entries as
        // bestSkillIcons has slots.
        List<Sprite> bestSkillIconList = tavernCharacter.character.GetBestSkillIcons();
        for (int i = 0; i < bestSkillIcons.Count; i++)
        {
            bestSkillIcons[i].gameObject.SetActive(value: true);
            bestSkillIcons[i].sprite = bestSkillIconList[i];
        }
        button.interactable = true;
        buttonImage.enabled = true;
        // Blue when the player holds at least the hire cost and red otherwise; an equal amount
        // counts as affordable.
        buttonImage.color = (Singleton<SaveFile>.Instance.inventory.GetCurrencyAmount() >= GetCost()) ? Singleton<MenuManager>.Instance.buttonBlueColor : Singleton<MenuManager>.Instance.buttonRedColor;
    }

    public Character GetCharacterOnButton()
    {
        return tavernCharacterOnButton.character;
    }

    public void SetButtonAsEmpty()
    {
        isCharacterOnButton = false;
        tavernCharacterOnButton = null;
        characterRaceIcon.gameObject.SetActive(value: false);
        characterNameText.text = "";
        levelText.text = "";
        costText.text = "";
        for (int i = 0; i < bestSkillIcons.Count; i++)
        {
            bestSkillIcons[i].gameObject.SetActive(value: false);
        }
        button.interactable = false;
        buttonImage.enabled = false;
        buttonImage.color = Singleton<MenuManager>.Instance.buttonBlueColor;
    }

    /// <summary>
    /// Cost is the level times 100, reduced by the guild hire-price bonus and rounded; for example,
    /// level 5 with a 0.2 bonus gives 5 * 100 * 0.8 = 400.
    /// </summary>
    public int GetCost()
    {
        return Mathf.RoundToInt((float)tavernCharacterOnButton.character.GetSkillLevel("level") * 100f * (1f - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("hireprice")));
    }

    public void HireCharacter()
    {
        Singleton<AudioManager>.Instance.PlaySound("buy", 1f);
        Singleton<MenuManager>.Instance.tavernMenu.HireCharacter(tavernCharacterOnButton);

    }

    public void ButtonPress()
    {
        if (isCharacterOnButton)
        {
            Singleton<MenuManager>.Instance.descriptionMenu.DisplayCharacterDescription(this);
        }
    }
}
