/*
 * Plays whole jobs of the game end to end: each test starts a fresh host through GameTest.Start,
 * drives it with the text commands a person would type and checks screens, the fish, scores and
 * the prefs file between steps. A second Start in one test builds a new host on the same prefs
 * file, so it sees only what the first host saved there. Timings and positions are checked as
 * ranges.
 */
using System.IO;
using GooglePlayGames;
using MelbeTiaTools;
using UnityEngine;
using Xunit;
using Status = MelbeTiaTools.RBAchievement.Status;

/// <summary>
/// One test a job, played as a person at the terminal would.
/// </summary>
public class JobTests : GameTest {
	[Fact]
	public void SplashHandsOverToTheTitle() {
		Start();
		// The splash must still show at 3.1 s and the title by 4.3 s, so a splash length outside
		// that window fails here.
		Run("wait 3.1");
		Assert.Equal(ScreenManager.ScreenId.Splash, CurrentScreen);
		Run("wait 1.2");
		Assert.Equal(ScreenManager.ScreenId.Title, CurrentScreen);
		Assert.NotNull(Object.FindObjectOfType<TitleScreenFish>());
		Assert.True(AudioManager.Instance.musicSource.isPlaying);
	}

	[Fact]
	public void ClickingTheTitleFishMakesItJump() {
		Start();
		Run("wait 5");
		Animator fin = Object.FindObjectOfType<TitleScreenFish>().finAnimator;
		Assert.False(fin.GetBool("Jump"));
		Run("click fish");
		Assert.True(fin.GetBool("Jump"));
	}

	[Fact]
	public void CreditsGoBackToTheTitleByButtonAndByEscape() {
		Start();
		Run("wait 5", "click credits", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.Credits, CurrentScreen);
		Run("click back", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.Title, CurrentScreen);
		Run("click credits", "wait 1", "key Escape", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.Title, CurrentScreen);
		Assert.False(host.HasQuit);
	}

	[Fact]
	public void ReadyKeepsANewFishSwimmingUntilReady() {
		Start();
		Run("wait 5", "click play", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.Ready, CurrentScreen);
		Assert.Null(Object.FindObjectOfType<TitleScreenFish>());
		CustomPlatformer2DUserControl control = Player.GetComponent<CustomPlatformer2DUserControl>();
		Assert.True(control.InputDisabled);
		// 30 samples 0.1 s apart, 3 s in all, keep the lowest height; input is off on the Ready
		// screen, yet the fish must stay above -2.
		float lowest = float.MaxValue;
		for (int i = 0; i < 30; i++) {
			Run("wait 0.1");
			lowest = Mathf.Min(lowest, Player.transform.position.y);
		}
		Assert.True(lowest > -2, "the fish sank to " + lowest);
		Run("click ready");
		Assert.Equal(ScreenManager.ScreenId.Playing, CurrentScreen);
		Assert.False(control.InputDisabled);
		Run("wait 2");
		Assert.True(Fish.IsSittingOnBottom);
	}

	[Fact]
	public void HoldingSwimsUpAtMost4AndReleasingSinksToTheFloor() {
		Start();
		Play();
		float startY = Player.transform.position.y;
		float fastest = 0;
		// Fifteen holds of 0.1 s make 1.5 s of swimming; the fastest upward speed must lie between
		// 3.9 and 4.2, a cap near 4, and the rise must exceed 3 units.
		for (int i = 0; i < 15; i++) {
			Run("hold 0.1");
			fastest = Mathf.Max(fastest, Player.GetComponent<Rigidbody2D>().velocity.y);
		}
		Assert.InRange(fastest, 3.9f, 4.2f);
		Assert.True(Player.transform.position.y > startY + 3);
		// 3.5 s without holding must bring the fish, still alive, to the floor, between -4.35 and
		// -4.25.
		Run("wait 3.5");
		Assert.False(Fish.IsDead);
		Assert.True(Fish.IsSittingOnBottom);
		Assert.InRange(Player.transform.position.y, -4.35f, -4.25f);
	}

	[Fact]
	public void SurvivingScoresTwoPointsASecond() {
		Start();
		Play();
		Run("wait 5");
		// Five seconds at two points a second gives 10; 9 allows for the last point landing just
		// after the wait.
		Assert.InRange(UI.UIScore, 9, 10);
		Assert.Equal(UI.UIScore + "[color #e71215]m[/color]", UI.ScoreAndUnit);
		// Disabled and enabled again, the UI handler still passes each change on once.
		UI.enabled = false;
		UI.enabled = true;
		int raised = 0;
		UI.UIScoreChanged += () => raised++;
		ScoreManager.Instance.AddPoints(1);
		Assert.Equal(1, raised);
	}

