/*
 * Checks the cloud leaderboard manager, the board display that uses it and the local high-score
 * lists they sync into. Submit posts name and score pairs straight to the manager, and Read
 * requests one page and returns its records as user=score text. Requests answer only as the engine
 * loop runs, so both helpers run it before returning. GetLeaderboard's start is 1-based, while the
 * handler's display methods count pages from 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LeaderboardTests {
	static LeaderboardsManager Cloud () {
		return Scene.Find<LeaderboardsManager> ("cloud leaderboards");
	}

	static GamecenterHandler Boards () {
		return Scene.Find<GamecenterHandler> ("leaderboards");
	}

	/// <summary>
	/// The manager takes seed before family, the reverse of this helper. Gives null if no answer
	/// arrives within 0.5 s, and an empty string for an answer with no records.
	/// </summary>
	static string Read (string family, string seed, int start, int count, string[] friends = null) {
		string got = null;
		Cloud ().GetLeaderboard (seed, family, start, count, "ALL", friends, results => {
			got = string.Join (",", results.Records.Cast<LeaderboardRecord> ().Select (r => r.UserId + "=" + r.Score));
		});
		EngineLoop.Run (0.5f);
		return got;
	}

	/// <summary>
	/// Takes alternating name and score arguments and uses each name as both user id and alias.
	/// </summary>
	static void Submit (string family, string seed, params object[] scores) {
		for (int i = 0; i < scores.Length; i += 2) {
			Cloud ().SubmitScore (seed, family, (string)scores [i], (string)scores [i], "android", (int)scores [i + 1]);
		}
		EngineLoop.Run (0.1f);
	}

	/// <summary>
	/// cid's later 80 takes the place of its 30 instead of adding a row, so six users come back
	/// best first; start 4 with count 2 gives the fourth and fifth.
	/// </summary>
	[Fact]
	public void CloudScoresComeBackInOrderByPageAndFriends () {
		Scene.Start ();
		Submit ("ranked", "s1", "ann", 50, "bob", 70, "cid", 30, "dan", 90, "eve", 10, "fay", 60);
		Submit ("ranked", "s1", "cid", 80);
		Assert.Equal ("dan=90,cid=80,bob=70,fay=60,ann=50,eve=10", Read ("ranked", "s1", 1, 20));
		Assert.Equal ("fay=60,ann=50", Read ("ranked", "s1", 4, 2));
		// A friends list keeps only those users, still in score order; with 60 friends, dan as the
		// last entry is still found.
		Assert.Equal ("cid=80,ann=50,eve=10", Read ("ranked", "s1", 1, 5, new string[] { "eve", "ann", "cid" }));
		string[] many = new string[60];
		for (int i = 0; i < many.Length; ++i) {
			many [i] = "friend" + i;
		}
		many [0] = "eve";
		many [1] = "bob";
		many [59] = "dan";
		Assert.Equal ("dan=90,bob=70,eve=10", Read ("ranked", "s1", 1, 5, many));
		// A friends-filtered request left underway for one frame does not carry its filter into
		// the next read, which again returns all six.
		Cloud ().GetLeaderboard ("s1", "ranked", 1, 5, "ALL", many, results => {
		});
		EngineLoop.Frame (EngineLoop.FrameTime);
		Assert.Equal ("dan=90,cid=80,bob=70,fay=60,ann=50,eve=10", Read ("ranked", "s1", 1, 20));

		// The low_score family orders lowest first.
		Submit ("low_score", "s1", "ann", 50, "bob", 20);
		Assert.Equal ("bob=20,ann=50", Read ("low_score", "s1", 1, 5));
		// Nine posting alerts: six from the first batch, one for cid's second score and two for
		// low_score.
		Assert.Equal (9, Scene.log.ToString ().Split ("alerting successful posting").Length - 1);
	}

	/// <summary>
	/// One frame after Build the manager throws on a submission, yet half a second later accepts
	/// one. An unknown family gives an empty page and records an error, and syncing it still hides
	/// the idler.
	/// </summary>
	[Fact]
	public void CloudErrorsAreReported () {
		Scene.Build ();
		EngineLoop.Run (EngineLoop.FrameTime);
		Assert.Throws<LeaderboardsManagerException> (() => Submit ("ranked", "s1", "ann", 50));
		EngineLoop.Run (0.5f);
		Assert.Equal ("", Read ("chess960", "s1", 1, 5));
		Assert.Equal ("Settings do not exist for that leaderboard family.", EngineLoop.Errors.Last ().Message);
		Submit ("ranked", "s1", "ann", 50);
		Assert.Equal ("ann=50", Read ("ranked", "s1", 1, 5));
		Boards ().getAndSyncLeaderboard ("chess960", "s1");
		EngineLoop.Run (1);
		Assert.False (Boards ().idler.content.activeSelf);

		// A manager added with no client ID reports that as an engine error once it starts.
		GameObject unset = new GameObject ("unset");
		unset.AddComponent<LeaderboardsManager> ();
		EngineLoop.Run (0.1f);
		Assert.Equal ("Client ID has not been specified for the Leaderboards Manager.", EngineLoop.Errors.Last ().Message);
	}

	/// <summary>
	/// The first request's callback never runs, because Read's request for the same board replaces
	/// it before it answers.
	/// </summary>
	[Fact]
	public void ALaterRequestReplacesOneUnderway () {
		Scene.Start ();
		Submit ("ranked", "s1", "ann", 50);
		string first = null;
		Cloud ().GetLeaderboard ("s1", "ranked", 1, 5, "ALL", null, results => first = "answered");
		Assert.Equal ("ann=50", Read ("ranked", "s1", 1, 5));
		Assert.Null (first);
	}

	/// <summary>
	/// The player's alias shows as You in the given colour; with four scores at two per page, page
	/// 0 offers a next page and page 1 does not, and a family without scores shows no scores.
	/// </summary>
	[Fact]
	public void CloudPagesShowOnTheBoardTexts () {
		Scene.Start ();
		GamecenterHandler boards = Boards ();
		Submit ("ranked", "s1", "ann", 50, "bob", 70, "cid", 30, LocalHighscoreListManager.serviceAlias, 60);
		boards.getAndDisplayLeaderboard ("ranked", "s1", "FF0000", 0, 2);
		EngineLoop.Run (1);
		Assert.Equal ("bob\n<#FF0000>You</color>", boards.namesDisplay.text);
		Assert.Equal ("70\n<#FF0000>60</color>", boards.scoresDisplay.text);
		Assert.True (boards.leaderboardsDisplay.nextPageButton.activeSelf);
		Assert.False (boards.idler.content.activeSelf);

		boards.getAndDisplayLeaderboard ("ranked", "s1", "", 1, 2);
		EngineLoop.Run (1);
		Assert.Equal ("ann\ncid", boards.namesDisplay.text);
		Assert.Equal ("50\n30", boards.scoresDisplay.text);
		Assert.False (boards.leaderboardsDisplay.nextPageButton.activeSelf);

		boards.getAndDisplayLeaderboard ("daily", "s1", "", 0, 2);
		EngineLoop.Run (1);
		Assert.Equal ("no scores", boards.namesDisplay.text);

		// With scores 0 to 199, page 90 of two starts at 0-based place 180, which holds u19; the
		// page-0 request still underway is replaced by it.
		for (int i = 0; i < 200; ++i) {
			Cloud ().SubmitScore ("s2", "ranked", "u" + i, "u" + i, "android", i);
		}
		boards.getAndDisplayLeaderboard ("ranked", "s2", "", 0, 2);
		EngineLoop.Run (0.1f);
		boards.getAndDisplayLeaderboard ("ranked", "s2", "", 90, 2);
		EngineLoop.Run (2);
		Assert.Equal ("u19\nu18", boards.namesDisplay.text);
	}

	/// <summary>
	/// With automatic sign-in off and the game resumed, the board reads no internet and the idler
	/// is hidden.
	/// </summary>
	[Fact]
	public void NoInternetWhileNeitherCloudNorPlayGamesIsReady () {
		Scene.Build ();
		NoodleGPGSHandler.DontAutoSignIn ();
		EngineLoop.Run (1);
		EngineLoop.Pause (false);
		Boards ().getAndDisplayLeaderboard ("ranked", "s1");
		EngineLoop.Run (1);
		Assert.Equal ("no internet", Boards ().namesDisplay.text);
		Assert.False (Boards ().idler.content.activeSelf);
	}

	/// <summary>
	/// The local 80 beats the cloud's 60 for the same player, so the merged board shows You at 80;
	/// page 1 of the local board then holds ann.
	/// </summary>
	[Fact]
	public void SyncMergesCloudScoresIntoTheSavedLocalBoard () {
		Scene.Start ();
		GamecenterHandler boards = Boards ();
		boards.localScores.submitScore (80, LocalHighscoreListManager.CURRENT_LOCAL_USER, "ranked", "s2", "android");
		Submit ("ranked", "s2", "ann", 50, "bob", 90, LocalHighscoreListManager.serviceAlias, 60);
		boards.getAndSyncLeaderboard ("ranked", "s2", "", 2);
		EngineLoop.Run (1);
		Assert.Equal ("bob\nYou", boards.namesDisplay.text);
		Assert.Equal ("90\n80", boards.scoresDisplay.text);
		Assert.True (boards.leaderboardsDisplay.nextPageButton.activeSelf);

		boards.getLocalPage ("ranked", "s2", "", 1, 2);
		EngineLoop.Run (1);
		Assert.Equal ("ann", boards.namesDisplay.text);
		Assert.Equal ("50", boards.scoresDisplay.text);

		// A fresh list manager reads the merged board back, which shows the sync stored it.
		LocalHighscoreListManager nextScene = new GameObject ("next scene").AddComponent<LocalHighscoreListManager> ();
		EngineLoop.Run (0.1f);
		Assert.Equal ("bob\nYou\nann", nextScene.getScores ("ranked", "s2").toStringNamesOnly ("", 0, 10));
		Assert.Equal ("90\n80\n50", nextScene.getScores ("ranked", "s2").toStringScoresOnly ("", 0, 10));
	}

	/// <summary>
	/// A local best not yet posted is sent under the service alias when the game resumes, then
	/// marked posted both in memory and in the saved PlayerPrefs JSON.
	/// </summary>
	[Fact]
	public void ThePlayersUnsentBestIsSubmittedOnResume () {
		Scene.Start ();
		LocalHighscoreListManager local = Boards ().localScores;
		local.submitScore (120, LocalHighscoreListManager.CURRENT_LOCAL_USER, "weekly", "s3", "android");
		Assert.False (local.getScores ("weekly", "s3").scores [0].posted);
		EngineLoop.Pause (true);
		EngineLoop.Pause (false);
		EngineLoop.Run (0.5f);
		Assert.Equal (LocalHighscoreListManager.serviceAlias + "=120", Read ("weekly", "s3", 1, 5));
		Assert.True (local.getScores ("weekly", "s3").scores [0].posted);
		Assert.Contains ("\"posted\":true", PlayerPrefs.GetString ("highscores weekly"));
	}

	/// <summary>
	/// ann's lower 30 is dropped, and ann's 40, submitted first, stays above the player's equal 40;
	/// page 1 of five is empty for three rows. Other names' rows count as posted while the player's
	/// doesn't, and unknown seeds and families give null.
	/// </summary>
	[Fact]
	public void LocalBoardsKeepEachNamesBestBestFirst () {
		Scene.Start ();
		LocalHighscoreListManager local = Boards ().localScores;
		string me = LocalHighscoreListManager.CURRENT_LOCAL_USER;
		local.submitScore (40, "ann", "freeplay", "s4", "android");
		local.submitScore (30, "ann", "freeplay", "s4", "android");
		local.submitScore (40, me, "freeplay", "s4", "android");
		local.submitScore (70, "bob", "freeplay", "s4", "android");
		LocalHighscoreList list = local.getScores ("freeplay", "s4");
		Assert.Equal ("bob\nann\n<#AAAAAA>You</color>", list.toStringNamesOnly ("AAAAAA", 0, 5));
		Assert.Equal ("70\n40\n<#AAAAAA>40</color>", list.toStringScoresOnly ("AAAAAA", 0, 5));
		Assert.Equal ("", list.toStringNamesOnly ("", 1, 5));
		Assert.True (list.scores [1].posted);
		Assert.False (list.scores [2].posted);
		Assert.Null (local.getScores ("freeplay", "s5"));
		Assert.Null (local.getScores ("versus", "s4"));
	}
}
