namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Enumeration listing states a quest can have.
    /// </summary>
    public enum QuestState
    {
        /// <summary>
        /// Quest is upcoming (not yet active).
        /// </summary>
        Upcoming = 1,

        /// <summary>
        /// Quest is available for acceptance.
        /// </summary>
        Open,

        /// <summary>
        /// Quest has been accepted by the player and can be completed.
        /// </summary>
        Accepted,

        /// <summary>
        /// Quest is completed by the player (not this state by itself -
        /// milestones have to be claimed in order to change to this state).
        /// </summary>
        Completed,

        /// <summary>
        /// Quest is not active; it has been completed in the past, or the time to complete it passed.
        /// </summary>
        Expired,

        /// <summary>
        /// Quest was failed for the user.
        /// </summary>
        Failed,
    }
}
