/*
 * Swaps between the sign-in and leaderboards icons and sets the TWButton message to match.
 */
using UnityEngine;

public class NoodleGPGSButton : MonoBehaviour {
	public GameObject leaderboards;
	public GameObject signin;

	public TWButton tw;

	public string leaderboardsMessage;
	public string signinMessage;

	public void ShowLeaderBoardsIcon(){
		signin.SetActive(false);
		leaderboards.SetActive(true);
		tw.message = leaderboardsMessage;
	}

	public void ShowSignInIcon(){
		signin.SetActive(true);
		leaderboards.SetActive(false);
		tw.message = signinMessage;
	}
}
