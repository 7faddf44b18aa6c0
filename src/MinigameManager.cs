using UnityEngine;
using MelbeTiaTools;
using UnityStandardAssets._2D;
using DaikonForge;

/// <summary>
/// Minngame manager singleton that controls changing screens, starting play, 
/// registering scores, etc.
/// </summary>
public class MinigameManager : Singleton<MinigameManager> , IMinigameManager {
    
    //DELEGATES AND EVENTS
    public delegate void ResetGameEventHandler();
    public event ResetGameEventHandler ResetGameEvent;

    //Debug
    public int debugAddPoints = 0;
    public bool skipSplash = false;

    //Managers
    public ScreenManager screenManager { get; set; }

    //GUI components
    public dfLabel statusText { get; set; }

    //Gameplay status
    public bool isPlaying { get; protected set; }

	// Use this for initialization
	void Start () {

        //Initialize managers
        screenManager = this.gameObject.GetComponent<ScreenManager>();

        //Initialize GUI components
        statusText = GameObject.Find(Names.GUINames.STATUS_TEXT).GetComponent<dfLabel>();

        InitializeGame();
	}
	
	// Update is called once per frame
	void Update () {
        // These debug keys work only in debug builds. Key 0 does nothing here. Each other key adds
        // points and ends the game at once.
        if (Debug.isDebugBuild) {
            if (Input.GetKeyDown("0")) {
            }
            else if (Input.GetKeyDown("9")) {
                ScoreManager.Instance.AddPoints(49);
                EndGame();
            }
            else if (Input.GetKeyDown("1")) {
                ScoreManager.Instance.AddPoints(ScoreManager.BRONZE_SCORE);
                EndGame();
            }
            else if (Input.GetKeyDown("2")) {
                ScoreManager.Instance.AddPoints(ScoreManager.SILVER_SCORE);
                EndGame();
            }
            else if (Input.GetKeyDown("3")) {
                ScoreManager.Instance.AddPoints(ScoreManager.GOLD_SCORE);
                EndGame();
            }
        }
	}

    void OnGUI() {

        // The status text shows the current screen name on every GUI pass, not only when the
        // screen changes.
        DisplayStatusText(ScreenManager.ScreenToString(screenManager.currentScreen.screen));

        if (isPlaying && Debug.isDebugBuild) {

            float buttonWidth = 300;
            float buttonHeight = 125;

            // Screen.height / 2 is integer division, so an odd size is rounded down. Example: 1081
            // gives 540.
            float screenHeight = Screen.height / 2;
            float screenWidth = Screen.width / 2;
            // The End Game button is 300×125 and centred. The three smaller buttons are placed
            // below it.
            Rect rect = new Rect(screenWidth - buttonWidth / 2, screenHeight - buttonHeight / 2, buttonWidth, buttonHeight);
            Rect rect2 = new Rect(screenWidth - buttonWidth / 2, screenHeight + buttonHeight / 2 + 10, buttonWidth / 2, buttonHeight / 2);
            Rect rect3 = new Rect(screenWidth, screenHeight + buttonHeight / 2 + 10, buttonWidth / 2, buttonHeight / 2);
            Rect rect4 = new Rect(screenWidth - buttonWidth / 4, screenHeight + buttonHeight + 10, buttonWidth / 2, buttonHeight / 2);

            int addPointAmount = 5;
            if (GUI.Button(rect, "End Game")) {
                EndGame();
            }
            
            // Only one of these three buttons can act in a single pass because of the else-if
            // chain.
            if(GUI.Button(rect2, "Subtract " + addPointAmount + " points.")) {
                ScoreManager.Instance.AddPoints(-addPointAmount);
            }
            else if (GUI.Button(rect3, "Add " + addPointAmount + " points.")) {
                ScoreManager.Instance.AddPoints(addPointAmount);
            }
            else if (GUI.Button(rect4, "Delete Saved Data")) {
                GameDataManager.Instance.DeleteGameData();
            }
        }
    }

    /// <summary>
    /// This takes no parameter, so PauseGame also runs on resume. There it is ignored, because play
    /// is no longer running.
    /// </summary>
    void OnApplicationPause() {
        PauseGame();
    }

    public void InitializeGame() {
        isPlaying = false;
        
        // In this class the splash is skipped only in debug builds with skipSplash set.
        if (Debug.isDebugBuild && skipSplash) {
            GoToTitle(0.0f);
        }
        else {
            screenManager.ChangeScreen(ScreenManager.ScreenId.Splash);
        }
    }

    public void GoToTitle(float transitionTime) {
        screenManager.ChangeScreen(ScreenManager.ScreenId.Title, transitionTime);
    }

    public void PlayGame() {
        TransitionToReady();
    }

    /// <summary>
    /// Transition to the 'ready?' screen in the game.
    /// </summary>
    void TransitionToReady() {
        //Transition to the next screen in about 1 seconds
        screenManager.ChangeScreen(ScreenManager.ScreenId.Ready, 0.35f, false);
        screenManager.FadeInComplete += OnFadeInToReadyComplete;
    }

    /// <summary>
    /// Method to initiate gameplay from the 'ready?' screen.
    /// </summary>
    void TransitionToPlaying() {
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
        // Unlike the fish version, the ready state here only resets the score and notifies
        // listeners.
        ResetGame();
    }

    /// <summary>
    /// Callback to run once the fade transition to play is done.
    /// </summary>
    void OnFadeInToPlayComplete() {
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

        debugAddPoints = 0;

        ScoreManager.Instance.ResetScore();
    }

    /// <summary>
    /// Actually starts the gameplay after any initial game input ('ready' screen, etc.) is satisfied.
    /// </summary>
    void StartPlaying() {
        isPlaying = true;
        screenManager.ChangeScreen(ScreenManager.ScreenId.Playing);
        AudioManager.Instance.DuckSound(false);
    }

    public void AcknowledgeReady() {
        if (TimeManager.Instance.IsPaused) {
            TimeManager.Instance.RequestUnpause();
        }
        StartPlaying();
    }

    public void PauseGame() {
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
        // Nothing is saved here, unlike the fish version's EndGame.
        ScoreManager.Instance.RegisterScore();
        screenManager.ChangeScreen(ScreenManager.ScreenId.GameOver);
        AudioManager.Instance.DuckSound(true);
    }

    public void DisplayStatusText(string text) {
        statusText.BringToFront();
        statusText.IsVisible = true;
        statusText.Text = text;

        statusText.Size = statusText.CalculateMinimumSize();
    }

    public void HideStatusText() {
        statusText.IsVisible = false;
    }
}
