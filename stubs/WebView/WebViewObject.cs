// Stand-in for the unity-webview plug-in: loads local files; a page's message reaches the callback through CallFromJS.
using System;
using System.IO;
using UnityEngine;

public class WebViewObject : MonoBehaviour {
	private Action<string> callback;
	private Action<string> onError;
	private Action<string> onLoaded;
	private bool visible;

	public void Init (Action<string> cb, bool transparent, string ua, Action<string> err, Action<string> ld, bool enableWKWebView) {
		callback = cb;
		onError = err;
		onLoaded = ld;
	}

	public void SetMargins (int left, int top, int right, int bottom) {
	}

	public void SetVisibility (bool v) {
		if (visible != v) {
			Debug.Log ("[WebView] " + (v ? "shown" : "hidden"));
		}
		visible = v;
	}

	public void LoadURL (string url) {
		Debug.Log ("[WebView] loads " + url);
		bool found = File.Exists (new Uri (url).LocalPath);
		EngineLoop.Post (() => (found ? onLoaded : onError) (url));
	}

	// What a page's script sends.
	public void CallFromJS (string message) {
		callback (message);
	}
}
