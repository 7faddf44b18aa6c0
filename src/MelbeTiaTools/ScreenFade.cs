using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// Fades a white overlay in and out. Its state is set before FadeComplete is raised, so a
	/// handler may start the next fade.
	/// </summary>
	public class ScreenFade : MonoBehaviour {
		public delegate void FadeCompleteHandler();
		public event FadeCompleteHandler FadeComplete;

		public dfControl overlay;

		float from;
		float to;
		float duration;
		float elapsed;
		bool fading;

		public void FadeToWhite(float seconds) {
			StartFade(0, 1, seconds);
		}

		public void FadeOut(float seconds) {
			StartFade(1, 0, seconds);
		}

		void StartFade(float startOpacity, float endOpacity, float seconds) {
			from = startOpacity;
			to = endOpacity;
			duration = seconds;
			elapsed = 0;
			fading = true;
			overlay.Opacity = startOpacity;
		}

		void Update() {
			if (!fading) {
				return;
			}
			elapsed += Time.deltaTime;
			overlay.Opacity = Mathf.Lerp(from, to, elapsed / duration);
			if (elapsed >= duration) {
				fading = false;
				if (FadeComplete != null) {
					FadeComplete();
				}
			}
		}
	}
}
