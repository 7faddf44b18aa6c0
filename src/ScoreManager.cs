/*
 * Holds the current run's score, the best and cumulative scores, and the medal earned, and raises
 * an event on each change. InitializeScores loads the totals from PlayerPrefs under
 * GameDataManager's keys. RegisterScore folds a finished run into the totals, posts the session
 * best through SocialManager, picks the highest medal reached and unlocks the matching
 * achievements. GameDataManager reads BestScore and cumulativeScore to write them back.
 */
using UnityEngine;
using MelbeTiaTools;

public class ScoreManager : Singleton<ScoreManager> {

    public const int STARTING_SCORE = 0;
    /// <summary>
    /// The enum values are the medal thresholds, the *_SCORE constants. They must rise in
    /// declaration order.
    /// </summary>
    public enum MedalType { None = 0, Bronze = BRONZE_SCORE, Silver = SILVER_SCORE, Gold = GOLD_SCORE };
    public const int BRONZE_SCORE = 50;
    public const int SILVER_SCORE = 75;
    public const int GOLD_SCORE = 125;
    public const int BEAT_DEV_SCORE = 292;
    public const int AD_REMOVE_SCORE = 2000; //Scores reaching this are considered 'advanced players', since we expect a starting point around 100.
    
    public event BestScoreChangedEventHandler BestScoreChanged;
    public event ScoreChangedEventHandler ScoreChanged;
    public event MedalAwardedEventHandler MedalAwarded;
    public event ScoreResetEventHandler ScoreResetEvent;
    public event ScoresInitializedEventHandler ScoresInitialized;

    private int score = 0;
    private int bestScore = 0;
    /// <summary>
    /// The highest score seen in this session. It is posted to the leaderboard in place of the
    /// current run's score.
    /// </summary>
    private int bestScoreThisSession = 0;
    public int cumulativeScore { get; private set; }

    public int Score {
        get {
            return score;
        }
        private set {
            // ScoreChanged fires on every set, even when the value is unchanged.
            score = value;
            if (ScoreChanged != null) {
                ScoreChanged();
            }
        }
    }
    public int BestScore {
        get {
            return bestScore;
        }
        private set {
            // An equal value is accepted and still raises BestScoreChanged; a lower one is only
            // logged.
            if (value >= bestScore) {
                bestScore = value;
                if (BestScoreChanged != null) {
                    BestScoreChanged();
                }
            }
            else {
                Debug.LogWarning("Attempted to set best score lower than current. Ignored.");
            }
	    }
    }
    private MedalType currentMedal = MedalType.None;
    public MedalType CurrentMedal {
        get {
            return currentMedal;
        }
        private set {
            currentMedal = value;

            // MedalAwarded fires only for a real medal, so when ResetScore clears to None no event
            // is raised.
            if (value != MedalType.None) {
                if (MedalAwarded != null) {
                    MedalAwarded();
                }
            }
        }
    }

	// Use this for initialization
	void Start () {
        // Hooked so the session best is posted again once sign-in completes.
        SocialManager.Instance.OnAuthenticated += ReportBestScoreOfSession;
        InitializeScores();
    }

    public void InitializeScores() {
        ResetScore();
        // Written straight to the field, because the setter would refuse a stored value lower than
        // the one in memory, as after DeleteGameData.
        bestScore = PlayerPrefs.GetInt(GameDataManager.BEST_SCORE);
        cumulativeScore = PlayerPrefs.GetInt(GameDataManager.CUMULATIVE_SCORE);

        if (ScoresInitialized != null) {
            ScoresInitialized();
        }
    }

    public void AddPoints(int points) {
        Score += points;
    }

    public void SetPoints(int points) {
        Score = points;
    }

    /// <summary>
    /// Adds the current Score into RegisteredScore
    /// </summary>
    public void RegisterScore() {
        cumulativeScore += Score;
        if (Score > BestScore) {
            BestScore = score;
        }
        ReportBestScoreOfSession();

        MedalType earnedMedal = MedalType.None;

        // GetValues lists the values in ascending order, so the last threshold reached wins. With
        // Score 80, None (0), Bronze (50) and Silver (75) match but Gold (125) does not, giving
        // Silver. A Score of 0 or less keeps None.
        foreach(MedalType medalType in System.Enum.GetValues(typeof(MedalType))) {
            if (Score > 0) {
                if (Score >= (int)medalType) {
                    earnedMedal = medalType;
                }
            }
        }

        if (earnedMedal != MedalType.None) {
            CurrentMedal = earnedMedal;
            UnlockMedalAchievements(CurrentMedal);
        }

        // The test is strictly greater: 292 does not unlock this achievement, and 293 does.
        if(Score > BEAT_DEV_SCORE)
            SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveHighScoreAchievement, 100f);
    }

    public void ReportBestScoreOfSession() {
        if (Score > bestScoreThisSession)
            bestScoreThisSession = Score;

        // Posts the session best, not this run: after runs of 40, 90 and 60, the third call still
        // posts 90.
        SocialManager.Instance.PostToLeaderboard(bestScoreThisSession);
    }

    public void ResetScore() {
        Score = 0;
        CurrentMedal = MedalType.None;

        if (ScoreResetEvent != null) {
            ScoreResetEvent();
        }
    }

    public bool CumulativeScoreExceedsAdMinimum() {
        // Inclusive, so a cumulative score of exactly 2000 passes.
        return cumulativeScore >= AD_REMOVE_SCORE;
    }

    private void UnlockMedalAchievements(MedalType medal) {
        // Each medal also unlocks every lower medal's achievement, so Gold unlocks all three.
        switch (medal) {
            case MedalType.Bronze:
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveBronzeAchievement, 100f);
                break;
            case MedalType.Silver:
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveBronzeAchievement, 100f);
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveSilverAchievement, 100f);
                break;
            case MedalType.Gold:
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveBronzeAchievement, 100f);
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveSilverAchievement, 100f);
                SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveGoldAchievement, 100f);
                break;
        }
    }

    //DELEGATES AND EVENTS
    public delegate void ScoreChangedEventHandler();
    public delegate void BestScoreChangedEventHandler();
    public delegate void MedalAwardedEventHandler();
    public delegate void ScoreResetEventHandler();
    public delegate void ScoresInitializedEventHandler();
}
