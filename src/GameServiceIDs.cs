/*
 * Holds identifiers for leaderboards, achievements, app IDs and ad units, grouped per service. The
 * Active fields copy the Google Play set when the class is first used, so code reading them gets
 * Google Play values, while the App Store set is read directly, as Strings does for its store
 * link.
 */
using UnityEngine;

public class GameServiceIDs
{
	/// <summary>
	/// These are static fields rather than constants, so they are assigned once during type
	/// initialization from the nested constants named on the right.
	/// </summary>
	public static string ActiveLeaderboardId = GooglePlay.LeaderboardId;
	public static string ActiveBronzeAchievement = GooglePlay.Achievements.BronzeMedal;
	public static string ActiveSilverAchievement = GooglePlay.Achievements.SilverMedal;
	public static string ActiveGoldAchievement = GooglePlay.Achievements.GoldMedal;
	public static string ActiveWhaleAchievement = GooglePlay.Achievements.WhaleWatcher;
	public static string ActiveSwarmAchievement = GooglePlay.Achievements.SwarmSurvivor;
	public static string ActiveHighScoreAchievement = GooglePlay.Achievements.HighScore;

	public class GooglePlay
	{
		public const string AppId = "YOUR_GOOGLE_PLAY_APP_ID";
		public const string LeaderboardId = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
		public class Achievements
		{
			public const string BronzeMedal = "YOUR_BRONZE_MEDAL_ACHIEVEMENT_ID";
			public const string SilverMedal = "YOUR_SILVER_MEDAL_ACHIEVEMENT_ID";
			public const string GoldMedal = "YOUR_GOLD_MEDAL_ACHIEVEMENT_ID";
			public const string WhaleWatcher = "YOUR_WHALE_WATCHER_ACHIEVEMENT_ID";
			public const string SwarmSurvivor = "YOUR_SWARM_SURVIVOR_ACHIEVEMENT_ID";
			public const string HighScore = "YOUR_HIGH_SCORE_ACHIEVEMENT_ID";
		}
	}
	
	public class AppStore
	{
		/// <summary>
		/// App Store identifiers use different names from the Google Play ones and none of the
		/// Active fields read them.
		/// </summary>
		public const string LeaderboardId = "MINIFISH_BEST01";
		public const string AppId = "YOUR_APP_STORE_APP_ID";
		public class Achievements
		{
			public const string BronzeMedal = "MINIFISH_BRONZE";
			public const string SilverMedal = "MINIFISH_SILVER";
			public const string GoldMedal = "MINIFISH_GOLD";
			public const string WhaleWatcher = "WHALEWATCHER";
			public const string SwarmSurvivor = "SWARMSURVIVOR";
			public const string HighScore = "MINIFISH_HIGHSCORE";
		}
	}
	
	public class AdMobIds
	{
		/// <summary>
		/// Ad unit identifiers for the top and bottom ad positions.
		/// </summary>
		public const string TopAdUnitId = "YOUR_TOP_AD_UNIT_ID";
		public const string BottomAdUnitId = "YOUR_BOTTOM_AD_UNIT_ID";
	}
}
