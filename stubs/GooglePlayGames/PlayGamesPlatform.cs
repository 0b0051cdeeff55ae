// Stand-in for the Google Play Games plugin (GooglePlayGames, pre-0.11 API): the sign-in service. There is
// no Play Games service here, so nobody is ever signed in and no server auth code is ever issued.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform s_Instance;
        private static PlayGamesClientConfiguration s_Configuration;

        private readonly PlayGamesClientConfiguration m_Configuration;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            m_Configuration = configuration;
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new PlayGamesPlatform(s_Configuration);
                }
                return s_Instance;
            }
        }

        /// <summary>Sets the configuration the instance is made with; ignored once it exists, as in the plugin.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (s_Instance != null)
            {
                Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
                return;
            }
            s_Configuration = configuration;
        }

        /// <summary>Makes Play Games the social platform; sign-in through Social (the engine's) still refuses.</summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        /// <summary>The code of the current sign-in: none, since nobody is signed in.</summary>
        public string GetServerAuthCode()
        {
            return null;
        }

        /// <summary>Asks for a fresh code; answers null, since nobody is signed in.</summary>
        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
        {
            callback(null);
        }
    }
}
