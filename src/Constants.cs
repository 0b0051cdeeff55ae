/// <summary>
/// Holds string constants in two nested groups: analytics event names and leaderboard keys. Several
/// values repeat with different spelling or case, so the constant a caller picks decides the exact
/// event string sent.
/// </summary>
public class Constants 
{
    /// <summary>
    /// Event names are compared as exact strings, so near-duplicates stay distinct: "startRun" here
    /// and "Start_Run" below, or "achievementClaimed" and the lower-case "achievementclaimed".
    /// </summary>
    public class Analytics
    {
        public const string E_ACHIEVEMENT_CLAIMED = "achievementClaimed";
        public const string E_DAILY_OBJECTIVE_CLAIMED = "dailyObjClaimed";
        public const string E_CONTINUE_RUN = "continueRun";
        public const string E_COMPLETED_STAGE = "completedStage";
        public const string E_OPENED_CRATE = "openedCrate";
        public const string E_COMPLETE_RUN = "completedRun";
        public const string E_BOY_GIRL_CRATE = "boyGirlCrate";
        public const string E_START_RUN = "startRun";
        public const string E_CHALLENGE_CLAIMED = "daily_challenge_claimed";
        public const string E_LOGIN_CLAIMED = "daily_login_claimed";
        public const string E_LOGGED_IN = "LoggedIn";

        /// <summary>
        /// This group uses capitalised, underscore-separated names, unlike the camelCase values
        /// above.
        /// </summary>
        public const string E_START_RUN2 = "Start_Run";
        public const string E_REDEEM_FREE_CRATE = "Redeem_Free_Crate";
        public const string E_FREE_CRATE_CHOICE = "Free_Crate_Choice";
        public const string E_AD_UPGRADE_CRATE = "Ad_Upgrade_Crate";
        public const string E_NO_AD_FREE_CRATE = "No_ad_free_crate";
        public const string E_SPEND_HARD_CURRENCY = "Spend_Hard_Currency";
        public const string E_AD_WATCH_CHOICE = "Ad_Watch_Choice";
        public const string E_AD_WATCH_OUTCOME = "Ad_Watch_Outcome";
        public const string E_RATE_GAME_CHOICE = "Rate_Game_Choice";
        public const string E_RATE_GAME_OUTCOME = "Rate_Game_Outcome";

        /// <summary>
        /// Every value in this group is lower case. Some match earlier events apart from case or
        /// underscores.
        /// </summary>
        public const string E_MILESTONESCOPE_ACHIEVECLAIMED = "achievementclaimed";
        public const string E_MILESTONESCOPE_ADWATCHCHOICE = "adwatchchoice";
        public const string E_MILESTONESCOPE_ADWATCHOUTCOME = "adwatchoutcome";
        public const string E_MILESTONESCOPE_BUTTONPRESS = "button_press";
        public const string E_MILESTONESCOPE_COMPLETESTAGE = "completedstage";
        public const string E_MILESTONESCOPE_CRATEOPEN = "crate_open";
        public const string E_MILESTONESCOPE_CRATEREDEEM = "crate_redeem";
        /// <summary>
        /// The same "load" value as E_GAME_LOADED at the end of this class, so the two constants
        /// produce the same event string.
        /// </summary>
        public const string E_MILESTONESCOPE_LOAD = "load";
        public const string E_MILESTONESCOPE_PRESTIGERESET = "prestige_reset";
        public const string E_MILESTONESCOPE_SESSIONSTART = "session_start";
        public const string E_MILESTONESCOPE_STARTRUN = "startrun";
        public const string E_MILESTONESCOPE_TREASUREZOMBIE = "treasure_zombie";
        public const string E_MILESTONESCOPE_TUTORIAL = "tutorial";
        public const string E_MILESTONESCOPE_UPGRADEPURCHASE = "upgrade_purchase";
        public const string E_MILESTONESCOPE_VANSEQUENCE = "van_sequence";
        public const string E_MILESTONESCOPE_WATCHAD = "watch_ad";

        /// <summary>
        /// Events named after Playground connection and Game Center sign-in states.
        /// </summary>
        public const string E_START_PLAYGROUND = "startPlayground";
        public const string E_GC_AUTH_ERROR = "gameCenterAuthError";
        public const string E_PLAYGROUND_SHUTDOWN = "playgroundShutdown";
        public const string E_PLAYGROUND_DISCONNECT = "playgroundDisconnected";

        public const string E_MESSAGE_SENT = "messageSent";
        public const string E_REQUEST_SUCCESS = "requestSuccess";
        public const string E_REQUEST_FAILED = "requestFailed";
        /// <summary>
        /// Equal to E_MILESTONESCOPE_LOAD.
        /// </summary>
        public const string E_GAME_LOADED = "load";
    }

    /// <summary>
    /// Short leaderboard keys.
    /// </summary>
    public class Leaderboards
    {
        public const string ALL_TIME_RECORD = "high";
        public const string DAYS_REACHED = "days";
        public const string DAMAGE_DEALT = "dmg";
        public const string KILL_COUNT = "kill";

        /// <summary>
        /// These begin with an underscore. Concatenating one with a key above, for example
        /// KILL_COUNT + DAILY, gives "kill_d".
        /// </summary>
        public const string DAILY = "_d";
        public const string WEEKLY = "_w";
    }

}
