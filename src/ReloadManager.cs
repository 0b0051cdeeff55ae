/*
 * Reads artifact-derived reload and critical-hit bonuses once when the singleton wakes, then
 * answers reload queries and turns critical hits into cooldown credit and coin rewards. Instance
 * lazily finds the scene object, and Awake keeps the first one and destroys duplicates.
 * SetCoinCount should be called before OnCritical, because coin rewards scale with the stored
 * count and it starts at zero.
 */
using UnityEngine;

public class ReloadManager : MonoBehaviour
{
    private static ReloadManager _instance;

    private const float k_instantReloadSpeed = 0.1f;

    private float m_instantReloadChance;
    private float m_reloadSpeedModifier;
    private float m_critReductionBonus;
    private float m_critCoinChance;
    private const float k_bonusCoins = 0.02f;

    private int m_coinCount;

    public static ReloadManager Instance
    {
        get
        {
            if (_instance == null)
            {
                //Check if instance already exists
                _instance = FindObjectOfType<ReloadManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Only the surviving instance runs Initialize, so duplicates never read the artifact
        // values.
        if (_instance == null || _instance == this)
        {
            _instance = this;
            Initialize();
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }

    void Initialize()
    {
        m_instantReloadChance = VanArtifactManager.GetInstantReloadChance();
        m_reloadSpeedModifier = VanArtifactManager.GetReloadSpeedBonus();
        m_critReductionBonus = VanArtifactManager.GetActiveCooldownBonus();
        m_critCoinChance = VanArtifactManager.GetCriticalCoinBonus();
    }

    public float InstantReloadSpeed
    {
        get
        {
            return k_instantReloadSpeed;
        }
    }

    public bool CheckForInstantReload()
    {
        // A chance of 0 never triggers an instant reload.
        if (Random.value < m_instantReloadChance)
        {
            return true;
        }

        return false;
    }

    public float GetReloadModifier()
    {
        return m_reloadSpeedModifier;
    }

    public float GetCooldownReductionBonus()
    {
        return m_critReductionBonus;
    }

    public void SetCoinCount(int a_count)
    {
        m_coinCount = a_count;
    }

    public void OnCritical(SurvivorData a_data, Vector3 a_location)
    {

        if (m_critReductionBonus > 0)
        {
            Debug.Log("crit yields cooldown bonus");

            ActiveAbilitiesManager.Instance.AddCooldownBonus(a_data.Slot, m_critReductionBonus);
        }

        if (m_critCoinChance > 0 && Random.value < m_critCoinChance)
        {
            // For example, 300 coins times 0.02 gives 6 bonus coins. Anything under 50 coins
            // truncates to 0, and nothing drops.
            int bonusCoins = (int)(m_coinCount * k_bonusCoins);

            Debug.Log("crit yields " + bonusCoins + " coins");

            int numberOfVisibleCoins = Mathf.Clamp(bonusCoins, 0, 5);
            if (numberOfVisibleCoins > 0)
            {
                // The integer division runs before the float conversion. With 6 bonus coins and 5
                // visible coins, 6/5 gives 1, so each coin is worth 1.
                float coinValue = bonusCoins / numberOfVisibleCoins;

                CoinManager.Instance.DropCoins(a_location, numberOfVisibleCoins, coinValue);
                // Continuing the example, 6 minus 5 leaves 1 coin, which goes straight to the
                // wallet so the whole bonus is paid.
                int remainder = bonusCoins - (int)(numberOfVisibleCoins * coinValue);
                CoinManager.Instance.AddCoinsToWallet(remainder);
            }
        }
    }
}
