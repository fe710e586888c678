using UnityEngine;

/// <summary>
/// The sound settings, 1 on and 0 off, kept in PlayerPrefs; both are on until something is saved.
/// </summary>
public static class MyAudioSettings {

	public static int soundEffects {
		get { return PlayerPrefs.GetInt ("SFX", 1); }
		set { PlayerPrefs.SetInt ("SFX", value); }
	}

	public static int background {
		get { return PlayerPrefs.GetInt ("Music", 1); }
		set { PlayerPrefs.SetInt ("Music", value); }
	}

	public static int ToggleSaveSoundEffectsSettings(){
		return soundEffects = 1 - soundEffects;
	}

	public static int ToggleSaveBackgroundSoundSettings(){
		return background = 1 - background;
	}
}
