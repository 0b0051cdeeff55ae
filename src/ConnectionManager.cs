/*
 * Runs one persistent Unity component that drives the client's connection to the Playground
 * server, from the first login through reconnects, requests and errors. Awake loads the connection
 * configuration and either starts the once-per-second TryConnect loop or waits for the network,
 * while Update polls reachability and the invalid-version flag every frame. ConnectToPlayground
 * marks the state CONNECTING and picks a login path from the cached account type, and each path
 * reports to LoginCallback. The Playground library then calls OnPlaygroundReady, which sets
 * CONNECTED and starts WaitForLocalPlayerReady to hand off once tuning, inventory and the local
 * player are ready. OnPlaygroundDisconnect and OnPlaygroundShutdown reset the shared flags and
 * show error popups whose buttons restart IdleConnect. Request and Message wrap server script
 * calls, and Request refuses to send unless CONNECTED.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using Playground;
using MsgPack;
using Playground.App;
using Playground.Extension;

/// <summary>
/// Implementing both delegate interfaces lets Init and OnPlaygroundReady register this object, so
/// the ready, error, disconnect, shutdown and game events arrive here.
/// </summary>
public class ConnectionManager : MonoBehaviour, IPlaygroundDelegate, IGameDelegate
{
	/// <summary>
	/// These two fallback credentials are handed to LoginHelper.EditorLoginInfo by EditorLogin,
	/// which decides what the final name and password are.
	/// </summary>
	private static string defaultAccountName = "user";
	private static string defaultAccountPass = "pass";

	/// <summary>
	/// Receives the deserialized response dictionary, and only after its version has passed the
	/// k_comVersion check in Request.
	/// </summary>
	public delegate void RequestSuccess(MessagePackObjectDictionary response);
	/// <summary>
	/// Receives NET_CONN_NOT_OPENED when Request is called while not CONNECTED, NET_CONN_EXCEPTION
	/// on a version mismatch, or else the error the server returned.
	/// </summary>
	public delegate void RequestFailure(Error error);

	/// <summary>
	/// DISCONNECTED lets TryConnect start an attempt, CONNECTING makes ConnectToPlayground return
	/// early, and CONNECTED is set only by OnPlaygroundReady and is required by Request.
	/// </summary>
	public enum State
	{
		DISCONNECTED,
		CONNECTING,
		CONNECTED
	}
	/// <summary>
	/// One spinner ID is shared by DelayedConnect, ConnectToPlayground, LoginCallback and
	/// OnPlaygroundReady, so any of them can hide a spinner another one showed.
	/// </summary>
	private const string k_spinnerID = "auth";
	private const string k_reconnectID = "reconn";

	/// <summary>
	/// Set by Awake for the first instance, or found lazily by Instance.
	/// </summary>
	private static ConnectionManager mInstance;
	
	// Static
	
	public static ConnectionManager Instance
	{       
		// Falls back to a scene search when no instance has been set yet; if none exists it logs
		// an error and returns null, so callers must handle null.
		get
		{
			if (mInstance == null)
			{
				mInstance = FindObjectOfType<ConnectionManager>();
				
				if (!mInstance)
				{
					Debug.LogError("Missing Connection Manager.");
				}
			}
			
			return mInstance;
		}
	}

	// ~ Static
	
	// Stats
	
	private int connections = 0;

	// ~ Stats
	
	// Client State
	
	private bool tuningInitialized = false;
	/// <summary>
	/// Unscaled time of the last ready or disconnect event, used only for the durations in logs; it
	/// starts at 0, so the first reading is the time since startup.
	/// </summary>
	private float lastConnected = 0.0f;
	
	// ~ Client State
	
	// Server connection state
	private bool isInit = false;
	// ~ Server connection state
	
	private const int k_comVersion = 9;

	//The version of the tuning cms this build uses
	public const string k_cmsVersion = "_561";
	/// <summary>
	/// Realtime at which the latest connection attempt began; WaitForLocalPlayerReady subtracts it
	/// to report the first-launch load time.
	/// </summary>
	private float m_time;

    /// <summary>
    /// Lets the session counter and the load analytics run only once for the lifetime of this
    /// object, and only once the player is ready in the server_connect scene.
    /// </summary>
    private bool m_logFirstLaunch = true;

	/// <summary>
	/// All three account checks are false when no account is cached, because each one tests
	/// HasCachedAccount before reading the type.
	/// </summary>
	public static bool IsGameCenterAccount
	{
		get	{ return Playground.App.Manager.HasCachedAccount() && Playground.App.Manager.CachedAccountType() == AccountType.GAME_CENTER; }
	}

	public static bool IsGooglePlayAccount
	{
		get { return Playground.App.Manager.HasCachedAccount() && Playground.App.Manager.CachedAccountType() == AccountType.GOOGLE; }
	}

	/// <summary>
	/// Guest here means a cached account of type PLAYGROUND; the GUEST value appears only as an
	/// analytics label in ContinueAsGuest.
	/// </summary>
	public static bool IsGuestAccount
	{
		get { return Playground.App.Manager.HasCachedAccount() && Playground.App.Manager.CachedAccountType() == AccountType.PLAYGROUND; }
	}
    
    public bool IsLiveProduction { get { return ConnectionConfiguration.IsLiveProduction; } }
    
    /// <summary>
    /// Only this class writes the state, and every login path sets CONNECTING before it calls into
    /// Manager.
    /// </summary>
    public State m_state { get; private set; }  // the state of the connection to the Playground

    /// <summary>
    /// Polled each frame by WaitForLocalPlayerReady; tuningInitialized becomes true only in
    /// HandleTuningUpdated and is cleared at each connect attempt, disconnect and shutdown.
    /// </summary>
    private bool canLaunch { get { return tuningInitialized && Inventory.hasData && LocalPlayer.Instance.isReady; } }

    public bool ShouldReconnect { get { return m_shouldReconnect; } }

	/// <summary>
	/// IdleConnect sets this and IdleDisconnect clears it; it gates the TryConnect attempts, the
	/// lost-network branch of Update and OnApplicationFocus.
	/// </summary>
	private bool m_shouldReconnect = false;
	
	/// <summary>
	/// True while the device has no reachability; Update reconnects and clears it as soon as
	/// reachability returns.
	/// </summary>
	private bool m_waitingForNetwork = false;
	/// <summary>
	/// True only between OnPlaygroundReady and the next disconnect or shutdown; OnApplicationFocus
	/// needs it before checking the Google Play sign-in.
	/// </summary>
	private bool m_userHasAuth = false;
	/// <summary>
	/// Nothing in this class clears the flag, so once it is set, Update shows the update popup and
	/// blocks the network branches on every frame.
	/// </summary>
	private bool m_invalidVersion = false;
	private FrontEndModal m_frontEndModal;
	/// <summary>
	/// Looks the modal up lazily and caches it; while no FrontEndModal exists it stays null and the
	/// search runs again on each access.
	/// </summary>
	private FrontEndModal frontEndModal
	{
		get
		{
			if (m_frontEndModal == null)
			{
				m_frontEndModal = FindObjectOfType<FrontEndModal>();
			}

			return m_frontEndModal;
		}
	}

    /// <summary>
    /// Filled in Awake and opened by ShowAppStore from the invalid-version popup.
    /// </summary>
    private string m_AppURL = string.Empty;     // The url to the app store page

    private ConnectionConfiguration m_config;

	private bool m_waitingForAuth = false;
	public bool WaitingForAuth { get { return m_waitingForAuth; } }
    
    // For Unity
    
    private void Awake()
    {
        // A second instance destroys its own GameObject and returns, so only the first one keeps
        // running.
        if (mInstance != null && mInstance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        mInstance = this;
        
        // Keeps the component alive across scene loads, which matters because TryConnect waits for
        // the server_connect scene.
        DontDestroyOnLoad(this);

        m_AppURL = "https://play.google.com/store/apps/details?id=com.brilador.reloadzteam";
        
        UnityUtils.SubscribeOnPauseDelayed(OnPause);
        UnityUtils.SubscribeOnQuit(OnClose);
        // This timeout holds only until HandleTuningUpdated replaces it with the tuned request
        // timeout.
        Playground.Transport.Manager.TimeoutInterval = 120.0f;

        // Init copies the server address and IDs from this asset into Manager, and OnDestroy
        // unloads it.
        m_config = Resources.Load<ConnectionConfiguration>("config/connectionConfiguration");
        m_config.Initialize();

        m_state = State.DISCONNECTED;

        Debug.Log("ConnectionManager.Awake(): " + Application.internetReachability);

        // if we are off from the start then don't even bother with connecting
        m_waitingForNetwork = (Application.internetReachability == NetworkReachability.NotReachable);
        // When there is no network at startup, IdleDisconnect keeps TryConnect stopped; because
        // m_waitingForNetwork is now true, Update calls IdleConnect once reachability appears.
        if (m_waitingForNetwork)
        {
            IdleDisconnect();
            StartCoroutine( DoShowNetworkError() );
        }
        else
        {
            IdleConnect();
        }
		
    }
    
    /// <summary>
    /// Runs its body only once per Manager session: StopPlayground clears isInit, so the next
    /// ConnectToPlayground applies the configuration and registers again.
    /// </summary>
    private void Init()
    {
        if (isInit)
            return;
        
        Debug.Log("ConnectionManager.Init()");
        Manager.ServerIP = m_config.ServerAddress;
        Manager.GameID = m_config.GameID;
        Manager.StageID = m_config.StageID;

        Debug.Log("IP: " + Manager.ServerIP + " GUID: " + Manager.GameID + " SUID: " + Manager.StageID);

        // A Driver that is already set is kept; OnApplicationFocus also relies on this Driver to
        // deserialize bank tuning.
        if (Manager.Driver == null)
        {
            Manager.Driver = new Playground.Example.MsgPackHandler();
        }

        // Auto reconnect stays off while logging in; OnPlaygroundReady turns it on and the
        // disconnect and shutdown handlers turn it off again.
        Manager.AutoReconnect = false;

        Manager.Instance.Register(this);

        TuningManager.Instance.TuningUpdated += HandleTuningUpdated;

        isInit = true;
    }

    /// <summary>
    /// The three branches are checked in order and only one runs per frame, so an invalid version
    /// stops all network handling. The lost-network branch clears m_shouldReconnect through
    /// IdleDisconnect and therefore fires once per loss.
    /// </summary>
    void Update()
    {
        if (m_invalidVersion)
        {
            // Pauses gameplay only while a gameplay state manager exists and the connection is not
            // already down.
            if (m_state != ConnectionManager.State.DISCONNECTED && GameplayStateManager.Instance)
            {
                Debug.Log("GameplayStateManager.Instance.Paused: " + GameplayStateManager.Instance.Paused);
                GameplayStateManager.Instance.RequestIngamePause();
            }

            ShowInvalidVersionError();
        }
        else if (m_shouldReconnect && Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("disconnect from server: lost network");
            m_waitingForNetwork = true;
            IdleDisconnect();
            ShowNetworkError();
        }
        else if (m_waitingForNetwork && Application.internetReachability != NetworkReachability.NotReachable)
        {
            Debug.Log("reconnecting to server: found network");
            m_waitingForNetwork = false;
            IdleConnect();
            DismissNetworkError();
        }
    }

    /*
	 * "DelayedConnect" the coroutine is used to wait for the reconnect popup fade out animation. 
	 * The FrontEndModal will not be deactivated while the popup is faded so it is a way to wait for a
	 * while.
	*/
	public void TryDelayedConnect()
	{
		StartCoroutine("DelayedConnect");
	}

	/*
     * Coroutines
     */
    IEnumerator DelayedConnect()
    {
	    // WaitForSecondsRealtime ignores Time.timeScale, so the half-second delay also passes
	    // while gameplay is paused.
	    Spinner.Show(k_spinnerID);
		yield return new WaitForSecondsRealtime(0.5f);
		Spinner.Hide(k_spinnerID);
		IdleConnect();
    }

	// Attempt to open a connection to the server
	public void IdleConnect()
	{
		// Forcing DISCONNECTED lets the TryConnect check pass. Each call starts another loop by
		// name; IdleDisconnect stops every loop with that name, and the CONNECTING state keeps
		// parallel loops from logging in twice.
		m_state = State.DISCONNECTED;
		m_shouldReconnect = true;
		StartCoroutine("TryConnect");
	}

    // Close any open connection to the server
    public void IdleDisconnect()
	{
		// StopPlayground also clears isInit, so the next attempt runs Init in full again.
		m_state = State.DISCONNECTED;
		m_shouldReconnect = false;
        StopPlayground();
		StopCoroutine("TryConnect");
	}

	/// <summary>
	/// Waits for the app state to load, then shows a prompt whose button retries through
	/// TryDelayedConnect.
	/// </summary>
	IEnumerator DoShowMigrationError()
	{
		while( !GameAppStateManager.Instance.IsLoaded ) { yield return null; }

		Spinner.Hide(k_spinnerID);

		string heading = TextTableManager.Instance.GetText("$error_heading", string.Empty);
		string message = TextTableManager.Instance.GetText("$net_generic", string.Empty);
		string button = TextTableManager.Instance.GetText("$server_offline_button", string.Empty);
		OpenFrontEndScreen.Instance.OpenPromptScreen(heading, message, button, TryDelayedConnect);
	}

	IEnumerator DoShowNetworkError()
	{
		while( !GameAppStateManager.Instance.IsLoaded ) { yield return null; }
		
		// if we are connected, then never show this (this is to allow to respond later than the coroutine in ApplicationPlaygroundConnectionRebuilder
		if ( m_state != State.CONNECTED )
		{
			ShowNetworkError();
		}
	}

	/// <summary>
	/// Stays silent while a crate is showing, when no FrontEndModal can be found, or when the modal
	/// already shows a network error, so repeated calls do not stack popups.
	/// </summary>
	private void ShowNetworkError()
	{
		if (GameAppStateManager.Instance.IsShowingCrate) return;

		if (frontEndModal != null && !frontEndModal.HasNetworkError())
		{
			string heading = TextTableManager.Instance.GetText("$error_heading", string.Empty);
            string msg = TextTableManager.Instance.GetText("$no_network", string.Empty);
            frontEndModal.ShowNetworkError(heading, msg);
        }
	}

	/// <summary>
	/// The modal's OnConnected is what closes the network error screen shown by ShowNetworkError.
	/// </summary>
	private void DismissNetworkError()
	{
		if (frontEndModal)
        {
            frontEndModal.OnConnected();
        }
	}

	private void DismissIdlePrompt()
	{
		if (frontEndModal)
		{
			frontEndModal.DismissIdlePrompt();
		}
	}

	/// <summary>
	/// Loops until it is stopped by name and checks once per second of scaled time, so with
	/// Time.timeScale at 0 no attempts are made. An attempt needs reconnect wanted, DISCONNECTED
	/// state and the server_connect scene.
	/// </summary>
	IEnumerator TryConnect()
	{
		while (true)
		{
			if ( m_shouldReconnect && m_state == State.DISCONNECTED )
			{
				// In any other scene the loop keeps waiting without connecting.
				if ( SceneManager.GetActiveScene().name == "server_connect" )
				{
					// don't attempt the connection if there's no network, the bad error message will disrupt the reconnection process
					if ( Application.internetReachability != NetworkReachability.NotReachable )
					{
						Debug.Log("[Playground] Attempting ConnectToPlayground");
						ConnectToPlayground();
					}
					else
					{
						// or show Network Error again
						ShowNetworkError();
					}
				}
			}

			yield return new WaitForSeconds(1.0f);
		}
	}

    /// <summary>
    /// Marks tuning as received for canLaunch and switches the transport timeout from the 120
    /// seconds set in Awake to the tuned value.
    /// </summary>
    void HandleTuningUpdated()
    {
        Debug.Log("Tuning Received: " + (Time.unscaledTime - lastConnected) + " secs.");
        tuningInitialized = true;
        Playground.Transport.Manager.TimeoutInterval = TuningManager.Instance.playerTuning.general.requestTimeout;
    }
    
    void OnDestroy()
    {
        Manager.Instance.Unregister(this);
        Resources.UnloadAsset(m_config);
    }

    /// <summary>
    /// Returns early while CONNECTING or CONNECTED. Otherwise it records the start time, clears
    /// tuningInitialized so launch waits for fresh tuning, and picks a login path from the cached
    /// account.
    /// </summary>
    private void ConnectToPlayground()
	{
		Debug.Log("Connect to playground called ... connection status : " + m_state);
		if (m_state == State.CONNECTING || m_state == State.CONNECTED)
		{
			return;
		}

		m_time = Time.realtimeSinceStartup;

		Init();
		tuningInitialized = false;

        Debug.Log("Connecting to Playground:  Playground: " + Manager.Instance.State.ToString() + " Cached Account: " + Playground.App.Manager.HasCachedAccount());
		// While Manager will reconnect by itself, no login starts and the state stays
		// DISCONNECTED, so TryConnect checks again a second later.
		if (Playground.App.Manager.WillAutoReconnect == false)
		{
            m_state = State.CONNECTING;
            
			// GOOGLE accounts use CachedLogin and PLAYGROUND accounts use PlayAsPreviousGuest; any
			// other cached type starts no login, so the state stays CONNECTING.
			if (Playground.App.Manager.HasCachedAccount())
	        {
                Spinner.Show(k_spinnerID);

				if (Playground.App.Manager.CachedAccountType() == AccountType.GOOGLE)
				{
					Debug.Log("GPSD,Playground: CachedLogin");
					CachedLogin();
				}
				else if (Playground.App.Manager.CachedAccountType() == AccountType.PLAYGROUND)
				{
					// check valid, update name
					Debug.Log("Playground: PlayAsGuest");
					PlayAsPreviousGuest();
				}
			}
	        else
	        {
	            Debug.Log("[Playground] No local account. Creating a default one");

				// Login only shows or queues a prompt, so the state remains CONNECTING until the
				// player picks Google Play or guest.
				Login();
			}
        }
        else
        {
            // if this is the case then nothing weird is going on - ConnectionManager will autoreconnect as soon as it's able to respond to Update()
            Debug.Log("Playground will auto reconnect " + m_state.ToString() + " m_waitingForNetwork: " + m_waitingForNetwork + " m_shouldReconnect: " + m_shouldReconnect + "has network" + Application.internetReachability);
        }
	}

    private void PlayAsPreviousGooglePlay()
    {
        
    }


    /// <summary>
    /// Resumes the stored PLAYGROUND account and logs the account type saved in PlayerPrefs to
    /// analytics.
    /// </summary>
    private void PlayAsPreviousGuest()
    {
        m_state = ConnectionManager.State.CONNECTING;
        Manager.Start(LoginCallback);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("cached_account", true);
        data.Add("account_type",PlayerPrefs.GetInt(Playground.App.Manager.PlaygroundAccountTypeLocation));
        AnalyticsManager.Instance.CustomEvent("startPlayground", data);
    }

	/// <summary>
	/// When the app is loaded, a one-button popup offers only the Google Play login with a shorter
	/// message. Before loading, a pending message with both the Google Play and guest choices is
	/// queued for GameAppStateManager.
	/// </summary>
	private void Login()
	{
		string heading = "Better With Google Play";
		string message = "Sign in to Google Play to save your progress or play as a guest!";
		string button = "Sign In";
		string backButton = "Guest";

		if (GameAppStateManager.Instance.IsLoaded)
		{
			// show popup prompt
			heading = "Better With Google Play";
			message = "Sign in to Google Play account";
			// Turning DismissOnReconnect off keeps the popup open through reconnect events until
			// the player presses its button.
			frontEndModal.DismissOnReconnect = false;

			var popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
			popup.ShowPopup(heading, message, button, GooglePlayLogin);
		}
		else
		{
			PendingMessage requestMessage = new PendingMessage(heading, message, button, GooglePlayLogin, backButton, ContinueAsGuest);
			GameAppStateManager.Instance.SetPendingMessage(requestMessage);
		}
	}

	private void EditorLogin()
	{
		// Element 0 is used as the account name and element 1 as the password for StartPlayground.
		string[] loginInfo = LoginHelper.EditorLoginInfo(defaultAccountName, defaultAccountPass);
		Debug.Log("Creating a new account if needed for: " + loginInfo[0]);
		Manager.StartPlayground(loginInfo[0], loginInfo[1], true, LoginCallback);
	}
	
	private void IOSLogin()
	{
		ContinueAsGuest();
	}
	
	/// <summary>
	/// Reuses the cached Google Play account with Manager.Start(false, ...); HandleEmptyAccount
	/// calls the same method with true after ACCOUNT_EMPTY.
	/// </summary>
	private void CachedLogin()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("cached_account", true);
		data.Add("account_type",PlayerPrefs.GetInt(Playground.App.Manager.PlaygroundAccountTypeLocation));
		AnalyticsManager.Instance.CustomEvent("startPlayground", data);
		m_state = State.CONNECTING;
		Manager.Start(false, LoginCallback);
	}

	/// <summary>
	/// Any cached account that is not PLAYGROUND is cleared, and then a fresh account is started
	/// with generated guest credentials and tagged GUEST in analytics.
	/// </summary>
	private void ContinueAsGuest()
	{
		Debug.Log("Playground - ContinueAsGuest");
		if(Playground.App.Manager.CachedAccountType() != AccountType.PLAYGROUND)
		{
			// clear current cache, use default guest
			Manager.ClearCachedAccount();
		}
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("cached_account", false);
        data.Add("account_type",(int)AccountType.GUEST);
        AnalyticsManager.Instance.CustomEvent("startPlayground", data);
		string username = Manager.GenerateGuestUserName();
		string password = Manager.GenerateGuestPassword();
		m_state = State.CONNECTING;
		Manager.StartPlayground(username, password, true, LoginCallback);
	}

	/// <summary>
	/// Chosen by GooglePlayLogin when ConnectionConfiguration.UsePlaygroundAuth is set; the account
	/// name comes from the device, not from Google Play.
	/// </summary>
	private void DefaultLogin()
	{
		Debug.Log ("Using Playground Auth");
		m_state = State.CONNECTING;
		Manager.StartPlayground(GenerateUniqueUserName(), Manager.GenerateGuestPassword(), true, LoginCallback);
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("cached_account", true);
		data.Add("account_type",(int)AccountType.PLAYGROUND);
		AnalyticsManager.Instance.CustomEvent("startPlayground", data);
	}

	/// <summary>
	/// Example: on Android the name is the device identifier, then " - ", then the device name; iOS
	/// uses the device model instead, and other platforms use the identifier alone.
	/// </summary>
	public string GenerateUniqueUserName()
	{
		var platform = Application.platform;

		if (platform == RuntimePlatform.Android)
		{
			return SystemInfo.deviceUniqueIdentifier + " - " + SystemInfo.deviceName;
		}
		else if (platform == RuntimePlatform.IPhonePlayer)
		{
			return SystemInfo.deviceUniqueIdentifier + " - " + SystemInfo.deviceModel;
		}
		else
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
	}
	
	// Delegates
	
	private void LoginCallback(Error error)
	{
        if (error == Error.NET_CONN_ALREADY_OPENED)
        {
            StopPlayground();
        }

		// The prompt branch does not return, so the later code still hides the spinner and sets
		// DISCONNECTED; with m_shouldReconnect still true, TryConnect may try again a second
		// later.
		if (error == Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED)
		{
			Debug.Log("GPGS Playground: Tap away, will go guest.");

			string heading = "Better With Google Play";
			string message = "Sign in to Google Play to save your progress or play as a guest!";
			string button = "Sign In";
			string backButton = "Guest";

			if (GameAppStateManager.Instance.IsLoaded)
			{
                Debug.Log("GPGSDebug playground: Cached Login GameAppStateManager is Loaded");
                var popup = frontEndModal.transform.Find("Screen_Popup_2_button").GetComponent<FrontEndPopup3>();
				frontEndModal.DismissOnReconnect = false;
				popup.ShowPopup(heading, message, button, GooglePlayLogin, backButton, ContinueAsGuest);
			}
			else
			{
                Debug.Log("GPGSDebug playground: Cached Login GameAppStateManager not Loaded");
                PendingMessage requestMessage = new PendingMessage(heading, message, button, GooglePlayLogin, backButton, ContinueAsGuest);
				GameAppStateManager.Instance.SetPendingMessage(requestMessage);
			}
		}

		Debug.Log("LoginCallback: " + error + " Playground: " + Manager.Instance.State);
		Spinner.Hide(k_spinnerID);

		// An empty account is retried at once through HandleEmptyAccount and stays CONNECTING
		// instead of falling back to DISCONNECTED.
		if(error == Error.ACCOUNT_EMPTY)
		{
			HandleEmptyAccount();
		}
		else if (error != Error.NET_CONN_OK)
		{
			Debug.LogWarning("[Playground] Failed to connect or login to server: " + error);
			m_state = State.DISCONNECTED;

			// Bad credentials clear any cached account except PLAYGROUND, so the next TryConnect
			// pass takes the Login path with no cached account.
			if (error == Error.ACCOUNT_INVALID_CREDENTIALS && Manager.HasCachedAccount())
			{
				// only allow for guest for now.. default when StartPlayground is deactivated
				if(Manager.CachedAccountType() != AccountType.PLAYGROUND)
				{
					Debug.LogWarning("[Account] clearing cached account");
					Manager.ClearCachedAccount();
					PlayerPrefs.Save();
				}
			}
		}
	}

	/// <summary>
	/// Retries with Manager.Start(true, ...) after the server reported ACCOUNT_EMPTY, and keeps the
	/// state CONNECTING.
	/// </summary>
	private void HandleEmptyAccount()
	{
		Debug.Log("[Playground] Empty account, first time user is playing this game. Trying Playground again...");
		m_state = State.CONNECTING;
		Manager.Start(true, LoginCallback);
	}
	
	private void PlaygroundInventoryInited(Error err)
	{
	}

	/// <summary>
	/// Runs after OnPlaygroundReady and is stopped by name on disconnect or shutdown. It waits for
	/// the profile, then for canLaunch, then for the app to load, and only then enables input and
	/// calls OnConnected.
	/// </summary>
	IEnumerator WaitForLocalPlayerReady()
	{
		Debug.Log("pKey: " + Manager.Instance.PKey);
		Debug.Log("active scene: " + SceneManager.GetActiveScene().name);

        // log first launch
        if (m_logFirstLaunch)
        {
            if (SceneManager.GetActiveScene().name == "server_connect")
            {
                m_logFirstLaunch = false;
                Debug.Log("GameReady in " + (Time.unscaledTime - lastConnected) + " seconds:");
                // GetInt returns 0 when the key is missing, so the first recorded launch stores 1
                // sessions.
                int sessions = PlayerPrefs.GetInt("num_sessions") + 1;
                PlayerPrefs.SetInt("num_sessions", sessions);
                PlayerPrefs.Save();
                Dictionary<string, object> loadData = new Dictionary<string, object>();
                loadData.Add("scene","app_launch");
                // Measured in realtime from the start of ConnectToPlayground; for example, a start
                // at 2.0 and a ready at 9.5 log a load time of 7.5.
                loadData.Add("loadtime", (Time.realtimeSinceStartup - m_time));
                AnalyticsManager.Instance.CustomEvent("load", loadData);
            }
        }

		while (LocalPlayer.Instance.profile == null)
		{
            Debug.Log("ConnectionManager: waiting for localplayer");
            yield return null;
		}

        // Wait until tuning and inventory are received
		while (canLaunch == false)
		{
			yield return null;
		}
		Debug.Log("ConnectionManager: LocalPlayerReady");

		while (GameAppStateManager.Instance.IsLoaded == false)
		{
			yield return null;
		}
		GameAppStateManager.Instance.m_input.SetInputEnabled(true);

		GameAppStateManager.Instance.OnConnected();
	}

	// request/message API
	
	public void Request(string requestType, MessagePackObjectDictionary data, RequestSuccess successCallback, RequestFailure failureCallback = null)
	{
		// When not connected, an error screen is shown and only the failure callback runs, with
		// NET_CONN_NOT_OPENED; the request is not sent.
		if (m_state != State.CONNECTED)
		{
			Debug.Log("Server connection has not been re-established. request type: " + requestType);
			OpenFrontEndScreen.Instance.OpenErrorScreen("Request Failed", "Server connection has not been re-established.");
            if (failureCallback != null)
			{
                failureCallback(Error.NET_CONN_NOT_OPENED);
            }
			return;
		}

		float reqStart = Time.unscaledTime;
		// The spinner is keyed by request type, so two requests of the same type share one spinner
		// and the first response hides it.
		Spinner.Show(requestType);

        Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>(requestType, data, (type, results, err) =>
			{
                Spinner.Hide(requestType);

                if( err == Error.NET_CONN_OK )
				{
					float dur = Time.unscaledTime - reqStart;

                    // A reply whose version is above k_comVersion is rejected: with the constant
                    // at 9, a reply of version 10 sets the invalid-version flag and fails, while
                    // version 9 or lower passes.
                    if(results.GetVersion() > k_comVersion)
                    {
                        InvalidVersion();
                        if (failureCallback != null)
                        {
                            failureCallback(Error.NET_CONN_EXCEPTION);
                        }
                    }
                    else
                    {
                        Dictionary<string, object> analyticsData = new Dictionary<string, object>();
                        analyticsData.Add("request_type", requestType);
                        analyticsData.Add("context","Response: " + results.GetResponse());
                        AnalyticsManager.Instance.CustomEvent("requestSuccess", analyticsData);
                        if(successCallback != null)
                        {
                            successCallback(results);
                        }
                    }
				}
				else
				{
					// The server error is reported to analytics, the error screen and the log
					// before the failure callback runs; results can be null here, so it is checked
					// before use.
					float dur = Time.unscaledTime - reqStart;
					Dictionary<string, object> analyticsData = new Dictionary<string, object>();
					analyticsData.Add("request_type",requestType);
					analyticsData.Add("context", err.ToString());
					AnalyticsManager.Instance.CustomEvent("requestFailed", analyticsData);
					OpenFrontEndScreen.Instance.OpenErrorScreen("Request Failed", requestType + " failed: " + err);
					Debug.LogError("[Playground] System failure in " + requestType + ": " + err + "\n" + (Time.unscaledTime - reqStart) + " seconds.");
					if (results != null)
					{
						Debug.LogError("Error : " + results.GetResponse());
					}
					
                    if (failureCallback != null)
                    {
                        failureCallback(err);
                    }
				}

            });
	}
	
	/// <summary>
	/// Sends without a response and without checking m_state, unlike Request.
	/// </summary>
	public void Message(string messageType, MessagePackObjectDictionary data)
	{
		Dictionary<string, object> analyticsData = new Dictionary<string, object>();
		analyticsData.Add("context",messageType);
		AnalyticsManager.Instance.CustomEvent("messageSent",analyticsData);
		Manager.LocalPlayer.ScriptMessage(messageType, data);
	}

    /// <summary>
    /// Called by Manager once the login completes. It sets CONNECTED, clears the front-end screens,
    /// loads tuning, registers the local player and game delegate, starts Inventory, turns auto
    /// reconnect on and waits for the player.
    /// </summary>
    public void OnPlaygroundReady()
    {
        float dur = Time.unscaledTime - lastConnected;

        connections++;

        m_state = State.CONNECTED;

        if( Manager.Instance != null && Manager.LocalPlayer != null )
        {
            Debug.Log( string.Format( "[Playground] Successfully connected and logged in to server ({0}) as user {2} named {1}", Manager.ServerIP, Manager.LocalPlayer.Name, Manager.LocalPlayer.Key ) );
        }
        
        Debug.Log( "[Playground] Server fully ready: " + dur + " secs since last connected." );
        
        AnalyticsManager.Instance.CustomEvent("playgroundReady", null);
        
        lastConnected = Time.unscaledTime;

		if (OpenFrontEndScreen.Instance != null)
		{
			OpenFrontEndScreen.Instance.DismissAllScreens();
		}
		DismissNetworkError();
        DismissIdlePrompt();
        
		TuningManager.Instance.LoadPackageData();
		Manager.LocalPlayer.Register(LocalPlayer.Instance);
		Manager.LocalGame.Register(this);
		
		Inventory.Init( PlaygroundInventoryInited );

		// For Google Play accounts, the Playground name and the leaderboard name are updated only
		// when they differ from the signed-in platform user name.
		if (IsGooglePlayAccount)
		{
			if (Manager.LocalPlayer.Name != Social.localUser.userName)
			{
				Manager.LocalPlayer.SetNameRequest(Social.localUser.userName, null);
			}

			if (LocalPlayer.Instance.LeaderboardName != Social.localUser.userName)
			{
				MessagePackObjectDictionary data = new MessagePackObjectDictionary();
				data.Add("name", Social.localUser.userName);
				ConnectionManager.Instance.Message("set_lb_name", data);
			}
		}

		if( Manager.Instance != null && Manager.LocalPlayer != null )
		{
			Debug.Log(string.Format("GPGS Playground name is set - Successfully connected and logged in to server ({0}) as user {2} named {1}", Manager.ServerIP, Manager.LocalPlayer.Name, Manager.LocalPlayer.Key));
		}

		// From now on ConnectToPlayground skips its login while Manager.WillAutoReconnect is true.
		Manager.AutoReconnect = true;

		m_userHasAuth = true;
		Spinner.Hide(k_spinnerID);
		StartCoroutine("WaitForLocalPlayerReady");
    }

    /// <summary>
    /// Only logs the error; state and UI are left unchanged.
    /// </summary>
    public void OnPlaygroundError(Error err)
    {
        Debug.LogWarning("[Playground] Received error from server: " + err);
    }

    /// <summary>
    /// Clears the connection flags and, unless a crate is showing, shows the error and relaunches.
    /// It then unhooks the player and game callbacks and turns auto reconnect off.
    /// </summary>
    public void OnPlaygroundDisconnect(Error err)
    {
        float dur = Time.unscaledTime - lastConnected;

		StopCoroutine("WaitForLocalPlayerReady");

        m_state = State.DISCONNECTED;
        tuningInitialized = false;
	    m_userHasAuth = false;
		
		if (GameAppStateManager.Instance.IsShowingCrate == false)
		{
			ShowError(err);
			
			GameAppStateManager.Instance.Relaunch();
		}
		AnalyticsManager.Instance.CustomEvent("playgroundDisconnected", null);
        lastConnected = Time.unscaledTime;
        Debug.LogWarning("[Playground] Disconnected from server: " + err);

        // unhook our callbacks
        if (Manager.LocalPlayer != null)
        {
            Manager.LocalPlayer.Unregister(LocalPlayer.Instance);
        }
        if (Manager.LocalGame != null)
        {
            Manager.LocalGame.Unregister(this);
        }

        // and finally don't let the Playground auto reconnect us
        Manager.AutoReconnect = false;

		Spinner.Hide(k_reconnectID);
	}

	/// <summary>
	/// Same reset as a disconnect, but the account-clearing requests are handled first: a pending
	/// account link also calls PrepareForLaunch, and ShouldClearAccount is set by
	/// GooglePlaySignOut.
	/// </summary>
	public void OnPlaygroundShutdown(Error err)
	{
		float dur = Time.unscaledTime - lastConnected;

		StopCoroutine("WaitForLocalPlayerReady");

		m_state = State.DISCONNECTED;
		tuningInitialized = false;
		m_userHasAuth = false;

		if (GameAppStateManager.Instance.m_data.IsLinkingAccount)
		{
			Debug.Log("Clearing cached account: for link account");
			GameAppStateManager.Instance.m_data.IsLinkingAccount = false;
			Manager.ClearCachedAccount();
			PlayerPrefs.Save();
			GameAppStateManager.Instance.PrepareForLaunch();
		}
		if (GameAppStateManager.Instance.m_data.ShouldClearAccount)
		{
            Debug.Log("Clearing cached account: for sign out of game center");
            GameAppStateManager.Instance.m_data.ShouldClearAccount = false;
			Manager.ClearCachedAccount();
			PlayerPrefs.Save();
		}
		if (GameAppStateManager.Instance.IsShowingCrate == false)
		{
			ShowError(err);
			GameAppStateManager.Instance.Relaunch();
		}

		AnalyticsManager.Instance.CustomEvent("playgroundShutdown",null);
		
		Debug.Log("[Playground] Shutdown successful: " + err);

		// unhook our callbacks
		if (Manager.LocalPlayer != null)
		{
			Manager.LocalPlayer.Unregister(LocalPlayer.Instance);
		}
		if (Manager.LocalGame != null)
		{
			Manager.LocalGame.Unregister(this);
		}
		
		// and finally don't let the Playground auto reconnect us
		Manager.AutoReconnect = false;
	}

	/// <summary>
	/// NET_CONN_OK returns before IdleDisconnect, so a clean stop neither halts reconnecting nor
	/// shows a popup. Every other error stops TryConnect, and the popup buttons restart it through
	/// IdleConnect.
	/// </summary>
	private void ShowError(Error err)
	{
        if (err == Error.NET_CONN_OK)
        {
            return;
        }

		string heading = TextTableManager.Instance.GetText("$error_heading", string.Empty);
		// The default message falls back to the net_default_error text followed by the error name
		// when GetErrorText has nothing for this error.
		string message = TextTableManager.Instance.GetErrorText(err, TextTableManager.Instance.GetText("net_default_error", string.Empty) + err.ToString());
		
		// Reset ui state
        string button = TextTableManager.Instance.GetText("$idle_timeout_button", string.Empty);

        IdleDisconnect();
        // show error screen immediately
        if (err == Error.INVALID_ACCOUNT)
        {
            heading = TextTableManager.Instance.GetText("$error_heading", string.Empty);
            message = "Your account is invalid. This can happen when switching between stages on the server or when the server itself is changed. Press the button to clear your existing account to proceed.";
            button = "CLEAR";
            ShowErrorPopup(heading, message, button, ClearAndPlay);

            return;
        }
		else if( err == Error.NET_DISCONNECT_OTHER_DEVICE )
        {
			heading = TextTableManager.Instance.GetText("$error_heading", string.Empty);
			message = TextTableManager.Instance.GetText("$net_disconnect_other_device", string.Empty);
			button = TextTableManager.Instance.GetText("$idle_timeout_button", string.Empty);
            ShowErrorPopup(heading, message, button, PlayReload);

            return;
        }
		else if (err == Error.GAME_SERVER_UNAVAILABLE)
		{
			heading = TextTableManager.Instance.GetText("$server_offline_heading", string.Empty);
			message = TextTableManager.Instance.GetText("$server_offline_message", string.Empty);
			button = TextTableManager.Instance.GetText("$server_offline_button", string.Empty);

			ShowErrorPopup(heading, message, button, PlayReload);

			return;
		}
		else if(err == Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED)
		{
            // play as guest came from ContinueAsGuest above
            // optional - if user "tap aways" the GPGS attempt calling ContinueAsGuest is an option
			// but again... there's no need to press ok... lead to weirdness
			return;
        }
		
		ShowErrorPopup(heading, message, button, PlayReload);
	}

	/// <summary>
	/// When loaded, a non-null button gives a one-button popup whose handler defaults to
	/// PlayReload, and a null button gives a plain error screen. Before loading, the message is
	/// queued with the handler as given.
	/// </summary>
	private void ShowErrorPopup(string heading, string message, string button = null, ButtonPressedHandler handler = null)
	{
		if (GameAppStateManager.Instance.IsLoaded)
		{
			frontEndModal.DismissOnReconnect = false;
			if (button != null)
			{
				var popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
				popup.ShowPopup(heading, message, button, handler != null ? handler : PlayReload);
			}
			else
			{
				OpenFrontEndScreen.Instance.OpenErrorScreen(heading, message);
			}
		}
		else
		{
			PendingMessage requestMessage = new PendingMessage(heading, message, button, handler);
			GameAppStateManager.Instance.SetPendingMessage(requestMessage);
		}
	}

	/// <summary>
	/// Resuming while Manager is offline resumes gameplay, ends any playing stage, dismisses the
	/// screens and resets the canvas camera. Resuming while online does nothing, and pausing
	/// schedules the last-played notification.
	/// </summary>
	public void OnPause(bool paused)
	{
		if (!paused)
		{
			if (Manager.IsOnline)
			{
			}
			else
			{
				if (GameplayStateManager.Instance)
				{
					Debug.Log("GameplayStateManager.Instance.Paused: " + GameplayStateManager.Instance.Paused);
					GameplayStateManager.Instance.RequestResume();
				}

				if (StageManager.Instance)
				{
					Debug.Log("StageManager.Instance.m_data.IsStagePlaying: " + (StageManager.Instance ? StageManager.Instance.m_data.IsStagePlaying.ToString() : "false"));
					StageManager.Instance.m_data.IsStagePlaying = false;
				}

				if (OpenFrontEndScreen.Instance != null)
				{
					OpenFrontEndScreen.Instance.DismissAllScreens();
				}

				if (OpenFrontEndScreen.Instance != null)
				{
					//revert the front end canvas to live mode
					OpenFrontEndScreen.Instance.gameObject.GetComponent<Canvas>().worldCamera = null;
				}
			}
		}
		else
		{
			NotificationManager.Instance.ScheduleLastPlayedMessage();
		}
	}
	
	public void OnClose()
	{
	}
	
	private void InvalidVersion()
	{
		m_invalidVersion = true;
	}
	
	/// <summary>
	/// Update calls this every frame while the flag is set, so the popup is shown again each frame;
	/// nothing appears until the app has loaded.
	/// </summary>
	private void ShowInvalidVersionError()
	{
		string Title = TextTableManager.Instance.GetText("$error_heading", string.Empty);
		string body = TextTableManager.Instance.GetText("$error_update_app", 
            "Your game's version is now outdated. Please visit the store and update to continue playing.".ToUpper());
		string Button = "OK";

		if ( GameAppStateManager.Instance.IsLoaded )
		{
			frontEndModal.DismissOnReconnect = false;

			var popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
			popup.ShowPopup(Title, body, Button, ShowAppStore);
			// The solid overlay blocks the game behind the popup, whose only button opens the
			// store page.
			popup.SetSolidOverlay(true);
		}
	}

	private void ShowAppStore()
	{
		Debug.Log("Playground - ForceUpdate to open url: " + m_AppURL);
		Application.OpenURL(m_AppURL);
	}

	public void OnGameShuttingDown(string msg, long time)
	{
	}

	public void OnGameUpdated(Game game)
	{
	}

	public void OnGameDispatch(string type, object data)
	{
	}

	/// <summary>
	/// Shows the announcement text with a localized heading that falls back to "Announcement".
	/// </summary>
	public void OnGameAnnouncement(string msg)
	{
		Debug.Log("[Playground] Announcement: " + msg);
		
		string heading = TextTableManager.Instance.GetText("$announcement_heading", "Announcement");
		OpenFrontEndScreen.Instance.OpenAnnounceScreen(heading, msg);
	}

	/*	this function is called every time when GPGS is logged in and out.
	 * 	we only want to fire it in the case of signing out. i.e currently playing, logs out of GPGS
	 */
	private void OnApplicationFocus(bool focusStatus)
	{
		if (m_shouldReconnect == false)
		{
			Debug.Log(" ! should connect flagged... returning");
			return;
		}
	
		//	Playground app isn't connected to server... no point in doing anything yet.
		if (!Manager.IsOnline)
		{
			Debug.Log(" playground app not online... returning");
			return;
		}

		Debug.LogWarning("GPGS-playground ConnectionManager::OnApplicationFocus focusStatususer:" + focusStatus +" m_userHasAuth: "+ m_userHasAuth + " IsGooglePlayAccount: " + IsGooglePlayAccount + " Social.localUser.authenticated: " + Social.localUser.authenticated);

        // sometimes if we drop connection we fail a check on currency and marketplace is unusable.
        Debug.Log("GPGS - playground. Check Bank");
        // Guest accounts whose bank was not set up get it started from the bundled pg_bank tuning
        // bytes, decoded by the current Driver.
        if (!Bank.IsInitialized()  && IsGuestAccount)
        {
            Debug.Log("GPGS - playground. Bank is not initiated, try init");
            Byte[] data = Assets.LoadBytesRaw("tuning", "pg_bank", false);
            PurchaseManager.Instance.TuningUpdated((MessagePackObjectDictionary)Manager.Driver.Deserialize(data));
        }

		// Only a focus gain with a logged-in Google Play account schedules the sign-in check, half
		// a second later.
		if (focusStatus && m_userHasAuth && IsGooglePlayAccount)
		{
			StartCoroutine(CheckGooglePlayAuthed(0.5f));
		}
		else
		{
			Debug.Log(" Failed check .... focusStatus : " + focusStatus + " user auth " + m_userHasAuth + " Is Google Play account " + IsGooglePlayAccount);
		}
	}

	/// <summary>
	/// Setting ShouldClearAccount makes OnPlaygroundShutdown clear the cached account.
	/// IdleDisconnect stops reconnecting, and the popup button restarts the connection through
	/// PlayReload.
	/// </summary>
	private void GooglePlaySignOut()
	{
		Debug.LogWarning("[playground] GPGS - user has signed out of google play services account");
        GameAppStateManager.Instance.m_data.ShouldClearAccount = true;
        // invoke our sign out stack
		IdleDisconnect ();

		string heading = TextTableManager.Instance.GetText("$gc_sign_out_heading", string.Empty);
		string message = "You have been disconnected from Reload due to signing out of Google Play. Sign back in to resume your progress.";
		string button = TextTableManager.Instance.GetText("$gc_sign_out_button", string.Empty);

		if (GameAppStateManager.Instance.IsLoaded)
		{
			frontEndModal.DismissOnReconnect = false;
			var popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
			popup.ShowPopup(heading, message, button, PlayReload);
		}
		else
		{
			PendingMessage requestMessage = new PendingMessage(heading, message, button, PlayReload);
			GameAppStateManager.Instance.SetPendingMessage(requestMessage);
		}
	}

	private IEnumerator CheckGooglePlayAuthed(float time)
	{
		Debug.Log("GPGS - playground CheckGooglePlayAuthed ");
		// Waits in realtime so the check also runs while the game is paused.
		yield return new WaitForSecondsRealtime (time);
		Debug.Log("GPGS - playground CheckGooglePlayAuthed waited .5s");
		bool status = Social.localUser.authenticated;

		if (!status)
		{
			Debug.Log("GPGS - playground CheckGooglePlayAuthed disconnect because google sign out");
			GooglePlaySignOut();
		}
	}

	/// <summary>
	/// Polls the sign-in every 0.1 seconds for about TimeoutInterval seconds; with the default 120
	/// that is about 1200 checks, and the first sign-out found ends the loop.
	/// </summary>
	private IEnumerator CheckGooglePlay()
	{
		// kill thyself eventually
		float checkTime = Playground.Transport.Manager.TimeoutInterval;
		
		while (checkTime > 0.0f)
		{
			bool status = Social.localUser.authenticated;
			if(!status)
			{
				Debug.Log("signed out of google play: ");
				GooglePlaySignOut();
				yield break;
			}

			checkTime -= 0.1f;
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Clearing isInit makes the next Init copy the configuration and register with Manager again.
	/// </summary>
	private void StopPlayground()
	{
		Manager.Stop();
		isInit = false;
	}

	private void PlayReload()
	{
		IdleConnect();
		
	}

	/// <summary>
	/// Clearing the cached account first sends the next attempt down the Login path with no cached
	/// account.
	/// </summary>
	private void ClearAndPlay()
	{
		Manager.ClearCachedAccount();
		IdleConnect();
	}

	/// <summary>
	/// The configuration flag chooses between a device-based Playground account and the Google Play
	/// login.
	/// </summary>
	private void GooglePlayLogin()
	{
		Debug.Log("GPGSDebug playground: Google Play login");
		if (ConnectionConfiguration.UsePlaygroundAuth)
		{
            Debug.Log("GPGSDebug playground: DefaultLogin");
			DefaultLogin();
		}
		else
		{
            Debug.Log("GPGSDebug playground: call PlaygroundStartGooglePlay");
            PlaygroundStartGooglePlay();
        }
    }

    private void PlaygroundStartGooglePlay()
    {
        Debug.Log("GPSDebug playground: in PlaygroundStartGooglePlay");
        m_state = State.CONNECTING;
        Manager.StartGooglePlay(LoginCallback); // cached = false, account_type = google
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("cached_account", false);
        data.Add("account_type", (int)AccountType.GOOGLE);
        AnalyticsManager.Instance.CustomEvent("startPlayground", data);
    }


    /// <summary>
    /// Adds an Inspector context-menu entry that disconnects and shows the Google Play failure
    /// popup, whose button continues as guest.
    /// </summary>
    [ContextMenu("failed gps test")]
    private void ShowFailedGPS()
    {
        IdleDisconnect();

        string heading = TextTableManager.Instance.GetText("GPS failed header text", string.Empty);
        string message = TextTableManager.Instance.GetText("GPS failed message text", string.Empty);
        string button = TextTableManager.Instance.GetText("GPS failed guest button text", string.Empty);

        if (GameAppStateManager.Instance.IsLoaded)
        {
            frontEndModal.DismissOnReconnect = false;
            var popup = frontEndModal.transform.Find("Screen_Popup").GetComponent<FrontEndPopup>();
            popup.ShowPopup(heading, message, button, ContinueAsGuest);
        }
        else
        {
            PendingMessage requestMessage = new PendingMessage(heading, message, button, ContinueAsGuest);
            GameAppStateManager.Instance.SetPendingMessage(requestMessage);
        }
    }

}
