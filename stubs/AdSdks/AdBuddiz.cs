// Stand-in for the AdBuddiz SDK (AdBuddizManager, AdBuddizBinding): there is never an ad to show.
using System;
using UnityEngine;

public class AdBuddizManager : MonoBehaviour {
	public static event Action didHideAd;
	public static event Action<string> didFailToShowAd;
	public static event Action didClick;

	void adHidden(string empty) {
		if (didHideAd != null) didHideAd();
	}

	void adFailedToShow(string reason) {
		failToShow(reason);
	}

	void adClicked(string empty) {
		if (didClick != null) didClick();
	}

	internal static void failToShow(string reason) {
		if (didFailToShowAd != null) didFailToShowAd(reason);
	}
}

public static class AdBuddizBinding {
	public static void showAd() {
		AdBuddizManager.failToShow("no ad to show");
	}
}
