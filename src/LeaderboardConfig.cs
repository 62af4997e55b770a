/// <summary>
/// A leaderboard family's settings from the games table; score_descending 1 puts the best score first.
/// </summary>
public class LeaderboardConfig
{
    public string family_id;
    public string leaderboard_id;
    public int score_descending;
}
