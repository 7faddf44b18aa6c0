using UnityEngine;

public class InputHandler : MonoBehaviour {
	/// <summary>
	/// The credits screen's back button: back to the title with the game's 0.35 s fade.
	/// </summary>
	public void ClickCreditsBack() {
		FishMinigameManager.Instance.ReturnToTitleFromCredits(0.35f);
	}
}
