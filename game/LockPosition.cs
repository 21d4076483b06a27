using UnityEngine;

/// <summary>
/// Keeps the object at the height given by offset, counted downward; with offset 0.5 its local y is
/// held at -0.5.
/// </summary>
public class LockPosition : MonoBehaviour {

    Vector3 locpos;
    public float offset;
    Transform _myTransform;

    void OnEnable()
    {
        _myTransform = transform;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Subtracting (y + offset) moves local y to -offset every frame, whatever else changed it.
        locpos = _myTransform.localPosition = _myTransform.localPosition - Vector3.up * (_myTransform.localPosition.y + offset);
	}
}
