/// <summary>
/// A score that the leaderboard server accepted, read back from the published message.
/// </summary>
public class ScoreValidationObject
{
    public string leaderboard_id;
    public string leaderboard_family;
    public string user_id;
    public int score;
}
