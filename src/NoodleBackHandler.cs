/*
 * Keeps one scene-wide stack of back actions for the Escape key. Awake destroys later copies, so
 * the first instance stays the shared one. On Escape the top action runs without being popped, so
 * each action must pop itself, as hideOptions does. With an empty stack the Android activity is
 * sent to the background.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Prime31;

public class NoodleBackHandler : MonoBehaviour {
	public delegate void BackDelegate();

	private Stack<BackDelegate> backStack;

	public bool backEnabled = true;

	public static NoodleBackHandler backHandlerInstance;
	
	void InitBackHandler()
	{
		backHandlerInstance = this;
		
		backStack = new Stack<BackDelegate>();
	}
	
	public void PushToBackStack(BackDelegate newDelegate)
	{
		backStack.Push(newDelegate);
	}

	public BackDelegate PeekBackStack()
	{
		if (backStack.Count > 0)
		{
			return backStack.Peek();
		}
		return null;
	}

	void BackPressed() {
		if(backStack.Count > 0){
			BackDelegate del = backStack.Peek();
			if(del!=null)
			{
				del();
			}
		}
	}

	public void ClearStack(){
		backStack.Clear ();
	}

	public void PopStack(){
		// Stack.Pop throws on an empty stack, so call it only after a matching push.
		backStack.Pop ();
	}
	
	void Awake()
	{
		if (backHandlerInstance != null)
			Object.Destroy(this.gameObject);
		else {
			InitBackHandler();
		}
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) && backEnabled) {
			if(backStack.Count == 0){
				AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer")
					.GetStatic<AndroidJavaObject>("currentActivity");
				activity.Call<bool>("moveTaskToBack", true);
			}else{
				BackPressed();
			}
		}
	}
}
