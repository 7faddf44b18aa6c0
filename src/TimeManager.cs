using UnityEngine;
using MelbeTiaTools;

public class TimeManager : Singleton<TimeManager> {
	public bool IsPaused { get; private set; }

	/// <summary>
	/// Scaled time stands still: timers, invokes and physics stop.
	/// </summary>
	public void RequestPause() {
		IsPaused = true;
		Time.timeScale = 0;
	}

	public void RequestUnpause() {
		IsPaused = false;
		Time.timeScale = 1;
	}
}
