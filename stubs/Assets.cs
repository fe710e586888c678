// Stand-ins for two store assets that cannot be had here: CNAbstractController, the on-screen
// joystick, whose axes the host sets, and MotionBlur, a camera image effect that draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class CNAbstractController : MonoBehaviour {

	Dictionary<string, float> axes = new Dictionary<string, float>();

	public float GetAxis(string axisName){
		return axes.TryGetValue (axisName, out var value) ? value : 0f;
	}

	// The host's finger on the stick.
	public void SetAxis(string axisName, float value){
		axes [axisName] = value;
	}
}

public class MotionBlur : Behaviour {
}
