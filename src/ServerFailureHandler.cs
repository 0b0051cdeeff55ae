/*
 * Persistent singleton that runs one failure timeout at a time: a registered callback is called
 * with GAME_SERVER_UNAVAILABLE after the delay, unless the delegate returned at registration is
 * invoked first and cancels it.
 */
using UnityEngine;
using Playground;

public class ServerFailureHandler : MonoBehaviour
{
    public delegate void FailSafeDelegate(Error error);

    public static ServerFailureHandler Instance;

    public FailSafeDelegate m_backupEvent;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns null and arms nothing when a callback is already pending or the given one is null;
    /// callers keep the returned delegate and call it when the server answers.
    /// </summary>
    public FailSafeDelegate RegisterForBackup(FailSafeDelegate _callback, float _waitForSeconds = 6f)
    {
        if (m_backupEvent != null)
        {
            Debug.LogError("Script already in Use");
            return null;
        }
        if (_callback != null)
        {
            m_backupEvent = _callback;
            Invoke("FireCallBack", _waitForSeconds);

            return Interrupt;
        }
        return null;
    }

    void Interrupt(Error error)
    {
        CancelInvoke("FireCallBack");
        m_backupEvent = null;
    }

    void FireCallBack()
    {
        if(m_backupEvent != null)
        {
            m_backupEvent(Error.GAME_SERVER_UNAVAILABLE);
            m_backupEvent = null;
        }
    }
}
