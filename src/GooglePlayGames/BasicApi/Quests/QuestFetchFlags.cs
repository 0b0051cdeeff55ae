namespace GooglePlayGames.BasicApi.Quests
{
    using System;

    /// <summary>
    /// Flags used for filtering the results of a quest data fetch request.
    /// </summary>
    [Flags]
    public enum QuestFetchFlags
    {
        /// <summary>
        /// The quest that will be returned in a future point in time.
        /// </summary>
        Upcoming = 0x1,

        /// <summary>
        /// The quest that is accessible to the current player.
        /// </summary>
        Open = 0x2,

        /// <summary>
        /// The quest that the player has already accepted.
        /// </summary>
        Accepted = 0x4,

        /// <summary>
        /// The quest that the player has already completed.
        /// </summary>
        Completed = 0x8,

        /// <summary>
        /// The quest that has at least one milestone completed but not claimed.
        /// </summary>
        CompletedNotClaimed = 0x10,

        /// <summary>
        /// The quest that is out of its timeframe.
        /// </summary>
        Expired = 0x20,

        /// <summary>
        /// The quests that will expire soon (within the UI timeframe parameter)
        /// </summary>
        EndingSoon = 0x40,

        /// <summary>
        /// A Quest that the user was unable to complete by the end time.
        /// </summary>
        Failed = 0x80,

        /// <summary>
        /// All quests.
        /// </summary>
        All = -1,
    }
}
