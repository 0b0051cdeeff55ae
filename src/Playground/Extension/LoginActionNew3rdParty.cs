/*
 * Starts a first login through Game Center or Google Play, or through a Playground login for any
 * other type. A success records a history entry built from the platform's account id. A failure
 * goes through Process, which either falls back to a fresh Playground login or maps the error to
 * one handler callback. The fallback puts a LoginActionNewSDE with the same State into
 * LoginManager.Instance.Action before launching it, so the manager holds the action that is
 * actually running.
 */
using System;
using Playground.App;
using Playground.App.Account;

using MM = Playground.App.Manager;
using Category = Playground.App.Category;

namespace Playground.Extension
{
    public class LoginActionNew3rdParty : LoginAction
    {
        /// <summary>
        /// Passed to OnLoginAuthFailed, so the handler learns which provider failed.
        /// </summary>
        public AccountType AuthType { get; private set; }

        public LoginActionNew3rdParty(AccountType type) : base()
        {
            AuthType = type;
        }

        public override void Launch(ILoginHandler handler)
        {
            LoginActionNew3rdParty self = this;
    		
            if (AuthType == AccountType.GAME_CENTER)
            {
                // DefaultToCreate is passed to the platform start. On success, the manager's
                // current account is cast to GameCenter.
                Manager.StartGameCenter(LoginManager.Instance.DefaultToCreate, delegate(Error err)
                {
                    if (err == Error.NONE)
                    {
                        GameCenter game_center = (GameCenter) Manager.Instance.Account;
    					
                        // The history entry is written before the handler hears of the success.
                        LoginManager.Instance.History.Last = new LoginRecordGameCenter(game_center.GetAccountKey());
                        
                        if (handler != null) 
                            handler.OnLoginSuccess();
                    }
                    else
                    {
                        self.Process(handler, err);
                    }
    			    
                });
            }
            else if (AuthType == AccountType.GOOGLE)
            {
                Manager.StartGooglePlay(LoginManager.Instance.DefaultToCreate, delegate(Error err)
                {
                    if (err == Error.NONE)
                    {
                        GooglePlay googlePlay = (GooglePlay) Manager.Instance.Account;
    			
                        LoginManager.Instance.History.Last = new LoginRecordGooglePlay(googlePlay.userID);
                        
                        if (handler != null) 
                            handler.OnLoginSuccess();
                    }
                    else 
                    {
                        self.Process(handler, err);
                    }
                });
            }
            else // go default to sde
            {
                // Any type other than Game Center and Google Play runs as a new Playground login
                // under the same State.
                LoginActionNewSDE sde = new LoginActionNewSDE();
                sde.State = State;
    			
                LoginManager.Instance.Action = sde;
                LoginManager.Instance.Action.Launch(handler);
            }
        }

        /// <summary>
        /// Differs from StandardErrorHandler in three ways. Local platform auth failures and
        /// INVALID_AUTH_DATA retry as a Playground login. Auth failures report AuthType rather than
        /// PLAYGROUND. A connection failure with no message URL reports a network error rather than
        /// a server error.
        /// </summary>
        private void Process(ILoginHandler handler, Error err)
        {
            switch (err)
            {
                case Error.LOCAL_GAMECENTER_AUTH_FAILED:
                case Error.LOCAL_GAMECENTER_AUTH_TOKEN_FAILED:
                case Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED:
                case Error.INVALID_AUTH_DATA:
                    // This branch passes handler to the new action without a null check.
                    LoginActionNewSDE sde = new LoginActionNewSDE();
                    sde.State = State;
                    
                    LoginManager.Instance.Action = sde;
                    LoginManager.Instance.Action.Launch(handler);
                    break;
					
                case Error.CLIENT_OUT_OF_DATE:
                case Error.SDK_PROTOCOL_OUT_OF_DATE:
                    if (handler != null)
                        handler.OnLoginClientOutOfDate(State, err);
                    break;
					
                case Error.INVALID_ACCOUNT_TYPE:
                case Error.INVALID_AUTH_FORMAT:
                case Error.PROVIDER_MISMATCH:
                case Error.INVALID_AUTH_TYPE:
                case Error.INVALID_DATA:
                case Error.INVALID_JSON:
                case Error.INVALID_STATE:
                    if (handler != null) 
                        handler.OnLoginAuthFailed(State, AuthType, err);
                    break;
					
                case Error.NET_CONN_FAILED:
                    if (handler != null)
                    {
                        // With a URL, the message text is fetched and shown as server-down. A
                        // failed fetch, or no URL at all, reports a network error with the
                        // original err.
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
                            handler.OnLoginNetworkError(this.State, err);
                        }
                    }
                    break;

                case Error.NET_CONN_EXCEPTION:
                case Error.NET_NO_CONN:
                case Error.NET_FILE_INVALID:
                case Error.NET_DOWNLOAD_FAILED:
                    if (handler != null)
                        handler.OnLoginNetworkError(State, err);
                    break;
					
                // A Game Center timeout is reported as a server error; it does not trigger the
                // Playground fallback.
                case Error.LOCAL_GAMECENTER_AUTH_TIMEOUT:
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
                        handler.OnLoginServerError(State, err);
                    break;
					
                // The position of default does not change matching, so this case still gets its
                // fixed message.
                case Error.GAME_SERVER_UNAVAILABLE:
                    if (handler != null)
                        handler.OnLoginServerDown(State, "Game Server is Down", err);
                    break;				
            }
        }
    }
}
