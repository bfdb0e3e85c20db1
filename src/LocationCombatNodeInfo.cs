/*
 * Defines a combat location node asset with a pool of possible encounters. Each entry gives a
 * character name, race, favored skills, equipment tier and level range, and GetCombatEncounter
 * draws entries from the pool at random.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LocationCombatNodeInfo", menuName = "ScriptableObjects/LocationCombatNodeInfo")]
public class LocationCombatNodeInfo : LocationNodeInfo
{
    public List<PossibleCombatEncounter> possibleCombatEncounters;

    public List<Character> GetCombatEncounter()
    {
        List<Character> characters = new List<Character>();

        // Integer Random.Range excludes its upper bound, so this gives 1 or 2.
        int numOfCharacters = Random.Range(1, 3);

        for (int i = numOfCharacters; i > 0; i--)
        {
            PossibleCombatEncounter possibleEncounter = possibleCombatEncounters[Random.Range(0, possibleCombatEncounters.Count)];

            // Both components are cut to ints and the upper bound is excluded, so a range of (3,
            // 6) gives 3, 4 or 5.
            int level = Random.Range((int)possibleEncounter.levelRange.x, (int)possibleEncounter.levelRange.y);
        }

        return characters;
    }
}

[System.Serializable]
public class PossibleCombatEncounter
{
    public string characterName;
    public RaceInfo raceInfo;
    public List<SkillInfo> favoredSkills;
    public int equipmentTier;
    public Vector2 levelRange;
}
