// Stand-in for Prime31 Facebook (FacebookCombo, FacebookManager): dialogs are logged and report completed.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FacebookCombo {
	public static void init() {
	}

	/// <summary>
	/// Shows no dialog, unlike the Prime31 plugin: it logs the options and reports completion at
	/// once, never failure.
	/// </summary>
	public static void showDialog(string dialogType, Dictionary<string, string> options) {
		Debug.Log("Facebook dialog: " + dialogType);
		foreach (KeyValuePair<string, string> kv in options) Debug.Log("  " + kv.Key + ": " + kv.Value);
		Dictionary<string, object> result = new Dictionary<string, object>();
		result.Add("post_id", "0");
		FacebookManager.dialogCompleted(result);
	}
}

public static class FacebookManager {
	public static event Action sessionOpenedEvent;
	public static event Action reauthorizationSucceededEvent;
	// (error, result)
	public static event Action<string, object> dialogCompletedEvent;
	public static event Action<string, object> dialogFailedEvent;

	internal static void dialogCompleted(object result) {
		if (dialogCompletedEvent != null) dialogCompletedEvent(null, result);
	}
}
