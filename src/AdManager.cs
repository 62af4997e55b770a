/*
 * Hides the Heyzap banner ad when hideBannerAd is called.
 */
using UnityEngine;
using Heyzap;

public class AdManager : MonoBehaviour {
	public void hideBannerAd(){
		HZBannerAd.Hide();
	}
}
