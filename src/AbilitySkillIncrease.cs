// A skill that gains exp each time the ability is used.
[System.Serializable]
public class AbilitySkillIncrease
{
    public SkillInfo SkillThatIncreases;
    public bool halfExpGain;
}
