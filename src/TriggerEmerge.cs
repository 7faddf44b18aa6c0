/*
 * Handles the player crossing the water-surface trigger. On entry it records the player's and
 * camera's heights, disables input and, for a living fish moving fast upward, plays a splash at
 * the fish's x. While the fish is inside, the camera rest point follows the fish, and on exit
 * input is enabled again.
 */
using UnityEngine;
using MelbeTiaTools;

public class TriggerEmerge : MonoBehaviour {
	private const float EMERGE_VELOCITY_THRESHOLD = 2;

	CustomPlatformer2DUserControl playerControllerScript;

	public ParticleSystem splashFX;
	private Transform splashTransform;

	private float fishEnteredAtHeight = 0; // The height that the fish entered the trigger bounds

	private float initialCameraHeight = 0; // The camera's resting height for this trigger
	public float cameraDamping = 2;



	/************************************************
	 * Built -in Unity Methods
	 ************************************************/

	void Awake() {
		if( splashFX == null ) {
			Debug.LogError("splashFX not wired up on gameobject: " + name);
		}
		
		splashTransform = splashFX.transform;
	}

	void OnTriggerStay2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER ) && !FishMinigameManager.Instance.playerCharacter.IsDead) {
			Transform cameraTransform = Camera.main.transform;
			// The camera's rest height moves by the fish's rise since entry, then the sum is
			// scaled by 0.8: entered at y 1 with the camera at 5, and the fish now at 3, gives 7,
			// stored as 5.6.
			float newHeight = (other.transform.position.y - fishEnteredAtHeight) + initialCameraHeight;
			Camera.main.GetComponent<CameraShake>().DefaultPosition = new Vector3( cameraTransform.position.x,
			                                                                      newHeight * 0.8f,
			                                                                      cameraTransform.position.z);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			// Both heights must be captured here before OnTriggerStay2D runs, because its offset
			// is measured from them.
			initialCameraHeight = Camera.main.GetComponent<CameraShake>().DefaultPosition.y;
			fishEnteredAtHeight = other.transform.position.y;
			EmergeFish(other.gameObject);
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			SubmergeFish(other.gameObject);
		}
	}


	/************************************************
	 * Protected Methods
	 ************************************************/

	private void EmergeFish(GameObject fish) {
		if( playerControllerScript == null ) {
			playerControllerScript = fish.GetComponent<CustomPlatformer2DUserControl>();
		}
		playerControllerScript.InputDisabled = true;

		// Only an upward speed above 2 units per second from a live fish counts as emerging and
		// gets the sound and splash.
		if( fish.GetComponent<Rigidbody2D>().velocity.y > EMERGE_VELOCITY_THRESHOLD && !FishMinigameManager.Instance.playerCharacter.IsDead ) {
			Singleton<AudioManager>.Instance.PlaySplashOutSound();
			// Move the splash to where the fish leaves the water
			Vector3 spLocation = new Vector3(fish.transform.position.x,
			                                 splashTransform.position.y,
			                                 splashTransform.position.z);
			splashTransform.position = spLocation;
			splashFX.Play();
		}
	}

	private void SubmergeFish(GameObject fish) {
		if( playerControllerScript == null ) {
			playerControllerScript = fish.GetComponent<CustomPlatformer2DUserControl>();
		}

		playerControllerScript.InputDisabled = false;
	}
}
