using UnityEngine;

/// <summary>
/// Moves the hero along moveDirection at moveSpeed, turned to face the way it goes. The joystick
/// sets both every frame it is held, so the speed is used up each frame.
/// </summary>
public class ThirdPersonController : MonoBehaviour {
	public Vector3 moveDirection = Vector3.forward;
	public float moveSpeed;

	void Update() {
		if (moveSpeed > 0 && moveDirection != Vector3.zero) {
			transform.position += moveDirection * moveSpeed * Time.deltaTime;
			transform.rotation = Quaternion.LookRotation(moveDirection);
		}
		moveSpeed = 0;
	}
}
