using System.Collections;

/// <summary>
/// What a GetLeaderboard call hands its callback: Records holds LeaderboardRecord objects.
/// </summary>
public class LeaderboardResults
{
    public bool Success { get; private set; }
    public string Message { get; private set; }
    public ArrayList Records { get; private set; }

    public LeaderboardResults(bool success, string message, ArrayList records)
    {
        Success = success;
        Message = message;
        Records = records;
    }
}
