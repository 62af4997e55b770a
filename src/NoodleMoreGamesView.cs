/*
 * Shows a web page of other games in a panel that slides in over a darkened background. Start
 * creates the web view hidden, then copies a fixed set of HTML, script, style and image files one
 * at a time from streaming assets into persistent storage. It loads the local index page only
 * after the last file is written. toggle animates the panel and fade in or out and registers with
 * the back handler so Back closes the panel. Update moves the web view's bottom margin each frame
 * to follow the panel's on-screen position.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;

public class NoodleMoreGamesView : MonoBehaviour
{
	public Camera cam;
	public SpriteRenderer fadeBG;
	
	private WebViewObject webViewObject;
	private int margin;
	private bool showing = false;
	private bool animating = false;
	
	IEnumerator Start ()
	{
		margin = Screen.height;
		webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
		webViewObject.Init ((msg) => {
			Debug.Log (string.Format ("Alex CallFromJS[{0}]", msg));
			// The first character of a page message picks the action: '0' opens the rest of the
			// message as an address, '1' opens the more-games list. An empty message throws on the
			// index.
			switch (msg.ToCharArray () [0]) {
			case '0':
				Application.OpenURL (msg.Substring (1));
				break;
			case '1':
				NoodleNewsClient.ShowMoreGames ();
				break;
			}
		}, false, "Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53", (msg) => {
			Debug.Log (string.Format ("Alex CallOnError[{0}]", msg));
		}, (msg) => {
			Debug.Log (string.Format ("Alex CallOnLoaded[{0}]", msg));
		}, true);
		// A bottom margin equal to the full screen height leaves the view no visible area until
		// the panel moves.
		webViewObject.SetMargins (0, 0, 0, Screen.height);
		webViewObject.SetVisibility (false);
		string[] dirs = new string[] {"assets", "assets/css", "assets/img", "assets/js", "assets/js/min", "assets/scss"};
		for (int i = 0; i < dirs.Length; ++i) {
			// The folders are created first because File.WriteAllBytes does not create missing
			// directories.
			Directory.CreateDirectory (Path.Combine (Application.persistentDataPath, dirs [i]));
		}
		string[] urls = new string[] {"assets/css/style.css", "assets/img/zalmevel_logo.png", "assets/img/milera2.jpg", "assets/js/plugins.js", "assets/js/retina.js", "assets/js/script.js", "assets/js/min/jquery-3.1.1.min.js", "assets/js/min/plugins.min.js", "assets/js/min/retina.min.js", "assets/js/min/script.min.js", "assets/scss/style.scss", "index.html"};
		for (int i = 0; i < urls.Length; ++i) {
			var src = Path.Combine (Application.streamingAssetsPath, urls [i]);
			var dst = Path.Combine (Application.persistentDataPath, urls [i]);
			Debug.Log ("url saving: " + dst);
			// Files are read with WWW because on Android the streaming assets sit inside the
			// package and File APIs cannot reach them.
			var www = new WWW (src);
			yield return www;
			Debug.Log ("url saving2: " + dst);
			File.WriteAllBytes (dst, www.bytes);
			// index.html is last in the list, so the page loads only after every asset it
			// references is on disk.
			if (i == urls.Length - 1) {
				// Spaces are escaped so the persistent path forms a valid file URL.
				webViewObject.LoadURL ("file://" + dst.Replace (" ", "%20"));
			}
		}
		
		
	}
	
	public void toggle ()
	{
		// Taps are ignored while a slide is running; animating is cleared only in the tween
		// completion callbacks.
		if (animating) {
			return;
		}
		Debug.Log ("toggle");
		animating = true;
		if (!showing) {
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			// Pushing toggle lets the back button close the panel by calling toggle again.
			NoodleBackHandler.backHandlerInstance.PushToBackStack (toggle);
			webViewObject.SetVisibility (true);
			showing = true;
			fadeBG.gameObject.SetActive (true);
			fadeBG.color = new Color (0, 0, 0, 0);
			LeanTween.cancel (fadeBG.gameObject);
			LeanTween.value (fadeBG.gameObject, fadeBG.color, new Color (0, 0, 0, 0.8f), 0.5f).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((Color val) => {
				fadeBG.color = val;
			});
			LeanTween.cancel (gameObject);
			LeanTween.moveLocalY (gameObject, -3.35f, 0.7f).setEase (LeanTweenType.easeOutCubic).setOnComplete (() => {
				NoodleBackHandler.backHandlerInstance.backEnabled = true;
				animating = false;
			});
		} else {
			// Back stays off until the slide-out completes, so a back press cannot reopen the
			// panel mid-animation.
			NoodleBackHandler.backHandlerInstance.backEnabled = false;
			NoodleBackHandler.backHandlerInstance.PopStack ();
			showing = false;
			LeanTween.cancel (fadeBG.gameObject);
			LeanTween.value (fadeBG.gameObject, fadeBG.color, new Color (0, 0, 0, 0), 0.8f).setEase (LeanTweenType.easeInCubic).setOnUpdate ((Color val) => {
				fadeBG.color = val;
			}).setOnComplete (() => {
				fadeBG.gameObject.SetActive (false);
			});
			LeanTween.cancel (gameObject);
			LeanTween.moveLocalY (gameObject, 4.58f, 0.7f).setEase (LeanTweenType.easeOutCubic).setOnComplete (() => {
					hide ();
					NoodleBackHandler.backHandlerInstance.backEnabled = true;
				animating = false;
				});
		}
		webViewObject.SetMargins (0, 0, 0, (int)(cam.WorldToScreenPoint (transform.position).y));
	}
	
	void hide ()
	{
		webViewObject.SetVisibility (false);
	}
	
	void Update ()
	{
		webViewObject.SetMargins (0, 0, 0, (int)(cam.WorldToScreenPoint (transform.position).y));
	}
}
