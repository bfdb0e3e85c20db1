// A status effect an ability gives: its strength comes from the user's statBonus stat.
[System.Serializable]
public class StatusEffectInflicted
{
    public StatusEffectInfo statusEffect;
    public StatInfo statBonus;
    public int stacks = 1;
    public float inflictChance = 1f;
    public bool inflictSelfInstead;
}
