/*
 * Serializable record for one zombie in a spawn list: its type, spawn time, combat, movement,
 * reward and explosion values, with defaults for several of them.
 */
using System;

[Serializable]
public class ZombieToSpawn
{
    public String m_type = "walker";
    public float m_spawnTime;
    public float m_health = 1;
    public float m_speed = 1;
    public float m_attackStrength = 1.0f;
    public float m_crawlSpeed = 0.1f;
    public float m_speedModifier;
    public int m_coins = 0;
    public float m_explosionRadius;
    public int m_explosionDamage;
    public float m_fallVelocity;
    public float m_initVelocity;
}
