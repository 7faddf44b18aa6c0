/*
 * While a dead player overlaps this trigger, its Rigidbody2D gravityScale is set to the gravity
 * field on every stay callback; living players are left alone.
 */
using UnityEngine;

/*---------------------------------------------- 
 * Class: TriggerSetGravity
 * Immutable Interface:  TriggerSetGravity
 * 
 * 
 *----------------------------------------------*/

public class TriggerSetGravity : MonoBehaviour {
	public float gravity = 0;

	void OnTriggerStay2D(Collider2D other) {
		if( other.CompareTag( Tags.PLAYER )) {
			bool isDead = other.gameObject.GetComponent<CustomPlatformerCharacter2D>().IsDead;
			if( isDead ) {
				other.gameObject.GetComponent<Rigidbody2D>().gravityScale = gravity;
			}
		}
	}
}
