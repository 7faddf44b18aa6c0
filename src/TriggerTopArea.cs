/*
 * Sets the player's IsFloatingOnTop flag while the player overlaps this trigger, and clears it on
 * exit.
 */
using UnityEngine;

/*---------------------------------------------- 
 * Class: TriggerTopArea
 * Immutable Interface:  TriggerTopArea
 * 
 * 
 *----------------------------------------------*/

public class TriggerTopArea : MonoBehaviour {
	CustomPlatformerCharacter2D playerScript;

	void OnTriggerStay2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			if( playerScript == null ) {
				playerScript = other.gameObject.GetComponent<CustomPlatformerCharacter2D>();
			}
			playerScript.IsFloatingOnTop = true;
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			// Exit fetches the component as well, so the flag can be cleared even if no stay
			// callback ran first.
			if( playerScript == null ) {
				playerScript = other.gameObject.GetComponent<CustomPlatformerCharacter2D>();
			}
			playerScript.IsFloatingOnTop = false;
		}
	}
}
