using UnityEngine;

/// <summary>
/// The scene's button click and background music, each heard only while its setting is on.
/// </summary>
public class PlaySound : MonoBehaviour {

	public static PlaySound Click;
	public AudioSource click;
	public AudioSource bgMusic;

	void Awake(){
		Click = this;
	}

	// The music starts with the scene when it is on.
	void Start(){
		BgMusicCheck ();
	}

	public void PlayButtonSound(){
		if (MyAudioSettings.soundEffects == 1)
			click.Play ();
	}

	public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume){
		if (MyAudioSettings.soundEffects == 1)
			AudioSource.PlayClipAtPoint (clip, position, volume);
	}

	public static void BgMusicCheck(){
		if (MyAudioSettings.background != 1)
			Click.bgMusic.Pause ();
		else if (!Click.bgMusic.isPlaying)
			Click.bgMusic.Play ();
	}

	public static void PauseBgMusic(){
		Click.bgMusic.Pause ();
	}
}
