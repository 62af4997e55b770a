/// <summary>
/// Receives a leaderboard request's outcome as one LeaderboardResults.
/// </summary>
public delegate void GetLeaderboardCallback(LeaderboardResults results);
