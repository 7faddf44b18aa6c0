/*
 * Drives the player fish each physics step: Move, called from the input script's FixedUpdate,
 * switches swimming on or off, pushes the body up while swimming, tilts it toward its vertical
 * velocity and runs the blink cycle before pushing state to the animators. Countdown timers added
 * in Awake space bubble sounds, alternate open and closed eyes, and end the game half a second
 * after Die, which stops input and scrolling and knocks the body away from its killer.
 */
using UnityEngine;
using MelbeTiaTools;

public class CustomPlatformerCharacter2D : MonoBehaviour 
{
	// Timing consts
	private const float TIME_BETWEEN_BUBBLE_SFX = 0.09f;

	// Component references
	public Animator finAnimator;
	public Animator eyesAnimator; 
	private bool isSwimming;   
	[SerializeField] private float jumpForce = 12.5f;
	float hoverGravity;
	[SerializeField] private float velocityForMaxFacing = 15f;
	
	// Timer components
	private RBCountDownTimer timeUntilBlink;
	private RBCountDownTimer blinkDuration;
	private bool isBlinking;
	private RBCountUpTimer timeSinceJump = new RBCountUpTimer();
	private RBCountDownTimer bubbleCountdown;
	
	// Fx
	public GameObject jumpFXPrefab;
	public GameObject hoverFXPrefab;
	GameObject jumpBubbleFX;
	GameObject hoverBubbleFX;
	public GameObject bubbleNode;

	// Death 
	public bool IsDead {get; private set;}
	public Animator bodyAnimator;
	RBCountDownTimer endGameTimer;
	public bool IsSittingOnBottom = false; // a bit of a hack--this exists so the fin flapping animation doesn't stick at full extension when you sit on the bottom
	public bool IsFloatingOnTop = false;

//-------------------
// 		LOGIC
//-------------------

	void Awake()
	{
		InitializeTimerComponents();

		IsDead = false;
		IsSittingOnBottom = false;
  
		// Must run before any swim stop or Die, because SetLoopingBubblesEmitting uses the
		// instance created here; it starts with emission off.
		SpawnLoopingBubbles();
		
        SetEnvironmentScrolling(true);

        Vector3 basePos = new Vector3(0, 0, -10);
        Camera.main.GetComponent<CameraShake>().DefaultPosition = basePos;
	}
	
	void InitializeTimerComponents()
	{
		endGameTimer = gameObject.AddComponent<RBCountDownTimer>();
		timeUntilBlink = gameObject.AddComponent<RBCountDownTimer>();
		blinkDuration = gameObject.AddComponent<RBCountDownTimer>();
		bubbleCountdown = gameObject.AddComponent<RBCountDownTimer>();
		
		// Subscribed once, so the game ends when the half-second timer started in Die runs out;
		// the manager instance must already exist during Awake.
		endGameTimer.OnComplete += FishMinigameManager.Instance.EndGame;
	}

	// Character movement script. Should be called through FixedUpdate to keep in sync with the physics engine. 
	// param swim: Character attempts to swim
	public void Move(bool swim)
	{
		// Manage movement state: start
		if (swim && !isSwimming)
		{
			// Transitions fire only when the swim flag changes, so the bubble burst and Jump
			// trigger happen once per press, not every step.
			StartSwimming();
		}
		else if (!swim && isSwimming)
		{
			StopSwimming();
		}
        
		// Manage movement state: active
		if (isSwimming)
		{
			UpdateSwimming();
		}

		// Point the fish forwards
		FaceVelocity();

		// After swim is held for over 0.2 seconds the eyes are kept shut by renewing the blink
		// every step; StopSwimming reopens them when the press ends.
		bool closeEyes = isSwimming && timeSinceJump.GetTimeSinceStarted() > 0.2f;
		if (closeEyes) 
		{
			Blink(-1);
		}
		else
		{
			BlinkIfNecessary();
		}

		RefreshAnimationParams();

	}
	
	void StartSwimming()
	{
		isSwimming = true;
		timeSinceJump.StartTimer();

		SpawnBubbleBurst();
		SetLoopingBubblesEmitting(true);

		// Animation
		finAnimator.SetTrigger("Jump");
	}
	
