/*
 * Start records each button's resting local x, which show relies on; hide tweens all buttons to
 * one off-screen x with their colliders off, and show returns each button to its own x.
 */
using UnityEngine;

/// <summary>
/// Slides the menu's buttons off screen one after another, and back; their colliders are off
/// while they are away.
/// </summary>
public class ButtonSlider : MonoBehaviour {
	public GameObject[] slidableButtons;
	public float hideDelay = 0.05f;
	public float hideTime = 0.3f;

	private const float hiddenX = -8f;
	private float[] shownX;

	void Start(){
		shownX = new float[slidableButtons.Length];
		for(int i=0; i<slidableButtons.Length; ++i){
			shownX[i] = slidableButtons[i].transform.localPosition.x;
		}
	}

	public void hide(){
		for(int i=0; i<slidableButtons.Length; ++i){
			slidableButtons[i].SendMessage("disableColliders");
			LeanTween.cancel(slidableButtons[i]);
			// Staggered by index: at the default 0.05, the third button starts 0.1 s after the
			// first.
			LeanTween.moveLocalX(slidableButtons[i], hiddenX, hideTime).setEase(LeanTweenType.easeInCubic).setDelay(hideDelay*i);
		}
	}

	public void show(){
		for(int i=0; i<slidableButtons.Length; ++i){
			// This is a fresh local on each pass, so each completion callback enables its own
			// button rather than one shared by every callback.
			GameObject button = slidableButtons[i];
			LeanTween.cancel(button);
			LeanTween.moveLocalX(button, shownX[i], hideTime).setEase(LeanTweenType.easeOutCubic).setDelay(hideDelay*i).setOnComplete(() => {
				button.SendMessage("enableColliders");
			});
		}
	}
}
