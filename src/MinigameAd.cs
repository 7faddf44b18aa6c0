using UnityEngine;
public class MinigameAd {

	public enum Position { Top, Bottom };

	/// <summary>
	/// The constructor ignores its arguments, and both methods do nothing.
	/// </summary>
	public MinigameAd(Position position, string adId) { }
	// Do nothing on the editor; allow an implementation to slip through quickly for testing
	public void ShowAd() { }
	public void HideAd() { }
}
