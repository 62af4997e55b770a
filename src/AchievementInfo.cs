/// <summary>
/// One achievement, under its Google Play and Game Center ids.
/// </summary>
[System.Serializable]
public class AchievementInfo {
	public string androidID;
	public string appleID;
	public bool complete;
}
