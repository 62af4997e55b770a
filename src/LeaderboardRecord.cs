/// <summary>
/// One leaderboard row: user id, name, score and provider; the parameterless constructor leaves the
/// strings null and Score 0.
/// </summary>
public class LeaderboardRecord
{
    public string UserId { get; set; }
    public string UserName { get; set; }
    public int Score { get; set; }
    public string Provider { get; set; }

    public LeaderboardRecord()
    {
    }

    public LeaderboardRecord(string userId, string userName, int score, string provider)
    {
        UserId = userId;
        UserName = userName;
        Score = score;
        Provider = provider;
    }
}
