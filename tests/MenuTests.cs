/*
 * Checks the main menu in the built scene: the options panel, starting modes, the news overlay,
 * frame rate changes and the Android back key. Taps and key presses go through EngineLoop, and
 * slides get a Run of a second or two before positions are checked.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class MenuTests {
	/// <summary>
	/// Options slides the panel to y 0 and the mode buttons aside, and while it is open a mode tap
	/// starts nothing; Escape slides it back to -6.5, restores the button and empties the back
	/// stack, after which ranked starts.
	/// </summary>
	[Fact]
	public void OptionsOpenAndBackClosesThem () {
		Scene.Start ();
		MainMenuObject menu = Scene.Find<MainMenuObject> ("main menu");
		Scene.Tap ("options");
		EngineLoop.Run (2);
		Assert.Equal (0, menu.optionsMenu.transform.localPosition.y);
		Assert.Equal (-8, Scene.Find<Transform> ("ranked").localPosition.x);
		Assert.Equal ("v1.0\n" + NoodleNewsClient.GetSupportIdentifier (), menu.supportID.text);
		Scene.Tap ("ranked");
		Assert.Equal (string.Empty, menu.game.modeName.text);

		EngineLoop.KeyUp (KeyCode.Escape);
		EngineLoop.Run (2);
		Assert.Equal (-6.5f, menu.optionsMenu.transform.localPosition.y);
		Assert.Equal (1f, Scene.Find<Transform> ("ranked").localPosition.y);
		Assert.Equal (0, Scene.Find<Transform> ("ranked").localPosition.x);
		Assert.Null (NoodleBackHandler.backHandlerInstance.PeekBackStack ());
		Scene.Tap ("ranked");
		Assert.Equal ("ranked", menu.game.modeName.text);
	}

	/// <summary>
	/// Starting a mode hides the menu contents, shows the scores button for ranked, drops the frame
	/// rate to 30, logs the start and stores firstLaunch as 1.
	/// </summary>
	[Fact]
	public void AModeStartsTheGameAndHidesTheMenu () {
		Scene.Start ();
		MainMenuObject menu = Scene.Find<MainMenuObject> ("main menu");
		Scene.Tap ("ranked");
		Assert.Equal ("ranked", menu.game.modeName.text);
		Assert.False (menu.stuff.activeSelf);
		Assert.True (menu.game.scoresButton.activeSelf);
		Assert.Equal (30, Application.targetFrameRate);
		Assert.True (Scene.Logged ("[Flurry] Started New Game {mode: ranked}"));
		Assert.Equal (1, PlayerPrefs.GetInt ("firstLaunch"));
	}

	[Fact]
	public void ModesOutsideRankedLeaveTheScoresButtonHidden () {
		Scene.Start ();
		Scene.Tap ("daily");
		Assert.Equal ("daily", Scene.Find<MainMenuObject> ("main menu").game.modeName.text);
		Assert.False (Scene.Find<MainMenuObject> ("main menu").game.scoresButton.activeSelf);
	}

	/// <summary>
	/// With firstLaunch already 1, one frame brings the rate to 60, the menu shows and the banner
	/// hides within a second, and the news creative follows 1.5 s later.
	/// </summary>
	[Fact]
	public void AfterTheFirstGameTheMenuShowsWithNews () {
		Scene.Build ();
		PlayerPrefs.SetInt ("firstLaunch", 1);
		EngineLoop.Run (EngineLoop.FrameTime);
		Assert.Equal (60, Application.targetFrameRate);
		EngineLoop.Run (1);
		Assert.True (Scene.Find<MainMenuObject> ("main menu").showing);
		Assert.True (Scene.Logged ("[Heyzap] banner hidden"));
		EngineLoop.Run (1.5f);
		Assert.True (Scene.Logged ("[News] creative shown"));
	}

	/// <summary>
	/// A stored legalMovesRemain, or a fresh first launch, keeps the creative back; a pause and
	/// resume still begins a second news session.
	/// </summary>
	[Fact]
	public void NoNewsWhileLegalMovesRemainOrOnFirstLaunch () {
		Scene.Build ();
		PlayerPrefs.SetInt ("firstLaunch", 1);
		ObscuredPrefs.SetBool ("legalMovesRemain", true);
		EngineLoop.Run (3);
		Assert.False (Scene.Logged ("[News] creative shown"));

		Scene.Start ();
		EngineLoop.Run (3);
		Assert.False (Scene.Logged ("[News] creative shown"));
		EngineLoop.Pause (true);
		EngineLoop.Pause (false);
		Assert.Equal (2, Scene.log.ToString ().Split ("[News] session started").Length - 1);
	}

	/// <summary>
	/// Escape with nothing open asks the Android activity to move to the background.
	/// </summary>
	[Fact]
	public void BackWithNothingToCloseSendsTheAppToTheBackground () {
		Scene.Start ();
		EngineLoop.KeyUp (KeyCode.Escape);
		EngineLoop.Run (0.1f);
		Assert.True (Scene.Logged ("[Android] com.unity3d.player.UnityPlayer.currentActivity.moveTaskToBack(True)"));
	}

	/// <summary>
	/// An open news overlay fades its backing to alpha 0.63, holds 30 frames a second and ignores
	/// mode taps; closing it hides the backing, restores 60 and lets modes start.
	/// </summary>
	[Fact]
	public void OpenNewsBlocksModesAndFadesTheBacking () {
		Scene.Start ();
		MainMenuObject menu = Scene.Find<MainMenuObject> ("main menu");
		menu.newsOverlay.NewsOpened ();
		EngineLoop.Run (0.5f);
		Assert.True (menu.newsOverlay.backing.gameObject.activeSelf);
		Assert.Equal (0.63f, menu.newsOverlay.backing.color.a, 3);
		Assert.Equal (30, Application.targetFrameRate);
		Scene.Tap ("weekly");
		Assert.Equal (string.Empty, menu.game.modeName.text);

		menu.newsOverlay.NewsClosed ();
		EngineLoop.Run (0.5f);
		Assert.False (menu.newsOverlay.backing.gameObject.activeSelf);
		Assert.Equal (60, Application.targetFrameRate);
		Scene.Tap ("weekly");
		Assert.Equal ("weekly", menu.game.modeName.text);
	}

	/// <summary>
	/// A second back handler destroys itself and leaves the first as the instance; Assert.False
	/// relies on Unity's rule that a destroyed object tests false.
	/// </summary>
	[Fact]
	public void SecondBackHandlerIsDestroyed () {
		Scene.Start ();
		NoodleBackHandler first = NoodleBackHandler.backHandlerInstance;
		GameObject second = new GameObject ("second back handler");
		second.AddComponent<NoodleBackHandler> ();
		EngineLoop.Run (0.1f);
		Assert.Same (first, NoodleBackHandler.backHandlerInstance);
		Assert.False (second);
	}
}
