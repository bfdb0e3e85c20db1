/*
 * Shows a character's equipped perks on the card's row of perk icons. StartUp turns every icon off
 * first, then lights icon i for perk slot i. Slots marked "none" are skipped, and so are perk
 * slots beyond the number of icons. Each lit icon gets the perk from the skill database along with
 * the character.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterCardPerks : MonoBehaviour
{
    public List<CharacterCardPerkIcon> characterCardPerkIcons;

    private Character character;

    public void StartUp(Character character)
    {
        this.gameObject.SetActive(true);
        this.character = character;

        foreach(CharacterCardPerkIcon c in characterCardPerkIcons) {
            c.TurnOff();
        }

        if(character.equippedPerkIDs.Count <= 0) {
            return;
        }

        for (int i = 0; i < character.equippedPerkIDs.Count; i++) {
            if(i >= characterCardPerkIcons.Count) {
                continue;
            }
            
            if(character.equippedPerkIDs[i] == "none") {
                continue;
            }
            
            characterCardPerkIcons[i].TurnOn(Singleton<SkillDatabase>.Instance.GetPerk(character.equippedPerkIDs[i]), character);
        }
    }
}
