using UnityEngine;

/// <summary>
/// An area blast as the zombies and barriers it reaches receive it.
/// </summary>
public interface IExplosion
{
    int Damage { get; set; }
    bool CriticalHit { get; set; }
    Vector3 GroundZeroLocation { get; set; }
}
