/*
 * Signs the player in through Google Play Games and turns the resulting server auth code into a
 * login or account-creation request to the game server. Start configures and activates the Play
 * Games platform, authenticates on the main thread, obtains an auth code, stores it with the
 * player id in authCode and userID, and posts the JSON built by GetLinkInfo over HTTPS. The
 * link-info path fills the same two fields without posting, so GetLinkInfo and GetAccountKey
 * reflect whichever call ran last. Every outcome reaches the caller's delegate as an Error value.
 */
using System;
using UnityEngine;
using System.Text;
using Playground;

namespace Playground.App.Account
{
    public class GooglePlay : Account
    {
        /// <summary>
        /// Server auth code from Play Games, sent as the key field of the link JSON; null until
        /// Start or the link-info path assigns it.
        /// </summary>
        public string authCode;
        /// <summary>
        /// Play Games player id. Once it is non-empty, the link-info path reuses the stored fields
        /// instead of signing in again.
        /// </summary>
        public string userID;
        ReqDel del;


        public GooglePlay()
        {

        }
        public override void Start(ReqDel del = null)
        {
            // Captured before this call's Authenticate runs, so it tells whether the player was
            // already signed in; that decides below how the auth code is obtained.
            bool isAuthed = false;
            // Client setup asks for the games_lite scope, a server auth code and an ID token; it
            // must be built and passed to InitializeInstance before Activate.
            var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                .AddOauthScope("https://www.googleapis.com/auth/games_lite")
                .RequestServerAuthCode(false)
                .RequestIdToken()
                .Build();

            GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
            // Activate installs Play Games as the provider behind UnityEngine.Social, so the
            // Social.localUser calls below talk to Google Play.
            GooglePlayGames.PlayGamesPlatform.Activate();

var self = this;
            // On an unsupported platform no sign-in is tried and the delegate gets
            // LOCAL_GOOGLE_PLAY_AUTH_FAILED straight away.
            if (GooglePlayGames.OurUtils.PlatformUtils.Supported) {

                if (UnityEngine.Social.localUser.authenticated)
                {
                    isAuthed = true;
                }

                // Authentication is queued to run on the main thread; the 0.5f argument is passed
                // to the queue as given.
                ThreadQueue.QueueOnMainThread ( () => {
                    UnityEngine.Social.localUser.Authenticate (success => {
                        if (success) {
                            // The player was already signed in, so a fresh code is requested with
                            // GetAnotherServerAuthCode, and the whole server request runs inside
                            // that asynchronous callback.
                            if (isAuthed)
                            {
                                string code = string.Empty;
                               
                                GooglePlayGames.PlayGamesPlatform.Instance.GetAnotherServerAuthCode(true, (sToken) => {
                                    Debug.Log("Playground GPGS - reissue now: ServerAuthCode received");
                                    code = sToken;
                                    self.authCode = code;
                                    Debug.Log("Playground GPGS - using re-issued auth code");


                                    string action = string.Empty;

                                    // Create picks the account-creation endpoint; otherwise the
                                    // existing account is validated.
                                    if (Create)
                                    {
                                        action = CreateEndpoint;
                                    }
                                    else
                                    {
                                        action = ValidateEndpoint;
                                    }

                                    self.userID = UnityEngine.Social.localUser.id;

                                    // GetLinkInfo reads userID and authCode, so both have to be
                                    // assigned before this line.
                                    string input = GetLinkInfo ();

                                    string server = "https://";
                                    int port = 443;

                                    Debug.Log("<<< GooglePlay.Start");
                                    Debug.Log("POST " + server + Manager.ServerIP + ":" + port + action);
                                    Debug.Log(">>>");

                                    // On transport success local data is saved first, then
                                    // HandleLoginResponse parses the reply and its result replaces
                                    // err. A transport error goes to the delegate unchanged.
                                    Transport.Http.Post(server + Manager.ServerIP, port, action, Encoding.UTF8.GetBytes(input), (data, err) => {
                                        if (err == Error.NONE) {
                                            self.SaveLocalData();
                                            err = self.HandleLoginResponse(data);
                                            if(del != null)
                                                del(err);
                                        } else {
                                            if(del != null)
                                                del(err);
                                        }
                                    });
                                });
                            }
                            else
                            {
                                // First sign-in in this call: the code issued with authentication
                                // is read synchronously, with no second request.
                                string code = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                                Debug.Log("Playground GPGS - issue now: ServerAuthCode received");
                                self.authCode = code;
                                Debug.Log("Playground GPGS - using original auth code");

                                string action = string.Empty;

                                if (Create)
                                {
                                    action = CreateEndpoint;
                                }
                                else
                                {
                                    action = ValidateEndpoint;
                                }

                                self.userID = UnityEngine.Social.localUser.id;

                                string input = GetLinkInfo ();

                                string server = "https://";
                                int port = 443;

                                Debug.Log("<<< GooglePlay.Start");
                                Debug.Log("POST " + server + Manager.ServerIP + ":" + port + action);
                                Debug.Log(">>>");

                                Transport.Http.Post(server + Manager.ServerIP, port, action, Encoding.UTF8.GetBytes(input), (data, err) => {
                                    if (err == Error.NONE) {
                                        self.SaveLocalData();
                                        err = self.HandleLoginResponse(data);
                                        if(del != null)
                                            del(err);
                                    } else {
                                        if(del != null)
                                            del(err);
                                    }
                                });
                            }
                            
                        }
                        else
                        {
                            // A failed or cancelled sign-in leaves authCode and userID untouched.
                            if (del != null)
                                del(Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED);
                        }
                    });
                }, 0.5f);


            }
            else {
                if (del != null)
                    del(Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED);
            }
        }

