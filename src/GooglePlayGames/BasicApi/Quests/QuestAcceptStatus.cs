namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Contains values that represent the result of accepting a quest.
    /// </summary>
    public enum QuestAcceptStatus
    {
        /// <summary>
        /// The request succeeded.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The request failed because one or more of the inputs were bad.
        /// </summary>
        BadInput = 1,

        /// <summary>
        /// The request failed because of an internal error.
        /// </summary>
        InternalError = 2,

        /// <summary>
        /// The request failed because the user is not authorized.
        /// </summary>
        NotAuthorized = 3,

        /// <summary>
        /// The request timed out.
        /// </summary>
        Timeout = 4,

        /// <summary>
        /// The request failed because the quest is no longer available.
        /// </summary>
        QuestNoLongerAvailable = 5,

        /// <summary>
        /// The request failed because the quest is not started.
        /// </summary>
        QuestNotStarted = 6,
    }
}
