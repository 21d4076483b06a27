// Stand-in for Prime31 Play Games services: a plain local sign-in and leaderboard store (no network).
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GPGToastPlacement { Top, Bottom, Center }

public enum GPGLeaderboardTimeScope { Today, ThisWeek, AllTime }

public class GPGScore {
}

public static class PlayGameServices {
	public static string playerName = "Player";
	public static string lastShownLeaderboard;
	// Best score submitted per leaderboard id.
	public static Dictionary<string, long> bestScores = new Dictionary<string, long>();
	static bool signedIn;

	public static bool isSignedIn() {
		return signedIn;
	}

	/// <summary>
	/// Signs in at once with no account or network, unlike the Prime31 plugin, which goes through
	/// Google Play and reports success or failure later.
	/// </summary>
	public static void authenticate() {
		signedIn = true;
		GPGManager.authenticationSucceeded(playerName);
	}

	public static void signOut() {
		signedIn = false;
		GPGManager.userSignedOut();
	}

	/// <summary>
	/// Keeps scores only in bestScores in memory, and raises the success or failure event before
	/// returning rather than after a server reply.
	/// </summary>
	public static void submitScore(string leaderboardId, long score) {
		if (!signedIn) {
			GPGManager.submitScoreFailed(leaderboardId, "not signed in");
			return;
		}
		long best;
		bool newBest = !bestScores.TryGetValue(leaderboardId, out best) || score > best;
		if (newBest) bestScores[leaderboardId] = best = score;
		Dictionary<string, object> report = new Dictionary<string, object>();
		report.Add("leaderboardId", leaderboardId);
		report.Add("score", score);
		report.Add("bestScore", best);
		report.Add("newBest", newBest);
		GPGManager.submitScoreSucceeded(leaderboardId, report);
	}

	/// <summary>
	/// Logs the stored best score instead of opening the native leaderboard screen.
	/// </summary>
	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope) {
		lastShownLeaderboard = leaderboardId;
		long best;
		Debug.Log("Leaderboard " + leaderboardId + " (" + timeScope + "): " + (bestScores.TryGetValue(leaderboardId, out best) ? playerName + " " + best : "no scores"));
	}

	public static void enableDebugLog(bool shouldEnable) {
	}

	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) {
	}
}

public static class GPGManager {
	public static event Action<string> authenticationSucceededEvent;
	public static event Action userSignedOutEvent;
	public static event Action<string> reloadDataForKeyFailedEvent;
	public static event Action<string> reloadDataForKeySucceededEvent;
	public static event Action<string> loadCloudDataForKeyFailedEvent;
	public static event Action<int, string> loadCloudDataForKeySucceededEvent;
	public static event Action<string> updateCloudDataForKeyFailedEvent;
	public static event Action<int, string> updateCloudDataForKeySucceededEvent;
	public static event Action<string> clearCloudDataForKeyFailedEvent;
	public static event Action<string> clearCloudDataForKeySucceededEvent;
	public static event Action<string> deleteCloudDataForKeyFailedEvent;
	public static event Action<string> deleteCloudDataForKeySucceededEvent;
	public static event Action<string, string> unlockAchievementFailedEvent;
	public static event Action<string, bool> unlockAchievementSucceededEvent;
	public static event Action<string, string> incrementAchievementFailedEvent;
	public static event Action<string, bool> incrementAchievementSucceededEvent;
	public static event Action<string, string> revealAchievementFailedEvent;
	public static event Action<string> revealAchievementSucceededEvent;
	public static event Action<string, string> submitScoreFailedEvent;
	public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static event Action<string, string> loadScoresFailedEvent;
	public static event Action<List<GPGScore>> loadScoresSucceededEvent;

	internal static void authenticationSucceeded(string playerName) {
		if (authenticationSucceededEvent != null) authenticationSucceededEvent(playerName);
	}

	internal static void userSignedOut() {
		if (userSignedOutEvent != null) userSignedOutEvent();
	}

	internal static void submitScoreFailed(string leaderboardId, string error) {
		if (submitScoreFailedEvent != null) submitScoreFailedEvent(leaderboardId, error);
	}

	internal static void submitScoreSucceeded(string leaderboardId, Dictionary<string, object> report) {
		if (submitScoreSucceededEvent != null) submitScoreSucceededEvent(leaderboardId, report);
	}
}