	void UpdateSwimming()
	{		
		// Force is added every physics step while swimming, so lift builds continuously until the
		// cap below.
		GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpForce));
		
		// Plays a new bubble sound whenever the previous 0.09 second gap has run out, rounded up
		// to whole physics steps.
		if (!bubbleCountdown.IsRunning || Mathf.Approximately(bubbleCountdown.TimeRemaining, 0))
		{
			AudioManager.Instance.PlayRandomBubbleSound();
			bubbleCountdown.StartTimer(TIME_BETWEEN_BUBBLE_SFX);
		}
		
		float yVelocity = GetComponent<Rigidbody2D>().velocity.y;
		// Caps only upward speed: a y velocity of 6 becomes 4, while -2 is left as it is.
		GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, Mathf.Min(yVelocity, 4.0f));
	}

	void StopSwimming()
	{
		isSwimming = false;

		if (isBlinking)
		{
			OpenEyes();
		}

		SetLoopingBubblesEmitting(false);
	}

	void RefreshAnimationParams()
	{		
		finAnimator.SetBool("IsHovering", isSwimming || IsSittingOnBottom);
		finAnimator.SetBool("IsDead", IsDead);

		eyesAnimator.SetBool("CloseEyes", isBlinking);
	}
	
	void SpawnLoopingBubbles()
	{
		GameObject bubbles = Instantiate (hoverFXPrefab, bubbleNode.transform.position, bubbleNode.transform.rotation);
		bubbles.transform.parent = bubbleNode.transform;
		hoverBubbleFX = bubbles;
		SetLoopingBubblesEmitting(false);
	}
	
	void SpawnBubbleBurst()
	{
		if (jumpBubbleFX == null)
		{
			GameObject bubbles = Instantiate (jumpFXPrefab, bubbleNode.transform.position, bubbleNode.transform.rotation);
			bubbles.transform.parent = bubbleNode.transform;
			jumpBubbleFX = bubbles;
		}
		else
		{
			jumpBubbleFX.GetComponent<ParticleSystem>().Stop();
			jumpBubbleFX.GetComponent<ParticleSystem>().Play();
		}
	}

	void SetLoopingBubblesEmitting(bool emit)
	{
		hoverBubbleFX.GetComponent<ParticleSystem>().enableEmission = emit;
	}

	void BlinkIfNecessary()
	{
		// Start blink
		bool startBlinking = !isBlinking && Mathf.Approximately(timeUntilBlink.TimeRemaining, 0.0f);
		if (startBlinking)
		{
			// A normal blink lasts 0.1 seconds; when it ends OpenEyes schedules the next one 0.5
			// to 3 seconds later.
			float blinkTime = 0.1f;
			Blink(blinkTime);
		}
		else
		{
			// Stop blink
			bool endBlinking = isBlinking && Mathf.Approximately(blinkDuration.TimeRemaining, 0.0f);
			if (endBlinking)
			{
				OpenEyes();
			}
		}
	}

	void Blink(float time)
	{
		isBlinking = true;
		blinkDuration.StartTimer(time);
	}
	
	void OpenEyes()
	{
		float timeBetweenBlinks = Random.Range(0.5f, 3.0f);
		isBlinking = false;
		timeUntilBlink.StartTimer(timeBetweenBlinks);
		blinkDuration.StopTimer();
	}
	 
	void FaceVelocity()
	{
		// Example: a y velocity of 7.5 gives 0.5 and a 45 degree tilt; anything beyond ±15 clamps
		// to ±90 degrees.
		float pitchPercent = Mathf.Clamp(GetComponent<Rigidbody2D>().velocity.y / velocityForMaxFacing, -1.0f, 1.0f);
		float pitchAngle = 90f * pitchPercent;
		transform.rotation = Quaternion.Euler (0, 0, pitchAngle);
	}


	// Interactable
	
	public void Die (Transform killer, float deathForceMagnitude)
	{
        if (IsDead)
        {
            // Die is called multiple times since our kraken is a bunch of spikes, so it's easiest to ignore subsequent calls here.
            return;
        }

        isSwimming = false;
        IsDead = true;
       
        Camera.main.GetComponent<CameraShake>().Shake (10f, 0.15f, 0.5f);
		AudioManager.Instance.PlayDeathSound();
		// Disabling input stops its FixedUpdate, so Move no longer runs; that is why the animator
		// parameters are refreshed by hand below.
		GetComponent<CustomPlatformer2DUserControl>().enabled = false;
		// Clearing velocity first makes the knockback independent of prior motion; the force is
		// deathForceMagnitude times 50, so a Rock's default 3 gives 150 along the line away from
		// the killer.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		Vector2 impactDirection = (transform.position - killer.position).normalized;
		float forceMagnitudeScalar = 50f;
		float actualForceMagnitude = deathForceMagnitude * forceMagnitudeScalar;
		Vector2 knockbackForce = impactDirection * actualForceMagnitude; 
		GetComponent<Rigidbody2D>().AddForce(knockbackForce);
		
		SetLoopingBubblesEmitting(false);
		
		Blink(-1f); // forces eyes closed
		RefreshAnimationParams();
        SetEnvironmentScrolling(false);
			
		GetComponent<Rigidbody2D>().drag = 1;
		bodyAnimator.enabled = true;
        
        endGameTimer.StartTimer(0.5f);
	}

    void SetEnvironmentScrolling(bool isScrolling)
    {
        // Each named object must exist in the scene with the listed component, otherwise
        // GameObject.Find returns null and this throws.
        GameObject.Find("DirtBottom").GetComponent<TweenScrollTexture>().IsPaused = !isScrolling;
        GameObject.Find("WavesBack").GetComponent<TweenScrollTexture>().IsPaused = !isScrolling;
        GameObject.Find("WavesFront").GetComponent<TweenScrollTexture>().IsPaused = !isScrolling;
        GameObject.Find("BG_Layer1").GetComponent<TweenScrollTexture>().IsPaused = !isScrolling;
        GameObject.Find("BG_Layer2").GetComponent<TweenScrollTexture>().IsPaused = !isScrolling;
		GameObject.Find("DoodadManager").GetComponent<DoodadManager>().IsScrollingPaused = !isScrolling;
    }
}
