// PhysicalAttack and Melee are other names for MeleeAttack.
public enum AbilityType
{
    MeleeAttack,
    MagicAttack,
    Buff,
    Heal,
    Charge,
    Imbue,
    PhysicalAttack = MeleeAttack,
    Melee = MeleeAttack
}
