/*
 * Turns a press on this object into attack combo steps. On press, and only while no disco time is
 * left, the name of the clip playing on animator layer 0 picks which Smash1/Smash2/Smash3 bool to
 * raise next, and lastcondf is set to 0.2 and counts down each frame. A release, or any press
 * during disco time, clears Smash1. The static fields are shared by every tap component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class tap : MonoBehaviour {
	public string condition = "Smash1";

	public static bool lastcond = false;
	public static float lastcondf = 0.0f;

	void Update(){
		// Keeps going below zero. Because the field is static, every active tap component takes a
		// share off it each frame.
		lastcondf -= Time.deltaTime;
	}

	/// <summary>
	/// Maps each weapon item name to its zero-based index, 0 to 8.
	/// </summary>
	static Dictionary<string, int> bw = new Dictionary<string, int >() {
		{"Weapone Item 1", 0},
		{"Weapone Item 2", 1},
		{"Weapone Item 3", 2},
		{"Weapone Item 4", 3},
		{"Weapone Item 5", 4},
		{"Weapone Item 6", 5},
		{"Weapone Item 7", 6},
		{"Weapone Item 8", 7},
		{"Weapone Item 9", 8}
	}; 

	void OnPress (bool isPressed)
	{
		if (isPressed && prm.disco <= 0) {

			// Reads the first clip on layer 0. The slash and Knife groups cycle through the bools:
			// slash or slash1 raises Smash3, slash3 raises Smash2 and slash2 raises Smash1, and
			// Knife1, Knife3 and Knife2 do the same in that order.
			switch(Smash.Instance.animator.GetCurrentAnimationClipState (0) [0].clip.name){
			case "Smash": 
				// Only in the idle Smash clip is this component's own condition bool used; every
				// other case sets all three bools itself.
				Smash.Instance.animator.SetBool (condition, isPressed);
				break;
			//animation group 1
			case "slash": 
				Smash.Instance.animator.SetBool ("Smash1", false);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", true);
				break;
			case "slash1": 
				Smash.Instance.animator.SetBool ("Smash1", false);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", true);
				break;
			case "slash2": 
				Smash.Instance.animator.SetBool ("Smash1", true);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", false);
				break;
			case "slash3": 
				Smash.Instance.animator.SetBool ("Smash1", false);
				Smash.Instance.animator.SetBool ("Smash2", true);
				Smash.Instance.animator.SetBool ("Smash3", false);
				break;
			//animation group 2
			case "Knife1": 
				Smash.Instance.animator.SetBool ("Smash1", false);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", true);
				break;
			case "Knife2": 
				Smash.Instance.animator.SetBool ("Smash1", true);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", false);
				break;
			case "Knife3": 
				Smash.Instance.animator.SetBool ("Smash1", false);
				Smash.Instance.animator.SetBool ("Smash2", true);
				Smash.Instance.animator.SetBool ("Smash3", false);
				break;
			default: 
				Smash.Instance.animator.SetBool ("Smash1", true);
				Smash.Instance.animator.SetBool ("Smash2", false);
				Smash.Instance.animator.SetBool ("Smash3", false);
				break;
			}
			lastcondf = 0.2f;
		} else {
			Smash.Instance.animator.SetBool ("Smash1", false);
		}

		lastcond = isPressed;
	}

	/// <summary>
	/// Coroutine that waits until the end of the frame, then clears this component's condition
	/// bool.
	/// </summary>
	IEnumerator off(){
		yield return new WaitForEndOfFrame ();
		Smash.Instance.animator.SetBool(condition, false);
	}
}
