/*
 * Drives single game components through the engine loop and checks their effects through the scene
 * log, object state and stored settings. Each test begins with Scene.Start, which rebuilds the
 * scene and runs it for one second, so objects added afterwards get a short EngineLoop.Run before
 * their start-up code has acted. Callbacks that stubs post, such as web view loads, fire only when
 * the loop advances, which is why checks after taps or loads follow a Run. Log lines are matched
 * as substrings of everything written since the scene was built.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

public class ComponentTests {
	/// <summary>
	/// The page is copied from StreamingAssets into persistentDataPath and loaded from there as a
	/// file URL; the first Run lets the load callback fire, since LoadURL answers only on a later
	/// loop turn.
	/// </summary>
	[Fact]
	public void MoreGamesPageIsCopiedLoadedAndToggled () {
		Scene.Start ();
		EngineLoop.Run (1);
		Assert.Equal (File.ReadAllText ("StreamingAssets/index.html"), File.ReadAllText (Path.Combine (Application.persistentDataPath, "index.html")));
		Assert.True (Scene.Logged ("Alex CallOnLoaded[file://" + Path.Combine (Application.persistentDataPath, "index.html")));

		Scene.Tap ("more games");
		EngineLoop.Run (1);
		Assert.True (Scene.Logged ("[WebView] shown"));
		Assert.Equal (-3.35f, Scene.Find<Transform> ("more games view").localPosition.y, 3);
		// A page message starting with 0 carries a URL to open in the browser, while the message 1
		// logs that more games were shown.
		GameObject.Find ("WebViewObject").GetComponent<WebViewObject> ().CallFromJS ("0https://example.com/");
		Assert.True (Scene.Logged ("[Browser] opens https://example.com/"));
		GameObject.Find ("WebViewObject").GetComponent<WebViewObject> ().CallFromJS ("1");
		Assert.True (Scene.Logged ("[News] more games shown"));

		// Escape hides the web view and the fade backing and leaves the back handler's stack
		// empty.
		EngineLoop.KeyUp (KeyCode.Escape);
		EngineLoop.Run (1);
		Assert.True (Scene.Logged ("[WebView] hidden"));
		Assert.False (Scene.Find<NoodleMoreGamesView> ("more games view").fadeBG.gameObject.activeSelf);
		Assert.Null (NoodleBackHandler.backHandlerInstance.PeekBackStack ());
	}

	/// <summary>
	/// After three seconds shown, the idler sits at y 0 with white text; hiding it drops the target
	/// frame rate to 30, and show(false) instead puts the content at y 0.48 with black text,
	/// checked at once without running the loop.
	/// </summary>
	[Fact]
	public void IdlerAnimatesWhileContactingTheServer () {
		Scene.Start ();
		ServerContactIdle idler = Scene.Find<ServerContactIdle> ("idler");
		idler.show ();
		EngineLoop.Run (3);
		Assert.True (idler.content.activeSelf);
		Assert.Equal (0, idler.content.transform.localPosition.y);
		Assert.Equal ("Contacting Server..", idler.text.text);
		Assert.Equal (Color.white, idler.text.color);
		idler.hide ();
		EngineLoop.Run (1);
		Assert.False (idler.content.activeSelf);
		Assert.Equal (30, Application.targetFrameRate);

		idler.show (false);
		Assert.Equal (0.48f, idler.content.transform.localPosition.y);
		Assert.Equal (Color.black, idler.text.color);
	}

	/// <summary>
	/// Builds a TimedObject with an empty share text and appends it to the given list, so the order
	/// of calls here is the order in which the shower reveals them.
	/// </summary>
	static TimedObject Timed (string name, List<TimedObject> all) {
		TimedObject t = new GameObject (name).AddComponent<TimedObject> ();
		t.shareImageText = string.Empty;
		all.Add (t);
		return t;
	}

	[Fact]
	public void TimedObjectsShowOneAfterAnother () {
		Scene.Start ();
		TimedObjectShower shower = new GameObject ("shower").AddComponent<TimedObjectShower> ();
		shower.advanceButton = new GameObject ("advance");
		shower.defaultShowSound = new AudioClip ("pop");
		shower.objects = new List<TimedObject> ();
		TimedObject first = Timed ("first", shower.objects);
		TimedObject skipped = Timed ("skipped", shower.objects);
		TimedObject last = Timed ("last", shower.objects);
		skipped.showThis = false;
		first.showAuxObject = true;
		first.auxObject = Timed ("aux", new List<TimedObject> ());
		first.auxShowSound = new AudioClip ("ding");
		first.shareImage = new GameObject ("share");
		first.shareImage.AddComponent<TWButton> ();
		first.shareImageText = "I won";
		last.doAuxFunction = true;
		last.auxFunctionTarget = GameObject.Find ("main menu");
		last.auxFunction = "startDaily";
		// A tenth of a second lets each new component start, which leaves the first object and its
		// aux object hidden before show is called.
		EngineLoop.Run (0.1f);
		Assert.False (first.gameObject.activeSelf || first.auxObject.gameObject.activeSelf);

		// shouldShow is raised only around this show call, so the rate prompt logs here and stays
		// off for the rest of the test.
		NoodleRateGameHandler.shouldShow = true;
		shower.show ();
		NoodleRateGameHandler.shouldShow = false;
		Assert.True (Scene.Logged ("[Review] Please Rate:"));
		// 1.1 s after show the first object appears with its share button, whose argument is the
		// share text; the aux object still waits.
		EngineLoop.Run (1.1f);
		Assert.True (first.gameObject.activeSelf);
		Assert.True (first.shareImage.activeSelf);
		Assert.Equal ("I won", first.shareImage.GetComponent<TWButton> ().argument);
		Assert.False (first.auxObject.gameObject.activeSelf);
		// While paused for two seconds the aux object stays hidden; one second after resuming it
		// appears and its own sound plays at full volume.
		shower.pause (true);
		EngineLoop.Run (2);
		Assert.False (first.auxObject.gameObject.activeSelf);
		shower.pause (false);
		EngineLoop.Run (1);
		Assert.True (first.auxObject.gameObject.activeSelf);
		Assert.True (Scene.Logged ("[Audio] ding at volume 1"));
		// advance passes over the object whose showThis is false to the last one; its aux function
		// startDaily runs on the main menu about a second later, as the mode name changing to
		// daily shows.
		shower.advance ();
		EngineLoop.Run (0.1f);
		Assert.True (last.gameObject.activeSelf);
		Assert.False (skipped.gameObject.activeSelf);
		Assert.Equal (string.Empty, Scene.Find<MainMenuObject> ("main menu").game.modeName.text);
		EngineLoop.Run (1.1f);
		Assert.Equal ("daily", Scene.Find<MainMenuObject> ("main menu").game.modeName.text);

		// After hide, showing again rechecks showThis, so with the first object now off the shower
		// begins at the last one.
		shower.hide ();
		first.showThis = false;
		shower.show ();
		EngineLoop.Run (1.1f);
		Assert.False (first.gameObject.activeSelf);
		Assert.True (last.gameObject.activeSelf);
	}

	/// <summary>
	/// With requireConfirmation set, the first tap only swaps the label to the confirmation text
	/// and starts nothing; the second restores the label and starts daily mode, and both taps play
	/// the tap sound.
	/// </summary>
	[Fact]
	public void ButtonAsksForConfirmationAndIgnoresTapsWhileDisabled () {
		Scene.Start ();
		TWButton button = Scene.Find<TWButton> ("daily");
		button.requireConfirmation = true;
		button.confirmationText = "sure?";
		Scene.Tap ("daily");
		Assert.Equal ("sure?", button.text.text);
		Assert.Equal (string.Empty, Scene.Find<MainMenuObject> ("main menu").game.modeName.text);
		Scene.Tap ("daily");
		Assert.Equal ("daily", button.text.text);
		Assert.Equal ("daily", Scene.Find<MainMenuObject> ("main menu").game.modeName.text);
		// Splitting the log on the sound line gives one more piece than there are matches: two
		// taps give three pieces.
		Assert.Equal (2, Scene.log.ToString ().Split ("[Audio] tap at volume 1").Length - 1);

		// disable halves the label's alpha, and a later tap neither changes the label nor adds a
		// third tap sound.
		button.disable ();
		Assert.Equal (0.5f, button.text.color.a);
		Scene.Tap ("daily");
		Assert.Equal ("daily", button.text.text);
		Assert.Equal (2, Scene.log.ToString ().Split ("[Audio] tap at volume 1").Length - 1);
	}

	/// <summary>
	/// The letters for piece type 2 capturing type -6 change when the third argument is true, and a
	/// move with capturedType 0 hides the slash; the marker takes the piece's y of 2.
	/// </summary>
	[Fact]
	public void TakenPieceShowsItsSidesLetters () {
		Scene.Start ();
		TakenReferencePiece taken = new GameObject ("taken").AddComponent<TakenReferencePiece> ();
		taken.black = new GameObject ("black").AddComponent<TextMeshPro> ();
		taken.white = new GameObject ("white").AddComponent<TextMeshPro> ();
		taken.slash = new GameObject ("slash");
		cgChessPieceScript piece = new GameObject ("piece").AddComponent<cgChessPieceScript> ();
		piece.transform.localPosition = new Vector3 (1, 2, 0);
		piece.type = 2;
		cgSimpleMove move = new cgSimpleMove ();
		move.capturedType = -6;
		taken.show (move, piece);
		Assert.Equal ("<size=98%><#222222>B</color>", taken.black.text);
		Assert.Equal ("<size=98%>N</color>", taken.white.text);
		Assert.Equal (2, taken.transform.localPosition.y);
		taken.show (move, piece, true);
		Assert.Equal ("<size=98%><#222222>L</color>", taken.black.text);
		Assert.Equal ("<size=98%>X</color>", taken.white.text);
		move.capturedType = 0;
		taken.show (move, piece, true);
		Assert.False (taken.slash.activeSelf);
	}

	/// <summary>
	/// Versus logs the winner without a board rank, while ranked and daily log an outcome word and
	/// the rank passed third; outcome 5 in daily logs unknown.
	/// </summary>
	[Fact]
	public void GameEndsAreLoggedByMode () {
		Scene.Start ();
		NoodleFlurryHandler.GameEnded ("versus", 1, 3);
		NoodleFlurryHandler.GameEnded ("ranked", 2, 3);
		NoodleFlurryHandler.GameEnded ("daily", 5, 1);
		Assert.True (Scene.Logged ("[Flurry] Game Ended {mode: versus, outcome: black wins}"));
		Assert.True (Scene.Logged ("[Flurry] Game Ended {mode: ranked, outcome: win, board rank: 3}"));
		Assert.True (Scene.Logged ("[Flurry] Game Ended {mode: daily, outcome: unknown, board rank: 1}"));
	}

	/// <summary>
	/// Nine taps on the test-suite button show nothing; the tenth opens the mediation test suite.
	/// </summary>
	[Fact]
	public void TenTapsOpenTheAdsTestSuite () {
		Scene.Start ();
		for (int i = 0; i < 9; ++i) {
			Scene.Tap ("test suite");
		}
		Assert.False (Scene.Logged ("[Heyzap] mediation test suite shown"));
		Scene.Tap ("test suite");
		Assert.True (Scene.Logged ("[Heyzap] mediation test suite shown"));
	}

	/// <summary>
	/// Snapshots every row's x, then steps single frames until the given seconds of frame time have
	/// passed, returning true at the first frame where any x differs and false if none ever does.
	/// </summary>
	static bool RowsMoveWithin (PieceRowController rows, float seconds) {
		float[] before = System.Array.ConvertAll (rows.rows, r => r.transform.localPosition.x);
		for (float t = 0; t < seconds; t += EngineLoop.FrameTime) {
			EngineLoop.Frame (EngineLoop.FrameTime);
			if (!System.Linq.Enumerable.SequenceEqual (before, System.Array.ConvertAll (rows.rows, r => r.transform.localPosition.x))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rows stay still at the starting frame rate, move within four seconds after
	/// FramerateManager.high, and stop after low; the second run after low comes before the new
	/// snapshot, so only later motion counts.
	/// </summary>
	[Fact]
	public void PieceRowsShiftOnlyAtFullFrameRate () {
		Scene.Start ();
		PieceRowController rows = Scene.Find<PieceRowController> ("piece rows");
		Assert.False (RowsMoveWithin (rows, 4));
		FramerateManager.high ();
		Assert.True (RowsMoveWithin (rows, 4));
		FramerateManager.low ();
		EngineLoop.Run (1);
		Assert.False (RowsMoveWithin (rows, 4));
	}

	/// <summary>
	/// Screen height is read when the scene starts: 1920 keeps AutoScaleMode.None, 2160 gives
	/// FitWidth, and setting the height back afterwards does not undo it.
	/// </summary>
	[Fact]
	public void TallScreensFitTheWidth () {
		Screen.height = 1920;
		Scene.Start ();
		Assert.Equal (tk2dCameraResolutionOverride.AutoScaleMode.None, Scene.Find<tk2dCamera> ("camera").CurrentResolutionOverride.autoScaleMode);
		Screen.height = 2160;
		Scene.Start ();
		Screen.height = 1920;
		Assert.Equal (tk2dCameraResolutionOverride.AutoScaleMode.FitWidth, Scene.Find<tk2dCamera> ("camera").CurrentResolutionOverride.autoScaleMode);
	}

	/// <summary>
	/// Strong logs one 12 ms buzz and Notify a four-step pattern played once; without shouldShow,
	/// show logs no review prompt.
	/// </summary>
	[Fact]
	public void VibrationAndRatePrompt () {
		Scene.Start ();
		NoodleVibrate.Strong ();
		NoodleVibrate.Notify ();
		NoodleRateGameHandler.show ();
		Assert.False (Scene.Logged ("[Review]"));
		Assert.True (Scene.Logged ("[Vibration] 12 ms"));
		Assert.True (Scene.Logged ("[Vibration] pattern 0, 10, 150, 10 once"));
	}

	/// <summary>
	/// After the slot starts, the iOS container is hidden, the iOS button's collider is off and the
	/// Android container, inactive until then, is on.
	/// </summary>
	[Fact]
	public void SlotsUseTheAndroidLayout () {
		Scene.Start ();
		NoodleButtonSlot slot = new GameObject ("slot").AddComponent<NoodleButtonSlot> ();
		slot.ios = new GameObject ("ios button");
		slot.ios.AddComponent<BoxCollider> ();
		slot.iosContainer = new GameObject ("ios container");
		slot.androidContainer = new GameObject ("android container");
		slot.androidContainer.SetActive (false);
		EngineLoop.Run (0.1f);
		Assert.False (slot.iosContainer.activeSelf);
		Assert.False (slot.ios.GetComponent<BoxCollider> ().enabled);
		Assert.True (slot.androidContainer.activeSelf);
	}
}
