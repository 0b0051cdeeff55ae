/*
 * Moves a spawned coin in two phases. First it falls under hand-applied gravity and bounces on a
 * floor at its spawn height. Once settled, it flies along a random curve to the wallet and credits
 * its value. Init resets all per-flight state at spawn.
 */
using UnityEngine;

#pragma warning disable 108
public class CoinScript : MonoBehaviour
{
    #region fields
    [Range(0f, 0.99f)]
    public float bounceFactor = 0.5f;
    public float m_waitTime = 0.2f;
    Vector2 walletTarget;
    Vector2 startPos;
    Vector2 p1, p2;
    [HideInInspector]
    public float arriveTime;
    float currentTime;
    float m_speedMod;

    float m_timeSpentWaiting;
    bool m_coinSpawned;

    [HideInInspector]
    public float m_value = 1.0f;
    #endregion
    #region unity callbacks
    void Start()
    {
        walletTarget = CoinManager.Instance.GetCoinTarget();
        m_speedMod = 1;
    }
    #endregion
    #region member methods

    public void SpeedUpCollection(float a_time)
    {
        // A coin that is still bouncing starts its flight first, so arriveTime is set before the
        // remaining time is measured.
        if (!m_coinSpawned)
        {
            MoveToWallet();
        }
        m_timeSpentWaiting = m_waitTime;

        // For example, arriveTime 2, currentTime 0.5 and a_time 0.5 give diff 1.5 and a speed-up
        // of 3.
        float diff = arriveTime - currentTime;
        // Floored at 1, so this can only speed the flight up relative to normal; m_speedMod
        // scales the flight clock in FixedUpdate.
        m_speedMod = Mathf.Max(diff / a_time, 1.0f);
    }

    public void Init()
    {
        startPos = transform.position;

        SoundManager.Instance.PlaySfxUI(SfxUIEvent.Coin_Spawn);

        // The counter starts at 0.2, so with the default m_waitTime of 0.2 the flight begins on
        // the first fixed step after MoveToWallet.
        m_timeSpentWaiting = 0.2f;
        currentTime = 0f;
        m_speedMod = 1f;
        m_coinSpawned = false;

        Transform trans = transform;
        float spriteHeight = gameObject.GetComponent<SpriteRenderer>().bounds.size[1];
        float depth = LocationSystem.Instance.GetDepthPosition(trans.position.y - (spriteHeight / 2f));
        trans.position = new Vector3(trans.position.x, trans.position.y, depth);
    }

    /// <summary>
    /// DOes the looping to trajectory to wallet
    /// </summary>
    void MoveToWallet()
    {
        gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(0, 0, 0);
        m_coinSpawned = true;
        p1 = transform.position;
        Vector2 v = walletTarget - p1;
        float distance = v.magnitude;
        // The flight assumes about 11 units per second along the straight line, so 22 units takes
        // 2 s.
        arriveTime = (distance / 11.0f);

        // get the first midpoint
        v.Normalize();
        // The control point is then pushed sideways from this midpoint by up to half the distance,
        // so each coin takes a different curve.
        Vector2 firstMidpoint = p1 + (v * distance / 2);

        // get the normal vector
        Vector2 Vnorm = new Vector2(-v.y, v.x);

        // now offset to create our second midpoint
        p2 = firstMidpoint + (Vnorm * (UnityEngine.Random.Range(-1f, 1f) * (distance / 2)));
    }

    /// <summary>
    /// Method that handles GravityDrop of coins
    /// </summary>
    void FixedUpdate()
    {
        if (!m_coinSpawned)
        {
            // Dropping below the spawn height counts as hitting the floor, and the coin is put
            // back on it.
            if (transform.position.y < startPos.y)
            {
                transform.position = new Vector3(transform.position.x, startPos.y, transform.position.z);
                Vector3 velo = gameObject.GetComponent<Rigidbody2D>().velocity;

                SoundManager.Instance.PlaySfxUI(SfxUIEvent.Coin_Bounce);

                // A coin this slow has settled, so it stops and starts its flight.
                if (velo.magnitude <= 1f)
                {
                    MoveToWallet();
                }
                else
                {
                    // Reflects the vertical speed and damps both parts; velocity (2, -6) with
                    // factor 0.5 becomes (1, 3).
                    gameObject.GetComponent<Rigidbody2D>().velocity = (new Vector3(velo.x, -velo.y) * bounceFactor);
                }
            }
            else
            {
                Rigidbody2D rigid = gameObject.GetComponent<Rigidbody2D>();
                // Gravity from the stage data is applied by hand as mass times gravity.
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, rigid.mass * StageManager.Instance.m_data.Gravity.y));
            }
        }
        else
        {
            m_timeSpentWaiting += Time.fixedDeltaTime;

            if (m_timeSpentWaiting > m_waitTime)
            {
                currentTime += Time.fixedDeltaTime * m_speedMod;
                if (currentTime >= arriveTime)
                {
                    // On arrival the coin credits the wallet and is deactivated.
                    CoinManager.Instance.AddCoinsToWallet(m_value);
                    gameObject.SetActive(false);
                }
                else
                {
                    float T = currentTime / arriveTime;
                    // T runs from 0 to 1, and the Bezier uses the wallet as both of its last
                    // control points.
                    transform.position = VectorExtensions.CalculateBezierPoint(T, p1, p2, walletTarget, walletTarget);
                }
            }

        }
    }
    #endregion
}
