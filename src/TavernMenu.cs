/*
 * Runs the tavern screen. It generates one random recruit per table unlocked by the tavern's
 * level, scaled to the highest-level character in the roster. Unhired recruits are shown on
 * buttons, and a hired one moves into the roster. GenerateCharacters must run before UpdateMenu,
 * which reads its list, and ShuffleCharacters regenerates every recruit.
 */
using System.Collections.Generic;
using UnityEngine;

public class TavernMenu : MainMenu
{

    public List<TavernMenuButton> tavernMenuButtons;
    public List<GameObject> tavernTables;

    public AudioSource tavernBackgroundLoop;
    public override void TurnOnMenu()
    {
        base.TurnOnMenu();
        gameObject.SetActive(true);
        UpdateMenu();

        // Playback follows the sound-effect option, while its volume follows the music volume
        // option.
        if (SaveFile.Instance.soundEffectAudioOption)
        {
            tavernBackgroundLoop.Play();
            tavernBackgroundLoop.volume = 0.25f * (SaveFile.Instance.musicVolumeOption / 100);
        }
        else
        {
            tavernBackgroundLoop.Stop();
        }

        TutorialManager.Instance.StartTutorial("tut4tavern");
    }

    List<TavernCharacter> charactersInTavern;


    public void TurnOffMenu()
    {
        gameObject.SetActive(false);
    }

    public void GenerateCharacters()
    {
        charactersInTavern = new List<TavernCharacter>();
        charactersInTavern.Clear();

        // Finds the highest-level roster member, so the roster must hold at least one character.
        Character playerLevel = SaveFile.Instance.characterRoster[0];
        foreach (Character c in SaveFile.Instance.characterRoster)
        {
            if (c.GetSkillLevel("level", false) > playerLevel.GetSkillLevel("level", false))
            {
                playerLevel = c;
            }
        }

        float maxLevelConst = 1000;

        int level = playerLevel.GetSkillLevel("level", false);
        level = Mathf.Clamp(level, 1, (int)maxLevelConst);

        // The tavern's location level is the number of tables in use.
        int maxTables = TownManager.Instance.GetLevelOfLocation("tavern");

        for (int i = 0; i < tavernMenuButtons.Count; i++)
        {
            if (tavernMenuButtons[i].tableNumber <= maxTables)
            {
                float levelScale = tavernMenuButtons[i].levelScale;

                // Each button's levelScale sets its recruit's level relative to the top level. At
                // level 40, a scale of 0.75 gives 30. The clamp keeps results between 1 and 40, so
                // a scale above 1 still gives 40.
                float newLevel = level * levelScale;

                newLevel = Mathf.RoundToInt(newLevel);

                newLevel = Mathf.Clamp(newLevel, 1, level);

                Character newCharacter = CharacterMaker.Instance.CreateRandomCharacter((int)newLevel);

                newCharacter.CreateRandomFace();

                TavernCharacter newTavernCharacter = new TavernCharacter();

                newTavernCharacter.character = newCharacter;
                newTavernCharacter.hired = false;

                charactersInTavern.Add(newTavernCharacter);
            }
        }

    }

    public void UpdateMenu()
    {
        int maxTables = TownManager.Instance.GetLevelOfLocation("tavern");

        foreach (GameObject t in tavernTables)
        {
            t.SetActive(false);
        }

        // tavernTables must hold at least as many entries as the tavern's level.
        for (int i = 0; i < maxTables; i++)
        {
            tavernTables[i].SetActive(true);
        }

        foreach (TavernMenuButton button in tavernMenuButtons)
        {
            button.SetButtonAsEmpty();
        }

        for (int i = 0; i < charactersInTavern.Count; i++)
        {
            if (tavernMenuButtons[i].tableNumber <= maxTables)
            {
                // Hired recruits stay in the list, but their button stays empty.
                if (!charactersInTavern[i].hired)
                {
                    tavernMenuButtons[i].UpdateButton(charactersInTavern[i]);
                }
            }
        }
    }

    public void HireCharacter(TavernCharacter characterToHire)
    {
        characterToHire.hired = true;
        characterToHire.character.SetLifeToFull();
        characterToHire.character.SetBarrierToFull();

        // The recruit becomes an ally with a fresh ID before joining the roster.
        characterToHire.character.characterType = CharacterType.Ally;
        characterToHire.character.characterID = CharacterMaker.Instance.AssignCharacterID();

        characterToHire.character.ApplyStartingStuff();

        SaveFile.Instance.characterRoster.Add(characterToHire.character);

        AchievementManager.Instance.CompleteAchievement("YoureIn");

        UpdateMenu();
    }

    public void ShuffleCharacters()
    {
        AudioManager.Instance.PlaySound("diceroll", 1f);
        // All recruits are replaced, including any not yet hired.
        GenerateCharacters();
        UpdateMenu();
    }
}

/// <summary>
/// Pairs a generated recruit with whether it has been hired from the current list.
/// </summary>
public class TavernCharacter
{
    public Character character;
    public bool hired;


}
