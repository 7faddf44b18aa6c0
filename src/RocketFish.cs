/*
 * Enemy fish that drifts in, then charges: after 0.75 seconds alive, Update starts a one-second
 * warmup that slows it, closes its eyes and spins it, and when the charge timer completes
 * StartCharge sends it left at 7 units per second with sound and trails and frees its claimed
 * zones. OnDisable clears both flags so a re-enabled fish repeats the sequence.
 */
using UnityEngine;
using MelbeTiaTools;

public class RocketFish : EnemyFish 
{
	RBCountUpTimer aliveTime;
    float secondsUntilCharge = 0.75f;

	public RBCountDownTimer chargeTimer;
	
	private bool isInChargeWarmup;
	private bool isCharging;

	public GameObject fxTrail_red;
	public GameObject fxTrail_white;

    protected override void Awake()
    {
        base.Awake();
        if (chargeTimer == null) Debug.LogError ("chargeTimer not wired up on gameobject: " + gameObject.name);
        aliveTime = new RBCountUpTimer();
        chargeTimer.OnComplete += StartCharge;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        aliveTime.StartTimer();

        // Initial animation state
        eyesAnimator.SetBool("CloseEyes", false);
		SetTrailFXActive(false);
    }

	protected override void OnDisable()
	{
		base.OnDisable();
		isCharging = false;
		isInChargeWarmup = false;
	}

    void Update()
    {
        if (aliveTime.GetTimeSinceStarted() > secondsUntilCharge)
        {
            if (!isInChargeWarmup && !isCharging)
            {
                StartChargeWarmup();
            }
            else if (isInChargeWarmup)
            {           
                // Minus 20 degrees per second scaled by frame time, so the spin is frame-rate
                // independent and turns about 20 degrees over the one-second warmup.
                float angularVel = -20f;
                this.transform.Rotate(new Vector3(0f, 0f, angularVel*Time.deltaTime));
            }
        }
    }

    void StartChargeWarmup()
    {
		float timeUntilCharge = 1f;
        isInChargeWarmup = true;

		chargeTimer.StartTimer(timeUntilCharge);
		SetVelocity(new Vector2(0.5f, 0f));

        eyesAnimator.SetBool("CloseEyes", true);
    }

    void StartCharge()
    {
        // Guards against a second timer completion restarting the charge, sound and zone release.
        if (!isCharging)
        {
            isInChargeWarmup = false;
            isCharging = true;

            float chargeSpeed = -7f;
            SetVelocity(new Vector2(chargeSpeed, 0));
			AudioManager.Instance.PlayRocketSound();

			ReleaseClaimedZones();
			SetTrailFXActive(true);
        }
    }
	
	void SetTrailFXActive(bool isActive)
	{
		fxTrail_red.SetActive(isActive);
		fxTrail_white.SetActive(isActive);
	}
}
