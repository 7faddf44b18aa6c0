/*
 * Turns player input into a swim flag: Update samples any touch or a held left mouse button each
 * frame, and FixedUpdate hands the latest flag to the character's Move.
 */
using UnityEngine;

[RequireComponent (typeof (CustomPlatformerCharacter2D))]
public class CustomPlatformer2DUserControl : MonoBehaviour
{
    private CustomPlatformerCharacter2D character;
    private bool swim;
    public bool ForceSwim;
	public bool SkipPlayerInputThisFrame = false;
	public bool InputDisabled = false;

    private void Awake()
    {
        character = GetComponent<CustomPlatformerCharacter2D>();
    }

    private void Update()
    {
		// A skip request clears swim for exactly one frame and resets itself, so the next Update
		// reads input again.
		if (SkipPlayerInputThisFrame)
		{
			SkipPlayerInputThisFrame = false;
			swim = false;
		}
		else
		{
			bool playerSwimCommand = InputDisabled ? false : CheckSwimInput();
			// ForceSwim wins even while input is disabled.
			swim = playerSwimCommand || ForceSwim;
		}
    }
	
	private bool CheckSwimInput() 
	{
		return Input.touchCount > 0 || Input.GetMouseButton(0);
	}

    // Fixed update is called in sync with physics
    private void FixedUpdate()
    {
        // Pass swim to the CustomPlatformer2D script.
        character.Move(swim);
    }
}
