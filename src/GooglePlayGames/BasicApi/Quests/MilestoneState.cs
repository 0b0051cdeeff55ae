namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// Represents the state of a milestone.
    /// </summary>
    public enum MilestoneState
    {
        /// <summary>
        /// The milestone has not been started. The associated Quest has not been accepted, or the
        /// quest event has not incremented since the quest was accepted
        /// </summary>
        NotStarted = 1,

        /// <summary>
        /// The Quest associated with the milestone has been started, though the milestone has not
        /// been reached.
        /// </summary>
        NotCompleted = 2,

        /// <summary>
        /// The current event count has met or exceeded the target count for the milestone, but the
        /// user has not claimed the milestone yet.
        /// </summary>
        CompletedNotClaimed = 3,

        /// <summary>
        /// The milestone has been claimed.
        /// </summary>
        Claimed = 4,
    }
}
