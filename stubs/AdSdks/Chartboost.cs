// Stand-in for the Chartboost SDK's ChartboostManager: static events raised by the messages the host sends.
using System;
using UnityEngine;

public class ChartboostManager : MonoBehaviour {
	public static event Action<string> didCloseInterstitialEvent;
	public static event Action<string> didFailToLoadInterstitialEvent;
	public static event Action<string> didClickInterstitialEvent;
	public static event Action didCloseMoreAppsEvent;
	public static event Action didClickMoreAppsEvent;
	public static event Action didFailToLoadMoreAppsEvent;

	void didCloseInterstitial(string location) {
		if (didCloseInterstitialEvent != null) didCloseInterstitialEvent(location);
	}

	void didFailToLoadInterstitial(string location) {
		if (didFailToLoadInterstitialEvent != null) didFailToLoadInterstitialEvent(location);
	}

	void didClickInterstitial(string location) {
		if (didClickInterstitialEvent != null) didClickInterstitialEvent(location);
	}

	void didCloseMoreApps(string empty) {
		if (didCloseMoreAppsEvent != null) didCloseMoreAppsEvent();
	}

	void didClickMoreApps(string empty) {
		if (didClickMoreAppsEvent != null) didClickMoreAppsEvent();
	}

	void didFailToLoadMoreApps(string empty) {
		if (didFailToLoadMoreAppsEvent != null) didFailToLoadMoreAppsEvent();
	}
}
