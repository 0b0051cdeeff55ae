namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Enumeration listing the possible responses to a quest UI display request.
    /// </summary>
    public enum QuestUiResult
    {
        /// <summary>
        /// The user accepted the quest, it should be started.
        /// </summary>
        UserRequestsQuestAcceptance = 0,

        /// <summary>
        /// The user accepted the milestone reward, it should be claimed.
        /// </summary>
        UserRequestsMilestoneClaiming = 1,

        /// <summary>
        /// You passed bad input.
        /// </summary>
        BadInput = 2,

        /// <summary>
        /// Internal error occurred processing the UI.
        /// </summary>
        InternalError = 3,

        /// <summary>
        /// The user cancelled the UI.
        /// </summary>
        UserCanceled = 4,

        /// <summary>
        /// You are not authorized to show the UI.
        /// </summary>
        NotAuthorized = 5,

        /// <summary>
        /// The version update is required to show the UI.
        /// </summary>
        VersionUpdateRequired = 6,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        Timeout = 7,

        /// <summary>
        /// The UI is busy.
        /// </summary>
        UiBusy = 8,
    }
}
