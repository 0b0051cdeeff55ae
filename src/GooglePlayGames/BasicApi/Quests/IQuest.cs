namespace GooglePlayGames.BasicApi.Quests
{
    using System;

    /// <summary>
    /// Interface representing a quest.
    /// </summary>
    public interface IQuest
    {
        /// <summary>
        /// Gets the id of the quest.
        /// </summary>
        /// <value>The ID.</value>
        string Id { get; }

        /// <summary>
        /// Gets the name of the quest.
        /// </summary>
        /// <value>The name.</value>
        string Name { get; }

        /// <summary>
        /// Gets the description of the quest.
        /// </summary>
        /// <value>The description.</value>
        string Description { get; }

        /// <summary>
        /// Gets the url to the quest banner.
        /// </summary>
        /// <value>A URL</value>
        string BannerUrl { get; }

        /// <summary>
        /// Gets the url to the quest icon.
        /// </summary>
        /// <value> A URL</value>
        string IconUrl { get; }

        /// <summary>
        /// Gets the time from which the quest is available for completion.
        /// </summary>
        /// <value>The start time.</value>
        DateTime StartTime { get; }

        /// <summary>
        /// Gets the expiration time.
        /// </summary>
        /// <value>The expiration time.</value>
        DateTime ExpirationTime { get; }

        /// <summary>
        /// Gets the time the current player accepted the quest. May be null.
        /// </summary>
        /// <value>The accepted time or null.</value>
        Nullable<DateTime> AcceptedTime { get; }

        /// <summary>
        /// Gets the milestone.
        /// </summary>
        /// <value>The milestone.</value>
        IQuestMilestone Milestone { get; }

        /// <summary>
        /// Gets the state of the quest.
        /// </summary>
        /// <value>The state.</value>
        QuestState State { get; }
    }
}