        public override AccountType GetAccountType () {
            return AccountType.GOOGLE;
        }

        public override string GetLinkInfo () {
            // Builds the link JSON by string concatenation: type as the enum's integer, id and key
            // from the fields, guid and suid as the lowercased game and stage ids. Values go in as
            // they are.
            return "{\"type\":" + (int)GetAccountType() +",\"id\":\"" + userID + "\",\"key\":\"" + authCode + "\",\"guid\": \"" + Manager.GameID.ToLower() + "\",\"suid\": \"" + Manager.StageID.ToLower () + "\"}";
        }

        public override void GetLinkInfo (ReqLinkInfo infoDel) {
            androidGetLinkInfo (infoDel);
        }

        public override string GetAccountKey () {
            return userID;
        }

        /// <summary>
        /// Chooses the cheapest route to link info. A stored userID answers at once; an unsupported
        /// platform fails; a signed-in player gets a reissued code; otherwise a sign-in with popups
        /// hidden is attempted. infoDel is called exactly once on each of these routes.
        /// </summary>
        void androidGetLinkInfo (ReqLinkInfo infoDel) {

            if (!string.IsNullOrEmpty (userID)) {
                infoDel (GetLinkInfo (), Error.NONE);
            } else {

                if (!GooglePlayGames.OurUtils.PlatformUtils.Supported) {
                    infoDel (null, Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED);
                    return;
                } 

                if (UnityEngine.Social.localUser.authenticated) {

                    var self = this;
                    GooglePlayGames.PlayGamesPlatform.Instance.GetAnotherServerAuthCode (true, code => {
                        // An empty code counts as failure, and the stored fields are kept as they
                        // were.
                        if (!string.IsNullOrEmpty (code)) {
                            self.userID = UnityEngine.Social.localUser.id;
                            self.authCode = code;
                            infoDel (self.GetLinkInfo (), Error.NONE);
                        } else {
                            infoDel (null, Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED);
                        }
                    });
                } else {

                    var self = this;

                    // Same setup as in Start, with EnableHidePopups added for this sign-in.
                    var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                    .EnableHidePopups()
                    .AddOauthScope("https://www.googleapis.com/auth/games_lite")
                    .RequestServerAuthCode(false)
                    .RequestIdToken()
                    .Build();

                    GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
                    GooglePlayGames.PlayGamesPlatform.Activate();

                    ThreadQueue.QueueOnMainThread ( () => {
                        UnityEngine.Social.localUser.Authenticate (success => {
                            if (success) {
                                string code = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
                                self.userID = UnityEngine.Social.localUser.id;
                                self.authCode = code;
                                infoDel (self.GetLinkInfo (), Error.NONE);
                            } else {
                                infoDel (null, Error.LOCAL_GOOGLE_PLAY_AUTH_FAILED);
                            }
                        });
                    }, 0.5f);


                }

            }
        }
    }
}
