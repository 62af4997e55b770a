// Stand-in for 2D Toolkit's camera and its resolution override.
using UnityEngine;

public class tk2dCamera : MonoBehaviour {
	public tk2dCameraResolutionOverride CurrentResolutionOverride = new tk2dCameraResolutionOverride ();
}

public class tk2dCameraResolutionOverride {
	public enum AutoScaleMode {
		None,
		FitWidth
	}

	public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}
