/*
 * Keeps one persistent manager object that loads the startup scenes, adds the per-domain data and
 * input components to itself, and then moves the player between scenes as the connection and run
 * state change. Awake makes the first instance the singleton and runs Initialize once, which also
 * compares the stored version number and clears the app badge on first launch. After connecting,
 * DoOnConnect waits for game_connected to load, then picks the game, base or survivor-select scene
 * from the session data flags and player state. Idle timeouts and reconnects go through
 * IdleTimeout, PlayReload and Relaunch, which close open panels and reload server_connect. Each
 * scene load adds a new SceneLoader component to this object, and a message queued through
 * SetPendingMessage is shown when front_end finishes loading.
 */
using System.Collections;
using MsgPack;
using Playground;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds a popup queued until the front end is ready; ShowPendingMessage picks the popup layout
/// from which handlers are null, so an unused button is an empty label with a null handler.
/// </summary>
public struct PendingMessage
{
    public string heading;
    public string message;
    public string button1;
    public ButtonPressedHandler handler1;
    public string button2;
    public ButtonPressedHandler handler2;

    /// <summary>
    /// Message-only form: both handlers are null, so ShowPendingMessage uses the
    /// heading-and-message popup.
    /// </summary>
    public PendingMessage(string heading, string message)
    {
        this.heading = heading;
        this.message = message;
        this.button1 = string.Empty;
        this.handler1 = null;
        this.button2 = string.Empty;
        this.handler2 = null;
    }

    /// <summary>
    /// One-button form: handler2 stays null, which selects the single-button popup.
    /// </summary>
    public PendingMessage(string heading, string message, string button, ButtonPressedHandler handler)
    {
        this.heading = heading;
        this.message = message;
        this.button1 = button;
        this.handler1 = handler;
        this.button2 = string.Empty;
        this.handler2 = null;
    }

    /// <summary>
    /// If handler1 is null, ShowPendingMessage still uses the heading-and-message popup and ignores
    /// both buttons, because it checks handler1 first.
    /// </summary>
    public PendingMessage(string heading, string message, string button1, ButtonPressedHandler handler1, string button2, ButtonPressedHandler handler2)
    {
        this.heading = heading;
        this.message = message;
        this.button1 = button1;
        this.handler1 = handler1;
        this.button2 = button2;
        this.handler2 = handler2;
    }
}

public class GameAppStateManager : MonoBehaviour
{
    //Interface to data by doman type
    public GameSessionData m_data;
    /// <summary>
    /// Initialize fills these with components it adds to this object, so any value present before
    /// Awake is replaced.
    /// </summary>
    public GameInput m_input;
    public GameEvent m_gameEvent;
    public FreeCrate m_freeCrate;
    public CrateData m_crate;
    public PuppetLoader m_puppetLoader;
    public ZombieHat m_hats;

    private AnnouncementManager m_annManager;
    /// <summary>
    /// Initialize adds this when a stored version exists but differs from k_gameVersion; when it is
    /// non-null, DoOnConnect starts the cleanup and OnPrefCleanupComplete stores the current
    /// version.
    /// </summary>
    public PrefCleanupHandler m_prefsCleanup = null;
    private static GameAppStateManager mInstance = null;

    /// <summary>
    /// Set by SetPendingMessage and cleared by ShowPendingMessage; it is only read in the front_end
    /// load callback inside Initialize.
    /// </summary>
    bool m_hasPendingMessage = false;
    PendingMessage m_pendingMsg;
    FrontEndModal m_frontEndModal;
    /// <summary>
    /// Found lazily by Relaunch and kept for later calls; a reference to a destroyed Unity object
    /// compares equal to null, so it is looked up again.
    /// </summary>
    TutorialCrate m_tutorialCrate;
    DiamondGiver m_diamondGiver;
    LootManager m_lootManager;
    TutorialStore m_tutorialStore;
    TutorialScreen m_tutorialScreen;

