/*
 * Starts a news-client session at launch and on each resume, and shows a promotional creative two
 * seconds after launch or when ShowCreative is called. Both paths require a nonzero "firstLaunch"
 * pref read at Start and a false obscured "legalMovesRemain" flag.
 */
using UnityEngine;
using System.Collections;

public class NoodleNewsHandler : MonoBehaviour
{
	private static bool afterFirstLaunch;
	
	// Use this for initialization
	void Start ()
	{
		NoodleNewsClient.StartSession ("google");
		afterFirstLaunch = PlayerPrefs.GetInt ("firstLaunch", 0) != 0;
		StartCoroutine (ExecuteAfterTime (2f));
	}
	
	IEnumerator ExecuteAfterTime (float time)
	{
		yield return new WaitForSeconds (time);
		if (afterFirstLaunch && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("legalMovesRemain", false)) {
			NoodleNewsClient.ShowCreative ();
		}
	}

	void OnApplicationPause (bool pause)
	{
		if (!pause) {
			NoodleNewsClient.StartSession ("google");
		}
	}
	
	void moreGames ()
	{
		NoodleNewsClient.ShowMoreGames ();
	}
	
	public static void ShowCreative ()
	{
		if (afterFirstLaunch && !CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool ("legalMovesRemain", false)) {
			NoodleNewsClient.ShowCreative ();
		}
	}
}
