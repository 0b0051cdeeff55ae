/*
 * Builds the client side of a server login flow. Each account kind supplies its own link info JSON
 * and key, while this base class posts that info to auth endpoints over HTTPS and parses the
 * comma-separated replies. Endpoint paths are rebuilt on every read from the Manager's game, stage
 * and build IDs. A login or link reply writes the token, socket address, keys and chat address
 * into Manager, and a failure clears them all together. The account kind is stored in PlayerPrefs,
 * so BuildFromCache can recreate the matching subclass without any network call.
 */
using Playground.Transport;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Playground.App.Account
{
	/**
	 * An abstract class meant for implementing authentication protocol.
	 */
	public abstract class Account
	{
		/// <summary>
		/// Callback for the asynchronous GetLinkInfo overload; implementations pass either the link
		/// info JSON or an error.
		/// </summary>
		public delegate void ReqLinkInfo(string linkInfo, Error err);


		/// <summary>
		/// Each endpoint is recomputed on read with the three Manager IDs lowercased; for example,
		/// game "Demo", stage "Dev" and build "1A" give "/auth/api/demo/dev/1a/genLinkToken".
		/// </summary>
		protected static string GenTokenEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
					Manager.ClientBuild.ToLower() +
					"/genLinkToken";
			}
		}
		
		protected static string LinkEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
					Manager.ClientBuild.ToLower() +
					"/link";
			}
		}
		
		protected static string LinkTokenEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
						Manager.ClientBuild.ToLower() +
						"/useLinkToken";
			}
		}

		protected static string CreateEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
					Manager.ClientBuild.ToLower() +
					"/create";
			}
		}

		protected static string ValidateEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
					Manager.ClientBuild.ToLower() +
					"/validate";
			}
		}

		protected static string LookupEndpoint
		{
			get
			{
				return "/auth/api/" + Manager.GameID.ToLower() + "/" +
					Manager.StageID.ToLower() + "/" +
					Manager.ClientBuild.ToLower() +
					"/lookup";
			}
		}

		private static Dictionary<string, int> KeyCheckCounts;

		/**
		 * Creates an account from the data we cache on
		 * the client. This isn't meant to authenticated,
		 * it is only meant to check cheap things that wont
		 * require any communication over the network. Use this
		 * to check if there is a cached type of account
		 */
		public static Account BuildFromCache()
		{
			// Stays null when no account type is stored, or when the stored value matches no case
			// that creates an instance.
			Account user = null;
			if (PlayerPrefs.HasKey(Manager.PlaygroundAccountTypeLocation))
			{
				// The stored int is the enum value written by SaveLocalData.
				AccountType type = (AccountType) PlayerPrefs.GetInt(Manager.PlaygroundAccountTypeLocation);
				switch (type)
				{
					case AccountType.PLAYGROUND:
						user = new Playground();
						break;
					case AccountType.GAME_CENTER:
						user = new GameCenter();
						break;
					case AccountType.GOOGLE:
						break;
					case AccountType.FACEBOOK:
						break;
				}
			}
			return user;
		}

		/**
		 * The default account is an always-empty one
		 */
		protected Account()
		{

		}

		/**
		 * Create a new account instead of logging in
		 */
		public bool Create { get; set; }

		/**
		 * All Account implementations should implement this
		 * function, this is how other classes that need to
		 * login will do it, through this method
		 */
		virtual public void Start(ReqDel del = null)
		{
			// The base class has no login flow of its own, so callers get INVALID_ACCOUNT_TYPE.
			if (del != null)
			{
				del(Error.INVALID_ACCOUNT_TYPE);
			}
		}

		virtual public AccountType GetAccountType()
		{
			return AccountType.PLAYGROUND;
		}
		
		public void Lookup(ReqLongDel del)
		{
			// The request body is this account's link info. A successful reply's second field
			// becomes the long passed to del, and on a transport error del gets 0.
			string data = GetLinkInfo();

			string url = "https://" + Manager.ServerIP;
			int port = 443;

			Account self = this;
			Http.Post(url, port, LookupEndpoint, Encoding.UTF8.GetBytes(data), (d, err) =>
			{
				if (err == Error.NONE)
				{
					self.HandleLookupResponse(d, del);
				}
				else
				{
					if (del != null)
					{
						del(0L, err);
					}
				}
			});
		}

		virtual public string GetAccountKey()
		{
			return string.Empty;
		}

		
		virtual public string GetLinkInfo()
		{
			return string.Empty;
		}

		virtual public void GetLinkInfo(ReqLinkInfo del)
		{
			del(string.Empty, Error.ACCOUNT_EMPTY);
		}
		
		public void LinkAccount(string srcInfo, bool force, ReqDel d = null)
		{
			Debug.Log("Linking account from " + GetAccountType());

			// src is inserted as is, so it must already be a JSON value, such as another account's
			// GetLinkInfo output. force becomes lowercase "true" or "false" so the result is valid
			// JSON, and dst is this account's link info.
			string json = "{\"src\":" + srcInfo + ",\"force\":" + force.ToString().ToLower() + ",\"dst\":" + GetLinkInfo() + "}";
			
			string url = "https://" + Manager.ServerIP;
			int port = 443;
			
			Http.Post(url, port, LinkEndpoint, Encoding.UTF8.GetBytes(json), (data, err) =>
			{
				if(err == Error.NONE)
				{
					// Even after a successful transport, the reply goes through
					// HandleLoginResponse, which replaces or clears Manager's session state and
					// can turn the result into an auth error.
					err = HandleLoginResponse(data);
				}
				
				if(d != null)
				{
					d(err);
				}
			});
		}
		
		/**
		 * Delete all the Local data (PlayerPrefs)
		 */
		virtual public void DeleteLocalData()
		{
			// Once the type key is removed, HasCachedAccount returns false and BuildFromCache
			// returns null.
			PlayerPrefs.DeleteKey(Manager.PlaygroundAccountTypeLocation);
			PlayerPrefs.Save();
		}
		
		/**
		 * Save all the Local data (PlayerPrefs)
		 */
		virtual public void SaveLocalData()
		{
			// Stores the enum as an int so BuildFromCache can cast it back.
			PlayerPrefs.SetInt(Manager.PlaygroundAccountTypeLocation, (int) GetAccountType());
			PlayerPrefs.Save();
		}
		
		virtual public void LoadLocalData()
		{
			
		}

		public static bool HasCachedAccount()
		{
			return PlayerPrefs.HasKey(Manager.PlaygroundAccountTypeLocation);
		}

		/**
		 * Take the returned string.
		 * @param data: a standard return string coming back from our server
		 */
		protected void HandleLookupResponse(byte[] data, ReqLongDel del)
		{
			// Both branches read the second field, so the reply must have at least two. For
			// example, "failed,invalid_user" maps through GetFailedError to INVALID_KEY with value
			// 0; otherwise the second field is parsed with long.Parse.
			string str = System.Text.Encoding.Default.GetString(data);

			string[] arr = str.Split(',');

			Error err = Error.NONE;
			long value = 0L;
			if (!AuthSuccess(arr))
			{
				err = GetFailedError(arr[1]);
			}
			else
			{
				value = long.Parse(arr[1]);
			}
			
			if (del != null)
			{
				del(value, err);
			}
		}

		/// <summary>
		/// Invokes del with err only when a callback was given.
		/// </summary>
		protected static void Respond(Error err, ReqDel del)
		{
			if ( del != null )
			{
				del(err);
			}
		}

		protected Error HandleLoginResponse(byte[] data)
		{
			// A successful login reply carries seven comma-separated fields: token, socket
			// address, GKey, PKey, two protocol numbers, and the chat address or "none".
			string str = System.Text.Encoding.Default.GetString(data);

			string[] arr = str.Split(',');

			Error err = Error.NONE;
			if (!AuthSuccess(arr))
			{
				// For example, "failed,bad_json" gives INVALID_JSON, while "down,<message>" stores
				// the message as OfflineMessage and gives GAME_SERVER_UNAVAILABLE. In either case
				// every session value below is cleared, so no earlier login stays active.
				err = GetAuthErrorCode(arr);
				
				Manager.Instance.Token = null;
				Manager.Instance.SocketIP = null;
				Manager.Instance.PKey = 0;
				Manager.Instance.GKey = 0;
				Manager.ChatIP = null;
			}
			else
			{
				// The length check comes first, so the && stops before fields 4 and 5 are indexed.
				// Each protocol field must parse as an sbyte (-128 to 127), and both the Transport
				// Manager and the App Manager must accept their version.
				if (arr.Length >= 7 &&
					Transport.Manager.ValidProtocol(sbyte.Parse(arr[4])) &&
					Manager.ValidProtocol(sbyte.Parse(arr[5])))
				{
					Manager.Instance.Token = arr[0];
					Manager.Instance.SocketIP = arr[1];
					Manager.Instance.GKey = long.Parse(arr[2]);
					Manager.Instance.PKey = long.Parse(arr[3]);
					// The comparison is ordinal, so only the exact lowercase "none" means there is
					// no chat server.
					if (string.Equals("none", arr[6], System.StringComparison.Ordinal))
					{
						Manager.ChatIP = null;
					}
					else
					{
						Manager.ChatIP = arr[6];
					}
				}
				else
				{
					// Too few fields or a rejected protocol version also clear the session and
					// report SDK_PROTOCOL_OUT_OF_DATE.
					Manager.Instance.Token = null;
					Manager.Instance.SocketIP = null;
					Manager.Instance.PKey = 0;
					Manager.Instance.GKey = 0;
					Manager.ChatIP = null;
					err = Error.SDK_PROTOCOL_OUT_OF_DATE;
				}
			}
			return err;

		}
		
		protected bool AuthSuccess(string[] sub)
		{
			// An empty array counts as failure; otherwise only the first field decides.
			return sub.Length > 0 && AuthSuccess(sub[0]);
		}

		protected bool AuthSuccess(string sub0)
		{
			// Only the exact, case-sensitive strings "failed" and "down" mark failure; any other
			// first field counts as success.
			return !"failed".Equals(sub0) && !"down".Equals(sub0);
		}

		protected Error GetAuthErrorCode(string[] sub)
		{
			if ( sub.Length < 1 )
			{
				return Error.GENERIC;
			}

			// "down" and "failed" both read the second field, and any other status maps to
			// GENERIC.
			switch( sub[0] )
			{
				case "down":
				{
					Manager.OfflineMessage = sub[1];
					return Error.GAME_SERVER_UNAVAILABLE;
				}
				case "failed":
				{
					return GetFailedError(sub[1]);
				}

				default:
				{
					return Error.GENERIC;
				}
			}
		}
		
		private Error GetFailedError(string sub1)
		{
			// Maps the server's failure reason to an Error. "empty" and "account_empty" both give
			// ACCOUNT_EMPTY, "invalid_user" gives INVALID_KEY, "invalid_auth_inuse" gives
			// ACCOUNT_USERNAME_TAKEN, and unknown reasons fall to GENERIC.
			Error err = Error.NONE;
			switch( sub1 )
			{
				case "bad_json":
				{
					err = Error.INVALID_JSON;
					break;
				}
				case "exception":
				{
					err = Error.EXCEPTION;
					break;
				}
				case "client_out_of_date":
				{
					err = Error.CLIENT_OUT_OF_DATE;
					break;
				}
				case "invalid_data":
				{
					err = Error.INVALID_DATA;
					break;
				}
				case "invalid_auth_type":
				{
					err = Error.INVALID_AUTH_TYPE;
					break;
				}
				case "invalid_auth_data":
				{
					err = Error.INVALID_AUTH_DATA;
					break;
				}
				case "invalid_auth_format":
				{
					err = Error.INVALID_AUTH_FORMAT;
					break;
				}
				case "invalid_user":
				{
					err = Error.INVALID_KEY;
					break;
				}
				case "account_empty":
				{
					err = Error.ACCOUNT_EMPTY;
					break;
				}
				case "provider_mismatch":
				{
					err = Error.PROVIDER_MISMATCH;
					break;
				}
				case "storage_failure":
				{
					err = Error.STORAGE_FAILURE;
					break;
				}
				case "invalid_token":
				{
					err = Error.INVALID_TOKEN;
					break;
				}
				case "player_create_exception":
				{
					err = Error.PLAYER_CREATE_EXCEPTION;
					break;
				}
				case "player_login_exception":
				{
					err = Error.PLAYER_LOGIN_EXCEPTION;
					break;
				}
				case "empty":
				{
					err = Error.ACCOUNT_EMPTY;
					break;
				}
				case "account_already_assigned":
				{
					err = Error.ACCOUNT_ALREADY_ASSIGNED;
					break;
				}
				case "invalid_auth_inuse":
				{
					err = Error.ACCOUNT_USERNAME_TAKEN;
					break;
				}
				default:
				{
					err = Error.GENERIC;
					break;
				}
			}
			return err;
		}
	}
}
