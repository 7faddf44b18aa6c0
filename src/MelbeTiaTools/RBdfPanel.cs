using UnityEngine;

namespace MelbeTiaTools {
	/// <summary>
	/// A screen panel: it shows and hides the dfPanel on its object.
	/// </summary>
	public class RBdfPanel : MonoBehaviour {
		protected dfPanel panel;

		protected virtual void Awake() {
			panel = GetComponent<dfPanel>();
		}

		/// <summary>
		/// Shows the panel and takes input again, which a fade away from it turned off.
		/// </summary>
		public virtual void Show() {
			panel.Show();
			panel.Enable();
		}

		public virtual void Hide() {
			panel.Hide();
		}
	}
}
