/*
 * Base behaviour for obstacles that swim sideways: OnEnable restores the velocity captured in
 * Awake and schedules deactivation after lifetime seconds, OnDisable cancels that and releases any
 * claimed zones, and touching the player kills it with this fish's knockback force. State is reset
 * on each enable, so a deactivated fish can be enabled again.
 */
using UnityEngine;
using MelbeTiaTools;
using System.Collections.Generic;

public class EnemyFish : MonoBehaviour 
{
	public List<Zone> claimedZones {get;private set;}
	public float desiredSpeedX;
	float originalSpeedX;
	public bool claimsZones; // set in the inspector
	public int numZonesToUse = 1;
	float normalMass;

	public Animator eyesAnimator;
	public float lifetime;
	public float deathForceMagnitude;


	//-------------------
	// 		LOGIC
	//-------------------

	virtual protected void Awake()
	{
		normalMass = GetComponent<Rigidbody2D>().mass;
		// Captured before any SetVelocity call, so the inspector speed survives later calls that
		// overwrite desiredSpeedX.
		originalSpeedX = desiredSpeedX;
	}

	virtual protected void OnEnable()
	{
		SetVelocity(new Vector2(originalSpeedX, 0));
		claimedZones = null;

		// Schedule deactivation
		Invoke("Deactivate", lifetime);
	}
	
	virtual protected void OnDisable()
	{
		CancelInvoke();
		ReleaseClaimedZones();
	}

	void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void SetScale(float scale)
	{
		GetComponent<Rigidbody2D>().mass = normalMass * scale;
		transform.localScale = new Vector3(scale, scale, 1f);
	}
	
	public void SetVelocity(Vector2 velocity)
	{
		desiredSpeedX = velocity.x;
		GetComponent<Rigidbody2D>().velocity = velocity;
	}
	
	public void SetScaleAndVelocity(float scale, Vector2 velocity)
	{
		SetScale(scale);
		SetVelocity(velocity);
	}
	
	public void SetClaimedZones(List<Zone> zones)
	{
		claimedZones = zones;
		foreach(Zone zone in claimedZones)
		{
			zone.Claim();
		}
	}
	
	protected void ReleaseClaimedZones()
	{
		if (claimedZones != null)
		{
			foreach(Zone zone in claimedZones)
			{
				zone.Release();
			}
			// Nulling the list stops a second release when a trigger and OnDisable both call this.
			claimedZones = null;
		}
	}
	
	public void OnHitTriggerUnclaimZones()
	{
		ReleaseClaimedZones();
	}

	void OnTriggerEnter2D (Collider2D other) 
	{
		if (other.CompareTag (Tags.PLAYER)) 
		{
			other.GetComponent<CustomPlatformerCharacter2D> ().Die (transform, deathForceMagnitude);
		}
	}
}
