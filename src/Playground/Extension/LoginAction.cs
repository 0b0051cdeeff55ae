/*
 * Chooses and runs the first login step from two local facts: whether an account is cached and
 * whether login history exists. Create picks a subclass for each of the four combinations, tags it
 * with a LoginState and returns it. The caller then calls Launch with an ILoginHandler. Subclasses
 * override Launch and use StandardErrorHandler to turn an Error into a handler callback, with the
 * offline-message fetch as its only asynchronous branch.
 */
using UnityEngine;

using Playground.App.Account;

using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension
{
    public class LoginAction
    {
        /// <summary>
        /// Set by Create and passed to every handler callback, so the handler knows which path
        /// produced the result.
        /// </summary>
        public LoginState State { get; set; }

        public LoginAction() { }

        /// <summary>
        /// The four branches cover every combination of the two flags, so an action is assigned
        /// before the return.
        /// </summary>
        public static LoginAction Create()
        {
            LoginAction loginAction = null;

            bool cached = MM.HasCachedAccount();
            bool history = LoginHistory.HasCachedHistory();

            if (!cached && !history)
            {
                // With nothing stored locally, the default account type decides between a fresh
                // Playground login and a third-party one.
                AccountType cachedType = LoginManager.DefaultAuthType();

                if (cachedType == AccountType.PLAYGROUND)
                {
                    loginAction = new LoginActionNewSDE();
                }
                else
                {
                    loginAction = new LoginActionNew3rdParty(cachedType);
                }

                loginAction.State = LoginState.NEW;
            }
            else if (cached && !history)
            {
                loginAction = new LoginActionFromCache();
                loginAction.State = LoginState.NO_HISTORY_WITH_CACHE;
            }
            else if (!cached && history)
            {
                loginAction = new LoginActionRecord();
                loginAction.State = LoginState.HISTORY_WITH_NO_CACHE;
            }
            else if (cached && history)
            {
                // When both exist, the last history record is compared with a record built from
                // the stored account type. A match resumes that record, and a mismatch asks the
                // user to pick.
                AccountType defaultType = (AccountType)PlayerPrefs.GetInt(MM.PlaygroundAccountTypeLocation);
                LoginRecord last = LoginManager.Instance.History.Last;
                LoginRecord cache = LoginRecord.Create(defaultType);

                if (last.CheckEqual(cache))
                {
                    loginAction = new LoginActionRecord(last);
                    loginAction.State = LoginState.HISTORY_WITH_CACHE_MATCH;
                }
                else
                {
                    loginAction = new LoginActionMismatch(last, cache);
                    loginAction.State = LoginState.HISTORY_WITH_CACHE_MISMATCH;
                }
            }
            return loginAction;
        }

        /// <summary>
        /// The base action has no login of its own, so it reports INVALID_IMPL; unlike the other
        /// paths it does not check handler for null.
        /// </summary>
        public virtual void Launch(ILoginHandler handler)
        {
            handler.OnLoginAuthFailed(this.State, AccountType.PLAYGROUND, Error.INVALID_IMPL);
        }

        /// <summary>
        /// Sends each error to at most one handler callback and does nothing when handler is null.
        /// </summary>
        protected void StandardErrorHandler(ILoginHandler handler, Error err)
        {
            switch (err)
            {
                case Error.CLIENT_OUT_OF_DATE:
                case Error.SDK_PROTOCOL_OUT_OF_DATE:
                    if (handler != null)
                        handler.OnLoginClientOutOfDate(this.State, err);
                    break;

                case Error.INVALID_ACCOUNT_TYPE:
                case Error.INVALID_AUTH_FORMAT:
                case Error.PROVIDER_MISMATCH:
                case Error.INVALID_AUTH_TYPE:
                case Error.INVALID_AUTH_DATA:
                case Error.INVALID_DATA:
                case Error.INVALID_JSON:
                case Error.INVALID_STATE:
                    if (handler != null)
                        handler.OnLoginAuthFailed(this.State, AccountType.PLAYGROUND, err);
                    break;

                case Error.NET_CONN_FAILED:
                    if (handler != null)
                    {
                        // When an offline message URL is set, its text is fetched and shown as a
                        // server-down message, and a failed fetch becomes a network error. With no
                        // URL, the error is reported as a server error.
                        string message_url = LoginManager.Instance.OfflineMessageURL;

                        if (!string.IsNullOrEmpty(message_url))
                        {
                            Playground.Transport.Http.Get(
                                "s3.amazonaws.com",
                                443,
                                message_url,
                                (byte[] bytes, Error err2) =>
                                {
                                    if (err2 == Error.NONE)
                                    {
                                        string display = System.Text.Encoding.UTF8.GetString(bytes);
                                        // Runs when the fetch completes. err here is the original
                                        // connection error, not err2, and State is read at that
                                        // later time.
                                        handler.OnLoginServerDown(this.State, display, err);
                                    }
                                    else
                                    {
                                        handler.OnLoginNetworkError(this.State, err);
                                    }
                                });
                        }
                        else
                        {
                            handler.OnLoginServerError(this.State, err);
                        }
                    }
                    break;

                case Error.NET_CONN_EXCEPTION:
                case Error.NET_NO_CONN:
                case Error.NET_FILE_INVALID:
                case Error.NET_DOWNLOAD_FAILED:
                    if (handler != null)
                        handler.OnLoginNetworkError(this.State, err);
                    break;

                case Error.INVALID_ACCOUNT:
                case Error.UNEXPECTED_KEY:
                case Error.NET_CONN_DISCONNECT:
                case Error.NET_RECONN_FAILED:
                case Error.NET_FILE_INFO_FAILED:
                case Error.FORCE_RELOGIN:
                case Error.INTERNAL_SERVER:
                case Error.PLAYER_LOGIN_FAILED:
                case Error.PLAYER_LOGOUT_FAILED:
                case Error.PLAYER_SCRIPT_REJECTED:
                case Error.PLAYER_LOGIN_EXCEPTION:
                case Error.PLAYER_CREATE_EXCEPTION:
                case Error.EXCEPTION:
                case Error.SCRIPT_EXCEPTION:
                case Error.NET_GENERIC:
                // This branch and GAME_SERVER_UNAVAILABLE check the handler for null,
                // like the cases above.
                default:
                    if (handler != null)
                        handler.OnLoginServerError(this.State, err);
                    break;

                // The position of default does not change matching, so GAME_SERVER_UNAVAILABLE
                // still reaches this case and its fixed message.
                case Error.GAME_SERVER_UNAVAILABLE:
                    if (handler != null)
                        handler.OnLoginServerDown(this.State, "Game Server is Down", err);
                    break;
            }
        }
    }
}
