// Stand-in for the Heyzap ads SDK: prints what the player would see.
using UnityEngine;

namespace Heyzap {
	public static class HeyzapAds {
		public static void ShowMediationTestSuite () {
			Debug.Log ("[Heyzap] mediation test suite shown");
		}
	}

	public static class HZBannerAd {
		public static void Hide () {
			Debug.Log ("[Heyzap] banner hidden");
		}
	}
}
