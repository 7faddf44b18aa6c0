using UnityEngine;

/*---------------------------------------------- 
 * Class: ScreenManager
 *----------------------------------------------*/

public class ScreenManager : MonoBehaviour
{
#region Public Enums
	/// <summary>
	/// Panels are looked up by these values with a linear search, so each value shown on screen
	/// needs a matching entry in allScreens.
	/// </summary>
	public enum ScreenId
	{
		Splash,
		Credits,
		Title,
		Ready,
		Playing,
		Paused,
		GameOver
	}

#endregion


#region Public Objects
	[System.Serializable]
	public class ScreenPanel
	{
		public ScreenPanel ( ScreenManager.ScreenId screen, MelbeTiaTools.RBdfPanel panel ){
			this.screen = screen;
			this.panel = panel;
		}
		public ScreenManager.ScreenId screen { get; private set; }
		public MelbeTiaTools.RBdfPanel panel { get; private set; }
	}

#endregion


#region Member Variables
	private MelbeTiaTools.ScreenFade screenFader;

	private ScreenId screenTransitioningTo;
	private bool transitionDuringFade = false;

	// An array containing all of the different menu screens in the game
	private ScreenPanel[] allScreens;

#endregion


#region Properties
	public ScreenPanel currentScreen { get; private set; }

#endregion


#region Events/Delegates
	public delegate void FadeCompleteHandler();
	public event FadeCompleteHandler FadeInComplete;
	public event FadeCompleteHandler FadeOutComplete;

#endregion


/************************************************
 * Built -in Unity Methods
 ************************************************/
	void Awake(){
		// GameObject.Find only returns active objects, so every screen panel and the fader must be
		// active in the scene when Awake runs.
		SetupScreens();
		LinkReferences();
	}


	/************************************************
	 * Protected Methods
	 ************************************************/
	private void LinkReferences() {
		screenFader = GameObject.Find(Names.GUINames.SCREEN_FADER).GetComponent<MelbeTiaTools.ScreenFade>();
	}

