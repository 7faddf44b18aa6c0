/*
 * Wraps Unity's Social API, activated as Google Play Games, for sign-in, leaderboard scores and
 * achievements, and keeps a local achievement list loaded from GameDataManager. Start activates
 * the platform, hooks handlers onto OnAuthenticated and OnAuthenticationLogout, and signs in
 * silently if the stored cloud-services preference is on. Sign-in success turns that preference
 * on, and a failed sign-in or a detected logout turns it off. Achievements earned while signed out
 * stay EarnedUnsent and are reported together after the next successful sign-in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using MelbeTiaTools;
using System;
using System.Collections;

/*---------------------------------------------- 
 * Class: SocialManager
 * Type: Singleton
 *----------------------------------------------*/

public class SocialManager : Singleton<SocialManager> {
	public delegate void AuthenticatedEventHandler();
	public delegate void AuthenticationStartEventHandler();
	public delegate void AuthenticationEndEventHandler();

	public event AuthenticatedEventHandler OnAuthenticated;
	public delegate void AuthenticationLogoutHandler();
	public event AuthenticationLogoutHandler OnAuthenticationLogout;
	public event AuthenticationStartEventHandler AuthenticationStartEvent;
	public event AuthenticationEndEventHandler AuthenticationEndEvent;

	protected bool waitingForAuth = false;
	protected RBAchievement[] localAchievements;
	bool previouslyAuthenticated = false;
	bool socialUIFocused = false;


	/************************************************
	 * Built -in Unity Methods
	 ************************************************/

	void Awake() {
		InitializeAchievementsFromGameData();
	}

	void Start() {
		ActivateGooglePlayGamesAPI();

		// Removes itself after its first run while authenticated, so queued achievements are
		// flushed on the first successful sign-in only.
		OnAuthenticated += SubmitUnsubmittedAchievements;

		OnAuthenticated += TurnOnCloudServicesAsDefault;
		OnAuthenticationLogout += TurnOffCloudServicesAsDefault;

		// Check user preferences to see if we should automatically (silently) login
		if( GameDataManager.GetBoolPreference( GameDataManager.USING_CLOUD_SERVICES, false ) ) {
			Authenticate();
		}
	}




	/************************************************
	 * Protected Methods
	 ************************************************/

	void ActivateGooglePlayGamesAPI() {
		PlayGamesPlatform.DebugLogEnabled = false;
		PlayGamesPlatform.Activate();
	}






	/************************************************
	 * Public Methods
	 ************************************************/

	public bool authenticated { 
		get { return Social.Active.localUser.authenticated; }
	}

