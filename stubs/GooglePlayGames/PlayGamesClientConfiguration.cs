// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi, pre-0.11 API): the sign-in settings.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private readonly bool m_HidePopups;
        private readonly bool m_RequestAuthCode;
        private readonly bool m_ForceRefresh;
        private readonly bool m_RequestIdToken;
        private readonly string[] m_Scopes;

        /// <summary>
        /// The settings are only stored here: nothing reads them back, whereas the plugin's struct
        /// exposes them as properties such as IsHidingPopups and Scopes.
        /// </summary>
        private PlayGamesClientConfiguration(Builder builder)
        {
            m_HidePopups = builder.m_HidePopups;
            m_RequestAuthCode = builder.m_RequestAuthCode;
            m_ForceRefresh = builder.m_ForceRefresh;
            m_RequestIdToken = builder.m_RequestIdToken;
            m_Scopes = builder.m_Scopes.ToArray();
        }

        public class Builder
        {
            internal bool m_HidePopups;
            internal bool m_RequestAuthCode;
            internal bool m_ForceRefresh;
            internal bool m_RequestIdToken;
            internal readonly List<string> m_Scopes = new List<string>();

            public Builder EnableHidePopups()
            {
                m_HidePopups = true;
                return this;
            }

            public Builder AddOauthScope(string scope)
            {
                m_Scopes.Add(scope);
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                m_RequestAuthCode = true;
                m_ForceRefresh = forceRefresh;
                return this;
            }

            public Builder RequestIdToken()
            {
                m_RequestIdToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this);
            }
        }
    }
}
