/*
 * Sets the player's IsSittingOnBottom flag while the player overlaps this trigger, and clears it
 * on exit.
 */
using UnityEngine;

/*---------------------------------------------- 
 * Class: TriggerBottomArea
 * Immutable Interface:  TriggerBottomArea
 * 
 * 
 *----------------------------------------------*/

public class TriggerBottomArea : MonoBehaviour {
	CustomPlatformerCharacter2D playerScript;

	void OnTriggerStay2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			// The component is fetched from the first player seen and reused for later overlaps.
			if( playerScript == null ) {
				playerScript = other.gameObject.GetComponent<CustomPlatformerCharacter2D>();
			}
			playerScript.IsSittingOnBottom = true;
		}
	}

	void OnTriggerExit2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			playerScript.IsSittingOnBottom = false;
		}
	}
}
