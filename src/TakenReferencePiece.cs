using UnityEngine;
using TMPro;

public class TakenReferencePiece : MonoBehaviour
{
	public TextMeshPro black;
	public TextMeshPro white;
	public GameObject slash;

	public void show (cgSimpleMove move, cgChessPieceScript takenPiece, bool useMovePiece = false)
	{
		if (takenPiece != null) {
			int TyI = takenPiece.type;
			if (useMovePiece) {
				TyI = move.capturedType;
			}
			if (TyI == 0) {
				hide ();
			}
			else {
				Debug.Log ("captured: " + takenPiece.type + " / " + move.capturedType + " : " + TyI);
				black.gameObject.SetActive (true);
				white.gameObject.SetActive (true);
				slash.SetActive (true);
				if (TyI > 0) {
					black.text = "<size=98%><#222222>" + (char)(65 + TyI - 1) + "</color>";
					white.text = "<size=98%>" + (char)(77 + TyI - 1) + "</color>";
				}
				else {
					black.text = "<size=98%><#222222>" + (char)(71 + (TyI + 1) * -1) + "</color>";
					white.text = "<size=98%>" + (char)(83 + (TyI + 1) * -1) + "</color>";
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
