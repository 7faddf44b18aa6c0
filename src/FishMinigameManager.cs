/*
 * Drives a fish-swimming minigame through its screens (splash or title, Ready, play, pause and
 * game over), each shown by ScreenManager.ChangeScreen. PlayGame and RetryGame start a fade and
 * hook a one-shot FadeInComplete handler that rebuilds the field through ResetGame, which destroys
 * the old player fish and spawns a new one. Play begins in StartPlaying, either from
 * AcknowledgeReady or straight after the retry fade. While isPlaying is true, Update turns
 * survival time into the ScoreManager score. EndGame stops enemies, registers the score and saves
 * data through GameDataManager.
 */
using UnityEngine;
using MelbeTiaTools;
using UnityStandardAssets._2D;
using DaikonForge;

/// <summary>
/// Minngame manager singleton that controls changing screens, starting play, 
/// registering scores, etc.
/// </summary>
public class FishMinigameManager : Singleton<FishMinigameManager>, IMinigameManager {

    //DELEGATES AND EVENTS
    public delegate void ResetGameEventHandler();
    /// <summary>
    /// Raised at the start of every ResetGame, before enemies, rocks and the player are cleared, so
    /// listeners can restore their own state first.
    /// </summary>
    public event ResetGameEventHandler ResetGameEvent;

    //FIELDS
    public GameObject fishPrefab;
    public Transform fishSpawn;
    /// <summary>
    /// Kept so InitializeReadyState can destroy the title-screen fish when play is set up.
    /// </summary>
    private GameObject titleFish;
    public GameObject titleScreenFishPrefab;
    public Transform titleFishSpawn;
    /// <summary>
    /// Turned on by InitializeReadyState and off by AcknowledgeReady, so it is active only while
    /// the Ready screen holds player input disabled.
    /// </summary>
    public GameObject forceSwimTrigger;
    public bool invertGravity = false;
    public float scrollSpeed;

    //DEBUG
    public bool DEBUG = false;
    public bool skipSplash = false;
    /// <summary>
    /// Added on top of the time-based score at each score tick, and set back to 0 by ResetGame.
    /// </summary>
    public int debugAddPoints = 0;

    //Managers
    public ScreenManager screenManager { get; set; }

    //GUI components
    public dfLabel statusText { get; set; }

    //Gameplay status
    public bool isPlaying { get; protected set; }
    /// <summary>
    /// SpawnFish sets Player and fish to the same spawned instance and caches its
    /// CustomPlatformerCharacter2D in playerCharacter.
    /// </summary>
    public GameObject Player { get; private set; }
    public CustomPlatformerCharacter2D playerCharacter { get; private set; }
    public GameObject fish { get; set; }
    public float surviveTime { get; protected set; }
    /// <summary>
    /// Measures time since the last score write, so Update rewrites the score at most once per half
    /// second of this timer.
    /// </summary>
    RBCountUpTimer timeSinceLastScoreUpdate;

    // Use this for initialization
    void Awake() {
        Application.targetFrameRate = 60;
    }

    void Start() {

        //Initialize managers
        screenManager = this.gameObject.GetComponent<ScreenManager>();

        //Initialize GUI components
        statusText = GameObject.Find(Names.GUINames.STATUS_TEXT).GetComponent<dfLabel>();

        // InitializeGame uses screenManager, so the lookup above must come first. The timer is
        // created afterwards but is first used only when StartPlaying runs.
        InitializeGame();
        timeSinceLastScoreUpdate = new RBCountUpTimer();
    }

    void Update() {
        if (isPlaying) {
            //Add points based on how long we've survived
            surviveTime += Time.deltaTime;
            // Scoring stops once the player is dead, even though isPlaying stays true until
            // EndGame.
            if (playerCharacter.IsDead == false && timeSinceLastScoreUpdate.GetTimeSinceStarted() > 0.5f) {
                // The score is recomputed from total survival time, not accumulated: 10.3 seconds
                // gives floor(20.6) = 20 points, plus debugAddPoints. Because SetPoints
                // overwrites, points added elsewhere while the player is alive are replaced at the
                // next tick.
                int points = Mathf.FloorToInt(surviveTime * 2);
                ScoreManager.Instance.SetPoints(points + debugAddPoints);
                // Restarting here makes the next update wait another half second.
                timeSinceLastScoreUpdate.StartTimer();
            }
        }

        //Pressing Escape
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape pauses during play and backs out of the credits. On any other screen except
            // Paused it quits; on Paused it does nothing.
            if (isPlaying) {
                PauseGame();
            }
            else if (screenManager.currentScreen.screen == ScreenManager.ScreenId.Credits) {
                GameObject.Find(Names.GUINames.INPUT_HANDLER).GetComponent<InputHandler>().ClickCreditsBack();
            }
            else if (screenManager.currentScreen.screen != ScreenManager.ScreenId.Paused) {
                Application.Quit();
            }
        }

