using UnityEngine;

/// <summary>
/// The leaderboard screen: its next-page button shows while GamecenterHandler has more pages.
/// </summary>
public class GameLeaderboardObject : MonoBehaviour {
	public GameObject nextPageButton;

	public void updatePageButtonsActive(){
		nextPageButton.SetActive(GamecenterHandler.instance.morePages);
	}
}
