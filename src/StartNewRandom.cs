using UnityEngine;

/// <summary>
/// Only holds a board reference for the inspector; it has no behaviour.
/// </summary>
public class StartNewRandom : MonoBehaviour
{
	[SerializeField]
	public cgChessBoardScript board;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
