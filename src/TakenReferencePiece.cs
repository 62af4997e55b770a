/*
 * Shows a marker for a captured piece at the taken piece's position, with black and white text
 * layers and a slash.
 */
using UnityEngine;
using TMPro;

public class TakenReferencePiece : MonoBehaviour
{
	public TextMeshPro black;
	public TextMeshPro white;
	public GameObject slash;

	public void show (cgSimpleMove move, cgChessPieceScript takenPiece, bool useMovePiece = false)
	{
		// A null piece leaves the marker as it is; a type of 0 hides it.
		if (takenPiece != null) {
			int pieceType = takenPiece.type;
			if (useMovePiece) {
				// With useMovePiece the type comes from the move's capture record instead of the
				// piece.
				pieceType = move.capturedType;
			}
			if (pieceType == 0) {
				hide ();
			}
			else {
				Debug.Log ("captured: " + takenPiece.type + " / " + move.capturedType + " : " + pieceType);
				black.gameObject.SetActive (true);
				white.gameObject.SetActive (true);
				slash.SetActive (true);
				// The type's sign picks the character range. Positive types start at 'A' and 'M',
				// and negative ones at 'G' and 'S'. For example, 2 gives 'B'/'N', and -2 gives
				// 'H'/'T'.
				if (pieceType > 0) {
					black.text = "<size=98%><#222222>" + (char)(65 + pieceType - 1) + "</color>";
					white.text = "<size=98%>" + (char)(77 + pieceType - 1) + "</color>";
				}
				else {
					black.text = "<size=98%><#222222>" + (char)(71 + (pieceType + 1) * -1) + "</color>";
					white.text = "<size=98%>" + (char)(83 + (pieceType + 1) * -1) + "</color>";
				}
				transform.localPosition = takenPiece.transform.localPosition;
			}
		}
	}

	public void hide ()
	{
		black.gameObject.SetActive (false);
		white.gameObject.SetActive (false);
		slash.SetActive (false);
	}
}
