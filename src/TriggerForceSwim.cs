/*
 * Forces the player to swim while overlapping this trigger, and swaps a finger hint sprite between
 * its hold and up states on entry and exit.
 */
using UnityEngine;

public class TriggerForceSwim : MonoBehaviour {
	CustomPlatformer2DUserControl playerControllerScript;
	public dfSprite fingerSprites;

	private bool playerInTrigger = false;



	/************************************************
	 * Built -in Unity Methods
	 ************************************************/

	void Awake() {
		if( fingerSprites == null ) {
			Debug.LogError("fingerSprites not wired up on gameobject: " + gameObject.name);
		}
	}

	/// <summary>
	/// Drops ForceSwim and the cached reference if this trigger is disabled while it holds one.
	/// </summary>
	void OnDisable() {
		if( playerControllerScript != null ) {
			playerControllerScript.ForceSwim = false;
			playerControllerScript = null;
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			if( playerControllerScript == null ) {
				playerControllerScript = other.gameObject.GetComponent<CustomPlatformer2DUserControl>();
			}
			playerControllerScript.ForceSwim = true;

			// playerInTrigger makes the sprite change once per entry rather than on every physics
			// step.
			if( ! playerInTrigger ) {
				playerInTrigger = true;
				fingerSprites.SpriteName = Names.Atlas.GUI_FINGER_HOLD;
			}
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			playerControllerScript.ForceSwim = false;
			fingerSprites.SpriteName = Names.Atlas.GUI_FINGER_UP;
			playerInTrigger = false;
		}
	}
}