    /// <summary>
    /// Set by the scene-load callbacks; IsLoaded needs the first two together with m_initialized.
    /// </summary>
    bool m_gameInitSceneLoaded = false;
    bool m_frontEndSceneLoaded = false;
    /// <summary>
    /// Reset by DoOnConnect before each game_connected load and polled every frame until the load
    /// callback sets it.
    /// </summary>
    bool m_gameConnectSceneLoaded = false;
    bool m_initialized = false;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet or OnDestroy cleared the reference;
    /// it returns null when no manager exists.
    /// </summary>
    public static GameAppStateManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<GameAppStateManager>();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// The first instance becomes the singleton; a later duplicate destroys its own object and
    /// returns before Initialize, so components and scene loads are not created twice.
    /// </summary>
    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
        else if (mInstance != this)
        {
            //this way our old reference to otherManager stays valid
            //while making sure our current manager is destroyed
            Destroy(gameObject);
            return;
        }

        // DontDestroyOnLoad keeps this object, and the components Initialize adds to it, alive
        // across the scene changes this manager starts.
        if (!m_initialized)
        {
            Initialize();
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Opens announcements when the A key is released while the front-end screen exists.
    /// </summary>
    void Update()
    {
        if ((OpenFrontEndScreen.Instance != null) && Input.GetKeyUp(KeyCode.A))
        {
            OpenFrontEndScreen.Instance.OpenAnnouncements();
        }
    }

    public AnnouncementManager AnnoucementManager
    {
        get { return m_annManager; }
    }

    /// <summary>
    /// True only after both startup scene callbacks have fired; game_connected is not part of this
    /// check.
    /// </summary>
    public bool IsLoaded
    {
        get { return (m_gameInitSceneLoaded && m_frontEndSceneLoaded && m_initialized); }
    }

    /// <summary>
    /// -1 until the timeTillTomorrow request in DoOnConnect succeeds, then a whole number from the
    /// rounded-up reply.
    /// </summary>
    public float TimeTillNextDay
    {
        get { return m_timeTillNextDay; }
    }

    /// <summary>
    /// While true, IdleTimeout returns without disconnecting.
    /// </summary>
    public bool IsShowingCrate { get; set; }

    /// <summary>
    /// Stored under k_gameVersionKey; a different stored number triggers the pref cleanup after
    /// connecting, and a missing key makes Initialize wipe prefs and asset bundles.
    /// </summary>
    const string k_gameVersionKey = "reload_version";
    const int k_gameVersion = 2;

    /// <summary>
    /// Order: menu frame rate, two async scene loads whose callbacks set the load flags, component
    /// setup, then the stored-version check and the first-launch badge clear.
    /// </summary>
    void Initialize()
    {
        TransistionToMenu();

        LoadSceneAsync("game_init", () =>
        {
            Debug.Log("game_init loaded");
            m_gameInitSceneLoaded = true;
        });

        // Runs when front_end finishes loading; this is the only call of ShowPendingMessage, so a
        // message queued before this point is shown here.
        LoadSceneAsync("front_end", () =>
        {
            Debug.Log("front_end loaded");
            m_frontEndSceneLoaded = true;

            //We have to do this because FindObjectOfType doesnt work if the object
            //is in DontDestroyOnLoad() (for some reason)
            PrestigeGiver prestigeGiver = FindObjectOfType<PrestigeGiver>();
            if (prestigeGiver)
                prestigeGiver.Initialize();
            if (m_hasPendingMessage)
                ShowPendingMessage();
        });

        m_data = gameObject.AddComponent<GameSessionData>();
        m_input = gameObject.AddComponent<GameInput>();
        m_gameEvent = gameObject.AddComponent<GameEvent>();
        m_puppetLoader = gameObject.AddComponent<PuppetLoader>();
        m_freeCrate = gameObject.AddComponent<FreeCrate>();
        m_crate = gameObject.AddComponent<CrateData>();
        m_hats = gameObject.AddComponent<ZombieHat>();
        m_hats.Initialize();

        // Three cases: an equal stored version only logs; a different one adds PrefCleanupHandler
        // for DoOnConnect to run; no stored key clears asset bundles and every pref, then writes
        // the current version. Example: stored 1 with k_gameVersion 2 takes the cleanup path.
        if (PlayerPrefs.HasKey(k_gameVersionKey))
        {
            int savedVersion = PlayerPrefs.GetInt(k_gameVersionKey, 0);
            if (savedVersion != k_gameVersion)
            {
                if (null == m_prefsCleanup)
                {
                    m_prefsCleanup = gameObject.AddComponent<PrefCleanupHandler>();
                }
            }
            else
            {
                Debug.LogFormat("[Game] running game verison ({0}).", savedVersion);
            }
        }
        else
        {
            Debug.LogWarning("[Game] verison is out of date.");
            AssetManager.ClearAssetBundle();
            // DeleteAll also removes the "zero" key, so the badge-clear step below always runs
            // after this branch.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            PlayerPrefs.SetInt(k_gameVersionKey, k_gameVersion);
            PlayerPrefs.Save();
        }

        // if is the first load, clear the badge numnber.
        if (!PlayerPrefs.HasKey("zero"))
        {
            NotificationManager.Instance.ClearBadgeNumber();
            PlayerPrefs.SetInt("zero", 0);
            PlayerPrefs.Save();
        }

        m_initialized = true;
    }

    /// <summary>
    /// Called from GameInput's idle check; it does nothing while a crate is shown. Otherwise it
    /// disconnects, loads server_connect with a spinner and shows a popup whose button runs
    /// PlayReload.
    /// </summary>
    public void IdleTimeout()
    {
        if (IsShowingCrate) { return; }

        ConnectionManager.Instance.IdleDisconnect();
        LoadSceneAsyncWithSpinner("server_connect");

        ShowIdleTimeout();
    }

    private void ShowIdleTimeout()
    {
        Debug.Log("showing idle disconnect due to timeout");
        string title = TextTableManager.Instance.GetText("$idle_timeout_heading");
        string body = TextTableManager.Instance.GetText("$idle_timeout_message");
        string btnTitle = TextTableManager.Instance.GetText("$idle_timeout_button");

        FrontEndModal modal = FindObjectOfType<FrontEndModal>();
        modal.DismissOnReconnect = false;

        FrontEndPopup popup = modal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
        // The popup button calls PlayReload, which reconnects only when the connection is
        // CONNECTING or DISCONNECTED.
        popup.ShowPopup(title, body, btnTitle, PlayReload);
    }

    /// <summary>
    /// Resets session data, then goes straight to game_master when startingStage is 0 or below, or
    /// loads van_transport first for a later stage. Example: startingStage 3 loads van_transport.
    /// </summary>
    public void OnStartRun()
    {
        m_data.OnStartRun();

        //load the background scene
        BackgroundSceneLoader.LoadScene();

        if (LocalPlayer.Instance.startingStage > 0)
        {
            LoadSceneAsyncWithSpinner("van_transport");
        }
        else
        {
            RequestGame();
        }
    }

    /// <summary>
    /// Shows or hides the EmptyBg child of the front-end screen; does nothing when that screen is
    /// not found.
    /// </summary>
    public void ToggleBg(bool _toggleState)
    {
        OpenFrontEndScreen ofs = FindObjectOfType<OpenFrontEndScreen>();
        if (null != ofs)
        {
            ofs.transform.Find("EmptyBg").gameObject.SetActive(_toggleState);
        }
    }

    /// <summary>
    /// Resets session data, destroys the background scene object, then loads the base or tournament
    /// scene; RequestBase also calls PrepareForLaunch.
    /// </summary>
    public void OnEndRun()
    {
        m_data.OnEndRun();

        PrepareForLaunch();
        RequestBase();
        BackgroundSceneLoader.SetNextScene();
    }

    /// <summary>
    /// Starts DoOnConnect by its name as a string, so renaming that method must update this string.
    /// </summary>
    public void OnConnected()
    {
        StartCoroutine("DoOnConnect");
    }

    /// <summary>
    /// Records the connect times, enables the front end, waits for game_connected, then chooses the
    /// next scene. Afterwards it asks for the time until the next day and creates the announcement
    /// manager if none exists.
    /// </summary>
    public IEnumerator DoOnConnect()
    {
        //Start Prefs check
        if (null != m_prefsCleanup)
        {
            m_prefsCleanup.RegisterForCallback(OnPrefCleanupComplete);
            m_prefsCleanup.StartCleanup();
        }

        // m_connectTime and m_serverTime pair a local real-time stamp with the server's UTC time
        // taken at the same moment.
        m_connectTime = Time.realtimeSinceStartup;
        m_serverTime = Playground.App.Manager.ServerNowUtc;
        m_puppetLoader.OnConnected();
        m_freeCrate.OnConnected();
        CanUseFrontEnd = true;

        // Cleared before each load so the wait loop below blocks until this connection's load
        // callback fires rather than an earlier one.
        m_gameConnectSceneLoaded = false;
        LoadSceneAsync("game_connected", () =>
        {
            Debug.Log("game_connected loaded");
            m_gameConnectSceneLoaded = true;
        });

        //wait for it to load
        while (!m_gameConnectSceneLoaded)
        {
            yield return null;
        }

        //now transistion to the next scene
        if (m_data.UserWatchedStartRunAd)
        {
            Debug.Log("Resuming from start run ad");
            ServerRequestUtils.RequestStartRun(m_data.CurrentTeam, m_data.UserWatchedStartRunAd);
        }
        else if (m_data.UserPrestigePending)
        {
            Debug.Log("Resuming from prestige ad");
            ServerRequestUtils.RequestEndRun();
        }
        else
        {
            if (LocalPlayer.Instance.hasUnlockedSurvivors)
            {
                if (LocalPlayer.Instance.isOnRun)
                {
                    RequestGame();
                }
                else
                {
                    RequestBase();
                }
            }
            else
            {
                LoadSceneAsyncWithSpinner("init_survivor_select_screen");
            }
        }

        // The reply is divided by 1000 and rounded up; e.g. 3600500 becomes 3600.5, then 3601. On
        // failure m_timeTillNextDay keeps its previous value.
        ConnectionManager.Instance.Request("timeTillTomorrow", null, (response) =>
        {
            if (response.GetSuccess())
            {
                m_timeTillNextDay = Mathf.Ceil(response.GetData().AsInt32() / 1000f);
            }
        });

        // Created on the first connect only; later reconnects keep the same instance.
        if (m_annManager == null)
        {
            m_annManager = new AnnouncementManager();
        }
    }

    public bool AppPaused { get; private set; }
    public bool AppFocused { get; private set; }

    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("Application paused: " + pauseStatus);
        // AppPaused and AppFocused mirror Unity's pause and focus callbacks and are not read
        // anywhere else here.
        AppPaused = pauseStatus;
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        AppFocused = focusStatus;

        //When Focus gets lost, clock skews dramatically!
        //We can't just call tick here, on focus the device's
        //clock is not a trusted value! We need to request again
        //the server's real time
        if (focusStatus && m_freeCrate)
        {
            // The callback runs whether or not error is set, so the free crate updates after any
            // finished sync attempt.
            Playground.App.Manager.ClockSync(0, 1, (error) =>
            {
                m_freeCrate.OnClockUpdated();
            });
        }

        if (focusStatus)
        {
            Debug.Log("Focus: " + Application.internetReachability + " Playground.App.Manager.IsOnline: " + Playground.App.Manager.IsOnline);

            FrontEndModal modal = FindObjectOfType<FrontEndModal>();

            // Calls modal.OnConnected whenever any network is reachable;
            // Playground.App.Manager.IsOnline is only logged, not checked.
            if (modal && Application.internetReachability != NetworkReachability.NotReachable)
            {
                modal.OnConnected();
            }
        }
    }

