using UnityEngine;

/// <summary>
/// Base of the scene's single managers: Instance finds the scene's object when first asked, and
/// again once that one is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}
}
