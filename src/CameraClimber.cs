using UnityEngine;

public class CameraClimber : MonoBehaviour {

	// Set by the climb button.
	public static bool climbNow;
}
