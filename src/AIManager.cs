using UnityEngine;

/// <summary>
/// The auto-play mode of the stage scene: Play (the player aims), Auto (the AI aims) and AutoPlus
/// (the AI also continues runs and buys upgrades). The mode is kept in PlayerPrefs "ai_mode", and
/// the scene's AIController and AIContinueRun are kept in step with it.
/// </summary>
public class AIManager : MonoBehaviour
{
    private static AIManager _instance;

    /// <summary>
    /// Falls back to a scene search; null outside the stage scene.
    /// </summary>
    public static AIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AIManager>();
            }

            return _instance;
        }
    }

    public delegate void AutoPlayStatusChanged(AIMode a_mode);
    public event AutoPlayStatusChanged OnAutoPlayStatusChanged;

    private AIMode m_mode = AIMode.Play;
    private AIController m_aiController;
    private AIContinueRun m_aiContinueRun;

    public AIMode CurrentMode { get { return m_mode; } }
    public bool Manual { get { return m_mode == AIMode.Play; } }
    public bool AutoPlayPlusActive { get { return m_mode == AIMode.AutoPlus; } }

    /// <summary>
    /// The mode the button switches to: Play, Auto, AutoPlus and back to Play, skipping the modes
    /// the player has not unlocked.
    /// </summary>
    public AIMode NextMode
    {
        get
        {
            AIMode next = m_mode == AIMode.AutoPlus ? AIMode.Play : m_mode + 1;
            return IsAvailable(next) ? next : AIMode.Play;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // The last chosen mode carries over to the next stage scene while it is still unlocked.
        AIMode saved = (AIMode)PlayerPrefs.GetInt(AutoPlayButton.k_aiMode, (int)AIMode.Play);
        m_mode = IsAvailable(saved) ? saved : AIMode.Play;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void Update()
    {
        // The controllers can come after this manager, so they are brought in step each frame.
        Sync();
    }

    public void ChangeToNextMode()
    {
        SetMode(NextMode);
    }

    public void ResetToPlayer()
    {
        SetMode(AIMode.Play);
    }

    /// <summary>
    /// Auto needs the auto unlock; AutoPlus also needs the auto plus unlock and is not offered in
    /// a tournament (its button is hidden there).
    /// </summary>
    bool IsAvailable(AIMode a_mode)
    {
        switch (a_mode)
        {
            case AIMode.Auto:
                return LocalPlayer.Instance.autoUnlocked;

            case AIMode.AutoPlus:
                return LocalPlayer.Instance.autoUnlocked && LocalPlayer.Instance.autoPlusUnlocked && !LocalPlayer.Instance.ActiveInTournament;

            default:
                return true;
        }
    }

    void SetMode(AIMode a_mode)
    {
        m_mode = a_mode;
        PlayerPrefs.SetInt(AutoPlayButton.k_aiMode, (int)m_mode);

        Sync();

        if (OnAutoPlayStatusChanged != null)
        {
            OnAutoPlayStatusChanged(m_mode);
        }
    }

    /// <summary>
    /// The AI aims in Auto and AutoPlus; runs continue by themselves only in AutoPlus.
    /// </summary>
    void Sync()
    {
        if (m_aiController == null)
        {
            m_aiController = FindObjectOfType<AIController>();
            if (m_aiController == null)
            {
                return;
            }
            m_aiContinueRun = m_aiController.GetComponent<AIContinueRun>();
        }

        if (m_aiController.IsAIActive != (m_mode != AIMode.Play))
        {
            m_aiController.ToggleAI();
        }

        if (m_aiContinueRun != null && m_aiContinueRun.IsAutoProgressActive != AutoPlayPlusActive)
        {
            m_aiContinueRun.ToggleAutoProgress();
        }
    }
}