    /// <summary>
    /// Button handler of the idle-timeout popup; with ConnectionManager missing or in any state
    /// other than CONNECTING or DISCONNECTED it does nothing, otherwise it reconnects and
    /// relaunches.
    /// </summary>
    void PlayReload()
    {
        if (ConnectionManager.Instance != null)
        {
            if (ConnectionManager.Instance.m_state == ConnectionManager.State.CONNECTING ||
                ConnectionManager.Instance.m_state == ConnectionManager.State.DISCONNECTED)
            {
                ConnectionManager.Instance.IdleConnect();
                Relaunch();
            }
        }
    }

    /// <summary>
    /// Closes every front-end screen and tutorial or reward panel it can find, re-arms idle
    /// tracking and input, resets the tutorial, then loads server_connect unless that is already
    /// the active scene.
    /// </summary>
    public void Relaunch()
    {
        if (OpenFrontEndScreen.Instance != null)
        {
            OpenFrontEndScreen.Instance.DismissAllScreens();
        }

        // close doodad cards
        if (null == m_tutorialCrate)
        {
            m_tutorialCrate = FindObjectOfType<TutorialCrate>();
        }
        if (null != m_tutorialCrate)
        {
            m_tutorialCrate.HideCard();
        }

        // close welcome panel
        if (null == m_frontEndModal)
        {
            m_frontEndModal = FindObjectOfType<FrontEndModal>();
        }
        if (null != m_frontEndModal)
        {
            m_frontEndModal.DismissTutorialPopups();
        }

        // close daily reward panel
        if (null == m_diamondGiver)
        {
            m_diamondGiver = FindObjectOfType<DiamondGiver>();
        }
        if (null != m_diamondGiver)
        {
            m_diamondGiver.DismissScreen();
        }

        // close loot drop panel
        if (null == m_lootManager)
        {
            m_lootManager = FindObjectOfType<LootManager>();
        }
        if (null != m_lootManager)
        {
            m_lootManager.DismissScreen();
        }

        // close coin discount panel
        if (null == m_tutorialStore)
        {
            m_tutorialStore = FindObjectOfType<TutorialStore>();
        }
        if (null != m_tutorialStore)
        {
            m_tutorialStore.HideArrowUIs();
        }

        if (null == m_tutorialScreen)
        {
            m_tutorialScreen = FindObjectOfType<TutorialScreen>();
        }
        if (null != m_tutorialScreen)
        {
            m_tutorialScreen.HidePanel();
        }

        Debug.Log("GameAppStateManager Relaunch");

        // Turns the idle check back on after IdleTimeout's path switched it off, and counts the
        // relaunch as fresh input so the idle timer starts over.
        m_input.StartIdleWatch();
        m_input.UpdateIdleTime();
        m_input.SetInputEnabled(true);

        // data resets
        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.ResetInstance();
        }

