/*
 * Switches the tk2d camera to fit width on screens taller than 16:9; for example, 2160/1080 = 2.0
 * exceeds 1.7778.
 */
using UnityEngine;

public class NoodleTallDeviceFix : MonoBehaviour
{
	public tk2dCamera cam;

	// Use this for initialization
	void Start ()
	{
		float ratio = Screen.height / (float)Screen.width;
		if (ratio > 1.7777778f) {
			cam.CurrentResolutionOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
		}
	}
}
