namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Contains values that represent the result of attempting to claim a milestone.
    /// </summary>
    public enum QuestClaimMilestoneStatus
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
        /// The request failed because the milestone was already claimed.
        /// </summary>
        MilestoneAlreadyClaimed = 5,

        /// <summary>
        /// The request failed for some unknown reason, possibly
        /// because the reward was already claimed or because the quest
        /// is not in a state that is ready to have a milestone claimed.
        /// </summary>
        MilestoneClaimFailed = 6,
    }
}