        if (SceneManager.GetActiveScene().name != "server_connect")
        {
            LoadSceneAsyncWithSpinner("server_connect");
        }
    }

    /// <summary>
    /// Menus run at 30 fps with vSync on every second vertical blank; TransisitionToGame sets 60
    /// fps and every blank.
    /// </summary>
    void TransistionToMenu()
    {
        Application.targetFrameRate = 30;
        QualitySettings.vSyncCount = 2;
    }

    void TransisitionToGame()
    {
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 1;
    }

    /// <summary>
    /// m_isRequestingGame blocks re-entry until the game_master load callback clears it, so
    /// repeated calls start only one load. The callback subscribes OnShowUpgrades to the stage
    /// data, and RequestBase removes it again.
    /// </summary>
    public void RequestGame()
    {
        if (m_isRequestingGame)
        {
            return;
        }

        m_isRequestingGame = true;

        SoundManager.Instance.TransitionToMenu();
        BackgroundSceneLoader.LoadScene();
        LoadSceneAsyncWithSpinner("game_master", () =>
        {
            m_isRequestingGame = false;

            if (BackgroundSceneManager.Instance)
            {
                BackgroundSceneManager.Instance.Initialize();
                BackgroundSceneManager.Instance.SetNightTime();
                BackgroundSceneManager.Instance.StopScroll();
            }

            if (StageManager.Instance)
            {
                StageManager.Instance.m_data.OnShowUpgrades += OnShowUpgrades;
            }
        });
    }

    /// <summary>
    /// Re-enables the front end when upgrades are shown, after RequestTransistionToGame had
    /// disabled it.
    /// </summary>
    void OnShowUpgrades(float transistionTime)
    {
        CanUseFrontEnd = true;
    }

    public void PrepareForLaunch()
    {
        if (BackgroundSceneManager.Instance)
        {
            Destroy(BackgroundSceneManager.Instance.gameObject);
        }
    }

    /// <summary>
    /// Removes the OnShowUpgrades handler that RequestGame's callback added before leaving the game
    /// scene.
    /// </summary>
    public void RequestBase()
    {
        if (StageManager.Instance != null)
        {
            StageManager.Instance.m_data.OnShowUpgrades -= OnShowUpgrades;
        }

        PrepareForLaunch();

        if (LocalPlayer.Instance.ActiveInTournament)
        {
            LoadSceneAsyncWithSpinner("tournaments_screen");
        }
        else
        {
            LoadSceneAsyncWithSpinner("base_screen");
        }
    }

    public void RequestTeam()
    {
        LoadSceneAsyncWithSpinner("team_select");
    }

    public void RequestTournaments()
    {
        LoadSceneAsyncWithSpinner("tournaments_screen");
    }

    /// <summary>
    /// Returns without change when a continue screen is open, no StageManager exists, or the stage
    /// data is not on a run; otherwise it disables the front end until OnShowUpgrades runs and
    /// starts the next stage.
    /// </summary>
    public void RequestTransistionToGame()
    {
        if (OpenFrontEndScreen.Instance.HasContinueScreen())
        {
            return;
        }

        if (StageManager.Instance == null)
        {
            return;
        }

        if (!StageManager.Instance.m_data.IsOnRun)
        {
            return;
        }

        CanUseFrontEnd = false;
        StageManager.Instance.StartNextStage();
    }

    /// <summary>
    /// Set true on connect and when upgrades show, and false while RequestTransistionToGame
    /// launches a stage.
    /// </summary>
    public bool CanUseFrontEnd { get; private set; }

    /// <summary>
    /// Each call adds a fresh SceneLoader component to this persistent object, and that component
    /// performs the load and the callback.
    /// </summary>
    void LoadSceneAsync(string sceneName, OnSceneLoaded callback = null)
    {
        SceneLoader sceneLoader = gameObject.AddComponent<SceneLoader>();
        sceneLoader.LoadSceneAsync(sceneName, callback);
    }

    void LoadSceneAsyncWithSpinner(string sceneName, OnSceneLoaded callback = null)
    {
        SceneLoader sceneLoader = gameObject.AddComponent<SceneLoader>();
        sceneLoader.LoadSceneAsyncWithSpinner(sceneName, callback);
    }

    /// <summary>
    /// Writes the current version only after cleanup finishes, so an interrupted cleanup leaves the
    /// old number stored and the cleanup is set up again on the next launch.
    /// </summary>
    void OnPrefCleanupComplete()
    {
        PlayerPrefs.SetInt(k_gameVersionKey, k_gameVersion);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Clears the singleton only when this is the registered instance, so a duplicate destroyed in
    /// Awake leaves the live manager in place.
    /// </summary>
    private void OnDestroy()
    {
        if (null != m_prefsCleanup)
        {
            Destroy(m_prefsCleanup);
        }

        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>
    /// StopTimer returns real seconds since the last StartTimer; before any StartTimer, m_startTime
    /// is 0, so it measures from startup.
    /// </summary>
    float m_startTime;
    bool m_isRequestingGame = false;
    public void StartTimer()
    {
        m_startTime = Time.realtimeSinceStartup;
    }

    public float StopTimer()
    {
        float timeElapsed = Time.realtimeSinceStartup - m_startTime;
        Debug.Log("$$$$ Time Elapsed : " + timeElapsed);
        return timeElapsed;
    }

    public float m_connectTime = 0;
    public long m_serverTime = 0;
    float m_timeTillNextDay = -1;

    /// <summary>
    /// Replaces any earlier pending message; only one is held at a time.
    /// </summary>
    public void SetPendingMessage(PendingMessage msg)
    {
        m_pendingMsg = msg;
        m_hasPendingMessage = true;
    }

    /// <summary>
    /// Picks the layout from the handlers: no handler1 uses Screen_Popup2 with heading and message
    /// only, handler1 alone uses Screen_Popup with one button, and both use Screen_Popup_2_button.
    /// In every case the pending flag is cleared afterward.
    /// </summary>
    void ShowPendingMessage()
    {
        FrontEndModal modal = FindObjectOfType<FrontEndModal>();

        if (m_pendingMsg.handler1 == null)
        {
            modal.DismissOnReconnect = false;

            FrontEndPopup2 popup = modal.transform.Find("Screen_Popup2").GetComponent<FrontEndPopup2>();
            popup.ShowPopup(m_pendingMsg.heading, m_pendingMsg.message);
        }
        else if (m_pendingMsg.handler1 != null && m_pendingMsg.handler2 == null)
        {
            modal.DismissOnReconnect = false;

            FrontEndPopup popup = modal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
            popup.ShowPopup(m_pendingMsg.heading, m_pendingMsg.message, m_pendingMsg.button1, m_pendingMsg.handler1);
        }
        else if (m_pendingMsg.handler1 != null && m_pendingMsg.handler2 != null)
        {
            modal.DismissOnReconnect = false;

            FrontEndPopup3 popup = modal.transform.Find("Screen_Popup_2_button").GetComponent<FrontEndPopup3>();
            popup.ShowPopup(m_pendingMsg.heading, m_pendingMsg.message, m_pendingMsg.button1, m_pendingMsg.handler1, m_pendingMsg.button2, m_pendingMsg.handler2);
        }

        m_hasPendingMessage = false;
    }
}
