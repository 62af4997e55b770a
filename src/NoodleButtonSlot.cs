/*
 * At start hides the iOS container, disables the iOS button's collider and shows the Android
 * container. The collider helpers turn the Android button's input on or off; each reference is
 * null-checked.
 */
using UnityEngine;

using TMPro;

public class NoodleButtonSlot : MonoBehaviour {
	public GameObject ios;
	public GameObject iosContainer;
	public GameObject android;
	public GameObject androidContainer;

	void Start(){
		if(iosContainer!=null){
			iosContainer.SetActive(false);
		}
		if(ios!=null){
			ios.GetComponent<BoxCollider>().enabled = false;
		}
		if(androidContainer!=null){
			androidContainer.SetActive(true);
		}
	}

	void disableColliders(){
		if(android!=null){
			android.GetComponent<BoxCollider>().enabled = false;
		}
	}

	void enableColliders(){
		if(android!=null){
			android.GetComponent<BoxCollider>().enabled = true;
		}
	}
}
