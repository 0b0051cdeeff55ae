/// <summary>
/// Receives the error of a failed leaderboard fetch.
/// </summary>
public delegate void LeaderboardFailCallback(Playground.Error a_error);
