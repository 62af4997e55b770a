// Stand-in for the Vibration plug-in: prints what the device would do.
using UnityEngine;

public static class Vibration {
	public static void Vibrate (long milliseconds) {
		Debug.Log ("[Vibration] " + milliseconds + " ms");
	}

	// Pattern: wait, vibrate, wait, vibrate... in milliseconds; repeat -1 plays it once.
	public static void Vibrate (long[] pattern, int repeat) {
		Debug.Log ("[Vibration] pattern " + string.Join (", ", pattern) + (repeat < 0 ? " once" : " repeated from " + repeat));
	}
}
