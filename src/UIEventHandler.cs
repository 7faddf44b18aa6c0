/*
 * Mirrors the score, best score and medal held by the ScoreManager singleton into fields that UI
 * code can read, and re-raises that manager's events and the FishMinigameManager reset event as
 * its own events. It subscribes in OnEnable and unsubscribes in OnDisable, so forwarding happens
 * only while the component is enabled. Each handler first copies the latest values from the
 * singleton and builds the display strings, then raises its matching event, so listeners always
 * read refreshed fields.
 */
using UnityEngine;
using MelbeTiaTools;

public class UIEventHandler : MonoBehaviour {

  public int UIScore;
  /// <summary>
  /// Only the handlers below assign these values, by copying from the ScoreManager. UIScore is a
  /// public field, but RefreshUIScore overwrites it on every score change.
  /// </summary>
  public int UIBestScore { get; private set; }
  public ScoreManager.MedalType UIMedal { get; private set; }

  public string ScoreAndUnit;
  public string BestScoreAndUnit;

  public delegate void UIBestScoreChangedEventHandler();
  public event UIBestScoreChangedEventHandler UIBestScoreChanged;

  public delegate void UIScoreChangedEventHandler();
  public event UIScoreChangedEventHandler UIScoreChanged;

  public delegate void UIMedalAwardedEventHandler();
  public event UIMedalAwardedEventHandler UIMedalAwarded;

  public delegate void UIScoreResetEventHandler();
  public event UIScoreResetEventHandler UIScoreReset;

  public delegate void UIScoresInitializedEventHandler();
  public event UIScoresInitializedEventHandler UIScoresInitialized;

  public delegate void UIResetGameEventHandler();
  public event UIResetGameEventHandler UIResetGameEvent;

  void OnEnable() {
    RegisterEvents();
  }

  void OnDisable() {
    UnregisterEvents();
  }

  void RegisterEvents() {
    // Both singletons must be reachable whenever this component is enabled, because subscription
    // happens immediately in OnEnable.
    Singleton<ScoreManager>.Instance.BestScoreChanged += HandleBestScoreChanged;
    Singleton<ScoreManager>.Instance.ScoreChanged += HandleScoreChanged;
    Singleton<ScoreManager>.Instance.MedalAwarded += HandleMedalAwarded;
    Singleton<ScoreManager>.Instance.ScoreResetEvent += HandleScoreReset;
    Singleton<ScoreManager>.Instance.ScoresInitialized += HandleScoresInitialized;

    Singleton<FishMinigameManager>.Instance.ResetGameEvent += HandleResetGameEvent;
  }

  void UnregisterEvents() {
    Singleton<ScoreManager>.Instance.BestScoreChanged -= HandleBestScoreChanged;
    Singleton<ScoreManager>.Instance.ScoreChanged -= HandleScoreChanged;
    Singleton<ScoreManager>.Instance.MedalAwarded -= HandleMedalAwarded;
    Singleton<ScoreManager>.Instance.ScoreResetEvent -= HandleScoreReset;
    Singleton<ScoreManager>.Instance.ScoresInitialized -= HandleScoresInitialized;

    Singleton<FishMinigameManager>.Instance.ResetGameEvent -= HandleResetGameEvent;
  }

  void HandleMedalAwarded() {
    UIMedal = Singleton<ScoreManager>.Instance.CurrentMedal;

    // The null check covers the case with no subscribers, where invoking the event directly would
    // throw.
    if (UIMedalAwarded != null)
      UIMedalAwarded();
  }

  void HandleBestScoreChanged() {
    RefreshBestScore();
    if (UIBestScoreChanged != null)
      UIBestScoreChanged();
  }

  void HandleScoreChanged() {
    RefreshUIScore();
    if (UIScoreChanged != null)
      UIScoreChanged();
  }

  void HandleScoreReset() {
    RefreshUIScore();
    if (UIScoreReset != null)
      UIScoreReset();
  }

  /// <summary>
  /// Both values are refreshed before the event is raised, so listeners see a consistent score and
  /// best score.
  /// </summary>
  void HandleScoresInitialized() {
    RefreshBestScore();
    RefreshUIScore();
    if (UIScoresInitialized != null)
      UIScoresInitialized();
  }

  /// <summary>
  /// Nothing is refreshed here; the reset is only passed on to UI listeners.
  /// </summary>
  void HandleResetGameEvent() {
    if (UIResetGameEvent != null)
      UIResetGameEvent();
  }

  /// <summary>
  /// Only the current score gets this color markup around its unit. The best score string uses the
  /// plain unit.
  /// </summary>
  string GetColoredUnitText() {
    return "[color #e71215]" + Strings.SCORE_UNIT + "[/color]";
  }

  void RefreshUIScore() {
    UIScore = Singleton<ScoreManager>.Instance.Score;
    // For example, a score of 12 gives "12" followed by the unit wrapped in the color tags.
    ScoreAndUnit = UIScore.ToString() + GetColoredUnitText();
  }

  void RefreshBestScore() {
    UIBestScore = Singleton<ScoreManager>.Instance.BestScore;
    BestScoreAndUnit = UIBestScore.ToString() + Strings.SCORE_UNIT;
  }

}
