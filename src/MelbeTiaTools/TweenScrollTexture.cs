using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// Scrolls its renderer's texture at a set speed while not paused.
	/// </summary>
	public class TweenScrollTexture : MonoBehaviour {
		public bool IsPaused;
		public Vector2 speed;

		void Update() {
			if (!IsPaused) {
				Material material = GetComponent<Renderer>().material;
				material.mainTextureOffset = material.mainTextureOffset + speed * Time.deltaTime;
			}
		}
	}
}
