using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// Counts down in scaled time. On reaching zero it stops at 0, then raises OnComplete, whose
	/// handlers may start it again. A negative start never reaches zero: the value stays until the
	/// timer is stopped or restarted.
	/// </summary>
	public class RBCountDownTimer : MonoBehaviour {
		public delegate void TimerCompleteHandler();
		public event TimerCompleteHandler OnComplete;

		public bool IsRunning { get; private set; }
		public float TimeRemaining { get; private set; }

		public void StartTimer(float seconds) {
			TimeRemaining = seconds;
			IsRunning = true;
		}

		public void StopTimer() {
			IsRunning = false;
		}

		void Update() {
			if (!IsRunning || TimeRemaining < 0) {
				return;
			}
			TimeRemaining -= Time.deltaTime;
			if (TimeRemaining <= 0) {
				TimeRemaining = 0;
				IsRunning = false;
				if (OnComplete != null) {
					OnComplete();
				}
			}
		}
	}
}
