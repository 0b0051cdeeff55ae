using UnityEngine;

/// <summary>
/// A shot as a target receives it: its damage, who fired it and where it hit.
/// </summary>
public interface IBullet
{
    int Damage { get; set; }
    bool IsFromLeader { get; set; }
    bool CriticalHit { get; set; }
    Vector3 HitLocation { get; set; }
    void OnShot(GameObject a_gameObject);
}
