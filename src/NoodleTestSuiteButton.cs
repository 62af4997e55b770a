using UnityEngine;
using Heyzap;

public class NoodleTestSuiteButton : MonoBehaviour
{
	private int taps = 0;


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Every tenth tap opens the test suite and restarts the count.
	/// </summary>
	void tap ()
	{
		taps++;
		if (taps == 10) {
			taps = 0;
			HeyzapAds.ShowMediationTestSuite ();
		}
	}
}
