/*
 * Shows the bottom ad whenever the pause panel opens and hides the ads when it closes, wrapping
 * the base panel behaviour.
 */
using UnityEngine;

public class PausePanel : MelbeTiaTools.RBdfPanel {

	/************************************************
	 * Public Methods
	 ************************************************/

	public override void Show() {
		MelbeTiaTools.Singleton<AdManager>.Instance.ShowBottomAd();
		base.Show();
	}

	public override void Hide() {
		MelbeTiaTools.Singleton<AdManager>.Instance.HideAds();
		base.Hide();
	}
}
