// Stand-ins for Unity's ad, analytics and social services: each logs what it was given.
using System;

namespace UnityEngine.Advertisements {

	/// <summary>
	/// The ad service: always ready.
	/// </summary>
	public static class Advertisement {
		public static bool IsReady() => true;

		public static void Show(){
			Debug.Log("Advertisement: an ad was shown");
		}
	}
}

namespace UnityEngine.Analytics {

	public static class Analytics {
		public static void CustomEvent(string customEventName){
			Debug.Log("Analytics: " + customEventName);
		}
	}
}

namespace UnityEngine {

	/// <summary>
	/// The platform's sign-in, leaderboard and achievement service: it answers success.
	/// </summary>
	public static class Social {
		public static void ReportScore(long score, string board, Action<bool> callback){
			Debug.Log("Social: score " + score + " reported to " + board);
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback){
			Debug.Log("Social: progress " + progress + " reported to " + achievementID);
			callback(true);
		}

		public static void ShowLeaderboardUI(){
			Debug.Log("Social: the leaderboard is shown");
		}

		public static void ShowAchievementsUI(){
			Debug.Log("Social: the achievements are shown");
		}
	}
}