	[Fact]
	public void EnemiesComeFromOpenZonesAndABigFishWhenForced() {
		Start();
		Play();
		Run("wait 3");
		// After 3 s enemies exist, each holding claimed zones and sitting exactly at one zone's
		// height; 0.5 s later each has moved over 1 unit left, above 2 units a second.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag(Tags.OBSTACLE);
		Assert.NotEmpty(enemies);
		float[] xs = new float[enemies.Length];
		for (int i = 0; i < enemies.Length; i++) {
			Assert.NotNull(enemies[i].GetComponent<EnemyFish>().claimedZones);
			Assert.Contains(ZoneManager.Instance.zones, zone => zone.transform.position.y == enemies[i].transform.position.y);
			xs[i] = enemies[i].transform.position.x;
		}
		Run("wait 0.5");
		for (int i = 0; i < enemies.Length; i++) {
			Assert.True(enemies[i].transform.position.x < xs[i] - 1);
		}

		EnemyManager.Instance.ForceBigFishSpawn();
		Run("wait 2");
		Assert.NotNull(Object.FindObjectOfType<BigFish>());
		Assert.Contains("whale", AudioSource.played);
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveWhaleAchievement));
	}

	[Fact]
	public void AFishIdlingOnTopGetsARocketFishInTheTopZoneOnceTheFishModesEnd() {
		RocketFish rocket = IdleUntilAnEnemyComes("hold");
		Assert.True(Fish.IsFloatingOnTop);
		Zone top = ZoneManager.Instance.zones[ZoneManager.Instance.zones.Length - 1];
		Assert.Equal(top.transform.position.y, rocket.transform.position.y);
		Assert.True(top.IsClaimed());
	}

	[Fact]
	public void AFishIdlingOnTheFloorIsKilledByARocketFishInZoneZero() {
		RocketFish rocket = IdleUntilAnEnemyComes("wait");
		Assert.True(Fish.IsSittingOnBottom);
		Assert.Equal(ZoneManager.Instance.zones[0].transform.position.y, rocket.transform.position.y);
		Assert.InRange(rocket.transform.position.y - Player.transform.position.y, -0.3f, 0.3f);
		// Up to 100 steps of 0.05 s, 5 s in all; rocks are cleared each step so they cannot be
		// what kills the fish, and afterwards the rocket fish must be the only enemy past x = 0.
		for (int i = 0; i < 100 && !Fish.IsDead; i++) {
			Run("wait 0.05");
			Object.FindObjectOfType<DoodadManager>().DeactivateAllRocks();
		}
		Assert.True(Fish.IsDead);
		Assert.Single(GameObject.FindGameObjectsWithTag(Tags.OBSTACLE), enemy => enemy.transform.position.x < 0);
		Assert.True(rocket.transform.position.x < 0);
	}

	/// <summary>
	/// Plays on with the fish held at the surface or left on the floor, clearing enemies and rocks
	/// so that it lives on, until the slow fish modes are over and the first enemy comes.
	/// </summary>
	RocketFish IdleUntilAnEnemyComes(string command) {
		Start();
		Play();
		for (int i = 0; i < 52; i++) {
			Run(command + " 0.5");
			// 52 steps of 0.5 s cover 26 s; until step 48, 24 s in, a rocket fish fails the test,
			// and the last four steps leave room for the first one to come.
			Assert.True(i >= 48 || Object.FindObjectOfType<RocketFish>() == null);
			EnemyManager.Instance.RemoveLingeringEnemies();
			Object.FindObjectOfType<DoodadManager>().DeactivateAllRocks();
		}
		for (int i = 0; i < 100 && GameObject.FindGameObjectsWithTag(Tags.OBSTACLE).Length == 0; i++) {
			Run(command + " 0.05");
		}
		RocketFish rocket = Object.FindObjectOfType<RocketFish>();
		Assert.NotNull(rocket);
		return rocket;
	}

	[Fact]
	public void SeaweedAndRocksScrollAndAreRecycledUntilTheFishDies() {
		// Without Play the scene stays on the title for 25 s and still scrolls; --debug lets key 0
		// below kill the fish.
		Start("--debug");
		Run("wait 25");
		Transform seaweed = GameObject.Find("Seaweed").transform;
		Transform gone = null;
		foreach (Transform one in seaweed) {
			Assert.True(one.gameObject.activeSelf || one.position.x < -10);
			// Each strand is either active or parked beyond x = -10; gone ends as the last parked
			// one, which must come back within 10 s at the right edge, between 9.8 and 10.
			gone = one.gameObject.activeSelf ? gone : one;
		}
		Assert.NotNull(gone);
		for (int i = 0; i < 100 && !gone.gameObject.activeSelf; i++) {
			Run("wait 0.1");
		}
		Assert.InRange(gone.position.x, 9.8f, 10);
		bool rockScrolled = false;
		foreach (Transform rock in GameObject.Find("Rocks").transform) {
			rockScrolled |= rock.position.x < 9;
		}
		Assert.True(rockScrolled);

		// Once key 0 has killed the fish, the seaweed must stand still for 1 s and the floor
		// texture's scroll be paused.
		Run("click play", "wait 1", "click ready", "key 0");
		float x = gone.position.x;
		Run("wait 1");
		Assert.Equal(x, gone.position.x);
		Assert.True(GameObject.Find("DirtBottom").GetComponent<TweenScrollTexture>().IsPaused);
	}

	[Fact]
	public void AHitKillsTheFishAndTheGameOverScreenShowsTheSavedBest() {
		Start();
		Play();
		// The player keeps the fish in mid water, out of the rocks' way, until an enemy fish hits it.
		for (int i = 0; i < 1200 && !Fish.IsDead; i++) {
			// Holding below y = 0 and letting go above it keeps the fish around 0, for at most
			// 1200 steps of 0.05 s, 60 s.
			Run(Player.transform.position.y < 0 ? "hold 0.05" : "wait 0.05");
		}
		Assert.True(Fish.IsDead);
		Assert.True(Player.transform.position.y > -3);
		Assert.Contains("death", AudioSource.played);
		Run("wait 0.3");
		Assert.Equal(ScreenManager.ScreenId.Playing, CurrentScreen);
		Run("wait 0.3");
		Assert.Equal(ScreenManager.ScreenId.GameOver, CurrentScreen);
		int score = ScoreManager.Instance.Score;
		Assert.True(score > 0);
		Assert.Equal(score, UI.UIScore);
		Assert.Equal(score + "m", UI.BestScoreAndUnit);
		// Bronze starts at 50 and Silver at 75 in RuleTests, so this run is expected to end below
		// 75.
		Assert.Equal(score < 50 ? ScoreManager.MedalType.None : ScoreManager.MedalType.Bronze, UI.UIMedal);

		Start();
		Assert.Equal(score, UI.UIBestScore);
	}

	[Fact]
	public void RetryStartsAFreshRun() {
		Start("--debug");
		Play();
		Run("wait 2", "key 0", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.GameOver, CurrentScreen);
		GameObject old = Player;
		// Within 0.4 s of retry the old player is destroyed and a living fish with a zero score
		// replaces it; Playing follows within a second more.
		Run("click retry", "wait 0.4");
		Assert.True(old == null);
		Assert.Equal(0, UI.UIScore);
		Assert.False(Fish.IsDead);
		Run("wait 1");
		Assert.Equal(ScreenManager.ScreenId.Playing, CurrentScreen);
		Assert.True(FishMinigameManager.Instance.isPlaying);
	}

	[Fact]
	public void EscapeAndTheBackgroundPauseTheGame() {
		Start();
		Play();
		Run("wait 1", "key Escape");
		float time = Time.time;
		Run("wait 1");
		Assert.Equal(ScreenManager.ScreenId.Paused, CurrentScreen);
		Assert.Equal(time, Time.time);
		Run("click resume", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.Playing, CurrentScreen);
		Assert.InRange(Time.time - time, 0.9f, 1.1f);

		// Sending the app to the background pauses as Escape does and writes the best score key to
		// the prefs file.
		Run("app pause");
		Assert.Equal(ScreenManager.ScreenId.Paused, CurrentScreen);
		Assert.True(TimeManager.Instance.IsPaused);
		Assert.Contains(GameDataManager.BEST_SCORE, File.ReadAllText(prefs));
	}

	[Fact]
	public void EscapeOnTheTitleQuits() {
		Start();
		Run("wait 5", "key Escape");
		Assert.True(host.HasQuit);
	}

	[Fact]
	public void SavedDataSurvivesAReloadUntilDeleted() {
		Start("--debug");
		Play();
		// In a debug build key 2 adds points and ends the run, leaving a best of at least 75 that
		// a reload keeps, with the Silver achievement still unsent.
		Run("key 2", "wait 1");
		int best = ScoreManager.Instance.BestScore;
		Assert.True(best >= 75);

		Start();
		Assert.Equal(best, ScoreManager.Instance.BestScore);
		Assert.Equal(best, ScoreManager.Instance.cumulativeScore);
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveSilverAchievement));

		Start("--template");
		Run("click play", "wait 1", "click ready", "click Delete Saved Data");
		Assert.Equal(0, ScoreManager.Instance.BestScore);
		Assert.Equal(0, ScoreManager.Instance.cumulativeScore);
		Assert.Equal(Status.Unearned, Achievement(GameServiceIDs.ActiveSilverAchievement));
	}

	[Fact]
	public void SignedInAtStartTheBestAndAchievementsAreSent() {
		// The prefs file is written in the stub's tab-separated form before the host starts, so
		// the game starts with cloud on and signs in by itself.
		File.WriteAllText(prefs, GameDataManager.USING_CLOUD_SERVICES + "\t1\n");
		Start("--debug");
		Run("wait 0.1");
		Assert.True(SocialManager.Instance.authenticated);
		Play();
		Run("key 2", "wait 1");
		Assert.Equal(ScoreManager.Instance.BestScore, PlayGamesPlatform.Instance.leaderboards[GameServiceIDs.ActiveLeaderboardId]);
		Assert.Equal(100, PlayGamesPlatform.Instance.achievements[GameServiceIDs.ActiveSilverAchievement]);
		Assert.Equal(Status.EarnedSubmitted, Achievement(GameServiceIDs.ActiveBronzeAchievement));
		Assert.Equal(Status.EarnedSubmitted, Achievement(GameServiceIDs.ActiveSilverAchievement));
	}

	[Fact]
	public void TheLeaderboardSignsInFirstAndLosingTheSignInTurnsCloudOff() {
		Start();
		StringWriter output = new StringWriter();
		// Standard output is captured to read the platform's leaderboard line, then set back to
		// the real stream.
		System.Console.SetOut(output);
		Run("wait 5", "click leaderboard", "wait 0.1");
		System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		Assert.True(SocialManager.Instance.authenticated);
		Assert.Contains("Leaderboard " + GameServiceIDs.ActiveLeaderboardId, output.ToString());
		Assert.True(GameDataManager.GetBoolPreference(GameDataManager.USING_CLOUD_SERVICES, false));
		// A sign-out noticed on resume turns the cloud preference off, and so does declining the
		// sign-in at the next start.
		Run("signout", "app resume");
		Assert.False(GameDataManager.GetBoolPreference(GameDataManager.USING_CLOUD_SERVICES, false));

		GameDataManager.SetBoolPreference(GameDataManager.USING_CLOUD_SERVICES, true);
		PlayerPrefs.Save();
		Start();
		Run("decline", "wait 0.1");
		Assert.False(SocialManager.Instance.authenticated);
		Assert.False(GameDataManager.GetBoolPreference(GameDataManager.USING_CLOUD_SERVICES, false));
	}

	[Fact]
	public void DebugKeysKillTheFishAndAddPoints() {
		Start();
		Play();
		Run("key 0");
		Assert.False(Fish.IsDead);

		Start("--debug");
		Play();
		Run("wait 1", "key 0");
		Assert.True(Fish.IsDead);
		Run("wait 1", "click retry", "wait 2", "key 2", "wait 1");
		Assert.Equal(ScreenManager.ScreenId.GameOver, CurrentScreen);
		// 77 to 79 points fall in Silver, which runs from 75 up to Gold at 125 in RuleTests.
		Assert.InRange(UI.UIScore, 77, 79);
		Assert.Equal(ScoreManager.MedalType.Silver, UI.UIMedal);
	}

	[Fact]
	public void TheTemplateManagerRunsTheScreensWithItsButtonsInADebugBuild() {
		Start("--template");
		Run("wait 0.1");
		dfLabel status = GameObject.Find(Names.GUINames.STATUS_TEXT).GetComponent<dfLabel>();
		Assert.Equal("Title", status.Text);
		Run("click play", "wait 1");
		Assert.Equal("Ready", status.Text);
		Run("click ready", "click Add 5 points.", "click Add 5 points.", "click Subtract 5 points.");
		Assert.Equal("Playing", status.Text);
		Assert.Equal(5, ScoreManager.Instance.Score);
		// The End Game button must be ignored in a release build and end the game in a debug one.
		Debug.isDebugBuild = false;
		Run("click End Game", "wait 0.1");
		Assert.Equal("Playing", status.Text);
		Debug.isDebugBuild = true;
		Run("click End Game", "wait 0.1");
		Assert.Equal("GameOver", status.Text);
		Assert.Equal(5, ScoreManager.Instance.BestScore);
	}
}
