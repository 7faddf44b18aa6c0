using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// Instance is the scene's live T, or a new object holding one when the scene has none. A
	/// destroyed instance compares equal to null and is looked up again.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T>();
					if (instance == null) {
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
