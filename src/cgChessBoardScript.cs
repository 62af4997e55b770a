using UnityEngine;

using TMPro;

/// <summary>
/// The board's side of the menu: starts a mode and holds what the menu, leaderboards and
/// achievements reach through it.
/// </summary>
public class cgChessBoardScript : MonoBehaviour {
	public TextMeshPro modeName;
	public GameObject scoresButton;
	public AchievementHandler achievements;
	public AdManager adManager;

	void Start(){
		NoodleFlurryHandler.StartFlurry();
	}

	public void startMode(string mode){
		modeName.text = mode;
		GamecenterHandler.instance.setupGCShowingButtons();
		NoodleFlurryHandler.StartGame(mode);
		// After the first game the menu shows itself on launch.
		PlayerPrefs.SetInt("firstLaunch", 1);
	}
}
