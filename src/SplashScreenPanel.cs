/*
 * Runs the timed splash sequence: on Show it schedules a flag raise at 1 s, a second tween at 3 s,
 * two fireworks bursts, and at showTime the hand-off to the title screen through
 * FishMinigameManager. Missing fireworks references switch the fireworks off with a warning.
 */
using UnityEngine;
using MelbeTiaTools;

public class SplashScreenPanel : RBdfPanel {
	public GameObject fireworksRed;
	public GameObject fireworksBlue;
	public dfTweenPlayableBase flagRaiseTween;
	public dfTweenPlayableBase showMiniTween;

	private float showTime = 3.2f;
	private bool splashHasFireworks;

	/************************************************
	 * Built -in Unity Methods
	 ************************************************/

	protected override void Awake() {
		base.Awake();
		// Starts true and drops to false if either fireworks object is missing; a missing
		// flagRaiseTween only warns.
		splashHasFireworks = true;
		if( fireworksRed == null ) {
			Debug.LogWarning("fireworksRed not wired up on gameobject: " + gameObject.name);
			splashHasFireworks = false;
		}
		if( fireworksBlue == null ) {
			Debug.LogWarning("fireworksBlue not wired up on gameobject: " + gameObject.name);
			splashHasFireworks = false;
		}
		if( flagRaiseTween == null ) {
			Debug.LogWarning("flagRaiseTween not wired up on gameobject: " + gameObject.name);
		}
	}




	/************************************************
	 * Public Methods
	 ************************************************/

	public override void Show() {
		base.Show();

		if(splashHasFireworks) {
			// With showTime 3.2, red fires at 2.2 s and blue at 2.7 s; Max keeps the first delay
			// at zero or above for short showTime values.
			float fireworksDelay1 = Mathf.Max( showTime - 1f, 0 );
			float fireworksDelay2 = fireworksDelay1 + 0.5f;

			// Invoke finds methods by their name string, so renaming these methods means changing
			// the strings too.
			Invoke("ActivateRedFireworks", fireworksDelay1);
			Invoke("ActivateBlueFireworks", fireworksDelay2);
		}

		Invoke("HidePanel", showTime);

		Invoke("PlayFlagRaiseAnimation", 1f);
		Invoke("ShowMini", 3f);
	}

	void PlayFlagRaiseAnimation() {
		flagRaiseTween.Play();
		Singleton<AudioManager>.Instance.PlayFlagSound();
	}

	void ShowMini() {
		Singleton<AudioManager>.Instance.PlayMini();
		showMiniTween.Play();
	}

	void ActivateRedFireworks() {
		fireworksRed.SetActive(true);
		Singleton<AudioManager>.Instance.PlayFirework1();
	}

	void ActivateBlueFireworks() {
		fireworksBlue.SetActive(true);
		Singleton<AudioManager>.Instance.PlayFirework2();
	}

	void HidePanel() {
		Singleton<FishMinigameManager>.Instance.GoToTitle(1f);
	}
}