	public void Authenticate() {
		// waitingForAuth stays true from the request until its callback, so a second call in that
		// window only logs a warning.
		if( authenticated || waitingForAuth ) {
			Debug.LogWarning( "Ignoring repeated call to Authenticate()." );
			return;
		}

		// Sign in to Game Center / Google Play games
		if (!authenticated) {
			if ( AuthenticationStartEvent != null ) {
				AuthenticationStartEvent();
			}
			waitingForAuth = true;
			// The callback raises OnAuthenticated before setting previouslyAuthenticated, and it
			// clears waitingForAuth before AuthenticationEndEvent, so end listeners see the
			// request finished whether it succeeded or failed.
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					if( OnAuthenticated != null ) OnAuthenticated();
					previouslyAuthenticated = true;
					
				} else {
					TurnOffCloudServicesAsDefault();
				}
				waitingForAuth = false;
				if( AuthenticationEndEvent != null ) {
					AuthenticationEndEvent();
				}
			});
		}
	}

	public void PostToLeaderboard(int score) {
		if (authenticated) {
			// Scores are dropped when not signed in, and the report result is ignored.
			Social.ReportScore(score, GameServiceIDs.ActiveLeaderboardId, (bool success) => { });
		}
	}

	public void ShowLeaderboardsUI() {
		if( ! authenticated ) {
			// Subscribes itself so the UI opens once sign-in succeeds; the authenticated branch
			// unsubscribes it again.
			Authenticate();
			OnAuthenticated += ShowLeaderboardsUI;
		} else {
			// socialUIFocused tells OnApplicationFocus to poll for a sign-out when the player
			// returns from this UI.
			socialUIFocused = true;
			Social.ShowLeaderboardUI();
			OnAuthenticated -= ShowLeaderboardsUI;
		}
	}

	public void ShowAchievementsUI() {
		if( ! authenticated ) {
			Authenticate();
			OnAuthenticated += ShowAchievementsUI;
		} else {
			socialUIFocused = true;
			Social.ShowAchievementsUI();
			OnAuthenticated -= ShowAchievementsUI;
		}
	}

	public void UnlockAchievement(string achId, float progress = 100f)
	{
		RBAchievement rbAc = FindLocalAchievement(achId);
		if (rbAc == null) {
			Debug.LogWarning(string.Format("Achievement to be unlocked ({0}) not found.", achId));
			return;
		}
		
		// The local status is updated even when signed out; reporting happens now only if signed
		// in and the achievement is still EarnedUnsent, otherwise SubmitUnsubmittedAchievements
		// picks it up after sign-in.
		if( rbAc.status == RBAchievement.Status.Unearned ) {
			rbAc.MarkAchievementEarned();
		}

		if ( authenticated && rbAc.status == RBAchievement.Status.EarnedUnsent ) {
			ReportAchievementProgress(rbAc, progress);
		}
	}

	private void ReportAchievementProgress( RBAchievement achievement, float progress ) {
		// MarkAchievementSent runs whatever the outcome; MarkAchievementSubmitted runs only on
		// success.
		Social.ReportProgress( achievement.id, progress, (bool success) => {
			achievement.MarkAchievementSent();
			if ( success ) {
				achievement.MarkAchievementSubmitted();
			}
		});
	}

	private void SubmitUnsubmittedAchievements() {
		if( authenticated ) {
			for ( int i = 0; i < localAchievements.Length; i++ ) {
				RBAchievement achievement = localAchievements[i];
				if( achievement.status == RBAchievement.Status.EarnedUnsent ) {
					// Queued achievements are always reported at full progress, 100.
					ReportAchievementProgress(achievement, 100);
				}
			}
			OnAuthenticated -= SubmitUnsubmittedAchievements;
		}
	}

	public RBAchievement FindLocalAchievement(string id)
	{
		for (int i = 0; i < localAchievements.Length; i++) {
			// A CompareTo result of 0 counts as a match; the first match wins, and null means no
			// match or an empty list.
			if (localAchievements[i].id.CompareTo(id) == 0) {
				return localAchievements[i];
			}
		}
		return null;
	}

	public RBAchievement[] GetAchievements()
	{
		return localAchievements;
	}

	public void InitializeAchievementsFromGameData()
	{
		// Runs from Awake, so the list exists before Start's silent sign-in can reach
		// SubmitUnsubmittedAchievements.
		localAchievements = Singleton<GameDataManager>.Instance.LoadAchievements();

		for ( int i = 0; i < localAchievements.Length; i++ ) {
			RBAchievement achievement = localAchievements[i];
			// Achievements stored as EarnedSentOnce go back to EarnedUnsent, so they are reported
			// again after the next sign-in.
			if ( achievement.status == RBAchievement.Status.EarnedSentOnce ) {
				achievement.SetStatus( RBAchievement.Status.EarnedUnsent );
			}
		}
	}

	private void TurnOnCloudServicesAsDefault() {
		if( !GameDataManager.GetBoolPreference( GameDataManager.USING_CLOUD_SERVICES, false ) ) {
			GameDataManager.SetBoolPreference( GameDataManager.USING_CLOUD_SERVICES, true );
		}
	}

	private void TurnOffCloudServicesAsDefault() {
		if( GameDataManager.GetBoolPreference( GameDataManager.USING_CLOUD_SERVICES, false ) ) {
			GameDataManager.SetBoolPreference( GameDataManager.USING_CLOUD_SERVICES, false );
		}
	}
	
	private IEnumerator PollForSignOut( float pollTime ) {
		float time = 0;
		// Checks every frame for pollTime seconds and raises OnAuthenticationLogout on each frame
		// the user is unauthenticated, so listeners can run more than once.
		while(time < pollTime) {
			time += Time.deltaTime;
			if(!authenticated && OnAuthenticationLogout != null) {
				OnAuthenticationLogout();
			}
			yield return null;
		}
	}






	/************************************************
	 * Event Handling Methods
	 ************************************************/

	void OnDisable() {
		OnAuthenticated -= TurnOnCloudServicesAsDefault;
		OnAuthenticationLogout -= TurnOffCloudServicesAsDefault;
	}

	void OnApplicationFocus(bool focused) {
		// Returning from a social UI opened here starts a five-second sign-out poll; any other
		// regain of focus raises a logout once if the user was signed in earlier this session and
		// no longer is.
		bool authenticationLogoutDetected = ( ! authenticated && previouslyAuthenticated );
		if( focused && socialUIFocused ) {
			socialUIFocused = false;
			StartCoroutine(PollForSignOut(5f));
		} else if( focused && authenticationLogoutDetected && OnAuthenticationLogout != null ) {
			OnAuthenticationLogout();
		}
	}
}
