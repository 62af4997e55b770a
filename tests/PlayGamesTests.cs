/*
 * Checks Google Play Games sign-in and what follows it: reporting stored streaks, spread and
 * achievements, switching the play-games button between sign-in and leaderboards, and turning
 * automatic sign-in off. Sign-in results arrive through the engine loop, so each check follows a
 * Run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using Prime31;
using UnityEngine;
using Xunit;

public class PlayGamesTests {
	/// <summary>
	/// Values stored before start are reported on automatic sign-in: streak 7, spread 12 and a
	/// count of 1 for the one achievement flag, which is also reported at 100%; nothing is reported
	/// for an achievement or streak never stored. The player's display name becomes the alias on
	/// the cloud boards.
	/// </summary>
	[Fact]
	public void SignsInAtStartAndReportsWhatWasKept () {
		Scene.Build ();
		ObscuredPrefs.SetInt ("longestWeeklyStreak", 7);
		ObscuredPrefs.SetInt ("highscoreSpread", 12);
		ObscuredPrefs.SetBool ("achievement firstWin", true);
		EngineLoop.Run (1);
		NoodleGPGSButton button = Scene.Find<NoodleGPGSButton> ("play games");
		Assert.True (NoodleGPGSHandler.isLoggedIn ());
		Assert.True (button.leaderboards.activeSelf);
		Assert.False (button.signin.activeSelf);
		Assert.Equal ("showGPGSLeaderboards", button.tw.message);
		Assert.False (Scene.Find<GamecenterHandler> ("leaderboards").notConnectedAdvisory.activeSelf);
		Assert.Equal (NoodleGPGSHandler.getDisplayName (), LocalHighscoreListManager.serviceAlias);
		Assert.True (Scene.Logged ("[Play Games] score 7 reported to LEADERBOARD_ID_WEEKLY_WIN_STREAK"));
		Assert.True (Scene.Logged ("[Play Games] score 12 reported to LEADERBOARD_ID_RANKED_MODE_HIGHSCORE"));
		Assert.True (Scene.Logged ("[Play Games] score 1 reported to LEADERBOARD_ID_ACHIEVEMENTS_ACHIEVED"));
		Assert.True (Scene.Logged ("[Play Games] achievement ACHIEVEMENT_FIRST_WIN at 100%"));
		Assert.False (Scene.Logged ("ACHIEVEMENT_RANKED_WIN at"));
		Assert.False (Scene.Logged ("LEADERBOARD_ID_DAILY_WIN_STREAK"));

		// Once signed in, the button opens the weekly streak board.
		Scene.Tap ("play games");
		Assert.True (Scene.Logged ("[Play Games] leaderboard LEADERBOARD_ID_WEEKLY_WIN_STREAK: " + NoodleGPGSHandler.getDisplayName () + " 7"));
	}

	/// <summary>
	/// With automatic sign-in off, the button asks for sign-in and the not-connected notice shows;
	/// signing in by tap posts the unsent local best, restores a bought funlock as fullUnlock,
	/// reports no stored values and turns automatic sign-in back on.
	/// </summary>
	[Fact]
	public void SignInButtonWhenAutoSignInIsOff () {
		Scene.Build ();
		NoodleGPGSHandler.DontAutoSignIn ();
		EngineLoop.Run (1);
		Assert.False (NoodleGPGSHandler.isLoggedIn ());
		Assert.Equal ("showGPLogin", Scene.Find<TWButton> ("play games").message);
		Assert.True (Scene.Find<GamecenterHandler> ("leaderboards").notConnectedAdvisory.activeSelf);
		LocalHighscoreListManager local = Scene.Find<LocalHighscoreListManager> ("local scores");
		local.submitScore (120, LocalHighscoreListManager.CURRENT_LOCAL_USER, "weekly", "s3", "android");
		GoogleIAB.markBought ("funlock");

		Scene.Tap ("play games");
		EngineLoop.Run (0.5f);
		Assert.True (local.getScores ("weekly", "s3").scores [0].posted);
		Assert.True (ObscuredPrefs.GetBool ("fullUnlock", false));
		Assert.False (Scene.Logged (" reported to "));
		Assert.True (NoodleGPGSHandler.isLoggedIn ());
		Assert.True (NoodleGPGSHandler.ShouldAutoLogin ());
		Assert.Equal ("showGPGSLeaderboards", Scene.Find<TWButton> ("play games").message);
	}

	/// <summary>
	/// A sign-out made directly on the platform turns automatic sign-in off and returns the button
	/// to sign-in.
	/// </summary>
	[Fact]
	public void AnUnexpectedSignOutTurnsAutoSignInOff () {
		Scene.Start ();
		PlayGamesPlatform.Instance.SignOut ();
		EngineLoop.Run (0.1f);
		Assert.False (NoodleGPGSHandler.ShouldAutoLogin ());
		Assert.False (Scene.Find<GamecenterHandler> ("leaderboards").loggedIntoGameCenter);
		Assert.Equal ("showGPLogin", Scene.Find<TWButton> ("play games").message);
	}

	/// <summary>
	/// Calling OpenGooglePlaySignIn while signed in signs the player out.
	/// </summary>
	[Fact]
	public void SigningOutShowsTheSignInButtonAgain () {
		Scene.Start ();
		NoodleGPGSHandler.OpenGooglePlaySignIn ();
		EngineLoop.Run (0.1f);
		Assert.False (NoodleGPGSHandler.isLoggedIn ());
		Assert.False (Scene.Find<GamecenterHandler> ("leaderboards").loggedIntoGameCenter);
		Assert.Equal ("showGPLogin", Scene.Find<TWButton> ("play games").message);
	}

	/// <summary>
	/// An achievement completed on the platform is marked complete and stored here when
	/// achievements load at the next sign-in; the other stays incomplete.
	/// </summary>
	[Fact]
	public void AchievementsCompletedOnPlayGamesAreMarkedHere () {
		Scene.Start ();
		AchievementHandler achievements = AchievementHandler.instance;
		Assert.Equal (0, achievements.getNumComplete ());
		Social.ReportProgress ("ACHIEVEMENT_RANKED_WIN", 100, success => {
		});
		PlayGamesPlatform.Instance.SignOut ();
		NoodleGPGSHandler.OpenGooglePlaySignIn ();
		EngineLoop.Run (0.1f);
		Assert.True (achievements.achievements [1].complete);
		Assert.False (achievements.achievements [0].complete);
		Assert.True (ObscuredPrefs.GetBool ("achievement rankedWin", false));
	}
}
