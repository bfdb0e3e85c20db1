/*
 * Holds the quest catalogue and answers the menus' quest queries, while per-player quest state
 * lives in the SaveFile singleton: accepted IDs, completed IDs, a progress count per quest ID, and
 * the guild quest level and exp. InitializeQuestManager builds an ID lookup from the inspector
 * list, and the increment and lookup methods need it to have run first. Kill and dungeon events
 * raise progress on accepted quests. The requirement check decides what can be claimed, and
 * completion feeds guild exp, which can raise the guild rank one level at a time. Rank display
 * entries are looked up by the integer value of QuestRank.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;

public class QuestManager : Singleton<QuestManager>
{
    /// <summary>
    /// Inspector-filled catalogue; its order sets the scan order of the counting methods and of
    /// GetQuestWithMonster.
    /// </summary>
    public List<QuestInfo> questDatabaseList;
    /// <summary>
    /// Stays null until InitializeQuestManager runs, so GetQuestInfo and IncrementQuest must not be
    /// called before then.
    /// </summary>
    public Dictionary<string, QuestInfo> questDatabaseDictionary;

    /// <summary>
    /// One entry per quest rank, read by position using (int)QuestRank and by guildQuestLevel, so
    /// the list order must follow the enum's integer values.
    /// </summary>
    public List<QuestRankDisplay> questRankDisplays;

    /// <summary>
    /// Lets an early call from another script and the later Start call build the dictionary only
    /// once.
    /// </summary>
    private bool hasInitializedBefore = false;
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so every questID in questDatabaseList must be
    /// unique.
    /// </summary>
    public void InitializeQuestManager()
    {
        if (hasInitializedBefore == true)
        {
            return;
        }

        questDatabaseDictionary = new Dictionary<string, QuestInfo>();

        foreach (QuestInfo i in questDatabaseList)
        {
            questDatabaseDictionary.Add(i.questID, i);
        }

        hasInitializedBefore = true;
    }

    /// <summary>
    /// Unity calls this before the first frame; the guard turns it into a no-op if another script
    /// already initialized.
    /// </summary>
    private void Start()
    {
        InitializeQuestManager();
    }

    /// <summary>
    /// An unknown ID logs and returns null instead of throwing; RecalculateGuildQuestExp uses that
    /// null to skip completed IDs with no catalogue entry.
    /// </summary>
    public QuestInfo GetQuestInfo(string questID)
    {
        if (questDatabaseDictionary.ContainsKey(questID) == true)
        {
            return questDatabaseDictionary[questID];
        }

        else
        {
            Debug.Log("Quest " + questID + " does not exist");
            return null;
        }
    }

    /// <summary>
    /// A quest that was never incremented has no entry and reads as zero progress.
    /// </summary>
    public int GetProgressOfQuest(string questID)
    {
        int amount = 0;

        if (Singleton<SaveFile>.Instance.questProgress.ContainsKey(questID))
        {
            return Singleton<SaveFile>.Instance.questProgress[questID];
        }

        return amount;
    }

    /// <summary>
    /// Accepting a quest twice is a no-op, so questsAccepted holds each ID at most once when IDs
    /// are added only through here.
    /// </summary>
    public void AcceptQuest(QuestInfo quest)
    {
        if (HasQuestBeenAccepted(quest) == true)
        {
            return;
        }

        Singleton<SaveFile>.Instance.questsAccepted.Add(quest.questID);
    }

    /// <summary>
    /// Compares by questID, so a different QuestInfo object with the same ID also counts as
    /// accepted.
    /// </summary>
    public bool HasQuestBeenAccepted(QuestInfo quest)
    {
        foreach (string s in Singleton<SaveFile>.Instance.questsAccepted)
        {
            if (s == quest.questID)
            {
                return true;
            }
        }

        return false;
    }
    public bool HasQuestBeenCompleted(string quest)
    {
        foreach (string s in Singleton<SaveFile>.Instance.questsCompleted)
        {
            if (s == quest)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds kill progress to each accepted quest that targets this monster. Every accepted ID must
    /// exist in the dictionary, because its indexer throws on a missing key.
    /// </summary>
    public void IncrementQuest(MonsterInfo monster, int amount = 1)
    {
        foreach (string s in Singleton<SaveFile>.Instance.questsAccepted)
        {
            QuestInfo checkedQuest = questDatabaseDictionary[s];

            if (checkedQuest.monsterToDispatch == monster)
            {
                // Random.value lies in [0, 1], so the guild bonus works as a doubling chance: a
                // bonus of 0.25 doubles about one call in four, and a bonus of 1 or more always
                // doubles.
                if (UnityEngine.Random.value <= Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("extraslay"))
                {
                    amount *= 2;
                }

                IncrementProgress(checkedQuest.questID, amount);
            }
        }
    }
    /// <summary>
    /// Each matching accepted quest gains exactly one point per dungeon clear, with no guild bonus
    /// roll.
    /// </summary>
    public void IncrementQuest(DungeonInfo dungeon)
    {
        foreach (string s in Singleton<SaveFile>.Instance.questsAccepted)
        {
            QuestInfo checkedQuest = questDatabaseDictionary[s];

            if (checkedQuest.dungeonToComplete == dungeon)
            {
                IncrementProgress(checkedQuest.questID, 1);
            }
        }
    }

    /// <summary>
    /// Creates the entry on the first progress and adds to it afterwards. Both paths clamp to
    /// 0..99999999, so a negative amount cannot push progress below zero. Example: a stored
    /// 99999995 plus 10 is saved as 99999999.
    /// </summary>
    private void IncrementProgress(string questID, int amount = 1)
    {
        if (Singleton<SaveFile>.Instance.questProgress.ContainsKey(questID))
        {
            Singleton<SaveFile>.Instance.questProgress[questID] += amount;
            Singleton<SaveFile>.Instance.questProgress[questID] = Mathf.Clamp(Singleton<SaveFile>.Instance.questProgress[questID],0,99999999);
        }

        else
        {
            Singleton<SaveFile>.Instance.questProgress.Add(questID, Mathf.Clamp(amount, 0, 99999999));
        }
    }

    /// <summary>
    /// Checks objective kinds in a fixed order: skill level, monster, location level, endless
    /// dungeon floor, then plain stored progress. Only the first kind that is set gets examined,
    /// even if a quest has several set. The meetAllQuestRequirements flag on GameplayManager
    /// returns true before any of these checks.
    /// </summary>
    public bool MeetsRequirementsToCompleteQuest(QuestInfo quest)
    {
        if (Singleton<GameplayManager>.Instance.meetAllQuestRequirements == true)
        {
            return true;
        }

        if (quest.requiredSkillLevel != null)
        {
            bool checkedResult = false;

            // Passes if any roster character reaches the target. The loop does not stop at the
            // first match, and an empty roster fails.
            foreach (Character character in Singleton<SaveFile>.Instance.characterRoster)
            {
                if (character.GetSkillLevel(quest.requiredSkillLevel.skillID) >= quest.GetTargetAmount())
                {
                    checkedResult = true;
                }
            }

            return checkedResult;
        }

        else if (quest.monsterToDispatch != null)
        {
            // Before the first completion, the guild's lifetime defeat count for the monster can
            // satisfy the quest without any recorded progress. After completion only stored
            // progress counts, and ClearProgressOfQuest reduces that, so repeat claims need new
            // kills.
            if (HasQuestBeenCompleted(quest.questID) == false && Singleton<GuildManager>.Instance.GetAmountOfMonsterDefeated(quest.monsterToDispatch.GetID()) >= quest.GetTargetAmount())
            {
                return true;
            }

            if (GetProgressOfQuest(quest.questID) >= quest.GetTargetAmount())
            {
                return true;
            }
        }

        else if (quest.locationToLevel != null)
        {
            // Location and endless-dungeon objectives read live game state rather than stored
            // progress, so ClearProgressOfQuest has no effect on whether they count as met.
            if (Singleton<TownManager>.Instance.GetLevelOfLocation(quest.locationToLevel.locationID) >= quest.targetAmount)
            {
                return true;
            }
        }

        else if (quest.endlessDungeonQuest == true)
        {
            if (Singleton<SaveFile>.Instance.highestEndlessDungeonFloor >= quest.targetAmount)
            {
                return true;
            }
        }

        
        else
        {
            // Quests with none of the above set depend only on progress added through
            // IncrementQuest.
            if (GetProgressOfQuest(quest.questID) >= quest.GetTargetAmount())
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Integer division already drops the remainder, so progress 35 against a target of 10 gives 3.
    /// </summary>
    public int CheckHowManyTimesCanCompleteQuest(QuestInfo quest)
    {
        return Mathf.FloorToInt(GetProgressOfQuest(quest.questID) / quest.GetTargetAmount());
    }

    /// <summary>
    /// Adds the ID only once; claiming a repeatable quest again leaves the list unchanged.
    /// </summary>
    public void CompleteQuest(string questID)
    {
        if (HasQuestBeenCompleted(questID) == true)
        {
            return;
        }

        Singleton<SaveFile>.Instance.questsCompleted.Add(questID);
    }

    /// <summary>
    /// Subtracts one target's worth instead of zeroing, so any surplus carries over: progress 25
    /// with a target of 10 becomes 15, and the clamp stops it at 0. Quests with no progress entry
    /// are left alone.
    /// </summary>
    public void ClearProgressOfQuest(string questID)
    {
        if (Singleton<SaveFile>.Instance.questProgress.ContainsKey(questID))
        {
            Singleton<SaveFile>.Instance.questProgress[questID] -= GetQuestInfo(questID).GetTargetAmount();
            Singleton<SaveFile>.Instance.questProgress[questID] = Mathf.Clamp(Singleton<SaveFile>.Instance.questProgress[questID], 0, 99999999);
        }
    }


    /// <summary>
    /// Acceptable means not accepted, not completed, and of a rank the player has unlocked; the two
    /// counting methods below use the same filter.
    /// </summary>
    public bool AreThereAcceptableQuests()
    {
        bool checkedResult = false;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (HasQuestBeenAccepted(i) == false && HasQuestBeenCompleted(i.questID) == false && DoesPlayerMeetQuestRankRequirements((int)i.questRank) == true)
            {
                checkedResult = true;
            }
        }

        return checkedResult;
    }

    public int GetAmountOfAcceptableQuests()
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (HasQuestBeenAccepted(i) == false && HasQuestBeenCompleted(i.questID) == false && DoesPlayerMeetQuestRankRequirements((int)i.questRank) == true)
            {
                checkedAmount++;
            }
        }

        return checkedAmount;
    }

    /// <summary>
    /// rank is compared with the enum's integer value, the same index that callers use for
    /// questRankDisplays.
    /// </summary>
    public int GetAmountOfAcceptableQuestsInRank(int rank)
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (HasQuestBeenAccepted(i) == false && HasQuestBeenCompleted(i.questID) == false && DoesPlayerMeetQuestRankRequirements((int)i.questRank) == true)
            {
                if ((int)i.questRank == rank)
                {
                    checkedAmount++;
                }
            }
        }

        return checkedAmount;
    }

    /// <summary>
    /// Claimable means accepted, not yet completed, and requirements met; completed repeatable
    /// quests are counted separately by the repeatable methods.
    /// </summary>
    public bool AreThereClaimableQuestRewards()
    {
        bool checkedResult = false;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (MeetsRequirementsToCompleteQuest(i) == true && HasQuestBeenCompleted(i.questID) == false && HasQuestBeenAccepted(i) == true)
            {
                checkedResult = true;
            }
        }

        return checkedResult;
    }

    public int GetAmountOfClaimableQuests()
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (MeetsRequirementsToCompleteQuest(i) == true && HasQuestBeenCompleted(i.questID) == false && HasQuestBeenAccepted(i) == true)
            {
                checkedAmount++;
            }
        }

        return checkedAmount;
    }

    public int GetAmountOfClaimableQuestsInRank(int rank)
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (MeetsRequirementsToCompleteQuest(i) == true && HasQuestBeenCompleted(i.questID) == false && HasQuestBeenAccepted(i) == true)
            {
                if ((int)i.questRank == rank)
                {
                    checkedAmount++;
                }
            }
        }

        return checkedAmount;
    }

    /// <summary>
    /// Repeatable quests become claimable again after their first completion whenever their
    /// requirements are met; acceptance is not checked here.
    /// </summary>
    public int GetAmountOfClaimableRepeatableQuests()
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (MeetsRequirementsToCompleteQuest(i) == true && HasQuestBeenCompleted(i.questID) == true && i.repeatable == true)
            {
                checkedAmount++;
            }
        }

        return checkedAmount;
    }

    public int GetAmountOfClaimableRepeatableQuestsInRank(int rank)
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (MeetsRequirementsToCompleteQuest(i) == true && HasQuestBeenCompleted(i.questID) == true && i.repeatable == true)
            {
                if ((int)i.questRank == rank)
                {
                    checkedAmount++;
                }
            }
        }

        return checkedAmount;
    }

    /// <summary>
    /// The boss and big-boss counts look only at the completed list and ignore acceptance.
    /// </summary>
    public int GetAmountOfCompletedBossQuests()
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (i.bossQuest == true && HasQuestBeenCompleted(i.questID) == true)
            {
                checkedAmount++;
            }
        }

        return checkedAmount;
    }

    public int GetAmountOfCompletedBigBossQuests()
    {
        int checkedAmount = 0;

        foreach (QuestInfo i in questDatabaseList)
        {
            if (i.bigBossQuest == true && HasQuestBeenCompleted(i.questID) == true)
            {
                checkedAmount++;
            }
        }

        return checkedAmount;
    }
    /// <summary>
    /// Matches by raceID rather than by MonsterInfo reference, and returns the first quest in list
    /// order, or null when no quest targets that race.
    /// </summary>
    public QuestInfo GetQuestWithMonster(MonsterInfo monster)
    {
        foreach (QuestInfo i in questDatabaseList)
        {
            if (i.monsterToDispatch != null)
            {
                if (i.monsterToDispatch.raceID == monster.raceID)
                {
                    return i;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Falls back to an empty string when no display has this rank; the two colour getters below
    /// fall back to white.
    /// </summary>
    public string GetQuestRankString(QuestRank rank)
    {
        foreach (QuestRankDisplay i in questRankDisplays)
        {
            if (i.rank == rank)
            {
                return i.rankDisplayString;
            }
        }

        return "";
    }


    public Color GetQuestRankColor(QuestRank rank)
    {
        foreach (QuestRankDisplay i in questRankDisplays)
        {
            if (i.rank == rank)
            {
                return i.rankColor;
            }
        }

        return Color.white;
    }
    public Color GetQuestBoardColor(QuestRank rank)
    {
        foreach (QuestRankDisplay i in questRankDisplays)
        {
            if (i.rank == rank)
            {
                return i.questBoardColor;
            }
        }

        return Color.white;
    }

    /// <summary>
    /// Indexes the list directly by guildQuestLevel, so it needs at least guildQuestLevel + 1
    /// entries.
    /// </summary>
    public QuestRankDisplay GetPlayerQuestRankDisplay()
    {
        return questRankDisplays[Singleton<SaveFile>.Instance.guildQuestLevel];
    }

    /// <summary>
    /// The adventurerguild building level is checked before the meetAllQuestRequirements flag. The
    /// flag therefore unlocks ranks above the player's but never reveals ranks the building has not
    /// reached. Example: a player whose rank entry holds rank value 2 passes quests of ranks 0 to
    /// 2.
    /// </summary>
    public bool DoesPlayerMeetQuestRankRequirements(int questRank)
    {
        if (Singleton<TownManager>.Instance.GetLevelOfLocation("adventurerguild") < questRankDisplays[questRank].revealedOnBuildingLevel)
        {
            return false;
        }

        if (Singleton<GameplayManager>.Instance.meetAllQuestRequirements == true)
        {
            return true;
        }

        return (int)GetPlayerQuestRankDisplay().rank >= questRank;
    }

    /// <summary>
    /// Rebuilds the guild level and exp from zero by replaying the exp reward of each completed
    /// quest through GainGuildQuestExp, so the result depends only on the completed list and the
    /// current rewards. With nothing completed, it returns before touching the stored values.
    /// </summary>
    public void RecalculateGuildQuestExp()
    {
        if (Singleton<SaveFile>.Instance.questsCompleted.Count <= 0)
        {
            return;
        }

        int oldRank = Singleton<SaveFile>.Instance.guildQuestLevel;

        Singleton<SaveFile>.Instance.guildQuestLevel = 0;
        Singleton<SaveFile>.Instance.guildQuestExp = 0;

        for (int i = 0; i < Singleton<SaveFile>.Instance.questsCompleted.Count; i++)
        {
            QuestInfo quest = GetQuestInfo(Singleton<SaveFile>.Instance.questsCompleted[i]);

            if (quest != null)
            {
                GainGuildQuestExp(quest.GetExpReward());
            }
        }

        Debug.Log(string.Format("Quest Exp Recalculated! New Quest Rank: {0} | Old Quest Rank: {1}", Singleton<SaveFile>.Instance.guildQuestLevel, oldRank));
    }

    /// <summary>
    /// Loops because a single gain can cross several levels, each costing more than the last.
    /// Example: from level 0 with 0 exp, gaining 700 spends 200 to reach level 1 (500 left), then
    /// 400 to reach level 2 (100 left), then stops because level 2 needs 600. Returns whether at
    /// least one level was gained.
    /// </summary>
    public bool GainGuildQuestExp(int amount)
    {
        bool shouldShowRankUpScreen = false;

        Singleton<SaveFile>.Instance.guildQuestExp += amount;

        while (Singleton<SaveFile>.Instance.guildQuestExp >= GetGuildQuestExpNeeded())
        {
            Singleton<SaveFile>.Instance.guildQuestExp -= GetGuildQuestExpNeeded();
            Singleton<SaveFile>.Instance.guildQuestLevel += 1;
            shouldShowRankUpScreen = true;
        }

        return shouldShowRankUpScreen;
    }

    /// <summary>
    /// Cost grows linearly: level 0 needs 200, level 1 needs 400, and level n needs (n + 1) * 200.
    /// </summary>
    public int GetGuildQuestExpNeeded()
    {
        return Mathf.RoundToInt((Singleton<SaveFile>.Instance.guildQuestLevel + 1) * 200);
    }

    /// <summary>
    /// True once guildQuestLevel reaches 12; QuestMenu uses this to choose how it shows the exp
    /// bar.
    /// </summary>
    public bool IsGuildAtMaxQuestRank()
    {
        return Singleton<SaveFile>.Instance.guildQuestLevel >= 12;
    }
}

/// <summary>
/// Inspector data for one rank: its label, the colours for its text and quest board, and the
/// adventurerguild building level at which the rank appears.
/// </summary>
[Serializable]
public class QuestRankDisplay
{
    public QuestRank rank;
    public string rankDisplayString;
    public Color rankColor;
    public Color questBoardColor;
    public int revealedOnBuildingLevel;
}
