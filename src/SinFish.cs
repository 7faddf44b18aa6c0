/*
 * Enemy fish that swims on a sine path: each Update moves it horizontally by desiredSpeedX per
 * second, sets its height to the spawn height plus amplitude times a sine of time alive, tilts it
 * along the wave, and turns its eyes toward a player ahead of it. OnEnable records the height,
 * zeroes the rigidbody velocity because position is set directly, and picks one of two wave phases
 * at random.
 */
using UnityEngine;
using MelbeTiaTools;

public class SinFish : EnemyFish
{
	float randomXOffset = 0; // so each SinFish has different timing

	RBCountUpTimer aliveTime;
	float originalY;
	
	public float secondsPerOscillation = 1f;
	public float amplitude = 0.25f;
	public float maxLookPitch;
	
	private enum LookDirection {Straight, Down, Up};

	protected override void Awake()
	{
		base.Awake();
		aliveTime = new RBCountUpTimer();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		aliveTime.StartTimer();
		originalY = transform.position.y;
		GetComponent<Rigidbody2D>().velocity = new Vector2(0,0);

		RandomlyInvertSinwave();
	}

	void RandomlyInvertSinwave()
	{
		if (MelbeTiaTools.RBRandom.PercentageChance(50))
		{
			InvertSinwave();
		}
		else
		{
			UnInvertSinwave();
		}
	}

	public void InvertSinwave()
	{
		// Half a cycle of phase mirrors the wave, so the fish first moves down instead of up.
		randomXOffset = Mathf.PI;
	}
	
	public void UnInvertSinwave()
	{
		randomXOffset = 0;
	}

	void Update()
	{
		OscillatePosition();

		if (eyesAnimator != null)
		{
			LookAtPlayer();
		}
	}

	void OscillatePosition()
	{
		float radiansInAFullCircle = 2*Mathf.PI;
		float absoluteTime = aliveTime.GetTimeSinceStarted()*radiansInAFullCircle;
		// With 1 second per oscillation and 0.25 seconds alive this is π/2, so wave is 1 and the
		// fish sits 0.25 above originalY at the default amplitude.
		float radiansIndexInWave = (absoluteTime/secondsPerOscillation) + randomXOffset;
		float wave = Mathf.Sin(radiansIndexInWave); // this gives us -1-1
		float dxPerFrame = desiredSpeedX * Time.deltaTime;

		float dy = wave * amplitude;

		transform.position = new Vector3(transform.position.x + dxPerFrame, originalY + dy, 0);

		float pitch = Mathf.Sin(radiansIndexInWave + (0.5f*secondsPerOscillation));
		transform.rotation = Quaternion.Euler (0, 180, pitch*maxLookPitch);
	}
	
	void LookAtPlayer()
	{
		LookDirection desiredLookDirection = GetLookDirectionToPlayer();
		float animatorParameter = ConvertLookDirectionToAnimationParameter (desiredLookDirection);
		eyesAnimator.SetFloat("LookDirection", animatorParameter);
	}
	
	float ConvertLookDirectionToAnimationParameter (LookDirection direction)
	{
		switch(direction)
		{
		case LookDirection.Straight:
			return 0;
		case LookDirection.Up:
			return 1;
		case LookDirection.Down:
			return -1;
		}
		return 0;
	}
	
	LookDirection GetLookDirectionToPlayer()
	{
		GameObject player = FishMinigameManager.Instance.Player;
		if (player == null)
		{
			return LookDirection.Straight;
		}
		
		float dx = (FishMinigameManager.Instance.Player.transform.position.x - transform.position.x);
		bool isPlayerBehind = dx > 0;
		if (isPlayerBehind)
		{
			return LookDirection.Straight;
		}
		
		float dy = (FishMinigameManager.Instance.Player.transform.position.y - transform.position.y);
		// Here dx is negative, so dy/dx flips sign: a player above gives a negative angle and maps
		// to Up, a player below maps to Down, and within 30 degrees either way the eyes look
		// straight.
		float angle = Mathf.Atan(dy / dx) * Mathf.Rad2Deg;
		
		float angleThreshold = 30;
		
		if (angle > angleThreshold)
		{
			return LookDirection.Down;
		}
		else if (angle < -angleThreshold)
		{
			return LookDirection.Up;
		}
		else
		{
			return LookDirection.Straight;
		}
	}
}
