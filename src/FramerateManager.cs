using UnityEngine;

/// <summary>
/// Full frame rate while something moves on screen, a lower one to save battery otherwise.
/// </summary>
public static class FramerateManager {
	public static void high(){
		Application.targetFrameRate = 60;
	}

	public static void low(){
		Application.targetFrameRate = 30;
	}
}
