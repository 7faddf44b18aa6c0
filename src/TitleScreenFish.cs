/*
 * Keeps the fin animator hovering from Start and fires its Jump trigger on request.
 */
using UnityEngine;
using MelbeTiaTools;

public class TitleScreenFish : MonoBehaviour {
	public Animator finAnimator;

	void Start()
	{
		finAnimator.SetBool("IsHovering", true);
	}

	public void TitleScreenJump() {
		finAnimator.SetTrigger("Jump");
	}
}
