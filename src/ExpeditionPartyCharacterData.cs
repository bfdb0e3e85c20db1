/*
 * Tracks one party member's skill experience over a run: total experience and number of gains per
 * skill ID, plus that skill's level read from the roster on its first gain. It also stores level,
 * life, barrier and EP snapshots that ExpeditionManager fills before the run.
 */
using System.Collections.Generic;

public class ExpeditionPartyCharacterData
{
    public int characterID;
    public Dictionary<string, int> skillExpTotals;
    public Dictionary<string, int> skillExpGains;
    public Dictionary<string, int> startingSkillLevels;

    public int levelBeforeExpedition;
    public int lifeBeforeExpedition;
    public int barrierBeforeExpedition;
    public int epBeforeExpedition;

    public ExpeditionPartyCharacterData (int characterID)
    {
        this.characterID = characterID;
        this.skillExpTotals = new Dictionary<string, int>();
        this.skillExpGains = new Dictionary<string, int>();
        this.startingSkillLevels = new Dictionary<string, int>();
    }

    public void AddSkillExpData(string skillID, int expGained)
    {
        // For example, gains of 30 and then 20 to one skill leave a total of 50 and a count of 2.
        // The starting level is read only on the first gain.
        if (skillExpTotals.ContainsKey(skillID))
        {
            skillExpTotals[skillID] += expGained;
            skillExpGains[skillID]++;
        } else
        {
            skillExpTotals.Add(skillID, expGained);
            skillExpGains.Add(skillID, 1);
            startingSkillLevels.Add(skillID, Singleton<SaveFile>.Instance.GetCharacterInRoster(characterID).GetSkillLevel(skillID));
        }
    }
}
