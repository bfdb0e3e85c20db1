/*
 * Describes a quest and computes its name, target and rewards from guild upgrades, world rates and
 * whether it was completed before. Repeating a completed repeatable quest raises the target
 * fivefold and halves the currency reward, with a chance to triple it. The completion cutscene
 * depends on whether the main character leads in the quest's skill.
 */
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "QuestInfo", menuName = "ScriptableObjects/QuestInfo")]
public class QuestInfo : ScriptableObject
{
    public string questID;
    public Sprite questIcon;
    public QuestRank questRank;

    public MonsterInfo monsterToDispatch;
    public DungeonInfo dungeonToComplete;
    public SkillInfo requiredSkillLevel;
    public LocationInfo locationToLevel;
    public bool bossQuest;
    public bool bigBossQuest;
    public bool endlessDungeonQuest;
    public int targetAmount;
    public int currencyReward;
    public int expReward;

    public bool repeatable = true;
    public bool rewardGuildUpgradePoints;

    public TextCutsceneInfo acceptQuestTextCutscene;
    public TextCutsceneInfo finishQuestTextCutsceneYou;
    public TextCutsceneInfo finishQuestTextCutsceneOther;

    public string GetName()
    {
        // Boss quests use a shared hunt title with the monster's name inserted; others look up a
        // key built from questID.
        if (bossQuest)
        {
            return LocalizationManager.Localize("QuestNameHunt").Replace("{monstername}", monsterToDispatch.GetName());
        }

        return LocalizationManager.Localize("QuestName" + questID);
    }

    public int GetTargetAmount()
    {
        // Endless-dungeon quests skip every adjustment and use the raw target.
        if (endlessDungeonQuest)
        {
            return targetAmount;
        }

        int actualTargetAmount = targetAmount;
        if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questID) && repeatable)
        {
            actualTargetAmount = Mathf.RoundToInt(actualTargetAmount * 5);
        }

        // The needlessquestobjective bonus cuts the target, which is then clamped to at least 1: a
        // target of 10 completed before becomes 50, and a 0.2 bonus makes it 40.
        actualTargetAmount = Mathf.RoundToInt(actualTargetAmount * (1 - Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("needlessquestobjective")));
        actualTargetAmount = Mathf.Clamp(actualTargetAmount, 1, 99999999);

        return actualTargetAmount;
    }

    public int GetCurrencyReward(bool showNormalReward = false)
    {
        int rewardAmount = currencyReward;
        // showNormalReward skips the repeat halving and triple chance but still applies the guild
        // and world-rate multipliers.
        if (!showNormalReward && repeatable)
        {
            if (Singleton<QuestManager>.Instance.HasQuestBeenCompleted(questID))
            {
                // Integer division, so 101 becomes 50; the triple roll happens on each call, so
                // repeated calls can return different amounts.
                rewardAmount = currencyReward / 2;

                if (UnityEngine.Random.value <= Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("triplerewardchance"))
                {
                    rewardAmount *= 3;
                }
            }
        }

        rewardAmount = Mathf.RoundToInt(rewardAmount * (1 + Singleton<GuildManager>.Instance.GetBonusFromGuildUpgrade("questgoldrewards")));
        rewardAmount = Mathf.RoundToInt(rewardAmount * Singleton<SaveFile>.Instance.worldCurrencyRate);
        return rewardAmount;
    }

    public int GetExpReward()
    {
        return expReward;
    }

    public TextCutsceneInfo GetCompletedCutscene()
    {
        // Without a required skill, the player's own completion cutscene is used.
        if (requiredSkillLevel == null)
            return finishQuestTextCutsceneYou;

        if (Singleton<GuildManager>.Instance.IsMainCharacterTheBestInSkill(requiredSkillLevel.skillID))
        {
            return finishQuestTextCutsceneYou;
        }
        else
        {
            return finishQuestTextCutsceneOther;
        }
    }
}
