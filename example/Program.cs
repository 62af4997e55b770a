// The start: does the engine's part for the main-menu scene, then taps, presses and waits as typed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using TMPro;

/// <summary>
/// Holds the scene as plain state: scene keeps every object add made, in creation order, and looks
/// keeps each one's last printed look, so step reports only changes.
/// </summary>
public static class Program {
	private static List<GameObject> scene = new List<GameObject> ();
	/// <summary>
	/// Each value is "shown|text|position", as look builds it.
	/// </summary>
	private static Dictionary<GameObject, string> looks = new Dictionary<GameObject, string> ();

	public static void Main () {
		// Set before the scene is built, so anything that reads Screen while starting sees a 1080
		// by 2160 display.
		Screen.width = 1080;
		Screen.height = 2160;
		buildScene ();
		// The baseline is taken before any frame runs, so the first step prints what the scene's
		// own start-up changed.
		foreach (GameObject go in scene) {
			looks [go] = look (go);
		}
		Console.WriteLine ("main menu scene started");
		step ();
		string line;
		// Reads until standard input ends; blank lines print nothing and run no frames.
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line == string.Empty) {
				continue;
			}
			Console.WriteLine ("> " + line);
			if (line == "back") {
				// Escape is the key Unity reports for the Android back button.
				EngineLoop.KeyUp (KeyCode.Escape);
			} else if (line == "pause") {
				EngineLoop.Pause (true);
			} else if (line == "resume") {
				EngineLoop.Pause (false);
			} else if (line.StartsWith ("wait ")) {
				// Seconds are read with a dot as decimal mark whatever the locale: "wait 2.5" runs
				// two and a half seconds of frames; text that is not a number throws and ends the
				// run.
				EngineLoop.Run (float.Parse (line.Substring (5), CultureInfo.InvariantCulture));
			} else {
				// Any other line must match a button's name exactly, case included: "options
				// panel" has no TWButton, so it prints "no button options panel".
				GameObject button = scene.Find (go => go.name == line && go.GetComponent<TWButton> () != null);
				if (button == null) {
					Console.WriteLine ("no button " + line);
				} else {
					EngineLoop.Tap (button);
				}
			}
			// Every command, even an unknown one, is followed by another second of frames.
			step ();
		}
	}

	// A second of frames, then what changed on the screen.
	private static void step () {
		EngineLoop.Run (1);
		foreach (GameObject go in scene) {
			string[] was = looks [go].Split ('|');
			string[] now = look (go).Split ('|');
			// Part 0 gives lines like "daily: hidden", part 1 "... reads: ..." and part 2 "...
			// moved to ...".
			for (int i = 0; i < 3; ++i) {
				if (was [i] != now [i]) {
					Console.WriteLine (go.name + (i == 0 ? ": " : i == 1 ? " reads: " : " moved to ") + now [i]);
				}
			}
			looks [go] = look (go);
		}
	}

	/// <summary>
	/// z is dropped so only x and y moves are reported, and line breaks become " / " so the text
	/// stays one line; activeSelf is the object's own flag, not its parents'.
	/// </summary>
	private static string look (GameObject go) {
		TextMeshPro text = go.GetComponent<TextMeshPro> ();
		Vector3 p = go.transform.localPosition;
		return (go.activeSelf ? "shown" : "hidden") + "|" + (text == null ? string.Empty : text.text.Replace ("\n", " / ")) + "|" + new Vector3 (p.x, p.y, 0);
	}

	/// <summary>
	/// Every object is made at x 0 and the given y, and is registered in scene so step watches it.
	/// </summary>
	private static GameObject add (string name, float y = 0, bool active = true) {
		GameObject go = new GameObject (name);
		go.transform.localPosition = new Vector3 (0, y, 0);
		go.SetActive (active);
		scene.Add (go);
		return go;
	}

	private static TextMeshPro text (string name, string value, float y = 0, bool active = true) {
		TextMeshPro t = add (name, y, active).AddComponent<TextMeshPro> ();
		t.text = value;
		return t;
	}

	// A menu button slides with the ButtonSlider through its NoodleButtonSlot.
	private static TWButton button (string name, GameObject target, string message, float y, bool slot = false) {
		// The label reads the button's name, the same string a typed command matches.
		GameObject go = text (name, name, y).gameObject;
		go.AddComponent<BoxCollider> ();
		if (slot) {
			go.AddComponent<NoodleButtonSlot> ().android = go;
		}
		TWButton b = go.AddComponent<TWButton> ();
		b.target = target;
		b.message = message;
		b.argument = string.Empty;
		return b;
	}

	public static void buildScene () {
		// Emptied first so scene holds only this build's objects.
		scene.Clear ();
		GameObject cameraObject = add ("camera");
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera> ();
		cameraObject.AddComponent<NoodleTallDeviceFix> ().cam = cameraObject.AddComponent<tk2dCamera> ();

		GameObject audio = add ("audio");
		audio.AddComponent<AudioSource> ();
		audio.AddComponent<AUDIO.AudioManager> ().uiTapSound = new AudioClip ("tap");
		add ("back handler").AddComponent<NoodleBackHandler> ();

		cgChessBoardScript board = add ("board").AddComponent<cgChessBoardScript> ();
		board.modeName = text ("mode name", string.Empty, 4.2f);
		// Starts hidden, like the other objects added with active false.
		board.scoresButton = add ("scores button", -4.2f, false);
		board.achievements = add ("achievements").AddComponent<AchievementHandler> ();
		board.achievements.achievements = new AchievementInfo[] {
			new AchievementInfo { androidID = "ACHIEVEMENT_FIRST_WIN", appleID = "firstWin" },
			new AchievementInfo { androidID = "ACHIEVEMENT_RANKED_WIN", appleID = "rankedWin" }
		};
		board.adManager = add ("ads").AddComponent<AdManager> ();

		GameObject menuObject = add ("main menu");
		MainMenuObject menu = menuObject.AddComponent<MainMenuObject> ();
		menu.stuff = add ("menu");
		menu.game = board;
		menu.newsOverlay = add ("news overlay").AddComponent<NewsOverlayManager> ();
		menu.newsOverlay.backing = add ("news backing", 0, false).AddComponent<SpriteRenderer> ();
		menu.optionsMenu = add ("options panel", -6.5f);
		menu.supportID = text ("support id", string.Empty, 5.5f);
		button ("options back", menuObject, "hideOptions", -6.5f);

		NoodleMoreGamesView moreGames = add ("more games view", 4.58f).AddComponent<NoodleMoreGamesView> ();
		moreGames.cam = camera;
		moreGames.fadeBG = add ("more games fade", 0, false).AddComponent<SpriteRenderer> ();

		// Made ahead of the slider list so it can take its place there; it starts with the sign-in
		// icon shown and the leaderboards icon hidden.
		TWButton playGames = button ("play games", menuObject, "showGPLogin", -2.6f, true);
		NoodleGPGSButton gpgsButton = playGames.gameObject.AddComponent<NoodleGPGSButton> ();
		gpgsButton.tw = playGames;
		gpgsButton.signin = add ("sign-in icon", -2.6f);
		gpgsButton.leaderboards = add ("leaderboards icon", -2.6f, false);
		gpgsButton.signinMessage = "showGPLogin";
		gpgsButton.leaderboardsMessage = "showGPGSLeaderboards";
		add ("play games handler").AddComponent<NoodleGPGSHandler> ().button = gpgsButton;

		menu.buttonSlider = add ("button slider").AddComponent<ButtonSlider> ();
		// Listed top to bottom: each button sits 0.8 below the one before, from daily at 2.6,
		// except play games at -2.6, 1.2 below options.
		menu.buttonSlider.slidableButtons = new GameObject[] {
			button ("daily", menuObject, "startDaily", 2.6f, true).gameObject,
			button ("weekly", menuObject, "startWeekly", 1.8f, true).gameObject,
			button ("ranked", menuObject, "startRanked", 1f, true).gameObject,
			button ("freeplay", menuObject, "startFreeplay", 0.2f, true).gameObject,
			button ("versus", menuObject, "startVersus", -0.6f, true).gameObject,
			button ("options", menuObject, "goToOptions", -1.4f, true).gameObject,
			playGames.gameObject,
			button ("more games", moreGames.gameObject, "toggle", -3.4f, true).gameObject
		};

		GamecenterHandler leaderboards = add ("leaderboards").AddComponent<GamecenterHandler> ();
		leaderboards.notConnectedAdvisory = text ("not connected", "not connected", -5f).gameObject;
		leaderboards.manager = board;
		leaderboards.namesDisplay = text ("names", string.Empty);
		leaderboards.scoresDisplay = text ("scores", string.Empty);
		leaderboards.leaderboardsDisplay = add ("leaderboard screen").AddComponent<GameLeaderboardObject> ();
		leaderboards.leaderboardsDisplay.nextPageButton = add ("next page", -3f, false);
		leaderboards.gcButton = add ("gc button", -4.6f, false);
		ServerContactIdle idler = add ("idler").AddComponent<ServerContactIdle> ();
		idler.content = add ("idler content");
		idler.rotatableContent = add ("idler spinner");
		idler.fadeUp = add ("idler fade").AddComponent<SpriteRenderer> ();
		idler.text = text ("idler text", string.Empty);
		leaderboards.idler = idler;
		LocalHighscoreListManager localScores = add ("local scores").AddComponent<LocalHighscoreListManager> ();
		LeaderboardsManager cloud = add ("cloud leaderboards").AddComponent<LeaderboardsManager> ();
		EngineLoop.Set (cloud, "ClientId", "example-client");
		EngineLoop.Set (cloud, "GameId", "example-game");
		EngineLoop.Set (cloud, "IdentityPoolId", "us-east-1:example-pool");
		// The managers are linked both ways: LocalHighscoreListManager sends unsent scores through
		// cloud and marks them posted in scoreSuccessfullySubmitted.
		cloud.localHighscoreManager = localScores;
		localScores.cloudLeaderboardsManager = cloud;
		leaderboards.localScores = localScores;

		GameObject shop = add ("shop");
		UnlockManager unlocks = add ("unlocks").AddComponent<UnlockManager> ();
		// The shop buttons message the shop object, which carries the NoodleIAPHandler; all three
		// start disabled.
		unlocks.undoButton = button ("buy undos", shop, "buyUndo", -7f);
		unlocks.fullButton = button ("unlock", shop, "buyUnlock", -7.8f);
		unlocks.restoreButton = button ("restore", shop, "restore", -8.6f);
		unlocks.undoButton.disabled = unlocks.fullButton.disabled = unlocks.restoreButton.disabled = true;
		// The price texts are the buttons' own labels, so a price written there replaces the name
		// on screen while commands still use the name.
		unlocks.UndoCost = unlocks.undoButton.GetComponent<TextMeshPro> ();
		unlocks.FullCost = unlocks.fullButton.GetComponent<TextMeshPro> ();
		unlocks.restoreButtonText = unlocks.restoreButton.GetComponent<TextMeshPro> ();
		unlocks.idler = idler;
		shop.AddComponent<NoodleIAPHandler> ().um = unlocks;

		add ("news").AddComponent<NoodleNewsHandler> ();
		PieceRowController pieceRows = add ("piece rows").AddComponent<PieceRowController> ();
		pieceRows.rows = new PieceRow[3];
		// Rows sit 0.6 apart at -9.4, -10.0 and -10.6; rows 1 and 3 have moveRight set, row 2 does
		// not.
		for (int i = 0; i < 3; ++i) {
			pieceRows.rows [i] = add ("piece row " + (i + 1), -9.4f - 0.6f * i).AddComponent<PieceRow> ();
			pieceRows.rows [i].moveRight = i % 2 == 0;
		}
		// No target yet because the object does not exist until button returns; it is then pointed
		// at itself, so "tap" goes to its own NoodleTestSuiteButton.
		GameObject testSuite = button ("test suite", null, "tap", -11f).gameObject;
		testSuite.GetComponent<TWButton> ().target = testSuite;
		testSuite.AddComponent<NoodleTestSuiteButton> ();
	}
}
