/*
 * Shows a connection status message with cycling dots while a reconnect is wanted. Awake maps
 * every ConnectionManager state to its enum name and builds dot strings of one to three dots.
 * While the component is enabled, UpdateUI runs every dotUpdateFrequency seconds through
 * InvokeRepeating and shows or hides the text and background according to ShouldReconnect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TextDotCycle : MonoBehaviour
{
    public Image background = null;
    public float dotUpdateFrequency = 0.25f;
    const int k_maxDots = 3;
    int m_numDots = 0;
    float m_clock = 0;
    Text m_text = null;
    const string ALT_TEXT = "LOADING";
    const string GAME_CENTER_MSG = "Waiting for GameCenter";
    const string GOOGLE_PLAY_MSG = "Waiting for GooglePlay";
    Dictionary<ConnectionManager.State, string> m_messages = null;
    float m_timerTillStagnant = 5f;
    ConnectionManager.State m_lastRecordedState = ConnectionManager.State.CONNECTED;
    List<string> m_dots = null;
    void Awake()
    {


        m_messages = new Dictionary<ConnectionManager.State, string>();
        foreach (ConnectionManager.State state in System.Enum.GetValues(typeof(ConnectionManager.State)))
        {
            m_messages.Add(state, state.ToString());
        }
        // m_dots[i] holds i + 1 dots.
        m_dots = new List<string>(k_maxDots);
        for(int i = 0; i < k_maxDots; i++)
        {
            m_dots.Add(new string('.', i + 1));
        }
        m_text = GetComponent<Text>();
    }

    #region Unity


    void OnEnable()
    {
        InvokeRepeating("UpdateUI", 0f, dotUpdateFrequency);
    }



    void OnDisable()
    {
        CancelInvoke("UpdateUI");
    }
    #endregion
    void UpdateUI()
    {
        if(m_messages == null)
        {
            // Builds the lookup tables if UpdateUI fires before Awake has run.
            Awake();
        }
        m_text.enabled = ConnectionManager.Instance.ShouldReconnect;
        background.enabled = ConnectionManager.Instance.ShouldReconnect;
        string message = m_messages[ConnectionManager.Instance.m_state];
        if (ConnectionManager.Instance.m_state == ConnectionManager.State.CONNECTING || message == ALT_TEXT)
        {
            //Show dots
            ++m_numDots;
            if (m_numDots < 0)
            {
                m_numDots = 0;
            }
            if (m_numDots >= k_maxDots)
            {
                m_numDots = 0;
            }
            m_text.text = message + m_dots[m_numDots];
        }
        else
        {
            m_text.text = message;
        }

    }

    /// <summary>
    /// Returns the auth message while waiting on auth. While the last recorded state is CONNECTED,
    /// each call adds dotUpdateFrequency to the clock and returns ALT_TEXT once 5 seconds have
    /// built up, which is 20 calls at 0.25. Otherwise it records the current state and resets the
    /// clock.
    /// </summary>
    string CheckForStagnantState()
    {
        if (ConnectionManager.Instance.WaitingForAuth)
        {
            return GOOGLE_PLAY_MSG;
        }
        if (m_lastRecordedState == ConnectionManager.State.CONNECTED)
        {

            m_clock += dotUpdateFrequency;
            if (m_clock >= m_timerTillStagnant)
            {
                return ALT_TEXT;
            }
        }
        else
        {
            m_lastRecordedState = ConnectionManager.Instance.m_state;
            m_clock = 0;
        }
        return m_messages[ConnectionManager.Instance.m_state];
    }
}
