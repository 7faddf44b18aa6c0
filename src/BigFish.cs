/*
 * Makes an enemy fish blink repeatedly: an added countdown timer calls Blink, which fires the eye
 * animation trigger and restarts the timer for a random 2 to 5 seconds.
 */
using UnityEngine;
using MelbeTiaTools;

public class BigFish : EnemyFish
{
	float minTimeBetweenBlinks = 2f;
	float maxTimeBetweenBlinks = 5f;
	
	public RBCountDownTimer blinkTimer;

	
	protected override void Awake()
	{
		base.Awake();

		// Set up timers
		blinkTimer = gameObject.AddComponent<RBCountDownTimer>();
		blinkTimer.OnComplete += Blink;

    
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		RestartBlinkTimer();
	}

	void Blink ()
	{
		eyesAnimator.SetTrigger("Blink");
		RestartBlinkTimer();
	}
	
	void RestartBlinkTimer ()
	{
		blinkTimer.StartTimer(Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks));
	}

}
