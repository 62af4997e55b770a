/*
 * Slides a row 0.6 units right or left over half a second and then snaps it back to the position
 * recorded in Start, so repeated shifts never drift.
 */
using UnityEngine;
using Steamworks;

public class PieceRow : MonoBehaviour
{
	public bool moveRight;
	public Vector3 startPosition;
	
	// Use this for initialization
	void Start ()
	{
		startPosition = transform.localPosition;
	}

	public void shift ()
	{
		LeanTween.moveLocalX (gameObject, transform.localPosition.x + 0.6f * (moveRight ? 1 : -1), 0.5f).setEase (LeanTweenType.easeInOutCirc).setOnComplete (reset);
	}

	void reset ()
	{
		transform.localPosition = startPosition;
	}
}
