/*
 * Kills the player on trigger contact, with a default knockback strength of 3.
 */
using UnityEngine;

public class Rock : MonoBehaviour 
{
	public float deathForceMagnitude = 3f;
	
	void OnTriggerEnter2D (Collider2D other) 
	{
		if (other.CompareTag (Tags.PLAYER)) 
		{
			other.GetComponent<CustomPlatformerCharacter2D>().Die(transform, deathForceMagnitude);
		}
	}
	
}
