/*
 * Sums damage values into one float total between start and end calls; only the end call publishes
 * it, truncated toward zero, as TeamDamage.
 */
using UnityEngine;

public class DamageStatsManagerScript : MonoBehaviour {
    static DamageStatsManagerScript _instance;
    float m_teamDamage = 0;
    public long TeamDamage { get; private set; }

    public static DamageStatsManagerScript Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<DamageStatsManagerScript>();
            }

            return _instance;
        }
    }

    public void StartDamageStatCollection() {
        m_teamDamage = 0f;
    }

    public void EndDamageStatCollection() {
        TeamDamage = (long)m_teamDamage;
    }

    /// <summary>
    /// The ID is not used; every value joins the single team total.
    /// </summary>
    public void AddDamageStat(string a_ID, float a_value) {
        m_teamDamage += a_value;
    }
}
