// Stand-in for Prime31's Etcetera plug-in for Android: prints the review prompt.
using UnityEngine;

namespace Prime31 {
	public static class EtceteraAndroid {
		public static void askForReviewNow (string title, string message, bool isDarkTheme) {
			Debug.Log ("[Review] " + title + ": " + message);
		}
	}
}
