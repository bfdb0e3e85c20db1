/*
 * Creates player characters and monsters and holds the databases for races, monsters, starting
 * titles and customisation colours. CreateCharacter names the character, sets its overall level
 * and, for levels above 1, spends ten points per level on random skills, weighted toward eight
 * randomly chosen special skills. Lookup methods search the databases in order and return the
 * first match or null. ID helpers scan the save file's roster to find a free character ID or a
 * duplicate. The survival experience scale reads a curve using how far a character's level trails
 * the party's highest level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Used to create new characters, contains the databases for races (also used for monsters) and starting titles

public class CharacterMaker : Singleton<CharacterMaker>
{
    public List<TitleInfo> characterStartingTitlesDatabase;

    public List<RaceInfo> characterRaceDatabase;

    public List<MonsterInfo> monsterRaceDatabase;

    public List<Color> customizationColorDatabase;

    /// <summary>
    /// Evaluated at the level gap between a character and the highest party level; see
    /// GetSurvivalEXPScale.
    /// </summary>
    public AnimationCurve powerLevelingScale;

    [Space]
    public int MaxLevel = 1000000;
    
    public Character CreateCharacter(string characterName, RaceInfo race, int level)
    {
        Character character = new Character()
        {
            characterName = characterName,
            characterRaceID = race.GetID()
        };

        // The overall level is set after SetUpCharacter(0), so the requested level takes the place
        // of whatever set-up assigned.
        character.SetUpCharacter(0);
        character.SetSkillLevel("level", level);

        // At level 1 or below no skill points are handed out, so skills keep their set-up levels.
        if(level > 1)
        {
            // Ten points per level, so a level 5 character receives 50 random skill increases.
            int skillPoints = level * 10;

            List<SkillInfo> specialSkills = new List<SkillInfo>();

            // The overall "level" skill is left out, so random points never raise the character
            // level itself.
            List<SkillInfo> filteredSkillList = new List<SkillInfo>();
            foreach(SkillInfo skill in Singleton<SkillDatabase>.Instance.skillDatabaseList)
            {
                if(skill.skillID != "level")
                {
                    filteredSkillList.Add(skill);
                }
            }

            //Assign 8 special skills
            for (int i = 0; i < 8; i++)
            {
                // Picks are made with replacement, so the same skill can appear more than once and
                // there may be fewer than eight distinct special skills.
                specialSkills.Add(filteredSkillList[UnityEngine.Random.Range(0, filteredSkillList.Count)]);
            }

            // The loop runs until every point is spent; a pick already at its maxLevel spends
            // nothing and the loop simply draws again.
            while(skillPoints > 0)
            {
                SkillInfo skillToTrain = filteredSkillList[UnityEngine.Random.Range(0, filteredSkillList.Count)];

                //50% chance to target a special skill - increasing it's odds since there are more generic skill choices
                if(UnityEngine.Random.value <= 0.5f)
                {
                    // Each draw lands on a special skill with chance 0.5 plus 0.5 × (special picks
                    // ÷ filtered count); with 8 picks among 40 skills that is 0.5 + 0.5 × 0.2 =
                    // 0.6.
                    skillToTrain = specialSkills[UnityEngine.Random.Range(0, specialSkills.Count)];
                }

                if(character.GetSkillLevel(skillToTrain.skillID, false) < skillToTrain.maxLevel)
                {
                    character.SetSkillLevel(skillToTrain.skillID, character.GetSkillLevel(skillToTrain.skillID, false) + 1);
                    skillPoints--;
                }

            }
        }

        // Stats are rebuilt only after all skill levels are final, so they reflect the spent
        // points.
        character.UpdateStats();

        return character;
    }

    public Character CreateRandomCharacter(int level)
    {
        // Only the playable race database is drawn from, never the monster one.
        RaceInfo race = characterRaceDatabase[UnityEngine.Random.Range(0, characterRaceDatabase.Count)];

        string generatedName = race.GetRandomName();

        return CreateCharacter(generatedName, race, level);
    }

    //Used for monster encounters
    public Character CreateMonster(RaceInfo race, int levelOverride = 0)
    {
        Character monster = new Character()
        {
            characterName = race.GetName(),
            characterRaceID = race.GetID(),
            characterType = CharacterType.Monster
        };

        // levelOverride goes straight to SetUpCharacter; no skill points are spent for monsters.
        monster.SetUpCharacter(levelOverride);

        return monster;
    }

    /// <summary>
    /// Playable races are searched before monster races, so a shared ID resolves to the playable
    /// race. An unknown ID returns null.
    /// </summary>
    public RaceInfo GetRace(string raceID)
    {
        foreach(RaceInfo race in characterRaceDatabase)
        {
            if(race.GetID() == raceID)
            {
                return race;
            }
        }

        foreach(RaceInfo race in monsterRaceDatabase)
        {
            if(race.GetID() == raceID)
            {
                return race;
            }
        }

        return null;
    }

    public MonsterInfo GetMonsterRace(string monsterID)
    {
        foreach (MonsterInfo monsterInfo in monsterRaceDatabase)
        {
            if (monsterInfo.GetID() == monsterID)
            {
                return monsterInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// Titles are matched by their object name, not by an ID; null when nothing matches.
    /// </summary>
    public TitleInfo GetBackground(string backgroundName)
    {
        foreach(TitleInfo title in characterStartingTitlesDatabase)
        {
            if(title.name == backgroundName)
            {
                return title;
            }
        }

        return null;
    }

    public int AssignCharacterID()
    {
        int charID = FindUnusedCharacterID();

        Debug.Log("ID CREATED: " + charID);

        return charID;
    }

    /// <summary>
    /// Returns the smallest ID from 1 upward that no roster character holds; with IDs 1, 2 and 4
    /// taken the result is 3. Each candidate rescans the whole roster.
    /// </summary>
    public int FindUnusedCharacterID()
    {
        int charID = 0;
        bool foundID = false;
        while (foundID == false)
        {
            charID++;

            foundID = true;
            foreach (Character character in Singleton<SaveFile>.Instance.characterRoster)
            {
                if (character.characterID == charID)
                {
                    foundID = false;
                }
            }
        }
        return charID;
    }

    public bool AnotherCharacterSharesID(int idToCheck)
    {
        return GetCharacterThatSharesID(idToCheck) != null;

    }

    /// <summary>
    /// Returns the second roster character found holding the ID, so one holder alone gives null and
    /// AnotherCharacterSharesID reports false.
    /// </summary>
    public Character GetCharacterThatSharesID(int idToCheck)
    { 
        int totalCharactersWithID = 0;

        foreach (Character character in Singleton<SaveFile>.Instance.characterRoster)
        {
            if (character.characterID == idToCheck)
            {
                totalCharactersWithID++;

                if(totalCharactersWithID > 1)
                {
                    return character;
                }
            }
        }

        return null;
    }

    public Color GetRandomColorFromDatabase()
    {
        return customizationColorDatabase[UnityEngine.Random.Range(0, customizationColorDatabase.Count)];
    }

    public float GetSurvivalEXPScale(CharacterCard character, List<CharacterCard> party)
    {
        // Starts at 1 so an empty party, or one with no existing characters, compares against
        // level 1.
        int highestLevelInParty = 1;

        foreach(CharacterCard member in party)
        {
            if (member.DoesCharacterExist())
            {
                int memberLevel = member.GetCharacterOnCard().GetSkillLevel("level", false);
                if (memberLevel > highestLevelInParty)
                {
                    highestLevelInParty = memberLevel;
                }
            }
        }

        return GetSurvivalEXPScale(character, highestLevelInParty);
    }

    public float GetSurvivalEXPScale(CharacterCard character, int highestlevel)
    {
        int currentCharacterLevel = character.GetCharacterOnCard().GetSkillLevel("level", false);
        // With a party high of 20 and a character at 15 the curve is read at 5; a character above
        // the given level gives a negative gap.
        int levelDifference = highestlevel - currentCharacterLevel;

        return powerLevelingScale.Evaluate(levelDifference);
    }
}
