/*
 * Drives the game from text commands. The constructor resets the engine, points PlayerPrefs at a
 * file, seeds Random if asked, builds the scene through Scene.Build and loads it. Execute turns
 * each line into touches, key or button presses, pause and focus messages, or sign-in actions, and
 * runs or steps the engine. It answers with StateLine, which reads the live scene objects and
 * managers afresh on every call; FullState adds detail below that line. The template flag, fixed
 * at construction, chooses between the two minigame managers and leaves out the fish-only fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using GooglePlayGames;
using MelbeTiaTools;

/// <summary>
/// Does the engine's part for a player at a terminal: builds and loads the scene, runs its frames
/// at 60 a second and carries out one command a line, as the scene's buttons and the device would.
/// </summary>
public class Host {
	/// <summary>
	/// Set once from --template. Click and StateLine read it to choose MinigameManager over
	/// FishMinigameManager and to skip the fish, enemy, seabed and zone fields.
	/// </summary>
	readonly bool template;

	/// <summary>
	/// Options: --debug, --template, --prefs FILE, --seed N.
	/// </summary>
	public Host(params string[] options) {
		// Options are matched as whole words anywhere in the list, and the word after --prefs or
		// --seed is taken as its value, so "--seed 7" seeds Random with 7.
		List<string> args = new List<string>(options);
		template = args.Contains("--template");
		int prefs = args.IndexOf("--prefs");
		int seed = args.IndexOf("--seed");

		// The reset comes before the prefs path, the seed and the build, so each Host starts from
		// an empty engine. Without --prefs the path is game.prefs.
		Engine.Reset();
		PlayerPrefs.path = prefs >= 0 ? args[prefs + 1] : "game.prefs";
		if (seed >= 0) {
			UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
		}
		Scene.Build(template, args.Contains("--debug"));
		Engine.LoadScene();
	}

	public bool HasQuit {
		get { return Application.quitRequested; }
	}

	/// <summary>
	/// Carries out a command and returns what to print: a line of state, or the full state.
	/// Blank lines and comments return null.
	/// </summary>
	public string Execute(string line) {
		// Everything from the first '#' on is dropped, then the rest is split on runs of spaces.
		// So "hold 0.5  # jump" gives the words hold and 0.5, and a line that holds only a comment
		// gives no words and returns null.
		int comment = line.IndexOf('#');
		string[] words = (comment >= 0 ? line.Substring(0, comment) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return null;
		}
		// The words after the command are joined again with single spaces, so a button text of
		// several words reaches Click whole. With one word the argument is empty.
		string argument = string.Join(" ", words, 1, words.Length - 1);
		switch (words[0]) {
			case "wait":
				Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "hold":
				// The touch lasts only for this Run and drops back to zero afterwards, so a hold
				// never carries into the next command.
				Input.touchCount = 1;
				Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				Input.touchCount = 0;
				break;
			case "key":
				Input.PressKey(argument);
				Engine.Step();
				break;
			case "click":
				Click(argument);
				Engine.Step();
				break;
			case "app":
				// Only the word pause pauses: it sends pause true and focus false. Any other
				// argument sends pause false and focus true.
				Engine.SendToAll("OnApplicationPause", argument == "pause");
				Engine.SendToAll("OnApplicationFocus", argument != "pause");
				Engine.Step();
				break;
			case "signout":
				// signout and decline change only the sign-in platform and step no frame. A
				// decline applies to the next Authenticate.
				PlayGamesPlatform.Instance.SignOut();
				break;
			case "decline":
				PlayGamesPlatform.Instance.DeclineNextSignIn();
				break;
			case "state":
				return FullState();
			default:
				return "Unknown command: " + line.Trim();
		}
		return StateLine();
	}

	/// <summary>
	/// Presses a button of the scene, as its binding would, or the GUI.Button with that text.
	/// </summary>
	void Click(string name) {
		// play, ready, resume and retry go to the manager that the template flag chose. credits,
		// back and fish always use the full game's objects, and any other name is passed to
		// GUI.Click as a button text.
		switch (name) {
			case "play":
				if (template) { MinigameManager.Instance.PlayGame(); } else { FishMinigameManager.Instance.PlayGame(); }
				break;
			case "ready":
				if (template) { MinigameManager.Instance.AcknowledgeReady(); } else { FishMinigameManager.Instance.AcknowledgeReady(); }
				break;
			case "resume":
				if (template) { MinigameManager.Instance.UnPauseGame(); } else { FishMinigameManager.Instance.UnPauseGame(); }
				break;
			case "retry":
				if (template) { MinigameManager.Instance.RetryGame(); } else { FishMinigameManager.Instance.RetryGame(); }
				break;
			case "credits":
				FishMinigameManager.Instance.GoToCredits(0.35f);
				break;
			case "back":
				GameObject.Find(Names.GUINames.INPUT_HANDLER).GetComponent<InputHandler>().ClickCreditsBack();
				break;
			case "leaderboard":
				SocialManager.Instance.ShowLeaderboardsUI();
				break;
			case "achievements":
				SocialManager.Instance.ShowAchievementsUI();
				break;
			case "fish":
				UnityEngine.Object.FindObjectOfType<TitleScreenFish>().TitleScreenJump();
				break;
			default:
				GUI.Click(name);
				break;
		}
	}

	static string Number(float value) {
		// Always two decimals with a dot, whatever the culture: 3.14159 gives 3.14 and 0 gives
		// 0.00.
		return value.ToString("0.00", CultureInfo.InvariantCulture);
	}

	static string YesNo(bool value) {
		return value ? "yes" : "no";
	}

	public string StateLine() {
		// Every field is looked up from the scene at call time, so the line reflects the frame
		// just run. fade appears only while the overlay's opacity is above 0, and status only
		// while its label is visible.
		StringBuilder state = new StringBuilder("t=" + Number(Time.time));
		ScreenManager screens = UnityEngine.Object.FindObjectOfType<ScreenManager>();
		state.Append(" screen=" + (screens.currentScreen == null ? "-" : ScreenManager.ScreenToString(screens.currentScreen.screen)));
		float fade = UnityEngine.Object.FindObjectOfType<ScreenFade>().overlay.Opacity;
		if (fade > 0) {
			state.Append(" fade=" + Number(fade));
		}
		dfLabel status = GameObject.Find(Names.GUINames.STATUS_TEXT).GetComponent<dfLabel>();
		if (status.IsVisible) {
			state.Append(" status=\"" + status.Text + "\"");
		}

		UIEventHandler ui = UnityEngine.Object.FindObjectOfType<UIEventHandler>();
		// Only the full game puts a UIEventHandler in the scene, and it supplies the shown score,
		// best with its unit, and medal. The template scene has none, so there the values come
		// straight from ScoreManager.
		if (ui != null) {
			state.Append(" score=" + ui.UIScore + " best=" + ui.BestScoreAndUnit + " medal=" + ui.UIMedal);
		} else {
			state.Append(" score=" + ScoreManager.Instance.Score + " best=" + ScoreManager.Instance.BestScore + " medal=" + ScoreManager.Instance.CurrentMedal);
		}

		if (!template) {
			GameObject player = FishMinigameManager.Instance.Player;
			if (player != null) {
				CustomPlatformerCharacter2D fish = player.GetComponent<CustomPlatformerCharacter2D>();
				state.Append(" fish y=" + Number(player.transform.position.y) + " vy=" + Number(player.GetComponent<Rigidbody2D>().velocity.y)
					+ " dead=" + YesNo(fish.IsDead) + " floor=" + YesNo(fish.IsSittingOnBottom) + " top=" + YesNo(fish.IsFloatingOnTop));
			}
			int[] kinds = new int[4];
			foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(Tags.OBSTACLE)) {
				kinds[Kind(enemy)]++;
			}
			state.Append(" enemies yellow=" + kinds[0] + " sin=" + kinds[1] + " rocket=" + kinds[2] + " big=" + kinds[3]);
			state.Append(" rocks=" + ActiveChildren("Rocks") + " seaweed=" + ActiveChildren("Seaweed"));
			int claimed = 0;
			foreach (Zone zone in ZoneManager.Instance.zones ?? new Zone[0]) {
				claimed += zone.IsClaimed() ? 1 : 0;
			}
			state.Append(" claimed zones=" + claimed);
		}

		state.Append(" paused=" + YesNo(TimeManager.Instance.IsPaused));
		state.Append(" sound=" + (AudioSource.played.Count > 0 ? AudioSource.played[AudioSource.played.Count - 1] : "-"));
		PlayGamesPlatform platform = PlayGamesPlatform.Instance;
		state.Append(" signed in=" + YesNo(platform != null && platform.authenticated));
		if (platform != null) {
			long best;
			state.Append(" leaderboard=" + (platform.leaderboards.TryGetValue(GameServiceIDs.ActiveLeaderboardId, out best) ? best.ToString() : "-"));
			state.Append(" achievements received=" + platform.achievements.Count);
		}
		return state.ToString();
	}

	/// <summary>
	/// BigFish is tested first, then RocketFish, then SinFish. An obstacle with none of these
	/// counts as yellow, at index 0.
	/// </summary>
	static int Kind(GameObject enemy) {
		if (enemy.GetComponent<BigFish>() != null) {
			return 3;
		}
		if (enemy.GetComponent<RocketFish>() != null) {
			return 2;
		}
		return enemy.GetComponent<SinFish>() != null ? 1 : 0;
	}

	/// <summary>
	/// Counts children whose own active flag is set. A missing container gives 0.
	/// </summary>
	static int ActiveChildren(string container) {
		GameObject found = GameObject.Find(container);
		int count = 0;
		if (found != null) {
			foreach (Transform child in found.transform) {
				count += child.gameObject.activeSelf ? 1 : 0;
			}
		}
		return count;
	}

	/// <summary>
	/// The state line, then each active enemy, the music, the saved achievements and what the
	/// sign-in service holds.
	/// </summary>
	public string FullState() {
		// Starts with the same StateLine and adds indented lines, each after a newline, so the
		// first line still matches a plain state reply.
		StringBuilder state = new StringBuilder(StateLine());
		foreach (GameObject enemy in GameObject.FindGameObjectsWithTag(Tags.OBSTACLE)) {
			state.Append("\n  enemy " + enemy.name + " at " + enemy.transform.position);
		}
		AudioManager audio = AudioManager.Instance;
		state.Append("\n  music playing=" + YesNo(audio.musicSource.isPlaying) + " paused=" + YesNo(audio.musicSource.isPaused) + " volume=" + Number(audio.musicSource.volume));
		foreach (RBAchievement achievement in SocialManager.Instance.GetAchievements()) {
			state.Append("\n  achievement " + achievement.id + " " + achievement.status);
		}
		if (PlayGamesPlatform.Instance != null) {
			foreach (KeyValuePair<string, long> board in PlayGamesPlatform.Instance.leaderboards) {
				state.Append("\n  leaderboard " + board.Key + " received " + board.Value);
			}
			foreach (KeyValuePair<string, double> achievement in PlayGamesPlatform.Instance.achievements) {
				state.Append("\n  achievement " + achievement.Key + " received " + achievement.Value + "%");
			}
		}
		return state.ToString();
	}
}
