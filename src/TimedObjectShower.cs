using UnityEngine;
using System.Collections.Generic;
using AUDIO;

/// <summary>
/// Reveals objects one at a time, delay seconds apart plus the last revealed object's
/// additionalDelayAfter, skipping any with showThis false.
/// </summary>
public class TimedObjectShower : MonoBehaviour
{
	public List<TimedObject> objects;
	public GameObject advanceButton;
	public float delay = 1;
	public AudioClip defaultShowSound;

	private bool showing = false;
	private bool paused = false;
	private float lastShowTime = 0;
	private float pauseOffset = 0;
	private int objectToShowIndex = 0;
	private int lastShownIndex = -1;

	// Use this for initialization
	void Start ()
	{
		hide ();
	}

	public void advance ()
	{
		float extraDelay = 0; // figure out how much extra to advance so that the next object shows when desired
		if (lastShownIndex > -1) {
			extraDelay = objects [lastShownIndex].additionalDelayAfter;
		}
		// Backdates lastShowTime so the wait has just elapsed. The check is strict, so the next
		// object appears on the next frame, once Time.time has moved on.
		lastShowTime = Time.time - delay - extraDelay;
	}

	// Update is called once per frame
	void Update ()
	{
		if (showing && !paused) {
			float extraDelay = 0; // figure out how much extra to delay if we want to add additional extra padding
			if (lastShownIndex > -1) {
				extraDelay = objects [lastShownIndex].additionalDelayAfter;
			}
			if ((Time.time > lastShowTime + delay + extraDelay) && (objectToShowIndex < objects.Count)) {
				// An already visible object spends later ticks on its aux object, then its aux
				// function, each one delay apart.
				if (objects [objectToShowIndex].gameObject.activeSelf) { //  is the object already in view?
					if (objects [objectToShowIndex].showAuxObject) { // do we need to show an auxillary object?
						if (objects [objectToShowIndex].auxShowSound != null) {
							AudioManager.PlaySound (objects [objectToShowIndex].auxShowSound, 1f);
						} else {
							AudioManager.PlaySound (defaultShowSound, 1f);
						}
						objects [objectToShowIndex].auxObject.gameObject.SetActive (true);// make the object visible
						// These flags are cleared on the object itself, so the aux steps fire only
						// once and not again on a later show().
						objects [objectToShowIndex].showAuxObject = false;
						if (!objects [objectToShowIndex].doAuxFunction) {
							objectToShowIndex++;// next object on next iteration
						}
					} else if (objects [objectToShowIndex].doAuxFunction) { // do we need to do an auxillary action?
						objects [objectToShowIndex].doAuxFunction = false;
						objects [objectToShowIndex].auxFunctionTarget.SendMessage (objects [objectToShowIndex].auxFunction);
						objectToShowIndex++; // next object on next iteration
					} else { // no aux object or function
						objectToShowIndex++;// next object
					}
				} else { // fresh reveal, not already visible
					// Extra delay is taken from this object until another one is freshly revealed.
					lastShownIndex = objectToShowIndex; // track the most recent object we've shown so we can use extra delays if need be
					objects [objectToShowIndex].gameObject.SetActive (true); // make visible
					objects [objectToShowIndex].adjustShareImage ();
					if (objects [objectToShowIndex].showSound != null) {
						AudioManager.PlaySound (objects [objectToShowIndex].showSound, 1f);
					} else {
						AudioManager.PlaySound (defaultShowSound, 1f);
					}
					if (!objects [objectToShowIndex].showAuxObject && !objects [objectToShowIndex].doAuxFunction) {
						objectToShowIndex++; // next object
					}
				}
				lastShowTime = Time.time;
				bool showNext = true;
				if (objectToShowIndex < objects.Count) {
					showNext = objects [objectToShowIndex].showThis; // make sure there's another object to show and that it really wants shown
				}
				while (objectToShowIndex < objects.Count && !showNext) { // not showing, make sure there's another object to show and that it really wants shown
					if (!objects [objectToShowIndex].showThis) {
						objectToShowIndex++;
					} else {
						showNext = objects [objectToShowIndex].showThis;
					}
				}
			}
		}
	}

	public void show ()
	{
		advanceButton.SetActive (true);
		showing = true;
		paused = false;
		lastShowTime = Time.time;
		objectToShowIndex = 0;
		while (objectToShowIndex < objects.Count && !objects [objectToShowIndex].showThis) { // the first object may not want shown either
			objectToShowIndex++;
		}
		lastShownIndex = -1;
		NoodleRateGameHandler.show ();
	}

	public void hide ()
	{
		advanceButton.SetActive (false);
		showing = false;
		foreach (TimedObject t in objects) {
			t.gameObject.SetActive (false);
			if (t.auxObject != null) {
				t.auxObject.gameObject.SetActive (false);
			}
		}
	}

	public void pause (bool paused)
	{
		if (!this.paused && paused) {
			this.paused = paused;
			// Keeps the elapsed time so resuming continues the wait. For example, paused 0.4 s
			// after a reveal and resumed at t = 10, lastShowTime becomes 9.6.
			pauseOffset = Time.time - lastShowTime;
		} else if (this.paused && !paused) {
			lastShowTime = Time.time - pauseOffset;
			this.paused = paused;
		}
	}
}
