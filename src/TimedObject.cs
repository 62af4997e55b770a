/*
 * Holds the settings of one item in a timed reveal sequence: whether it shows, its sound, an
 * optional auxiliary object and message, extra delay afterwards, and share text. adjustShareImage
 * shows the share button and sets its argument to the share text, or hides the button and clears
 * the argument.
 */
using UnityEngine;
using TMPro;

public class TimedObject : MonoBehaviour
{
	public bool showThis = true;
	public AudioClip showSound;
	public bool showAuxObject = false;
	public TimedObject auxObject;
	public AudioClip auxShowSound;
	public AudioClip auxFunctionSound;
	public GameObject auxFunctionTarget;
	public string auxFunction;
	public bool doAuxFunction = false;

	public GameObject shareImage;
	public float additionalDelayAfter = 0;
	public string shareImageText;
	public TextMeshPro textComponent;

	// Use this for initialization
	void Start ()
	{
		textComponent = gameObject.GetComponent<TextMeshPro> ();
	}

	public void adjustShareImage ()
	{
		// A null shareImageText is not equal to string.Empty, so it still activates the share
		// button.
		if (shareImage != null && shareImageText != string.Empty) {
			shareImage.SetActive (true);
			shareImage.GetComponent<TWButton> ().argument = shareImageText;
		} else if (shareImage != null) {
			shareImage.SetActive (false);
			shareImage.GetComponent<TWButton> ().argument = string.Empty;
		}
	}
}
