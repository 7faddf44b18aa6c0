/*
 * Tells each obstacle entering this trigger to run its EnemyFish unclaim-zones handler.
 */
using UnityEngine;

/*---------------------------------------------- 
 * Class: TriggerUnclaimZones
 * Immutable Interface:  TriggerUnclaimZones
 * 
 * 
 *----------------------------------------------*/

public class TriggerUnclaimZones : MonoBehaviour {
	public bool hitBigFish;

	void OnTriggerEnter2D(Collider2D other) {
		if(other.CompareTag(Tags.OBSTACLE)){
			// Big fish clones, matched by object name, are skipped unless hitBigFish is set.
			if(other.gameObject.name == "BigFish(Clone)" && !hitBigFish)
				return;
			else
				other.gameObject.GetComponent<EnemyFish>().OnHitTriggerUnclaimZones();
		}
	}
}
