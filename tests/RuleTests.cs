/*
 * Checks one game rule per test by calling the managers directly and tracing fixed inputs to exact
 * results: medals and bests, runs of open zones, claim counts, screen changes and fades, the spawn
 * schedule, achievement sending and the countdown timer.
 */
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using MelbeTiaTools;
using UnityEngine;
using Xunit;
using Status = MelbeTiaTools.RBAchievement.Status;

/// <summary>
/// The rules that the jobs rest on, each case meant to catch a real fault.
/// </summary>
public class RuleTests : GameTest {
	[Fact]
	public void RegisterScoreAwardsMedalsKeepsTheBestAndSumsTheScores() {
		Start("--template");
		ScoreManager scores = ScoreManager.Instance;
		// Each run is scored alone after ResetScore; medals start at 50 Bronze, 75 Silver and 125
		// Gold, and 10 after 125 leaves the best at 125.
		int[] points = { 49, 50, 75, 125, 10, 292, 293 };
		ScoreManager.MedalType[] medals = { ScoreManager.MedalType.None, ScoreManager.MedalType.Bronze, ScoreManager.MedalType.Silver,
			ScoreManager.MedalType.Gold, ScoreManager.MedalType.None, ScoreManager.MedalType.Gold, ScoreManager.MedalType.Gold };
		int[] bests = { 49, 50, 75, 125, 125, 292, 293 };
		for (int i = 0; i < points.Length; i++) {
			scores.ResetScore();
			scores.SetPoints(points[i]);
			scores.RegisterScore();
			Assert.Equal(medals[i], scores.CurrentMedal);
			Assert.Equal(bests[i], scores.BestScore);
			// The high score achievement needs more than 292: 292 leaves it unearned, 293 earns
			// it.
			Assert.Equal(points[i] > 292 ? Status.EarnedUnsent : Status.Unearned, Achievement(GameServiceIDs.ActiveHighScoreAchievement));
		}
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveBronzeAchievement));
		// The total is never reset: 49 + 50 + 75 + 125 + 10 + 292 + 293 = 894.
		Assert.Equal(49 + 50 + 75 + 125 + 10 + 292 + 293, scores.cumulativeScore);
	}

	/// <summary>
	/// Turns zones into their indexes in the manager's array so lists can be compared; null stays
	/// null for the no-run case.
	/// </summary>
	static List<int> Indexes(List<Zone> zones) {
		if (zones == null) {
			return null;
		}
		return zones.ConvertAll(zone => System.Array.IndexOf(ZoneManager.Instance.zones, zone));
	}

	[Fact]
	public void GetOpenZonesFindsARunOfAdjacentOpenZones() {
		Start();
		Run("wait 0.1");
		ZoneManager manager = ZoneManager.Instance;
		Assert.Equal(new List<int> { 0, 1, 2 }, Indexes(manager.GetOpenZones(3, false, true)));
		manager.zones[1].Claim();
		// With zone 1 claimed the run moves to 2, 3, 4; with the last argument false the claim
		// does not stop 0, 1, 2.
		Assert.Equal(new List<int> { 2, 3, 4 }, Indexes(manager.GetOpenZones(3, false, true)));
		Assert.Equal(new List<int> { 0, 1, 2 }, Indexes(manager.GetOpenZones(3, false, false)));
		for (int i = 2; i < 8; i++) {
			manager.zones[i].Claim();
		}
		// Zones 8, 9 and 0 are open, but a run does not wrap from the top to zone 0, from any start.
		for (int i = 0; i < 5; i++) {
			Assert.Null(manager.GetOpenZones(3, true, true));
		}
		// Two open zones fit at 8 and 9, where three could only be made by wrapping to 0.
		Assert.Equal(new List<int> { 8, 9 }, Indexes(manager.GetOpenZones(2, true, true)));
		manager.zones[0].Claim();
		manager.zones[8].Claim();
		manager.zones[9].Claim();
		Assert.Null(manager.GetOpenZones(1, true, true));
	}

	[Fact]
	public void ZonesCountTheirClaimsAndNeverGoBelowZero() {
		Start("--debug");
		Run("wait 0.1");
		Zone zone = ZoneManager.Instance.zones[0];
		Material material = zone.GetComponent<Renderer>().material;
		zone.Claim();
		zone.Claim();
		Assert.Equal(zone.doubleClaimedColor, material.color);
		zone.Release();
		Assert.True(zone.IsClaimed());
		Assert.Equal(zone.claimedColor, material.color);
		zone.Release();
		// The third Release has no claim to undo; had it taken the count to -1, the Claim below
		// would leave the zone open and IsClaimed would fail.
		zone.Release();
		Assert.False(zone.IsClaimed());
		Assert.Equal(zone.openColor, material.color);
		zone.Claim();
		Assert.True(zone.IsClaimed());
	}

	[Fact]
	public void ScreenManagerChecksTransitionsAndFadesOnce() {
		Start("--template");
		ScreenManager screens = Object.FindObjectOfType<ScreenManager>();
		StringWriter errors = new StringWriter();
		// The stub's LogError writes to Console.Error, so redirecting it captures the transition
		// message; it is set back to the real stream afterwards.
		System.Console.SetError(errors);
		screens.ChangeScreen(ScreenManager.ScreenId.GameOver);
		Assert.Contains("Invalid state transion: Title to GameOver", errors.ToString());
		Assert.Equal(ScreenManager.ScreenId.GameOver, CurrentScreen);
		screens.ChangeScreen(ScreenManager.ScreenId.Playing);
		Assert.DoesNotContain("GameOver to Playing", errors.ToString());
		System.Console.SetError(new StreamWriter(System.Console.OpenStandardError()) { AutoFlush = true });

		int fadesIn = 0;
		screens.FadeInComplete += () => fadesIn++;
		dfPanel paused = GameObject.Find(Names.GUINames.PAUSE_SCREEN).GetComponent<dfPanel>();
		dfPanel playing = GameObject.Find(Names.GUINames.PLAYING_SCREEN).GetComponent<dfPanel>();
		// A 0.2 s change to Paused disables the playing panel at once; by 0.25 s the panels have
		// swapped, and by 0.65 s exactly one fade-in has completed.
		screens.ChangeScreen(ScreenManager.ScreenId.Paused, 0.2f);
		Assert.False(playing.IsEnabled);
		Run("wait 0.25");
		Assert.True(paused.IsVisible && !playing.IsVisible);
		Run("wait 0.4");
		Assert.Equal(1, fadesIn);

		dfPanel gameOver = GameObject.Find(Names.GUINames.GAMEOVER_SCREEN).GetComponent<dfPanel>();
		// With false as third argument the current screen stays Paused while both panels are
		// hidden, and switches to GameOver only when its panel comes up.
		screens.ChangeScreen(ScreenManager.ScreenId.GameOver, 0.2f, false);
		Run("wait 0.25");
		Assert.False(paused.IsVisible || gameOver.IsVisible);
		Assert.Equal(ScreenManager.ScreenId.Paused, CurrentScreen);
		Run("wait 0.4");
		Assert.True(gameOver.IsVisible && gameOver.IsEnabled);
		Assert.Equal(ScreenManager.ScreenId.GameOver, CurrentScreen);
		Assert.Equal(2, fadesIn);
	}

	[Fact]
	public void EnemySpawnsQuickenAndTheModesChangeInOrderUpToTheSwarm() {
		Start();
		Play();
		float started = Time.time;
		List<float> times = new List<float>();
		List<string> kinds = new List<string>();
		// The player holds the fish in mid water, away from the idle zones; each spawn but the big
		// fish is noted and cleared at once.
		while (Time.time - started < 80 && Achievement(GameServiceIDs.ActiveSwarmAchievement) == Status.Unearned) {
			Run(Player.transform.position.y < 0 ? "hold 0.05" : "wait 0.05");
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(Tags.OBSTACLE)) {
				if (enemy.GetComponent<BigFish>()) {
					continue;
				}
				times.Add(Time.time - started);
				kinds.Add(enemy.GetComponent<RocketFish>() ? "rocket" : enemy.GetComponent<SinFish>() ? "sin" : "yellow");
			}
			EnemyManager.Instance.RemoveLingeringEnemies();
			Assert.False(Fish.IsDead);
		}
		// Spawns quicken from 1.75 to 1.9 s apart at first to 0.35 to 0.5 s apart at the end.
		Assert.InRange(times[1] - times[0], 1.75f, 1.9f);
		Assert.InRange(times[times.Count - 1] - times[times.Count - 2], 0.35f, 0.5f);

		int rocketRun = 0;
		for (int i = 0; i < times.Count; i++) {
			if (times[i] < 15) {
				Assert.Equal("yellow", kinds[i]);
			} else if (times[i] > 15.1f && times[i] < 25) {
				Assert.NotEqual("rocket", kinds[i]);
			}
			// rocketRun is the length of the current run of rocket fish, so after the loop it
			// counts the trailing all-rocket stretch, before which another rocket fish must
			// appear.
			rocketRun = kinds[i] == "rocket" ? rocketRun + 1 : 0;
		}
		Assert.Contains("sin", kinds);
		Assert.True(kinds.IndexOf("rocket") < times.Count - rocketRun, "the fish modes went straight to all rockets");
		// The swarm achievement comes as the ten seconds of rocket fish end.
		Assert.InRange(rocketRun, 20, 26);
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveSwarmAchievement));
	}

	[Fact]
	public void AchievementsWaitForSignInAndSentOnceAreSentAgain() {
		Start();
		Run("wait 0.1");
		SocialManager.Instance.UnlockAchievement(GameServiceIDs.ActiveWhaleAchievement);
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveWhaleAchievement));
		// Unlocked before sign-in, the whale achievement waits: nothing reaches the platform until
		// the achievements button signs in and sends it as 100.
		Assert.Empty(PlayGamesPlatform.Instance.achievements);
		Run("click achievements", "wait 0.1");
		Assert.Equal(100, PlayGamesPlatform.Instance.achievements[GameServiceIDs.ActiveWhaleAchievement]);
		Assert.Equal(Status.EarnedSubmitted, Achievement(GameServiceIDs.ActiveWhaleAchievement));

		// Saved as sent once, the achievement is loaded back as unsent, so it is sent again.
		File.WriteAllText(prefs, GameServiceIDs.ActiveWhaleAchievement + "\t" + (int)Status.EarnedSentOnce + "\n");
		Start();
		Assert.Equal(Status.EarnedUnsent, Achievement(GameServiceIDs.ActiveWhaleAchievement));
	}

	[Fact]
	public void CountDownTimerCompletesOnceUnlessNegativeOrStopped() {
		Start("--template");
		RBCountDownTimer timer = new GameObject("Timer").AddComponent<RBCountDownTimer>();
		int completions = 0;
		timer.OnComplete += () => completions++;
		Assert.False(timer.IsRunning);
		timer.StartTimer(0.5f);
		Run("wait 0.45");
		// At 0.45 s a 0.5 s timer still runs; by 1.45 s it has completed once, stopped and reads 0
		// left.
		Assert.True(timer.IsRunning);
		Run("wait 1");
		Assert.Equal(1, completions);
		Assert.False(timer.IsRunning);
		Assert.Equal(0, timer.TimeRemaining);

		timer.StartTimer(-1);
		Run("wait 1");
		// A negative time never completes: after 1 s it still runs with -1 left.
		Assert.True(timer.IsRunning);
		Assert.Equal(-1, timer.TimeRemaining);
		timer.StartTimer(0.5f);
		timer.StopTimer();
		Run("wait 1");
		Assert.Equal(1, completions);
	}
}
