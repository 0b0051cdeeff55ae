/// <summary>
/// Gameplay sound effects.
/// </summary>
public enum SFXEvent
{
    /// <summary>
    /// Members are numbered from 0 in declaration order (Active_Ability is 0, Van_Zombie_Hit is
    /// 15), so inserting or reordering members shifts the numbers of those after.
    /// </summary>
    Active_Ability,
    Active_Ability_Explosion,
    Active_Ability_Slow_Down,
    Barricade_Destroyed,
    Barricade_Hit,
    Gameplay_Begin,
    Gameplay_Shot_Critical_Zombie,
    Gameplay_Shot_Hit_Zombie,
    Gameplay_Survivors_Fleeing,
    Gameplay_Zombie_Boomer_Explode,
    Gameplay_Zombie_Death,
    Gameplay_Zombie_Groan_N,
    Gameplay_Zombie_Leaper_Enter,
    Gun_Shoot_Primary_Attack,
    Van_Destroyed,
    Van_Zombie_Hit
}
