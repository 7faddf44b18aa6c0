// Stand-in for the engine: animators, particles, the camera, renderers, sprites and sound. Nothing
// is drawn or heard; each keeps what it was told, so the host can show it.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Animator : Behaviour {
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }

		public bool GetBool(string name) {
			return parameters.TryGetValue(name, out object value) && value is bool flag && flag;
		}
	}

	public sealed class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public bool enableEmission;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class Camera : Behaviour {
		/// <summary>
		/// The camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
				return tagged.Length > 0 ? tagged[0].GetComponent<Camera>() : null;
			}
		}
	}

	public class Sprite : Object {
	}

	public sealed class Material : Object {
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public string sortingLayerName = "Default";
		Material ownMaterial;

		public Material material {
			get { return ownMaterial ?? (ownMaterial = new Material()); }
		}
	}

	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public sealed class AudioClip : Object {
	}

	/// <summary>
	/// Records the name of each clip it starts, for the host to show.
	/// </summary>
	public sealed class AudioSource : Behaviour {
		public static readonly List<string> played = new List<string>();

		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }

		public void Play() {
			isPlaying = true;
			isPaused = false;
			played.Add(clip.name);
		}

		public void PlayOneShot(AudioClip oneShot) {
			played.Add(oneShot.name);
		}

		public void Pause() { isPaused = true; }
		public void UnPause() { isPaused = false; }
	}
}
