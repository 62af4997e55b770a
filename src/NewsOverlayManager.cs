/*
 * Darkens the screen with a black backing while news is open. Opening fades the backing to 0.63
 * alpha over 0.1 s, then lowers the frame rate. Closing raises the frame rate, fades out after a
 * 0.1 s delay, then deactivates the backing. MainMenuObject reads showing to block mode starts.
 */
using UnityEngine;
using Prime31;

using TMPro;

public class NewsOverlayManager : MonoBehaviour {
	public bool showing;

	public SpriteRenderer backing;

	void Awake(){
		showing = false;
	}

	public void show(){
	}

	public void hide(){
	}

	public void NewsOpened() {
		showing = true;
		backing.gameObject.SetActive(true);
		// Reset to transparent so each fade starts from zero.
		backing.color = new Color(0, 0, 0, 0);
		LeanTween.cancel(backing.gameObject);
		LeanTween.value(backing.gameObject, backing.color, new Color(0, 0, 0, 0.63f), 0.1f).setEase(LeanTweenType.linear).setOnUpdate(
			(Color val) => {
				backing.color = val;
			}
			).setOnComplete(dropFramerate);
	}

	void dropFramerate() {
		FramerateManager.low();
	}

	public void NewsClosed(){
		showing = false;
		FramerateManager.high();
		LeanTween.cancel(backing.gameObject);
		LeanTween.value(backing.gameObject, backing.color, new Color(0, 0, 0, 0), 0.1f).setEase(LeanTweenType.linear).setDelay(0.1f).setOnUpdate(
			(Color val) => {
				backing.color = val;
			}
			).setOnComplete(backingFaded);
    }

	void backingFaded() {
		backing.gameObject.SetActive(false);
	}
}
