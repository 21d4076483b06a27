// Stand-in for NGUI: the toggle, drag object and UI camera (input comes from the host, not from rays).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	public static UIToggle current;
	public List<Action> onChange = new List<Action>();
	[SerializeField] bool mValue;

	// While the value changes, current is this toggle and each onChange action runs.
	public bool value {
		get { return mValue; }
		set {
			if (mValue == value) return;
			mValue = value;
			UIToggle prev = current;
			current = this;
			foreach (Action a in onChange.ToArray()) a();
			current = prev;
		}
	}

	void OnClick() {
		value = !value;
	}
}

public class UIDragObject : MonoBehaviour {
}

public class UICamera : MonoBehaviour {
	public LayerMask eventReceiverMask = -1;
}
