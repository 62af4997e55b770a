/*
 * Drives the main menu: show and hide switch its objects, frame rate, news overlay and the Game
 * Center dismiss handler together. The handler is added in show and removed in hide, so it is
 * attached only while the menu is up. Each mode starter does nothing while the news overlay is
 * open. goToOptions pushes hideOptions on the back stack and hideOptions pops it, so Escape and
 * the close button share one path.
 */
using UnityEngine;

using TMPro;

public class MainMenuObject : MonoBehaviour {

	public GameObject stuff;

	public cgChessBoardScript game;
	public NewsOverlayManager newsOverlay;

	public ButtonSlider buttonSlider;
	public GameObject optionsMenu;

	public TextMeshPro supportID;

	public bool showing;

	public void Awake(){
		// Activated even when Start skips show because firstLaunch is 0.
		stuff.SetActive(true);
	}

	// Use this for initialization
	public void Start () {
		if(PlayerPrefs.GetInt("firstLaunch", 0) != 0){
			show();
		}
	}

	public void hide(){
		showing = false;
		stuff.SetActive(false);
		FramerateManager.low();
		newsOverlay.hide();
		GameCenterManager.OnGameCenterViewDismissed -= gamecenterViewDismissed;
	}

	public void show(){
		showing = true;
		stuff.SetActive(true);
		FramerateManager.high();
		newsOverlay.show();
		game.adManager.hideBannerAd();
		GameCenterManager.OnGameCenterViewDismissed += gamecenterViewDismissed;
		NoodleNewsHandler.ShowCreative();
	}

	public void goToOptions(){
		NoodleBackHandler.backHandlerInstance.PushToBackStack(hideOptions);
		buttonSlider.hide();

		// Cancelling first stops a running tween from fighting the new one.
		LeanTween.cancel(optionsMenu);
		// The panel waits for the buttons to slide out, e.g. hideDelay 0.1 with 5 buttons and
		// hideTime 0.3 gives 0.5+0.1 = 0.6 s.
		LeanTween.moveLocalY(optionsMenu, 0f, 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay(buttonSlider.hideDelay*buttonSlider.slidableButtons.Length+buttonSlider.hideTime/3);

		supportID.text = "v"+Application.version+"\n"+NoodleNewsClient.GetSupportIdentifier();
		LeanTween.cancel(supportID.gameObject);
		LeanTween.moveLocalY(supportID.gameObject, 4.4f, 0.5f).setEase(LeanTweenType.easeOutCubic).setDelay(buttonSlider.hideDelay*buttonSlider.slidableButtons.Length+buttonSlider.hideTime/3);
	}

	public void hideOptions(){
		NoodleBackHandler.backHandlerInstance.PopStack();
		
		LeanTween.cancel(optionsMenu);
		// The menu buttons slide back in only after the panel has left.
		LeanTween.moveLocalY(optionsMenu, -6.5f, 0.5f).setEase(LeanTweenType.easeInCubic).setOnComplete(buttonSlider.show);
		
		
		LeanTween.cancel(supportID.gameObject);
		LeanTween.moveLocalY(supportID.gameObject, 5.5f, 0.5f).setEase(LeanTweenType.easeOutCubic);
	}

	void startDaily(){
		if(!newsOverlay.showing){
			game.startMode("daily");
			hide();
		}
	}

	void startWeekly(){
		if(!newsOverlay.showing){
			game.startMode("weekly");
			hide();
		}
	}

	public void startRanked(){
		if(!newsOverlay.showing){
			game.startMode("ranked");
			hide();
		}
	}

	void startFreeplay(){
		if(!newsOverlay.showing){
			game.startMode("freeplay");
			hide();
		}
	}

	void startVersus(){
		if(!newsOverlay.showing){
			game.startMode("versus");
			hide();
		}
	}

	void showGPLogin(){
		NoodleGPGSHandler.OpenGooglePlaySignIn();
	}

	void showGPGSLeaderboards(){
		GooglePlayGames.PlayGamesPlatform.Instance.SetDefaultLeaderboardForUI(null);
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}
	
	void showMoreGames(){
		NoodleNewsClient.ShowMoreGames();
	}

	void showGamecenterLeaderboards(){
	}

	void gamecenterViewDismissed() {
		newsOverlay.show();
	}
}
