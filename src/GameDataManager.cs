/*
 * Keeps scores, achievement states and on/off preferences in Unity's PlayerPrefs. Awake fills in
 * defaults for missing keys. SaveGameData copies the best and cumulative scores from ScoreManager
 * and the achievement states from SocialManager, then flushes them. DeleteGameData clears scores
 * and achievements and then tells both managers to reload.
 */
using MelbeTiaTools;
using UnityEngine;

public class GameDataManager : Singleton<GameDataManager> {

    public static string SOUND_ON_PREF = "soundOn";
    public static string MUSIC_ON_PREF = "musicOn";
    public static string USING_CLOUD_SERVICES = "usingCloudServices";
    public static string CUMULATIVE_SCORE = "cumulativeScore";
    public static string BEST_SCORE = "bestScore";
    public static string AD_FREE = "adFreeUnlocked";

    /// <summary>
    /// The achievement keys that this class defaults, loads and deletes, in this order.
    /// </summary>
    string[] achievementIDs = new string[] {
        GameServiceIDs.ActiveBronzeAchievement, 
        GameServiceIDs.ActiveSilverAchievement,
        GameServiceIDs.ActiveGoldAchievement,
        GameServiceIDs.ActiveWhaleAchievement,
        GameServiceIDs.ActiveSwarmAchievement,
        GameServiceIDs.ActiveHighScoreAchievement
    };

	// Use this for initialization
	void Awake () {
        InitializeDefaults();
	}
	
    /// <summary>
    /// Progress is written each time the app is sent to pause.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            SaveGameData();
        }
    }

    /// <summary>
    /// Saves game progress.
    /// </summary>
    public void SaveGameData() {
        PlayerPrefs.SetInt(BEST_SCORE, ScoreManager.Instance.BestScore);
        PlayerPrefs.SetInt(CUMULATIVE_SCORE, ScoreManager.Instance.cumulativeScore);
        SaveAchievements();
        // PlayerPrefs.Save writes the pending values to storage.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// DELETES ALL SAVED GAME DATA
    /// </summary>
    public void DeleteGameData() {
        PlayerPrefs.DeleteKey(BEST_SCORE);
        PlayerPrefs.DeleteKey(CUMULATIVE_SCORE);

        for (int i = 0; i < achievementIDs.Length; i++) {
            PlayerPrefs.DeleteKey(achievementIDs[i]);
        }

        // Sound, music and cloud preferences are not deleted, and InitializeDefaults keeps them.
        // It re-creates each achievement key at 0, and the managers then reload, reading the
        // missing score keys as 0.
        InitializeDefaults();
        ScoreManager.Instance.InitializeScores();
        SocialManager.Instance.InitializeAchievementsFromGameData();
    }

    public RBAchievement[] LoadAchievements() {
        RBAchievement[] achievements = new RBAchievement[achievementIDs.Length];

        for (int i = 0; i < achievementIDs.Length; i++) {
            string gameServicesID = achievementIDs[i];
            // GetInt returns 0 for a missing key, but InitializeDefaults has already stored 0 for
            // each of these keys.
            achievements[i] =  new RBAchievement(gameServicesID, PlayerPrefs.GetInt(gameServicesID));
        }

        return achievements;
    }

    public void SaveAchievements() {
        RBAchievement[] achievements = SocialManager.Instance.GetAchievements();

        for (int i = 0; i < achievements.Length; i++) {
            // Keys come from SocialManager's achievement ids, not from achievementIDs, and each
            // status is stored as its integer value.
            PlayerPrefs.SetInt(achievements[i].id, (int)achievements[i].status);
        }
    }

    private void InitializeDefaults() {
        if (!PlayerPrefs.HasKey(MUSIC_ON_PREF)) {
            SetBoolPreference(MUSIC_ON_PREF, true);
        }

        if (!PlayerPrefs.HasKey(SOUND_ON_PREF)) {
            SetBoolPreference(SOUND_ON_PREF, true);
        }

        if (!PlayerPrefs.HasKey(USING_CLOUD_SERVICES)) {
            SetBoolPreference(USING_CLOUD_SERVICES, false);
        }

        for (int i = 0; i < achievementIDs.Length; i++) {
            if (!PlayerPrefs.HasKey(achievementIDs[i])) {
                PlayerPrefs.SetInt(achievementIDs[i], 0);
            }
        }
    }

    public static void SetBoolPreference(string key, bool boolToStore) {
        int value = boolToStore ? 1 : 0;
        PlayerPrefs.SetInt(key, value);
    }

    public static bool GetBoolPreference(string key, bool defaultValue) {
        int defaultInt = defaultValue ? 1 : 0;
        // Any stored value of 1 or more reads as true, so 2 gives true and 0 gives false. The
        // default applies only when the key is absent.
        return PlayerPrefs.GetInt(key, defaultInt) >= 1;
    }
}
