/*
 * Shows one ongoing expedition's party on a panel, or blanks the panel when given null. Parties of
 * more than three members use a separate boss layout with shortened names, while smaller parties
 * show level, expedition points and full name. Once the expedition has finished, the action button
 * turns green with a "welcome home" label; until then it shows the time left beside a cancel
 * button. The panel remembers its expedition so ButtonPress can collect a finished one and
 * ButtonCancel can open ExpeditionMenu's cancel panel for it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization.Scripts;
using TMPro;

public class ExpeditionPartyPanel : MonoBehaviour
{
    public List<CharacterFaceDisplay> faceDisplays;
    public List<CharacterFaceDisplay> faceDisplaysBoss;
    public List<TextMeshProUGUI> characterInfoTexts;
    public List<TextMeshProUGUI> characterInfoTextsBoss;
    public GameObject buttonObject;
    public Image buttonImage;
    public TextMeshProUGUI buttonText;
    public GameObject cancelButtonObject;

    /// <summary>
    /// Expedition currently displayed; null after a blank update, which makes ButtonPress do
    /// nothing.
    /// </summary>
    Expedition expeditionOnButton;

    public void UpdatePanel(Expedition expedition = null)
    {
        // Every face and text in both layouts is reset before anything is shown, so a panel that
        // switches layouts or goes blank keeps no old entries.
        for (int i = 0; i < faceDisplays.Count; i++)
        {
            faceDisplays[i].gameObject.SetActive(false);
            characterInfoTexts[i].text = "";
        }
        buttonObject.gameObject.SetActive(false);

        for (int i = 0; i < faceDisplaysBoss.Count; i++)
        {
            faceDisplaysBoss[i].gameObject.SetActive(false);
            characterInfoTextsBoss[i].text = "";
        }
        for (int i = 0; i < faceDisplays.Count; i++)
        {
            faceDisplays[i].gameObject.SetActive(false);
            characterInfoTexts[i].text = "";
        }
        cancelButtonObject.SetActive(false);

        // A null expedition leaves the panel fully hidden, which is how ExpeditionMenu clears
        // unused panels.
        if (expedition == null)
        {
            expeditionOnButton = null;
            return;
        }

        expeditionOnButton = expedition;

        //has boss
        if(expedition.partyCharacterIDs.Count > 3)
        {
            // A party of four or more is drawn in the boss layout; the boss lists need an entry
            // for every party slot.
            for (int i = 0; i < expedition.partyCharacterIDs.Count; i++)
            {
                Character character = Singleton<SaveFile>.Instance.GetCharacterInRoster(expedition.partyCharacterIDs[i]);
                if (character != null)
                {
                    faceDisplaysBoss[i].gameObject.SetActive(true);
                    faceDisplaysBoss[i].GetCharactersFace(character);
                    faceDisplaysBoss[i].SetFaceMask(true);
                    string name = character.GetName();
                    string smallName = name;
                    // Names longer than six characters are cut to their first six plus "..", e.g.
                    // "Alexandra" becomes "Alexan..".
                    if(name.Length > 6)
                    {
                        smallName = "";
                        for (int n = 0; n < 6; n++)
                        {
                            smallName += name[n].ToString();
                        }
                        smallName += "..";
                    }
                    characterInfoTextsBoss[i].text = "Lv " + character.GetSkillLevel("level").ToString("0") + "\n" + smallName;
                }
            }
        }
        //no boss
        else
        {
            for (int i = 0; i < expedition.partyCharacterIDs.Count; i++)
            {
                Character character = Singleton<SaveFile>.Instance.GetCharacterInRoster(expedition.partyCharacterIDs[i]);
                if (character != null)
                {
                    faceDisplays[i].gameObject.SetActive(true);
                    faceDisplays[i].GetCharactersFace(character);
                    characterInfoTexts[i].text = "Lv " + character.GetSkillLevel("level").ToString("0") + "\n";
                    // Ep value in purple at size 20, followed by the full name on the next line.
                    characterInfoTexts[i].text += "Ep <size=20><color=purple>" + character.GetTotalExpeditionPoints().ToString() + "</size></color>\n";
                    characterInfoTexts[i].text += character.GetName();
                }
            }
        }
      
       
        buttonObject.gameObject.SetActive(true);
        // Finished: green button with yellow text; unfinished: red button with white text.
        buttonImage.color = expedition.finished ? Color.green : Color.red;
        buttonText.color = expedition.finished ? Color.yellow : Color.white;
        if (expedition.finished)
        {
            buttonImage.gameObject.SetActive(true);
            cancelButtonObject.SetActive(false);
            buttonText.text = LocalizationManager.Localize("ExpeditionsMenuWelcomeThemHome");
        }
        else
        {
            // While the party is away the button image is hidden, leaving the cancel button and
            // the countdown.
            buttonImage.gameObject.SetActive(false);
            cancelButtonObject.SetActive(true);
            buttonText.text = LocalizationManager.Localize("ExpeditionsMenuPartyReturnsIn") + "\n" + Singleton<ExpeditionManager>.Instance.FullTimeLeftInExpedition(null, expedition.timeLeft);
        }
    }

    public void ButtonPress()
    {
        if (expeditionOnButton == null)
        {
            return;
        }

        // Unfinished expeditions ignore the press; only finished ones are converted back through
        // ExpeditionManager.
        if (expeditionOnButton.finished)
        {
            Singleton<ExpeditionManager>.Instance.ConvertExpeditionToDungeonData(expeditionOnButton);
        }
    }

    public void ButtonCancel()
    {
        // Opens ExpeditionMenu's cancel panel through MenuManager for this panel's expedition.
        Singleton<MenuManager>.Instance.expeditionMenu.TurnOnCancelExpeditionPanel(expeditionOnButton);
    }




    public void OnButtonPress()
    {
        Singleton<AudioManager>.Instance.PlayButtonPressSound();
    }
    public void OnButtonOver()
    {
        Singleton<AudioManager>.Instance.PlayButtonSelectSound();
    }
}
