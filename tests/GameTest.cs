using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that example/ builds, through the example's own commands, with its
/// saved data in a file of its own and Random seeded.
/// </summary>
public abstract class GameTest : IDisposable {
	protected readonly string prefs = Path.GetTempFileName();
	protected Host host;

	protected void Start(params string[] options) {
		List<string> all = new List<string> { "--prefs", prefs, "--seed", "7" };
		all.AddRange(options);
		host = new Host(all.ToArray());
	}

	protected void Run(params string[] commands) {
		foreach (string command in commands) {
			host.Execute(command);
		}
	}

	/// <summary>
	/// From the start to the first frame of play.
	/// </summary>
	protected void Play() {
		Run("wait 5", "click play", "wait 1", "click ready");
	}

	protected static ScreenManager.ScreenId CurrentScreen {
		get { return UnityEngine.Object.FindObjectOfType<ScreenManager>().currentScreen.screen; }
	}

	protected static GameObject Player {
		get { return FishMinigameManager.Instance.Player; }
	}

	protected static CustomPlatformerCharacter2D Fish {
		get { return Player.GetComponent<CustomPlatformerCharacter2D>(); }
	}

	protected static UIEventHandler UI {
		get { return UnityEngine.Object.FindObjectOfType<UIEventHandler>(); }
	}

	protected static MelbeTiaTools.RBAchievement.Status Achievement(string id) {
		return SocialManager.Instance.FindLocalAchievement(id).status;
	}

	public void Dispose() {
		Assert.Null(Engine.LastException);
		File.Delete(prefs);
	}
}
