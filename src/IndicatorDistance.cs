using UnityEngine;

public class IndicatorDistance : MonoBehaviour {

	// Set while the level map is open.
	public static bool isShowingMap;
}
