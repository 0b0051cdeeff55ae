/*
 * Reads one gun's tuning from a MessagePack map with gun-prefixed keys, keeping each value as a
 * float except the two count fields, which are clamped to at least one.
 */
using System.Linq;
using UnityEngine;

using MsgPack;


public class GunTuning
{
    public string type;
    public float baseDamage;
    public float damageScaleFactor;
    public float initAmmoCount;
    public float baseCritChance;
    public float critDamageMultiplier;
    public float fireRate;
    /// <summary>
    /// The constructor always overwrites this initializer, so the 1 here never survives
    /// construction.
    /// </summary>
    public int numRoundsInBurst = 1;
    public float shotSpreadRadius;
    public int numBulletsPerShot = 1;
    public float explosionRadius;

    public GunTuning(MessagePackObjectDictionary raw)
    {
        type = raw["gunType"].AsString();
        baseDamage = raw["gunBaseDam"].AsSingle();
        damageScaleFactor = raw["gunDamScaleFactor"].AsSingle();
        initAmmoCount = raw["gunInitAmmoCount"].AsSingle();
        baseCritChance = raw["gunBaseCritChance"].AsSingle();
        critDamageMultiplier = raw["gunCritDamMult"].AsSingle();
        fireRate = raw["gunFireRate"].AsSingle();
        // A zero or negative value in the data becomes 1; for example, -2 is stored as 1.
        numRoundsInBurst = Mathf.Max(raw["gunRoundsInBurst"].AsInt32(),1);
        shotSpreadRadius = raw["gunShotSpreadRadius"].AsSingle();
        numBulletsPerShot = Mathf.Max(raw["gunBulletsPerShot"].AsInt32(), 1);
        explosionRadius = raw["gunExplosionRadius"].AsSingle();
    }
}
