/*
 * Plays a splash sound and particle effect where a living player enters the water, moving the
 * effect to the player's x while keeping its own y and z.
 */
using UnityEngine;
using MelbeTiaTools;

public class TriggerUnderwater : MonoBehaviour {
	const float ANYTIME_AFTER_START = 0.1f;

	CustomPlatformer2DUserControl playerControllerScript;
	
	public ParticleSystem splashFX;
	private Transform splashTransform;
	
	
	
	/************************************************
	 * Built -in Unity Methods
	 ************************************************/
	
	void Awake() {
		if( splashFX == null ) {
			Debug.LogError("splashFX not wired up on gameobject: " + name);
		}
		
		splashTransform = splashFX.transform;
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		// A surviveTime above 0.1 keeps an overlap at the very start of a run from splashing, and
		// dead players never splash.
		if( other.CompareTag( Tags.PLAYER ) && FishMinigameManager.Instance.surviveTime > ANYTIME_AFTER_START && !FishMinigameManager.Instance.playerCharacter.IsDead) {
			Singleton<AudioManager>.Instance.PlaySplashInSound();
			// Move the splash to where the player has entered the boundary
			Vector3 spLocation = new Vector3(other.transform.position.x,
			                                 splashTransform.position.y,
				                             splashTransform.position.z);
			splashTransform.position = spLocation;
			splashFX.Play();
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
		}
	}
}