        //Debug inputs
        if (DEBUG) {
            // Debug keys: 0 kills the player at once. 9 adds 49 points and 1, 2 and 3 add the
            // bronze, silver and gold thresholds before killing the player.
            if (Input.GetKeyDown("0")) {
                //Kill player
                KillPlayer();
            }
            else if (Input.GetKeyDown("9")) {
                ScoreManager.Instance.AddPoints(49);
                KillPlayer();
            }
            else if (Input.GetKeyDown("1")) {
                ScoreManager.Instance.AddPoints(ScoreManager.BRONZE_SCORE);
                KillPlayer();
            }
            else if (Input.GetKeyDown("2")) {
                ScoreManager.Instance.AddPoints(ScoreManager.SILVER_SCORE);
                KillPlayer();
            }
            else if (Input.GetKeyDown("3")) {
                ScoreManager.Instance.AddPoints(ScoreManager.GOLD_SCORE);
                KillPlayer();
            }
            // Checked outside the else-if chain, so W can act in the same frame as a number key.
            if (Input.GetKeyDown(KeyCode.W)) {
                //Instantiate big fish
                EnemyManager.Instance.ForceBigFishSpawn();
            }
        }

    }

    /// <summary>
    /// Only the pause signal is handled, and resuming leaves the game on the Paused screen until
    /// UnPauseGame is called. Outside play, PauseGame only logs.
    /// </summary>
    void OnApplicationPause(bool paused) {
        if (paused) {
            PauseGame();
        }
    }

    /// <summary>
    /// Sets up initial game state
    /// </summary>
    public void InitializeGame() {
        isPlaying = false;

        invertGravity = false;

        // Enemies stay disabled until StartPlaying turns the EnemyManager on.
        EnemyManager.Instance.enabled = false;

        // With both flags set, the splash is skipped and the title appears with a zero transition
        // time.
        if (DEBUG && skipSplash) {
            GoToTitle(0.0f);
        }
        else {
            screenManager.ChangeScreen(ScreenManager.ScreenId.Splash);
        }
    }

    public void GoToTitle(float transitionTime) {
        screenManager.ChangeScreen(ScreenManager.ScreenId.Title, transitionTime);
        // A new title fish is spawned on each GoToTitle call. ReturnToTitleFromCredits spawns none
        // and leaves titleFish as it is.
        SpawnTitleScreenFish();
        AudioManager.Instance.PlayWaveSound();
        AudioManager.Instance.StartMusic();
    }

    public void ReturnToTitleFromCredits(float transitionTime) {
        screenManager.ChangeScreen(ScreenManager.ScreenId.Title, transitionTime);
    }

    public void GoToCredits(float transitionTime) {
        screenManager.ChangeScreen(ScreenManager.ScreenId.Credits, transitionTime);
    }

    public void PlayGame() {
        TransitionToReady();
    }

    /// <summary>
    /// Transition to the 'ready?' screen in the game.
    /// </summary>
    private void TransitionToReady() {
        //Transition to the next screen in about 1 seconds
        screenManager.ChangeScreen(ScreenManager.ScreenId.Ready, 0.35f, false);
        // The handler unsubscribes itself when it runs, so the Ready setup happens once per
        // subscription.
        screenManager.FadeInComplete += OnFadeInToReadyComplete;
    }

    /// <summary>
    /// Method to initiate gameplay from the 'ready?' screen.
    /// </summary>
    private void TransitionToPlaying() {
        screenManager.ChangeScreen(ScreenManager.ScreenId.Playing, 0.35f, false);
        screenManager.FadeInComplete += OnFadeInToPlayComplete;
    }

    /// <summary>
    /// Callback to run as soon as the fade transition to Ready! screen is complete.
    /// </summary>
    void OnFadeInToReadyComplete() {
        InitializeReadyState();
        screenManager.FadeInComplete -= OnFadeInToReadyComplete;
    }

    /// <summary>
    /// Sets up all the stuff necessary for the Ready! screen.
    /// </summary>
    void InitializeReadyState() {
        if (titleFish != null) {
            // Clearing the reference stops a later pass from destroying the same object again.
            GameObject.Destroy(titleFish);
            titleFish = null;
        }

        ResetGame();

        // This must follow ResetGame, which replaces Player with a fresh fish. Input on that fish
        // stays off until AcknowledgeReady turns it back on.
        Player.GetComponent<CustomPlatformer2DUserControl>().InputDisabled = true;
        forceSwimTrigger.SetActive(true);
    }

    /// <summary>
    /// Callback to run once the fade transition to play is done.
    /// </summary>
    void OnFadeInToPlayComplete() {
        // The retry path skips the Ready screen. The field is rebuilt and play starts at once, and
        // player input and forceSwimTrigger are left untouched.
        ResetGame();
        StartPlaying();
        screenManager.FadeInComplete -= OnFadeInToPlayComplete;
    }

    /// <summary>
    /// Returns the playing field to initial state.
    /// </summary>
    void ResetGame() {
        if (ResetGameEvent != null) {
            ResetGameEvent();
        }

        EnemyManager.Instance.RemoveLingeringEnemies();
        DoodadManager.Instance.DeactivateAllRocks();
        if (Player != null) {
            // Unity's Destroy removes the object at the end of the frame. SpawnFish below
            // overwrites Player, so later code reaches only the new fish.
            Destroy(Player);
        }

        debugAddPoints = 0;

        // ResetScore also clears the current medal and raises ScoreResetEvent.
        ScoreManager.Instance.ResetScore();

        SpawnFish();
    }

    public void AcknowledgeReady() {
        // Time is resumed only when TimeManager reports it paused.
        if (TimeManager.Instance.IsPaused) {
            TimeManager.Instance.RequestUnpause();
        }
        // Undoes what InitializeReadyState set up: the trigger is switched off and input is
        // re-enabled on the current Player.
        forceSwimTrigger.SetActive(false);
        Player.GetComponent<CustomPlatformer2DUserControl>().InputDisabled = false;
        StartPlaying();
    }

    /// <summary>
    /// Actually starts the gameplay after any initial game input ('ready' screen, etc.) is satisfied.
    /// </summary>
    void StartPlaying() {
        isPlaying = true;
        // Resetting surviveTime and the timer makes the time-based score of each run start from
        // zero.
        surviveTime = 0.0f;
        timeSinceLastScoreUpdate.StartTimer();
        EnemyManager.Instance.enabled = true;
        screenManager.ChangeScreen(ScreenManager.ScreenId.Playing);
        AudioManager.Instance.DuckSound(false);
    }

    public void PauseGame() {
        // Pause requests from other screens, including OnApplicationPause, only log here and never
        // switch to the Paused screen.
        if (!isPlaying) {
            Debug.Log("Attempted to pause while not in play mode. Ignoring.");
            return;
        }

        if (!TimeManager.Instance.IsPaused) { TimeManager.Instance.RequestPause(); }
        isPlaying = false;
        screenManager.ChangeScreen(ScreenManager.ScreenId.Paused);
        AudioManager.Instance.PauseSoundAndMusic();
    }

    public void UnPauseGame() {
        if (TimeManager.Instance.IsPaused) { TimeManager.Instance.RequestUnpause(); }
        isPlaying = true;
        screenManager.ChangeScreen(ScreenManager.ScreenId.Playing);
        AudioManager.Instance.UnPauseSoundAndMusic();
    }

    public void RetryGame() {
        TransitionToPlaying();
    }

    public void EndGame() {
        isPlaying = false;
        EnemyManager.Instance.enabled = false;
        // RegisterScore runs before SaveGameData, so the saved best and cumulative scores include
        // this run.
        ScoreManager.Instance.RegisterScore();
        GameDataManager.Instance.SaveGameData();
        screenManager.ChangeScreen(ScreenManager.ScreenId.GameOver);
        AudioManager.Instance.DuckSound(true);
    }

    public void DisplayStatusText(string text) {
        statusText.BringToFront();
        statusText.IsVisible = true;
        statusText.Text = text;

        // Resizing after setting Text makes the label fit the new string.
        statusText.Size = statusText.CalculateMinimumSize();
    }

    public void HideStatusText() {
        statusText.IsVisible = false;
    }

    void KillPlayer() {
        playerCharacter.Die(transform, 2.0f);
    }

    void SpawnFish() {
        // Spawned at fishSpawn with no rotation. The character component is cached so Update and
        // KillPlayer don't look it up again.
        fish = Instantiate(fishPrefab, fishSpawn.position, Quaternion.identity);
        Player = fish;
        playerCharacter = Player.GetComponent<CustomPlatformerCharacter2D>();
    }

    void SpawnTitleScreenFish() {
        titleFish = Instantiate(titleScreenFishPrefab, titleFishSpawn.position, Quaternion.identity);
    }

    public void SetGravityPositive() {
        // Makes gravityScale non-negative whatever its sign: -1.5 becomes 1.5, and 1.5 stays 1.5.
        fish.GetComponent<Rigidbody2D>().gravityScale = Mathf.Abs(fish.GetComponent<Rigidbody2D>().gravityScale);
    }
}
