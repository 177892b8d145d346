/// <summary>
/// Member names are the IDs: SocialController sends each one as achievement.ToString().
/// </summary>
public enum AchievementID {
	upgraded,
	goodCurves,
	perfectCurves,
	asteroids
}
