/*
 * A tappable text button that forwards a tap to a target object through SendMessage, with optional
 * two-tap confirmation. When confirmation is required, the first tap swaps the label to
 * confirmationText and the second tap sends the message and restores the label. Disabling,
 * enabling or deactivating the button also restores the label. The disabled state is drawn at half
 * text alpha.
 */
using UnityEngine;
using TMPro;

public class TWButton : MonoBehaviour
{
	public TextMeshPro text;
	public GameObject target;
	public string message;
	public string argument;
	public bool useDisabledStateArt = true;
	public bool audioOn = true;
	public bool disabled = false;
	public string confirmationText = string.Empty;
	public bool requireConfirmation = false;
	private bool confirming = false;
	private string restoreText;
	public AudioClip customButtonNoise;
	public Camera camera;

	// Use this for initialization
	void Start ()
	{
		text = gameObject.GetComponent<TextMeshPro> ();
		updateDisabledState ();
		camera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<Camera> ();
		confirming = false;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	public void disable ()
	{
		disabled = true;
		updateDisabledState ();
		restorePreConfirmButtonState ();
	}
	
	public void enable ()
	{
		disabled = false;
		updateDisabledState ();
		restorePreConfirmButtonState ();
	}
	
	void updateDisabledState ()
	{
		// Skipped when no text is present or disabled art is turned off, so alpha is left as set
		// elsewhere.
		if (text != null && useDisabledStateArt) {
			Color col = text.color;
			if (disabled) {
				col.a = 0.5f;
			}
			else {
				col.a = 1;
			}
			text.color = col;
		}
	}

	void OnMouseDown ()
	{
		trigger ();
	}

	void trigger ()
	{
		if (!disabled) {
			bool resetOnTrigger = true;
			// resetOnTrigger is false only on the first tap of a confirmation, which changes the
			// label without sending.
			if (requireConfirmation && !confirming) {
				confirming = true;
				resetOnTrigger = false;
				restoreText = text.text;
				text.text = confirmationText;
			}
			if (resetOnTrigger) {
				// An empty argument sends the message with no parameter, so the receiving method
				// must take none.
				if (argument == string.Empty) {
					target.SendMessage (message);
				} else {
					target.SendMessage (message, argument);
				}
				restorePreConfirmButtonState ();
			}
			// The tap sound plays on both taps of a confirmation.
			if (audioOn) {
				if (customButtonNoise == null) {
					AUDIO.AudioManager.PlayUITapSound ();
				}
				else {
					AUDIO.AudioManager.PlaySound (customButtonNoise, 1f);
				}
			}
		}
	}

	void restorePreConfirmButtonState ()
	{
		// restoreText is written back only while confirming, so a button that never entered
		// confirmation keeps its label.
		if (requireConfirmation && confirming) {
			text.text = restoreText;
		}

		confirming = false;
	}

	void OnDisable ()
	{
		restorePreConfirmButtonState ();
	}
}