	// fill the array with the different screen panels found in the scene, and set the current screen (the one that is active by default)
	private void SetupScreens() {
		MelbeTiaTools.RBdfPanel splash = GameObject.Find(Names.GUINames.SPLASH_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel credits = GameObject.Find(Names.GUINames.CREDITS_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel title = GameObject.Find(Names.GUINames.TITLE_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel ready = GameObject.Find(Names.GUINames.READY_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel playing = GameObject.Find(Names.GUINames.PLAYING_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel paused = GameObject.Find(Names.GUINames.PAUSE_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();
		MelbeTiaTools.RBdfPanel gameOver = GameObject.Find(Names.GUINames.GAMEOVER_SCREEN).GetComponent<MelbeTiaTools.RBdfPanel>();

		// Splash must stay at index 0, because the next statement takes the first entry as the
		// starting screen.
		allScreens = new ScreenPanel[] {
			new ScreenPanel( ScreenId.Splash, splash),
			new ScreenPanel( ScreenId.Credits, credits),
			new ScreenPanel( ScreenId.Title, title),
			new ScreenPanel( ScreenId.Ready, ready),
			new ScreenPanel( ScreenId.Playing, playing),
			new ScreenPanel( ScreenId.Paused, paused),
			new ScreenPanel( ScreenId.GameOver, gameOver)
		};

		// set the current screen to the first screen (splash screen)
		currentScreen = allScreens[0];
	}




	/************************************************
	 * Public Methods
	 ************************************************/

	public void ChangeScreen( ScreenId transitionToScreen ) {

		// Built before the switch so it names the screen being left. The checks below only log;
		// the transition still happens.
		string invalidTransitionMessage = string.Format( "Invalid state transion: {0} to {1}", ScreenToString(currentScreen.screen), ScreenToString(transitionToScreen) );

		switch( transitionToScreen ) {
			case ScreenId.Splash:
			{
				// Splash has no allowed-source check and can be entered from any screen.
				SwitchToScreen( ScreenId.Splash );
				break;
			}
			case ScreenId.Title:
			{
				if( currentScreen.screen != ScreenId.Splash ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.Title );
				break;
			}
			case ScreenId.Credits:
			{
				if( currentScreen.screen != ScreenId.Title ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.Credits );
				break;
			}
			case ScreenId.Ready:
			{
				if( currentScreen.screen != ScreenId.GameOver && currentScreen.screen != ScreenId.Title ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.Ready );
				break;
			}
			case ScreenId.Playing:
			{
				if( currentScreen.screen != ScreenId.GameOver && currentScreen.screen != ScreenId.Ready && currentScreen.screen != ScreenId.Paused ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.Playing );
				break;
			}
			case ScreenId.Paused:
			{
				if( currentScreen.screen != ScreenId.Playing ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.Paused );
				break;
			}
			case ScreenId.GameOver:
			{
				if( currentScreen.screen != ScreenId.Playing ) { Debug.LogError( invalidTransitionMessage ); }
				SwitchToScreen( ScreenId.GameOver );
				break;
			}
			default:
			{
				Debug.LogError( invalidTransitionMessage );
				break;
			}
		}
	}

	/// <summary>
	/// Fade to white, and either change the screen in the middle of the fade (if switchDuringFade true)
	/// or after the fade is complete (if switchDuringFade false)
	/// </summary>
	/// <param name="transitionToScreen">Transition to screen.</param>
	/// <param name="fadeTime">Fade time.</param>
	/// <param name="switchDuringFade">If set to <c>true</c> switch during fade.</param>
	public void ChangeScreen( ScreenId transitionToScreen, float fadeTime, bool switchDuringFade = true ) {
		// A zero or negative fadeTime switches at once, without the fader, and raises neither
		// FadeInComplete nor FadeOutComplete.
		if ( fadeTime > 0 ) {
			// Turn off input to the screen while fading
			GameObject screenObject = currentScreen.panel.gameObject;
			screenObject.GetComponent<dfPanel>().Disable();
			screenFader.FadeToWhite(fadeTime);
			// Each handler removes itself when it runs, so one fade leaves no lasting
			// subscription. screenTransitioningTo is read only when the fade ends.
			screenFader.FadeComplete += OnFadeInComplete;
			screenTransitioningTo = transitionToScreen;
			transitionDuringFade = switchDuringFade;
		} else {
			SwitchToScreen(transitionToScreen);
		}
	}

	/// <summary>
	/// Raises the fade in complete event.
	/// If we have falgged transitionDuringFade, switch screens and fade out.
	/// If not, just fade out.
	/// </summary>
	private void OnFadeInComplete() {
		if( FadeInComplete != null) {
			FadeInComplete();
		}
		// The old panel is hidden while the screen is fully white. currentScreen still points at
		// it until ShowScreen replaces it.
		currentScreen.panel.Hide();
		screenFader.FadeComplete -= OnFadeInComplete;
		if( transitionDuringFade ) {
			ShowTransitioningToScreen();
		}
		// Fade-out always lasts 0.35 s, whatever fadeTime was passed in.
		screenFader.FadeOut( 0.35f );
		screenFader.FadeComplete += OnFadeOutComplete;
	}

	/// <summary>
	/// Raises the fade out complete event.
	/// If this transition was not switching screen during fade, switch screens now
	/// </summary>
	private void OnFadeOutComplete() {
		if( FadeOutComplete != null) {
			FadeOutComplete();
		}
		// In this mode no panel is visible for the 0.35 s fade-out, because the old one was
		// already hidden at fade-in completion.
		if( !transitionDuringFade ) {
			ShowTransitioningToScreen();
		}
		screenFader.FadeComplete -= OnFadeOutComplete;
	}

	private void ShowTransitioningToScreen() {
		ShowScreen(screenTransitioningTo);
	}

	/// <summary>
	/// If no entry matches, nothing is shown and currentScreen keeps its previous value, which is
	/// null when called from SwitchToScreen.
	/// </summary>
	private void ShowScreen(ScreenId screenToShow){
		for(int x = 0; x < allScreens.Length; x++){
			if( allScreens[x].screen == screenToShow ){
				allScreens[x].panel.Show();
				currentScreen = allScreens[x];
				break;
			}
		}
	}

	// Hides the current screen, and brings up the screen passed in
	private void SwitchToScreen( ScreenId screenToDisplay ) {
		// currentScreen can be null if an earlier ShowScreen found no match.
		if ( currentScreen != null ) {
			currentScreen.panel.Hide();
			currentScreen = null;
		}
		ShowScreen( screenToDisplay );
	}

	/// <summary>
	/// Used for log text. Values outside the enum map to "UndefinedState".
	/// </summary>
	public static string ScreenToString( ScreenId screen ) {
		switch( screen ) {
			case ScreenId.Splash: return "Splash";
			case ScreenId.Credits: return "Credits";
			case ScreenId.Title: return "Title";
			case ScreenId.Ready: return "Ready";
			case ScreenId.Playing: return "Playing";
			case ScreenId.Paused: return "Paused";
			case ScreenId.GameOver: return "GameOver";
			default: return "UndefinedState";
		}
	}
}
