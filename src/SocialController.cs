/*
 * Keeps the last awoken instance in the static i for callers to reach. Each report hands its value
 * to Unity's Social API and only logs the success flag in the callback; nothing is retried or
 * stored. Achievement IDs are the enum member names, and every score goes to the one fixed
 * leaderboard ID.
 */
using UnityEngine;

/// <summary>
/// Hands scores and achievement progress on to the platform's social service.
/// </summary>
public class SocialController : MonoBehaviour {

	public static SocialController i;

	private const string leaderboardID = "highscores";

	void Awake(){
		i = this;
	}

	public void ReportAchievementProgress(AchievementID achievement, double progress){
		Social.ReportProgress(achievement.ToString(), progress, (bool success) => {
			Debug.Log("PEKLER-LOG: Reported " + achievement + ": " + success);
		});
	}

	/// <summary>
	/// The three counts go through unchanged as progress values, widened from int to double.
	/// </summary>
	public void ReportDefaultAchievementProgressions(int goodCurves, int perfectCurves, int asteroids){
		ReportAchievementProgress(AchievementID.goodCurves, goodCurves);
		ReportAchievementProgress(AchievementID.perfectCurves, perfectCurves);
		ReportAchievementProgress(AchievementID.asteroids, asteroids);
	}

	public void PublishScoreToLeaderboards(int score){
		Social.ReportScore(score, leaderboardID, (bool success) => {
			Debug.Log("PEKLER-LOG: Published score " + score + ": " + success);
		});
	}

	public void OpenHighscores(){
		Social.ShowLeaderboardUI();
	}

	public void OpenAchievements(){
		Social.ShowAchievementsUI();
	}
}
