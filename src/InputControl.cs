using UnityEngine;

/// <summary>
/// The player's movement input, written by JoystickControlsNew; lockControls holds it still.
/// </summary>
public class InputControl : MonoBehaviour {

	public static bool lockControls;
	public float moveX;
	public float moveY;
}
