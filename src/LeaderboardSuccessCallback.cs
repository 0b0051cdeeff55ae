using System.Collections.Generic;

/// <summary>
/// Receives the leaderboard entries fetched for a rank range.
/// </summary>
public delegate void LeaderboardSuccessCallback(List<Playground.LeaderboardEntity> a_entries);
