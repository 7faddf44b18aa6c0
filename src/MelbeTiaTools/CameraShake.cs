using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// The camera rests at DefaultPosition and returns to it every frame; a shake moves it around
	/// that point for a while.
	/// </summary>
	public class CameraShake : MonoBehaviour {
		public Vector3 DefaultPosition;

		float frequency;
		float magnitude;
		float shakeTimeLeft;

		void Awake() {
			DefaultPosition = transform.position;
		}

		/// <summary>
		/// Swings frequency times a second, up to magnitude away from the rest position.
		/// </summary>
		public void Shake(float frequency, float magnitude, float seconds) {
			this.frequency = frequency;
			this.magnitude = magnitude;
			shakeTimeLeft = seconds;
		}

		void Update() {
			Vector3 position = DefaultPosition;
			if (shakeTimeLeft > 0) {
				shakeTimeLeft -= Time.deltaTime;
				float phase = 2 * Mathf.PI * frequency * Time.time;
				position = position + new Vector3(Mathf.Sin(phase), Mathf.Sin(phase * 1.3f + 1), 0) * magnitude;
			}
			transform.position = position;
		}
	}
}
