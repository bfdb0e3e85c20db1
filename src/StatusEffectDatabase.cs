using UnityEngine;
using System.Collections.Generic;

public class StatusEffectDatabase : Singleton<StatusEffectDatabase> {

    public List<StatusEffectInfo> statusEffectDatabaseList;

    Dictionary<string, StatusEffectInfo> statusEffectDatabaseDictionary;

    List<StatusEffectInfo> positiveStatusEffects;
    List<StatusEffectInfo> negativeStatusEffects;

    List<StatusEffectInfo> statDownStatusEffects;

    bool hasInitializedBefore;

    // This dictionary basically goes through all the list above and assigns a key for each of them. This is basically a way to query them by string. 
    public void InitializeStatusEffects() {
        // Fast decline if the game has already initialized the status effects beforehand.
        if (hasInitializedBefore) {
            return;
        }
        
        statusEffectDatabaseDictionary = new Dictionary<string, StatusEffectInfo>();

        foreach (StatusEffectInfo d in statusEffectDatabaseList) {
            statusEffectDatabaseDictionary.Add(d.effectID, d);
        }

        positiveStatusEffects = new List<StatusEffectInfo>();
        negativeStatusEffects = new List<StatusEffectInfo>();
        statDownStatusEffects = new List<StatusEffectInfo>();

        // Positive and negative buckets are mutually exclusive. The stat-down bucket is checked
        // separately, so an effect can sit in a polarity bucket and in it at once. Only obtainable
        // effects allowed in random lists are bucketed.
        for (int i = 0; i < statusEffectDatabaseList.Count; i++)
        {
            if (statusEffectDatabaseList[i].positiveEffect && statusEffectDatabaseList[i].obtainable && statusEffectDatabaseList[i].allowInRandomLists)
            {
                positiveStatusEffects.Add(statusEffectDatabaseList[i]);
            }
            if (!statusEffectDatabaseList[i].positiveEffect && statusEffectDatabaseList[i].obtainable && statusEffectDatabaseList[i].allowInRandomLists)
            {
                negativeStatusEffects.Add(statusEffectDatabaseList[i]);
            }
            if (statusEffectDatabaseList[i].statDownEffect && statusEffectDatabaseList[i].obtainable  && statusEffectDatabaseList[i].allowInRandomLists)
            {
                statDownStatusEffects.Add(statusEffectDatabaseList[i]);
            }
        }

        // Set only after all buckets are built, so later calls keep the same lists.
        hasInitializedBefore = true;
    }

    public StatusEffectInfo GetStatusEffectInfo(string effectID)
    {
        if (statusEffectDatabaseDictionary.ContainsKey(effectID))
        {
            return statusEffectDatabaseDictionary[effectID];
        }
        else
        {
            return null;
        }
    }

    // This is the database for retrieving status effects. I like using this kind of system because it is a bit more dynamic for me. 

    public List<StatusEffectInfo> GetAllPositiveStatusEffects()
    {
        return positiveStatusEffects;
    }

    public List<StatusEffectInfo> GetAllNegativeStatusEffects()
    {
        return negativeStatusEffects;
    }

    public List<StatusEffectInfo> GetAllStatDownStatusEffects()
    {
        return statDownStatusEffects;
    }

    public StatusEffectInfo GetRandomPositiveStatusEffect()
    {
        return positiveStatusEffects.GetRandomItem();
    }

    public StatusEffectInfo GetRandomNegativeStatusEffect()
    {
        return negativeStatusEffects.GetRandomItem();
    }

    public StatusEffectInfo GetRandomStatDownStatusEffect()
    {
        return statDownStatusEffects.GetRandomItem();
    }

}
