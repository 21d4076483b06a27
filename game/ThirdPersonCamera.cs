using UnityEngine;

/// <summary>
/// Sits on the camera and keeps it the set distance from the hero, along the camera's own facing.
/// </summary>
public class ThirdPersonCamera : MonoBehaviour {
	public float distance = 6f;

	public void SetView(float d) {
		distance = d;
	}

	void LateUpdate() {
		transform.position = Singleton<Smash>.Instance._obama.position - transform.forward * distance;
	}
}
