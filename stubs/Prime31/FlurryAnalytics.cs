// Stand-in for Prime31's Flurry Analytics plug-in: prints the session and each event.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31 {
	public static class FlurryAnalytics {
		public static void startSession (string apiKey, bool enableCrashReporting) {
			Debug.Log ("[Flurry] session started");
		}

		public static void logEvent (string eventName, Dictionary<string, string> parameters) {
			Debug.Log ("[Flurry] " + eventName + " {" + string.Join (", ", parameters.Select (p => p.Key + ": " + p.Value)) + "}");
		}
	}
}
