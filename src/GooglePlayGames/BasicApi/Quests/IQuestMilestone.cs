namespace GooglePlayGames.BasicApi.Quests
{
    using System;

    /// <summary>
    /// Interface representing a quest milestone.
    /// </summary>
    [Obsolete("Quests are being removed in 2018.")]
    public interface IQuestMilestone
    {
        /// <summary>
        /// Gets the id of the quest milestone.
        /// </summary>
        /// <value>The identifier.</value>
        string Id { get; }

        /// <summary>
        /// Gets the event id represented by the quest milestone.
        /// </summary>
        /// <value>The event identifier.</value>
        string EventId { get; }

        /// <summary>
        /// Gets the id of the quest the milestone is in.
        /// </summary>
        /// <value>The quest identifier.</value>
        string QuestId { get; }

        /// <summary>
        /// Gets the current count for the event to reach this milestone.
        /// </summary>
        /// <value>The current count.</value>
        ulong CurrentCount { get; }

        /// <summary>
        /// Gets the target count for the event to reach this milestone.
        /// </summary>
        /// <value>The target count.</value>
        ulong TargetCount { get; }

        /// <summary>
        /// Gets the completion reward data, which
        /// contains a representation of the item(s) given
        /// when the milestone is claimed.
        /// </summary>
        /// <value>The completion reward data.</value>
        byte[] CompletionRewardData { get; }

        /// <summary>
        /// Gets the state of the milestone.
        /// </summary>
        /// <value>The state.</value>
        MilestoneState State { get; }
    }
}
