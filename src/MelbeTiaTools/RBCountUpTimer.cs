using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// Measures scaled game time since StartTimer, so it stands still while the game is paused.
	/// </summary>
	public class RBCountUpTimer {
		float startTime;

		public void StartTimer() {
			startTime = Time.time;
		}

		public float GetTimeSinceStarted() {
			return Time.time - startTime;
		}
	}
}
