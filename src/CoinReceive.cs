/*
 * Plays a got_coin animation each time CoinManager reports a coin received; it subscribes in Awake
 * and unsubscribes on destroy.
 */
using UnityEngine;

public class CoinReceive : MonoBehaviour
{
    Animator m_animator;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
        // Evaluates the animator once so the initial pose shows immediately.
        m_animator.Update(0f);

        CoinManager.Instance.OnCoinReceived += OnReceived;
    }

    void OnDestroy()
    {
        if (CoinManager.Instance)
        {
            CoinManager.Instance.OnCoinReceived -= OnReceived;
        }
    }

    void OnReceived()
    {
        m_animator.SetTrigger("got_coin");
    }
}
