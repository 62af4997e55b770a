/// <summary>
/// Serializable record of one locally kept score: name, platform, whether it was posted (true by
/// default), rank (-1 until set) and extra data.
/// </summary>
[System.Serializable]
public class LocalHighscore {
	public int score;
	public bool posted;
	public string name;
	public string platform; 
	public int rank; 
	public string data;


	public LocalHighscore(int score, string name, string platform, bool posted = true){
		this.posted = posted;
		this.score = score;
		this.name = name;
		this.platform = platform;
		rank = -1;
		data = string.Empty;
	}
}
