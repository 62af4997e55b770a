/*
 * Wraps Google Play Games sign-in for the game. Activate sets up the platform once per process.
 * OpenGooglePlaySignIn acts as a toggle: it signs out when authenticated; otherwise it
 * authenticates, and on success updates GamecenterHandler, submits stored scores, imports
 * completed achievements, restores purchases and turns auto sign-in back on. A stored key with
 * value 1 disables auto sign-in; deleting the key enables it. Update compares authentication with
 * wasAuthenticated every frame, so the button and handler state change once per transition.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

public class NoodleGPGSHandler : MonoBehaviour
{
	public const string LEADERBOARD_NORMAL_ID = "YOUR_LEADERBOARD_NORMAL_ID";
	public const string LEADERBOARD_HARD_ID = "YOUR_LEADERBOARD_HARD_ID";
	public const string LEADERBOARD_ENDLESS_ID = "YOUR_LEADERBOARD_ENDLESS_ID";

	public const string RANKED_NAME = "ranked";
	public const string FREEPLAY_NAME = "freeplay";
	public const string VERSUS_NAME = "versus";
	public const string WEEKLY_NAME = "weekly";
	public const string DAILY_NAME = "daily";
	
	/// <summary>
	/// Last seen authentication state; Update acts only when the current state differs from it.
	/// </summary>
	private static bool wasAuthenticated;

	private static bool activated;

	public static NoodleGPGSHandler instance;
	public NoodleGPGSButton button;

	public void Start()
	{
		instance = this;
		button.ShowSignInIcon();
	}

	public static void Activate()
	{
		if (!activated)
		{
			var config = new PlayGamesClientConfiguration.Builder()
				.Build();
			
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
			
			activated = true;
		}
	}

	public static void OpenGooglePlaySignIn()
	{
		Activate();
		// Read before signing in or out, so Update sees the change when it comes and updates the
		// button.
		wasAuthenticated = Social.localUser.authenticated;
		if (Social.localUser.authenticated)
		{
			Debug.Log("Signing Out!");
			PlayGamesPlatform.Instance.SignOut();
			DontAutoSignIn();
		}
		else
		{
			Debug.Log("Attempting to Sign in!!!");
			Social.localUser.Authenticate(delegate(bool success) {
				if (success) {
					Debug.Log("Success!!!!!");
					Debug.Log("Social.localUser.authenticated: " + Social.localUser.authenticated);
					GamecenterHandler.instance.setLoggedIntoGamecenter(true);

					GamecenterHandler.SubmitScores();
					// The callback is async, so the checks below may run before completed
					// achievements are imported.
					Social.LoadAchievements(delegate(IAchievement[] achievements) {
						foreach (var achievement in achievements)
						{
							if (!achievement.completed)
							{
								continue;
							}
							
							// Matches on the Google Play id but marks the achievement through its
							// Apple id.
							foreach (AchievementInfo info in AchievementHandler.instance.achievements)
							{
								if (info.androidID == achievement.id)
								{
									AchievementHandler.instance.achieve(info.appleID);
									break;
								}
							}
						}
					});

					GamecenterHandler.instance.manager.achievements.checkAchievementsSubmitted();

					AchievementHandler.SyncAchievementsToGPGS();
					NoodleIAPHandler.instance.restore();
					DoAutoSignIn();
				}
				else {
					DontAutoSignIn();
				}
			});
		}
	}
	
	public static string autoSignInPref = "Auto Sign-In";

	public static void DontAutoSignIn()
	{
		PlayerPrefs.SetInt(autoSignInPref, 1);
	}	
	
	public static void DoAutoSignIn()
	{
		PlayerPrefs.DeleteKey(autoSignInPref);
	}	
	
	public static bool ShouldAutoLogin()
	{
		// A missing key reads as 0, so auto sign-in is on by default.
		return PlayerPrefs.GetInt(autoSignInPref, 0) == 0;
	}

	public static bool isLoggedIn(){
		return Social.localUser.authenticated;
	}

	public static string getDisplayName(){
		return PlayGamesPlatform.Instance.GetUserDisplayName();
	}

	public static string getUserId(){
		return PlayGamesPlatform.Instance.GetUserId();
	}

	public static void Achieve(string id){
		Debug.Log("Achieve: "+id);
		// Progress 100 reports the achievement as fully complete.
		Social.ReportProgress(id, 100, delegate(bool success) {
			Debug.Log ("Success: " + success);
		});
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Social.localUser.authenticated && Social.localUser.authenticated != wasAuthenticated)
		{
			wasAuthenticated = true;
			button.ShowLeaderBoardsIcon();
			GamecenterHandler.instance.setLoggedIntoGamecenter (true);
		}
		else if (Social.localUser.authenticated != wasAuthenticated )
		{
			wasAuthenticated = false;
			// Any loss of authentication seen here turns auto sign-in off if it was on.
			if (ShouldAutoLogin())
			{
				DontAutoSignIn();
			}	
			GamecenterHandler.instance.setLoggedIntoGamecenter (false);
			button.ShowSignInIcon();
		}
	}
}
