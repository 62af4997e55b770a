using UnityEngine;

/// <summary>
/// Told by the LeaderboardsManager of each score that reached the server.
/// </summary>
public abstract class ScoreValidatorClass : MonoBehaviour
{
    public abstract void scoreSuccessfullySubmitted(ScoreValidationObject scoreObject);
}
