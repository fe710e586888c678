using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Writes the time the level took on the clear or the failed dialog.
/// </summary>
public class GameScores : MonoBehaviour {

	public static GameScores instance;
	public Text completeTime;
	public Text failedTime;

	void Awake(){
		instance = this;
	}

	public void UpdateComplete(){
		completeTime.text = LevelControl.instance.GetTimeString (Time.timeSinceLevelLoad);
	}

	public void UpdateFailed(){
		failedTime.text = LevelControl.instance.GetTimeString (Time.timeSinceLevelLoad);
	}
}
