using UnityEngine;
using MelbeTiaTools;

public class AdManager : Singleton<AdManager> {
	MinigameAd topAd;
	MinigameAd bottomAd;

	void Awake() {
		topAd = new MinigameAd(MinigameAd.Position.Top, GameServiceIDs.AdMobIds.TopAdUnitId);
		bottomAd = new MinigameAd(MinigameAd.Position.Bottom, GameServiceIDs.AdMobIds.BottomAdUnitId);
	}

	/// <summary>
	/// Players past the cumulative score for ad removal, or with ads unlocked, see none.
	/// </summary>
	public void ShowBottomAd() {
		if (ScoreManager.Instance.CumulativeScoreExceedsAdMinimum() || GameDataManager.GetBoolPreference(GameDataManager.AD_FREE, false)) {
			return;
		}
		bottomAd.ShowAd();
	}

	public void HideAds() {
		topAd.HideAd();
		bottomAd.HideAd();
	}
}
