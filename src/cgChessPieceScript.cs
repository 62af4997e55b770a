using UnityEngine;

/// <summary>
/// A piece on the board; type is its code: 1 to 6 for one side, -1 to -6 for the other.
/// </summary>
public class cgChessPieceScript : MonoBehaviour {
	public int type;
}
