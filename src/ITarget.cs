using UnityEngine;

/// <summary>
/// A shootable zone, found under the aim point or among a zombie's children.
/// </summary>
public interface ITarget
{
    float DamageMultiplier { get; }
    float CriticalChanceMulti { get; }
    bool IsActiveSelf { get; }
    Vector3 GetPosition();
    void OnShot(IBullet a_bullet);
}
