using UnityEngine;

/// <summary>
/// The HQ's radio messages on this object's AudioSource; they pause with the game.
/// </summary>
public class GHQCommunication : MonoBehaviour {

	public static GHQCommunication instance;

	void Awake(){
		instance = this;
	}

	public void UnLockControls(){
		InputControl.lockControls = false;
	}

	public void PauseGHQ(bool pause){
		AudioSource messages = GetComponent<AudioSource> ();
		if (pause)
			messages.Pause ();
		else if (!messages.isPlaying)
			messages.Play ();
	}
}
