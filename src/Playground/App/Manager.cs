/*
 * Runs the client's connection lifecycle as a singleton: it picks or creates an account,
 * authenticates it, opens a socket transport, logs the player in, syncs game state and assets, and
 * then reports readiness to registered delegates. Public static entry points such as Start,
 * Reconnect, Stop and Pause never change state directly; they raise events that ProcessEvent looks
 * up in a state-by-event table of handlers. Each handler runs through a chain of asynchronous
 * callbacks: OnStart leads to DoSetup, then DoLogin, then DoReady, or on failure to an ERROR or
 * DISCONNECTED event handled by OnDisconnect. mStartDel carries the caller's completion callback
 * across that chain, and mErr and mCachedError carry the last failure. Shutdown tears everything
 * down and drops the singleton, so the next access builds a fresh Manager.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using Playground.Utils;
using Playground.Transport;
using Playground.Protocol;
using Playground.App;
using Convert = Playground.Utils.Convert;

namespace Playground.App
{
	using Playground.App.Account;

    /// <summary>
    /// Also receives protocol callbacks for system errors, area events and asset package updates,
    /// which DoSetup registers on the protocol objects.
    /// </summary>
    public class Manager : Notifier<IPlaygroundDelegate>, IAssetsDelegate, IAreaDelegate, ISysDelegate
    {
		/// <summary>
		/// The single instance created lazily by Instance. Shutdown sets it back to null.
		/// </summary>
		private static Manager sInstance;
		
		private string mServerIP;
		private string mGameID;
		private string mStageID;
		private string mClientBuild;
		private string mVersion;
		private string mBasePath;
		/// <summary>
		/// Set by Stop before the STOP event. While set, WillAutoReconnect is false, so
		/// OnDisconnect shuts down instead of scheduling a reconnect. OnStart and the end of
		/// OnDisconnect clear it.
		/// </summary>
		private bool mInitiatedShutdown;
		private long mServerDeltaTime;
		private long mServerLatency;
		/// <summary>
		/// Delay passed to ThreadQueue.QueueOnMainThread by DoReconnectTimer. A negative value
		/// makes OnDisconnect restart at once instead.
		/// </summary>
		private int mReconnectTime;
		/// <summary>
		/// Error passed to the most recent ProcessEvent call. Handlers read it after the table
		/// lookup, and DoLogin checks it to notice a disconnect during startup.
		/// </summary>
		private Error mErr = Error.NONE;
		/// <summary>
		/// Holds NET_DISCONNECT_OTHER_DEVICE after OnSysError sees it, so a later disconnect or the
		/// end of login reports that error instead of a generic one.
		/// </summary>
		private Error mCachedError = Error.NONE;
		/// <summary>
		/// Completion callback of the pending Start, Reconnect or Start* call. DoReady invokes it
		/// with NONE and clears it. OnDisconnect and the invalid-IP branch of OnStart invoke it
		/// with the failure.
		/// </summary>
		private ReqDel mStartDel;
		private IDataDriver mDriver;
		private LocalPlayer mLocalPlayer;
		private Mailbox mLocalMailbox;
		private Game mLocalGame;
		private Chat mLocalChat;
		private Presence mLocalPresence;
		private bool mAutoReconnect;
		private bool mAutoLogin;
		private bool mNetworkProfiling;
		/// <summary>
		/// Handler table indexed [state, event]. A null entry means the event is not allowed in
		/// that state.
		/// </summary>
		private Action[,] mFSM;
		private Transport.Manager mTransManager;

		/// <summary>
		/// Column order of mFSM. The values must stay in the same order as the table's columns.
		/// </summary>
		private enum Events
		{
			START = 0,
			STOP,
			DISCONNECTED,
			ERROR,
			EVENT_COUNT
		}
		/// <summary>
		/// Row order of mFSM. INIT is the start state and the state after Shutdown. OFFLINE follows
		/// any disconnect.
		/// </summary>
		public enum States
		{
		    INIT = 0,
		    CONNECTING,
		    ONLINE,
		    OFFLINE,
		    STATE_COUNT
		}

		/// <summary>
		/// DoReady starts chat only while this is non-null.
		/// </summary>
		public static string ChatIP = "localhost";

		public const string PlaygroundObjectName = "PlaygroundObject";

		/// <summary>
		/// PlayerPrefs key holding the cached account type as an int, read by CachedAccountType and
		/// the Migrate methods.
		/// </summary>
		public const string PlaygroundAccountTypeLocation = "playground_1";

		/// <summary>
		/// PlayerPrefs key removed by ClearCachedAccount.
		/// </summary>
		public const string PlaygroundAccountCryptoSaltLocation = "playground_M1";

		public const string PlaygroundAccountCryptoPassLocation = "playground_M2";

	    /// <summary>
	    /// Receives a phase and a progress message for each step that OnEvent reports.
	    /// </summary>
	    public Manager.StageChangeHandler StateChangeObserver;
		
		private bool mClockSyncOnConnect = true;
		public static string OfflineMessage = "server_down";
		public const string PlaygroundAccountEncUserLocation = "playground_M3";
		public const string PlaygroundAccountEncPassLocation = "playground_M4";

		private bool mEnableKeyChain = true;
		public delegate void OnAssetUpdateDelegate(string packageName);
		public delegate void StageChangeHandler(ManagerState state, string info);
		/// <summary>
		/// Private so that only Instance creates it. It hooks the app pause and quit callbacks,
		/// sets the defaults (auto reconnect and auto login on, reconnect delay 10), and builds the
		/// state table with State set to INIT.
		/// </summary>
		private Manager () : base ()
		{
			UnityUtils.SubscribeOnPauseDelayed (OnApplicationPause);
			UnityUtils.SubscribeOnQuit (OnApplicationClose);
	
			mVersion = string.Empty;
			mServerIP = string.Empty;
			mStartDel = null;
			mGameID = string.Empty;
			mStageID = string.Empty;
			mClientBuild = "0";
			mAutoReconnect = true;
			mAutoLogin = true;
			mReconnectTime = 10;
			mNetworkProfiling = false;
			mServerDeltaTime = 0;
			mServerLatency = 0;
			mCachedError = Error.NONE;
			InitFSM ();
		}

		/// <summary>
		/// Removes the pause and quit hooks added by the constructor.
		/// </summary>
		~Manager ()
		{
			UnityUtils.UnsubscribeOnPauseDelayed (OnApplicationPause);
			UnityUtils.UnsubscribeOnQuit (OnApplicationClose);
		}
		
		/// <summary>
		/// Creates the singleton on first access. ThreadQueue is initialized before construction,
		/// and BasePath defaults to Unity's persistent data path. After Shutdown, the next access
		/// creates a new instance with default settings.
		/// </summary>
		public static Manager Instance {
			get {
				if (sInstance == null) {
					ThreadQueue.Initialize ();
					sInstance = new Manager ();
					BasePath = Application.persistentDataPath;
				}
				return sInstance;
			}
		}

		/// <summary>
		/// Returns the current singleton or null, without creating one.
		/// </summary>
		public static Manager RawInstance {
			get { return sInstance; }
		}

		/* General Settings */
		public static string ServerIP {
			get { return Instance.mServerIP; }
			set { Instance.mServerIP = value; }
		}

		public static sbyte ProtoV {
			get;
			set;
		}
		
		public static bool IsIPValid ()
		{
			return !(string.IsNullOrEmpty (ServerIP));
		}

		public static int ReconnectTime {
			get { return Instance.mReconnectTime; }
			set { Instance.mReconnectTime = value; }
		}

		/* Server Info */
		public static string GameID {
			get { return Instance.mGameID; }
			// Removes every tab, newline and carriage return, then trims surrounding spaces; for
			// example "  ab\tc\n" becomes "abc". A null value makes Regex.Replace throw
			// ArgumentNullException.
			set { Instance.mGameID = System.Text.RegularExpressions.Regex.Replace(value, @"\t|\n|\r", "").Trim(); }
		}

		public static string StageID {
			get { return Instance.mStageID; }
			set { Instance.mStageID = System.Text.RegularExpressions.Regex.Replace(value, @"\t|\n|\r", "").Trim(); }
		}

		public static string ClientBuild {
			get { return Instance.mClientBuild; }
			set { Instance.mClientBuild = System.Text.RegularExpressions.Regex.Replace(value, @"\t|\n|\r", "").Trim(); }
		}

		public static string Version {
			get { return Instance.mVersion; }
			set { Instance.mVersion = value; }
		}

		public static string BasePath {
			get { return Instance.mBasePath; }
			set { Instance.mBasePath = value; }
		}

		public static bool ClockSyncOnConnect {
			get { return Instance.mClockSyncOnConnect; }
			set { Instance.mClockSyncOnConnect = value; }
		}

		public static bool EnableKeyChain {
			get { return Instance.mEnableKeyChain; }
			set { Instance.mEnableKeyChain = value; }
		}

		/* Timeout */
		public static float TimeOutInterval {
			// Passes straight through to the static timeout on Transport.Manager, so it applies to
			// every transport manager.
			get { return Transport.Manager.TimeoutInterval;  }
			set { Transport.Manager.TimeoutInterval = value; }
		}

		/// <summary>
		/// True only when protoV equals the ProtoV configured by the app.
		/// </summary>
		public static bool ValidProtocol (sbyte protoV)
		{
			return (protoV == ProtoV);
		}

		public static IDataDriver Driver {
			get { return Instance.mDriver;  }
			set { Instance.mDriver = value; }
		}

		public static LocalPlayer LocalPlayer {
			get { return Instance.mLocalPlayer;  }
		}

		public static Presence LocalPresence {
			get { return Instance.mLocalPresence;  }
		}

		public static Mailbox LocalMailbox {
			get { return Instance.mLocalMailbox;  }
		}

		public static Game LocalGame {
			get { return Instance.mLocalGame;  }
		}

		public Protocol.Sys ProtoSys {
			get;
			private set;
		}

		public Protocol.Player ProtoPlayer {
			get;
			private set;
		}

		public Protocol.Area ProtoArea {
			get;
			private set;
		}

		public Protocol.Chat ProtoChat {
			get;
			private set;
		}

		public Protocol.Group ProtoGroup {
			get;
			private set;
		}

		public Protocol.Game ProtoGame {
			get;
			private set;
		}

		public Protocol.Mailbox ProtoMailbox {
			get;
			private set;
		}

		public Protocol.Assets ProtoAssets {
			get;
			private set;
		}

		public Protocol.Leaderboard ProtoLeaderboard {
			get;
			private set;
		}

		public Protocol.Presence ProtoPresence {
			get;
			private set;
		}

		public string SocketIP {
	        get;
	        set;
	    }
		
		public string Token {
			get;
			set;
		}

		public long PKey {
			get;
			set;
		}

		public long GKey {
			get;
			set;
		}

		public Account.Account Account {
			get;
			private set;
		}

		public States State {
			get;
			private set;
		}

		public static bool AutoReconnect {
			get { return Instance.mAutoReconnect; }
			set { Instance.mAutoReconnect = value;  }
		}

		public static bool AutoLogin {
			get { return Instance.mAutoLogin; }
			set { Instance.mAutoLogin = value;  }
		}

		public static bool NetworkProfiling {
			get { return Instance.mNetworkProfiling; }
			set { Instance.mNetworkProfiling = value;  }
		}

		/// <summary>
		/// Local network time shifted by the offset measured at login and refined by ClockSync.
		/// </summary>
		public static long ServerNowUtc {
			get { return Convert.NetTime () + ServerDelta; }
		}

		public static long ServerDelta {
			get { return Instance.mServerDeltaTime;  }
		}

		public static bool HasCachedAccount ()
		{
			return global::Playground.App.Account.Account.HasCachedAccount ();
		}

		/// <summary>
		/// Removes the account type key and the four other account keys from PlayerPrefs, clears
		/// the KeyChain entry, and saves PlayerPrefs at once so the removal persists.
		/// </summary>
		public static void ClearCachedAccount ()
		{
			PlayerPrefs.DeleteKey (PlaygroundAccountTypeLocation);
			if (PlayerPrefs.HasKey (PlaygroundAccountCryptoSaltLocation))
				PlayerPrefs.DeleteKey (PlaygroundAccountCryptoSaltLocation);
			if (PlayerPrefs.HasKey (PlaygroundAccountCryptoPassLocation))
				PlayerPrefs.DeleteKey (PlaygroundAccountCryptoPassLocation);
			if (PlayerPrefs.HasKey (PlaygroundAccountEncUserLocation))
				PlayerPrefs.DeleteKey (PlaygroundAccountEncUserLocation);
			if (PlayerPrefs.HasKey (PlaygroundAccountEncPassLocation))
				PlayerPrefs.DeleteKey (PlaygroundAccountEncPassLocation);
			KeyChain.DeleteInfo();
			PlayerPrefs.Save (); 
		}

		public static AccountType CachedAccountType ()
		{
			// this assumes that if there's no account type, the account type is Playground
			if (global::Playground.App.Account.Account.HasCachedAccount ())
				return (AccountType)(PlayerPrefs.GetInt (PlaygroundAccountTypeLocation));
			
			return AccountType.PLAYGROUND;
		}

		/// <summary>
		/// True only when the user did not ask to stop, AutoReconnect is on, and an account exists
		/// that can be restarted.
		/// </summary>
		public static bool WillAutoReconnect {
			get { 
				return (!(Instance.mInitiatedShutdown) && AutoReconnect && Instance.Account != null);
			}
		}

		/* Start Services */
		public static void Start (ReqDel d)
		{
			Start (true, d);
		}

		/// <summary>
		/// With a cached account, restarts it by its stored type, but only from INIT or OFFLINE.
		/// CONNECTING returns NET_CONN_ALREADY_OPENED and ONLINE returns INVALID_STATE. Without a
		/// cached account, create=true starts a new guest account with generated credentials, and
		/// create=false reports ACCOUNT_EMPTY.
		/// </summary>
		public static void Start (bool create, ReqDel d)
		{
			if (HasCachedAccount()) {
				switch (Instance.State) {
				case States.CONNECTING:
					if (d != null) {
						d (Error.NET_CONN_ALREADY_OPENED);
					}
	                break;
	            case States.INIT:
	            case States.OFFLINE:
					switch (CachedAccountType ()) {
						case AccountType.PLAYGROUND:
							// A Playground built without arguments is used only for the Name and
							// Pass it supplies.
							var acc = new Playground ();
							StartPlayground (acc.Name, acc.Pass, create, d);
							break;
						case AccountType.GAME_CENTER:
							StartGameCenter (create, d);
							break;
						case AccountType.GOOGLE:
							StartGooglePlay (create, d);
							break;
						default:
			                d(Error.ACCOUNT_EMPTY);
							break;
					}
					break;
	            default:
	                if (d != null) {
	                    d(Error.INVALID_STATE);
	                }
	                break;
				}
			} else {
				if (create) {
					StartPlayground (Manager.GenerateGuestUserName (),
						Manager.GenerateGuestPassword (), create, d);
				}
				else {
					d (Error.ACCOUNT_EMPTY);
				}	
			}
		}


		/// <summary>
		/// Works only while ONLINE. It builds an account object of the requested type, loads its
		/// local data and asks it to look up its key. On any lookup error the key reported is 0, so
		/// callers never see a partial key.
		/// </summary>
		public static void LookupAccount (AccountType toLookup, ReqLongDel d)
		{
			if (Instance.State == States.ONLINE) {
				Account.Account theAcc = null;
				switch (toLookup) {
					case AccountType.GAME_CENTER:
						theAcc = new GameCenter();
						break;
					case AccountType.PLAYGROUND:
						theAcc = new Playground();
						break;
					case AccountType.GOOGLE:
						theAcc = new GooglePlay();
						break;
				}
				if (theAcc != null) {
					theAcc.LoadLocalData ();
					theAcc.Lookup (delegate(long key, Error err) {
						if (err == Error.NONE) {
							d (key, err);
						} else {
							//ensure default state on error
							d (0, err);
						}
					});
				} else {
					d (0, Error.ACCOUNT_EMPTY);	
				}
			} else {
				d (0 , Error.NET_NO_CONN);
			}
		}

		public static void LinkAccount (AccountType linkTo, ReqDel d)
		{
			LinkAccount (linkTo, false, d);
		}

		public static void LinkAccount (AccountType linkTo, bool force, ReqDel d)
		{
			LinkAccount (linkTo, force, null, null, d);
		}

		public static void LinkAccount (AccountType linkTo, string name, string pass, ReqDel d)
		{
			LinkAccount (linkTo, false, name, pass, d);
		}

		/// <summary>
		/// Works only while ONLINE. First the new account fetches its own link info. Then it links
		/// against the link info of the current account. An error from the first step is reported
		/// as NET_GENERIC.
		/// </summary>
		public static void LinkAccount (AccountType linkTo, bool force, string name, string pass, ReqDel d)
		{
			if (Instance.State == States.ONLINE) {
				Account.Account linkedAcc = null;
				switch (linkTo) {
					case AccountType.PLAYGROUND:
						linkedAcc = new Playground(name, pass);
						break;
					case AccountType.GAME_CENTER:
						linkedAcc = new GameCenter();
						break;
					case AccountType.GOOGLE:
						linkedAcc = new GooglePlay();
						break;
				}
				if (linkedAcc != null) {
					linkedAcc.GetLinkInfo (delegate (string info, Error err) {
						if (err == Error.NONE) {
							linkedAcc.LinkAccount (Instance.Account.GetLinkInfo(), force, delegate(Error error) {
								if (error == Error.NONE) {
									// After a successful link, the local data of a current
									// Playground account is removed and the linked account's data
									// is saved in its place.
									if (Instance.Account.GetAccountType () == AccountType.PLAYGROUND) {
										Instance.Account.DeleteLocalData ();
									}
									linkedAcc.SaveLocalData ();
								}
								if (d!= null) {d (error);}
							});
						} else {
							if (d != null) {d (Error.NET_GENERIC);}
						}
					}); 
				} else {
					d (Error.ACCOUNT_EMPTY);
				}
			} else {
				d (Error.NET_NO_CONN);
			}
		}

		public static void MigrateGameCenterToPlaygroundAccount(string name, string pass, ReqDel del = null)
        {
			if (del != null)
				del (Error.NONE);
		}
                
		public static void MigrateGameCenterToPlaygroundAccount(ReqDel del = null)
        {
			MigrateGameCenterToPlaygroundAccount(Manager.GenerateGuestUserName(),Manager.GenerateGuestPassword(), del);
		}

		/// <summary>
		/// Works only while OFFLINE and when the cached type is Playground. It signs in the
		/// existing Playground account without creating one, starts a GooglePlay account, and links
		/// it to the Playground account with force set. Any other state or cached type reports
		/// INVALID_STATE.
		/// </summary>
		public static void MigratePlaygroundToGooglePlayAccount(ReqDel del = null)
        {
            if(Instance.State == States.OFFLINE && PlayerPrefs.GetInt(PlaygroundAccountTypeLocation) == (int)AccountType.PLAYGROUND)
            {
                Playground acc = new Playground()
                {
                    Create = false,
                };

                acc.Start(delegate (Error err1) {
                    if(err1 == Error.NONE)
                    {
                        var gpAcc = new GooglePlay();
                        gpAcc.Start(delegate (Error err2) {
                            acc.LinkAccount(gpAcc.GetLinkInfo(), true, delegate (Error err3) {
                                if (del != null) del(err3);
                            });
                        });
                    }
                    else
                    {
                        if (del != null) del(err1);
                    }
                });
            } else if (del != null)
            {
                del(Error.INVALID_STATE);
            }
		}
                
		public static void MigrateGooglePlayToPlaygroundAccount(ReqDel del = null)
        {
			MigrateGooglePlayToPlaygroundAccount(Manager.GenerateGuestUserName(),Manager.GenerateGuestPassword(), del);
		}
                
		/// <summary>
		/// Mirror of MigratePlaygroundToGooglePlayAccount. It needs OFFLINE and a cached GOOGLE
		/// type, signs in GooglePlay, then creates a Playground account with the given credentials
		/// and force-links it to the GooglePlay account.
		/// </summary>
		public static void MigrateGooglePlayToPlaygroundAccount(string name, string pass,ReqDel del = null)
        {
            if (Instance.State == States.OFFLINE && PlayerPrefs.GetInt(PlaygroundAccountTypeLocation) == (int)AccountType.GOOGLE)
            {
                var gpAcc = new GooglePlay();
                gpAcc.Start(delegate (Error err1) {
                    if (err1 == Error.NONE)
                    {
                        Playground acc = new Playground()
                        {
                            Name = name,
                            Pass = pass,
                            Create = true
                        };

                        acc.Start(delegate (Error err2) {
                            gpAcc.LinkAccount(acc.GetLinkInfo(), true, delegate (Error err3) {
                                if (del != null) del(err3);
                            });
                        });
                    }
                    else
                    {
                        if (del != null) del(err1);
                    }
                });
            }
            else if (del != null)
            {
                del(Error.INVALID_STATE);
            }
        }

		public static event OnAssetUpdateDelegate OnAssetUpdate;

		/// <summary>
		/// Starts the playground.
		/// </summary>
		/// <param name="userName">User name.</param>
		/// <param name="userPass">User pass.</param>
		/// <param name="create">If set to <c>true</c> create account if it does not already exist.</param>
		/// <param name="d">D parameter specifies a delegate to call when connection attempt completes..</param>
		public static void StartPlayground (string userName = null, string userPass = null, bool create = true, ReqDel d = null)
		{
			// Same state rule as Start: only INIT or OFFLINE go ahead. A new Playground account
			// object always replaces any previous Account. Guest credentials fill in a null name
			// or password only when create is true.
			switch (Instance.State) {
				case States.CONNECTING:
					if (d != null) {
						d (Error.NET_CONN_ALREADY_OPENED);
					}
					break;
				case States.INIT:
                case States.OFFLINE:
					Instance.mStartDel = d;
					if (create == true) {
						if (userName == null) {
							userName = Manager.GenerateGuestUserName ();
						}
						if (userPass == null) {
							userPass = Manager.GenerateGuestPassword ();
						}
					}
					Playground account = new Playground(userName, userPass);
					account.Create = create;
					Instance.Account = account; 
					Instance.ProcessEvent (Events.START, Error.NONE);
	                break;
	            default:
	                if (d != null) {
	                   d(Error.INVALID_STATE);
	                }
	                break;
	            }
        }
		
		/// <summary>
		/// Starts GameCenter.
		/// </summary>
		/// <param name="d">D.</param> 
		public static void StartGameCenter (ReqDel d = null)
		{
			StartGameCenter (true, d);
		}

		/// <summary>
		/// Unlike StartGooglePlay, this keeps an existing GameCenter account object. In that case
		/// the create argument is ignored and the earlier Create flag stays.
		/// </summary>
		public static void StartGameCenter (bool create, ReqDel d = null)
		{
			
			switch (Instance.State) {
				case States.CONNECTING:
					if (d != null) {
						d (Error.NET_CONN_ALREADY_OPENED);
					}
					break;
				case States.INIT:
                case States.OFFLINE:
					Instance.mStartDel = d;
					if(Instance.Account == null || Instance.Account.GetAccountType() != AccountType.GAME_CENTER) {
						//don't regenerate account object if it already exists
						Instance.Account = new GameCenter();	
						Instance.Account.Create = create;
					}
					Instance.ProcessEvent (Events.START, Error.NONE);
	                break;
	            default:
	                if (d != null) {
	                   d(Error.INVALID_STATE);
	                }
	                break;
				}
		}


		/// <summary>
		/// Starts Facebookservice.
		/// </summary>
		/// <param name="d">D.</param> 
		public static void StartFacebook (ReqDel d = null)
		{
			StartFacebook (true, d);
		}


		/// <summary>
		/// Always logs the notice and reports INVALID_STATE. The create argument is not used.
		/// </summary>
		public static void StartFacebook (bool create, ReqDel d = null)
		{
			Debug.Log ("[Playground] Facebook not defined. Turn on #DEFINE FACEBOOK.");
			if (d != null) {
				d (Error.INVALID_STATE);
			}
			
		}


		/// <summary>
		/// Starts Google play.
		/// </summary>
		/// <param name="d">D.</param> 
		public static void StartGooglePlay (ReqDel d = null)
		{
			StartGooglePlay (true, d);
		}


		/// <summary>
		/// Starts Google play.
		/// </summary>
		/// <param name="d">D.</param> 
		public static void StartGooglePlay (bool create, ReqDel d = null)
		{
			
			// Always replaces Account with a new GooglePlay object before raising START.
			switch (Instance.State) {
				case States.CONNECTING:
					if (d != null) {
						d (Error.NET_CONN_ALREADY_OPENED);
					}
					break;
				case States.INIT:
                case States.OFFLINE:
					Instance.mStartDel = d;
					Instance.Account = new GooglePlay();
					Instance.Account.Create = create;
					Instance.ProcessEvent(Events.START, Error.NONE);
					break;
	            default:
	                if (d != null) {
	                   d(Error.INVALID_STATE);
	                }
	                break;
				}
		}

		/// <summary>
		/// Restarts with the Account kept from an earlier start. It is allowed only from OFFLINE or
		/// INIT and needs Account to be non-null; otherwise it reports INVALID_STATE.
		/// </summary>
		public static void Reconnect (ReqDel d = null)
		{
			if ((Instance.State == States.OFFLINE) || (Instance.State == States.INIT)) {
				if (Instance.Account != null) {
					Instance.mStartDel = d;
					Instance.ProcessEvent (Events.START, Error.NONE);
				} else if (d != null) {
					d(Error.INVALID_STATE);
				}
			} else if (d != null) {
				d (Error.INVALID_STATE);
			}
		}
	
		/* End Services */
		public static void Stop ()
		{
			// Only acts while ONLINE. The flag set first makes the following disconnect path shut
			// down rather than reconnect.
			if (Instance.State == States.ONLINE) {
				Instance.mInitiatedShutdown = true;
				Instance.ProcessEvent (Events.STOP, Error.NONE);
			}
		}

		public static void Pause ()
		{
			// Raises a disconnect with NONE as the error, which moves to OFFLINE and may schedule
			// an auto reconnect.
			if (Instance.State == States.ONLINE) {
				Instance.ProcessEvent (Events.DISCONNECTED, Error.NONE);
			}
		}

		public static void ClockSync ()
		{
			// Defaults: stop once an exchange's offset is at most 100, with up to 4 requests in
			// total.
			ClockSync (100, 3);
		}

		/// <summary>
		/// Does nothing and never calls del unless ONLINE.
		/// </summary>
		public static void ClockSync (long delta, int maxAttempts, ReqDel del = null)
		{
			if (IsOnline)
				Instance.DoClockSync (delta, 0, maxAttempts, Instance, del);
		}

		public static bool IsOnline {
			get { return (Instance.State == States.ONLINE);  }
		}

		public static bool IsAssetsInited {
			get { return Assets.isInited;  }
		}

		/// <summary>
		/// Needs ONLINE. Logs chat in through the lazily created LocalChat.
		/// </summary>
		public static void StartChat (ReqDel d = null)
		{
			if (Instance.State == States.ONLINE) {
				Chat chat = LocalChat;
				if (chat != null) {
					chat.Login (d);
				} else {
					d (Error.INVALID_STATE);
				}
			} else if (d != null) {
				d (Error.INVALID_STATE);
			}
		}

		/// <summary>
		/// Created on first access with whatever ProtoChat holds at that moment, and reused after
		/// that.
		/// </summary>
		public static Chat LocalChat {
			get {
				if (Instance.mLocalChat == null) {
					Instance.mLocalChat = new Chat (Instance.ProtoChat);
				}
				return Instance.mLocalChat;
			}
		}

		public static string GenerateGuestUserName ()
		{
			// A new Guid makes each guest name unique. The password is a separate Guid.
			return "GuestUser-" + Guid.NewGuid ().ToString ();
		}

		public static string GenerateGuestPassword ()
		{
			return Guid.NewGuid ().ToString ();
		}
		
		/// <summary>
		/// This and the other Area callbacks forward a protocol event to the named Area instance,
		/// and ignore it if no such instance exists.
		/// </summary>
		public void OnAreaUpdate (string name, PayloadArea data)
		{
			Area area = Area.Instance (name);
			if (area != null) {
				area.OnUpdate (data);
			}
		}
		
		public void OnAreaDispatch (string name, string type, byte[] data)
		{
			Area area = Area.Instance (name);
			if (area != null) {
				area.OnDispatch (type, data);
			}
		}
		
		public void OnAreaEntityEnter (string area, int layer, AreaEntity entity)
		{
			Area areaInst = Area.Instance (area);
			if (areaInst != null) {
				areaInst.OnEntityEnter (layer, entity);
			}
		}
		
		public void OnAreaEntityExit (string area, int layer, AreaEntity entity)
		{
			Area areaInst = Area.Instance (area);
			if (areaInst != null) {
				areaInst.OnEntityExit (layer, entity);
			}
		}
		
		public void OnAreaEntityMove (string area, int layer, byte[] srcLoc, AreaEntity entity)
		{
			Area areaInst = Area.Instance (area);
			if (areaInst != null) {
				areaInst.OnEntityMove (layer, srcLoc, entity);
			}
		}
		
		public void OnAreaEntityUpdate (string area, int layer, AreaEntity entity)
		{
			Area areaInst = Area.Instance (area);
			if (areaInst != null) {
				areaInst.OnEntityUpdate (layer, entity);
			}
		}
		
		public void OnAreaDestroy (string name)
		{
			Area area = Area.Instance (name);
			if (area != null) {
				area.OnDestroy ();
			}
		}

		/// <summary>
		/// Only NET_DISCONNECT_OTHER_DEVICE is cached. Every error is still passed to all
		/// delegates.
		/// </summary>
		public void OnSysError (string reason, Error err)
		{
			if (err == Error.NET_DISCONNECT_OTHER_DEVICE) {
				mCachedError = err;
			}
			Notify (delegate(IPlaygroundDelegate d) {
				d.OnPlaygroundError (err);
				
			});
		}

		/// <summary>
		/// Sends the local time plus the current latency and offset estimates. Latency becomes half
		/// the round trip. The first exchange with a zero offset sets the offset to sdelta minus
		/// latency; later exchanges add sdelta. Example: start 1000, reply at 1060, latency 30;
		/// sdelta 530 gives offset 500, which is above delta 100, so it retries. A reply with
		/// sdelta 5 then gives 505 and stops. maxAttempts drops by one per retry, and del runs once
		/// at the end.
		/// </summary>
		public void DoClockSync (long delta, int attempt, int maxAttempts, Manager self, ReqDel del)
		{
			long start = Convert.NetTime ();
			ProtoSys.RequestSysClockSync (start + self.mServerLatency + self.mServerDeltaTime, 
				delegate(long sdelta, Error err) {
					long end = Convert.NetTime();
					self.mServerLatency = ((end-start)/2);
				if ((attempt == 0) && (self.mServerDeltaTime == 0)) { //first
					self.mServerDeltaTime = sdelta - self.mServerLatency;
				} else {
					self.mServerDeltaTime += sdelta;
				}
				if (Math.Abs(sdelta) <= delta) { //done
					if (del != null) {del (err);}
				} else { //need more sync					
					if (maxAttempts == 0) { //no more attempts
						if (del != null) {del (err);}
					} else {
						//continue sync
						DoClockSync (delta, attempt+1, maxAttempts-1, self, del);
					}
				}
			});
		}

		public void OnPackageUpdate (string packageName)
		{
			if (Manager.OnAssetUpdate != null) {
				Manager.OnAssetUpdate (packageName);
			}
		}

		/// <summary>
		/// Rows are States and columns are Events, in enum order. START is allowed only in INIT and
		/// OFFLINE, and STOP is not allowed in INIT. DISCONNECTED and ERROR are handled in every
		/// state.
		/// </summary>
		void InitFSM ()
		{
			mFSM = new Action[,] {

				/* INIT */ 
				{ OnStart, null, OnDisconnect, OnError },
				/* CONNECTING */
				{ null, OnStop, OnDisconnect, OnError },
				/* ONLINE */
				{ null, OnStop, OnDisconnect, OnError },
				/* OFFLINE */
				{ OnStart, OnStop,  OnDisconnect, OnError }
			};

			State = States.INIT;
		}

		/// <summary>
		/// Stores err in mErr before running the handler so the handler can read it. It returns
		/// INVALID_STATE only when the table has no handler; a handler's own failure is not
		/// reflected in the result.
		/// </summary>
		Error ProcessEvent (Events theEvent, Error err = Error.NONE)
		{
			Error error = Error.NONE;
			mErr = err;
			// Enum GetHashCode on these int-based enums yields the member's numeric value, which
			// is used as the table index.
			Action action = mFSM [State.GetHashCode (), theEvent.GetHashCode ()];
			if (action != null) {
				action ();
			} else {
				LogInvalidEventForState (State, theEvent);
				error = Error.INVALID_STATE;
			}
			return error;
		}

		/// <summary>
		/// Installed as the transport's error callback once the socket launch completes, so
		/// transport failures arrive as DISCONNECTED events.
		/// </summary>
		static void OnNetError (Error err)
		{
			Instance.ProcessEvent (Events.DISCONNECTED, err);
		}

		/// <summary>
		/// With no server IP it reports NET_NO_CONN to the pending callback and leaves the state
		/// unchanged. Otherwise it moves to CONNECTING and authenticates the account. Success
		/// continues to DoSetup; failure raises ERROR, which OnError turns into a disconnect and
		/// OnDisconnect reports.
		/// </summary>
		void OnStart ()
		{
			OnEvent (ManagerState.START, "State entered");
			if (!IsIPValid ()) {
				OnEvent (ManagerState.START, "Invalid IP");
				if (mStartDel != null) {
					mStartDel (Error.NET_NO_CONN);
				}
				return;
			}
			State = States.CONNECTING;
			Manager self = this;
			
			mInitiatedShutdown = false;
			OnEvent (ManagerState.START, "Auth begin");
			Account.Start (delegate(Error err) {
				if (err == Error.NONE) {
					self.DoSetup ();
				} else {
					OnEvent (ManagerState.START, "Auth failed");
					if (Error.NET_GENERIC == err) {
						Debug.LogWarning ("Ensure your game (" + GameID + ") and stage (" +
						StageID + ") keys match the values in the portal");
					}
					OnEvent (ManagerState.START, "State exited");
					self.ProcessEvent (Events.ERROR, err);
				}
			
			});
		}

		/// <summary>
		/// The transport manager and protocol objects are created only once and kept across
		/// reconnects; later runs swap in a fresh connection. Only Sys, Area and Assets get this
		/// Manager registered as their delegate.
		/// </summary>
		void DoSetup ()
		{
			OnEvent (ManagerState.SETUP, "State entered");
			Transport.Connection connection = GetNewConnection ();
			connection.Address = SocketIP;
			// The port is fixed at 443; the address comes from SocketIP.
			connection.Port = 443;
			if (mTransManager == null) {
				mTransManager = new Transport.Manager (connection);
				ProtoSys = new Protocol.Sys (mTransManager);
				ProtoPlayer = new Protocol.Player (mTransManager);
				ProtoGroup = new Protocol.Group (mTransManager);

				ProtoGame = new Protocol.Game (mTransManager);
				ProtoMailbox = new Protocol.Mailbox (mTransManager);
				ProtoAssets = new Protocol.Assets (mTransManager);
				ProtoChat = new Protocol.Chat (mTransManager);
				ProtoArea = new Protocol.Area (mTransManager);
				ProtoLeaderboard = new Protocol.Leaderboard (mTransManager);
				ProtoPresence = new Protocol.Presence (mTransManager);
				
				ProtoSys.Register (this);
				ProtoArea.Register (this);
				ProtoAssets.Register (this);
			} else {
				mTransManager.Connection = connection;
			}
			
			Manager self = this;
			OnEvent (ManagerState.SETUP, "Open socket connection");
			mTransManager.Launch (delegate(Error err) {
				// Set inside the launch callback, so errors raised during the launch go to this
				// callback instead of OnNetError.
				self.mTransManager.Del = OnNetError;
				if (err == Error.NONE) {
					OnEvent (ManagerState.SETUP, "Open socket success");
					OnEvent (ManagerState.SETUP, "State exited");
					DoLogin ();
				} else {
					OnEvent (ManagerState.SETUP, "Open socket failed");
					OnEvent (ManagerState.SETUP, "State exited");
					self.ProcessEvent (Events.DISCONNECTED, err);
				}
			
			});
		}

		/// <summary>
		/// Logs in with the game key, player key, token and account key. It then builds or
		/// refreshes the local player, presence, mailbox and game objects, syncs game state, and
		/// initializes assets. A failure at any step goes to DoLoginFailed.
		/// </summary>
		void DoLogin ()
		{
			OnEvent (ManagerState.LOGIN, "State entered");
			OnEvent (ManagerState.LOGIN, "Player Login started");
			Manager self = this;
			var key = Account.GetAccountKey();

			Player.Login (GKey, PKey, Token, key,
				delegate(long remoteTime, InfoPlayer info, byte[] props, byte[] profile, List<string> groups, List<string> areas, InfoMailbox mailbox, Error err) {
				if (err == Error.NONE) {
					self.OnEvent (ManagerState.LOGIN, "Player Login Success");
					
					// First estimate of the server clock offset. DoClockSync's first-exchange
					// branch runs only while this is still zero.
					self.mServerDeltaTime = remoteTime - Convert.NetTime ();
					if (self.mLocalPlayer == null) {
						self.mLocalPlayer = new LocalPlayer (info, props, profile, groups, areas);
					} else {
						self.mLocalPlayer.Update (info, props, profile, groups, areas);
					}
					// A new Presence is created on every login, while the player, mailbox and game
					// objects are reused and updated.
					self.mLocalPresence = new Presence (ProtoPresence);

					if (self.mLocalMailbox == null) {
						self.mLocalMailbox = new Mailbox (mailbox);
					} else {
						self.mLocalMailbox.Info = mailbox;
						self.mLocalMailbox.Notify (delegate(IMailboxDelegate d) {
							d.OnMailUpdated ();
						});
					}
					
					if (self.mLocalGame == null) {
						self.mLocalGame = new Game ();
					}
					self.OnEvent (ManagerState.LOGIN, "Game state sync started");
					self.mLocalGame.Sync (delegate(Error errGame) {
						if (errGame != Error.NONE) {
							self.OnEvent (ManagerState.LOGIN, "Game state sync failed");
							self.DoLoginFailed (errGame);
						} else {
							self.OnEvent (ManagerState.LOGIN, "Game state sync success");
							self.OnEvent (ManagerState.LOGIN, "CMS asset init start");
							Assets.Init (delegate(Error errAssets) {
								if (errAssets != Error.NONE) {
									self.OnEvent (ManagerState.LOGIN, "CMS asset init failed");
									self.DoLoginFailed (errAssets);
								} else {
									// A disconnect or cached error recorded during these callbacks
									// still fails the login. mErr takes priority over
									// mCachedError.
									self.OnEvent (ManagerState.LOGIN, "CMS asset init success");
									//if we get disconnected in the middle of the startup proces	
									if ((self.mErr == Error.NONE) && (self.mCachedError == Error.NONE)) {
										self.OnEvent (ManagerState.LOGIN, "State exited");
										self.DoReady ();
									} else if (self.mErr == Error.NONE) {
										self.DoLoginFailed (self.mCachedError);
									} else {
										self.DoLoginFailed (self.mErr);
									}
								}
							});
						}
					});
				} else {
					self.DoLoginFailed (err);
				}
			});
		}

		/// <summary>
		/// Goes ONLINE first, so callbacks and delegates see IsOnline as true. It then runs the
		/// optional clock sync and starts chat when ChatIP is set.
		/// </summary>
		void DoReady ()
		{
			OnEvent (ManagerState.READY, "State entered");
			State = States.ONLINE;
			if (mStartDel != null) {
				mStartDel (Error.NONE);
				// Cleared so that a later disconnect does not report to a start request that
				// already completed.
				mStartDel = null;
			}
			Notify (delegate(IPlaygroundDelegate d) {
				d.OnPlaygroundReady ();
			});
			
			if (ClockSyncOnConnect) ClockSync ();

			Manager self = this;
			if (ChatIP != null) {
				StartChat (delegate(Error err) {
					self.OnEvent (ManagerState.READY, "Init chat connection");
					if (err != Error.NONE) {
						self.OnEvent (ManagerState.READY, "Init chat failed");
						// A chat login failure does not fail the connection; it only reaches chat
						// delegates as a disconnect.
						LocalChat.Notify (delegate(IChatDelegate d) {
							d.OnChatDisconnected (err, false);
						});
					} else {
						self.OnEvent (ManagerState.READY, "Init chat success");
					}
					OnEvent (ManagerState.READY, "State exited");
				});
			} else {
				OnEvent (ManagerState.READY, "State exited");
			}
		}

		/// <summary>
		/// Sends the logout request without waiting for the reply and shuts down at once.
		/// </summary>
		void OnStop ()
		{
			OnEvent (ManagerState.STOP, "State entered");
			
			ProtoPlayer.RequestLogout(Token, delegate(Error err) {
				
			});
			OnEvent(ManagerState.STOP, "State exited");
			Shutdown(Error.NONE);
		}

		/// <summary>
		/// Turns an error into a disconnect that carries the same error.
		/// </summary>
		void OnError ()
		{
			ProcessEvent (Events.DISCONNECTED, mErr);
		}

		/// <summary>
		/// Promotes a cached other-device error to the current error. On the first disconnect out
		/// of another state it moves to OFFLINE, reports to the pending start callback and either
		/// shuts down or tells delegates. It then tells a connected chat and may schedule a
		/// reconnect. A repeat disconnect while already OFFLINE only logs.
		/// </summary>
		void OnDisconnect ()
		{
			OnEvent (ManagerState.DISCONNECT, "State entered");
			
			if (mCachedError == Error.NET_DISCONNECT_OTHER_DEVICE) {
				mCachedError = Error.NONE;
				mErr = Error.NET_DISCONNECT_OTHER_DEVICE;
			}
			
			if (State != States.OFFLINE) {
				State = States.OFFLINE; 
				
				// mStartDel is not cleared here, so the same callback can be invoked again by a
				// later restart.
				if (mStartDel != null) {
					mStartDel (mErr);
				}
				if (mInitiatedShutdown) {
					Shutdown (mErr);
				} else {
					Notify (delegate(IPlaygroundDelegate d) {
						d.OnPlaygroundDisconnect (mErr);
					});
				}
				if (mLocalChat != null && mLocalChat.IsConnected) {
					mLocalChat.OnChatDisconnected (mErr);
				}
				OnEvent (ManagerState.DISCONNECT, "State exited");

				// The State check stops a reconnect once Shutdown has run in the branch above.
				if (WillAutoReconnect && Instance.State == States.OFFLINE) {
					if (ReconnectTime < 0)
						ProcessEvent (Events.START, Error.NONE);
					else
						DoReconnectTimer ();
				}
			} else {
				OnEvent (ManagerState.DISCONNECT, "State exited");
			}
			mInitiatedShutdown = false;
		}

		/// <summary>
		/// Releases the transport, protocol objects and cached player data, returns to INIT, resets
		/// the asset, area, group and Unity utility singletons, and notifies delegates. Finally it
		/// drops the singleton, so every setting stored in the instance is lost.
		/// </summary>
		void Shutdown (Error err)
		{
			
			OnEvent (ManagerState.DISCONNECT, "State entered");
			// Assumes a transport manager exists.
			mTransManager.Shutdown ();
			mTransManager = null;
			
			ProtoSys = null;
			ProtoPlayer = null;
			ProtoGroup = null;
			ProtoArea = null;
			ProtoChat = null;
			ProtoGame = null;
			ProtoMailbox = null;
			ProtoAssets = null;
			ProtoLeaderboard = null;
			ProtoPresence = null;
			
			mLocalPlayer = null;
			mLocalMailbox = null;
			mLocalGame = null;
			mCachedError = Error.NONE;

			State = States.INIT;
			//Reset scenario stuff
			Assets.Release ();
			Area.Release ();
			Group.Release ();
			UnityUtils.Release ();

			//Let the app know we're offline
			Notify (delegate(IPlaygroundDelegate d) {
				d.OnPlaygroundShutdown (err);
			});
			OnEvent (ManagerState.DISCONNECT, "State exited");
			
			sInstance = null;
		}

		/// <summary>
		/// Reports the failure as ERROR, which becomes a DISCONNECTED event through OnError.
		/// </summary>
		void DoLoginFailed (Error err)
		{
			OnEvent (ManagerState.LOGIN, "Player Login Failed");
			
			OnEvent (ManagerState.LOGIN, "State exited");
			// OnDisconnect has already called mStartDel with the error, through ProcessEvent here
			// or through the disconnect that left the state OFFLINE.
			ProcessEvent (Events.ERROR, err);
		}

		/// <summary>
		/// The queued check runs again when the delay ends and restarts only if the state is still
		/// OFFLINE and auto reconnect is still on, so a manual start or a disabled flag in the
		/// meantime cancels it.
		/// </summary>
		void DoReconnectTimer ()
		{
			Manager self = this;
			ThreadQueue.QueueOnMainThread (delegate {
				if ((self.State == States.OFFLINE) && self.mAutoReconnect)
					self.ProcessEvent (Events.START, Error.NONE);
			}, mReconnectTime);
		}

		void LogInvalidEventForState (States state, Events evt)
		{
			Debug.Log ("[Playground] Manager: Invalid Event for State {" + state + ", " + evt + "}");
		}

		/// <summary>
		/// Each connect attempt gets a new websocket connection with the current profiling flag.
		/// </summary>
		Connection GetNewConnection ()
		{
			return new BestWebsocket (mNetworkProfiling);
		}

		/// <summary>
		/// On resume, when offline and fully configured with a game ID, stage ID, server IP and
		/// AutoReconnect, it calls Reconnect. Reconnect then needs an Account from an earlier
		/// start.
		/// </summary>
		public void OnApplicationPause (bool paused)
		{
			if (!paused) {
				if (!IsOnline) {
					if (!String.IsNullOrEmpty (GameID) && !String.IsNullOrEmpty (StageID) && IsIPValid () && AutoReconnect) {
						Reconnect ();
					}
				}
			}
		}

		/// <summary>
		/// Quitting goes through Stop, which acts only while ONLINE.
		/// </summary>
		void OnApplicationClose ()
		{
			Stop ();
		}
		
		/// <summary>
		/// Does nothing when no observer is set.
		/// </summary>
		private void OnEvent (ManagerState state, string message)
	    {
		    if (StateChangeObserver != null)
		    {
		        StateChangeObserver(state, message);
		    }
	    }
	}

}
