/*
 * Shows a "Contacting Server" waiting indicator. show either fades in a dark overlay and slides
 * the content up from below, or snaps the content into place without a fade. In both modes a
 * spinner turns 360 degrees repeatedly, and the text cycles through zero to three trailing dots.
 * hide uses the fade mode chosen by the last show. hideComplete stops the spin, clears the
 * overlay, hides the content and lowers the frame rate that show raised.
 */
using UnityEngine;
using TMPro;

public class ServerContactIdle : MonoBehaviour
{
	public GameObject content;
	public GameObject rotatableContent;
	public SpriteRenderer fadeUp;
	public TextMeshPro text;
	
	private int textPeriods = 0;
	private int side = 0;
	private bool animating = false;
	private bool usingFade = false;
	
	// Use this for initialization
	void Start ()
	{
		init ();
	}

	public void show(bool withFade = true)
	{
		FramerateManager.high ();
		// Resetting on every show stops a previous run's dots, rotation and position from carrying
		// over.
		init ();
		usingFade = withFade;
		if(usingFade) {
			text.color = Color.white;
			fadeUp.gameObject.SetActive (true);
			LeanTween.cancel (fadeUp.gameObject);
			LeanTween.value (fadeUp.gameObject, fadeUp.color, new Color (0, 0, 0, 0.8f), 0.65f).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((Color val) => {
				fadeUp.color = val;
			});
			moveContentIn ();
		}
		else {
			// Black text without the overlay, white text on the dark overlay.
			text.color = Color.black;
			content.SetActive (true);
			content.transform.localPosition = content.transform.localPosition.MoveYTo (0.48f);
			startAnimation ();
		}
	}
	
	public void hide()
	{
		if(usingFade) {
			LeanTween.cancel (fadeUp.gameObject);
			LeanTween.value (fadeUp.gameObject, fadeUp.color, new Color (0, 0, 0, 0), 0.65f).setEase (LeanTweenType.easeOutCubic).setOnUpdate ((Color val) => {
				fadeUp.color = val;
			}).setOnComplete(hideComplete);
			moveContentOut ();
		}
		else {
			// Without a fade there is nothing to wait for, so cleanup runs at once.
			hideComplete ();
		}
	}

	public void hideComplete()
	{
		killAnimation ();
		fadeUp.color = new Color (0, 0, 0, 0);
		fadeUp.gameObject.SetActive (false);
		content.SetActive (false);
		FramerateManager.low ();
	}
	
	void init()
	{
		animating = false;
		side = 0;
		textPeriods = 0;
		text.text = "Contacting Server";
		// -16 parks the content off-screen below; moveContentIn tweens it to 0 and moveContentOut
		// to 16.
		content.transform.localPosition = content.transform.localPosition.MoveYTo (-16);
		rotatableContent.transform.localEulerAngles = new Vector3 (0, 0, 0);
		fadeUp.color = new Color (0, 0, 0, 0);
		content.SetActive (false);
	}
	
	void moveContentIn ()
	{
		content.SetActive (true);
		LeanTween.cancel (content);
		LeanTween.moveLocalY (content, 0, 0.65f).setEase (LeanTweenType.easeOutCubic).setOnComplete (startAnimation);
	}
	
	void moveContentOut ()
	{
		LeanTween.moveLocalY (content, 16, 0.65f).setEase (LeanTweenType.easeOutCubic);
	}
	
	void startAnimation ()
	{
		rotatableContent.transform.localEulerAngles = new Vector3 (0, 0, 0);
		LeanTween.rotateAroundLocal (rotatableContent, new Vector3 (0, 0, 1), 360, 0.8f).setEase (LeanTweenType.easeInOutCubic).setOnComplete (continueAnimation);
	}
	
	void continueAnimation ()
	{
		// Reschedules itself with a 0.3 s pause, so the spin loops until killAnimation cancels it.
		// The dot count goes 1, 2, 3, 0, so the first turn shows "Contacting Server.".
		LeanTween.rotateAroundLocal (rotatableContent, new Vector3 (0, 0, 1), 360, 0.8f).setDelay (0.3f).setEase (LeanTweenType.easeInOutCubic).setOnComplete (continueAnimation);
		textPeriods++;
		if (textPeriods > 3) {
			textPeriods = 0;
		}
		text.text = "Contacting Server";
		for (int i=0; i<textPeriods; ++i) {
			text.text += ".";
		}
	}
	
	void killAnimation ()
	{
		LeanTween.cancel (rotatableContent);
	}
}
