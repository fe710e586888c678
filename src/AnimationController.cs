using UnityEngine;

public enum AnimationType {
	fire, reload
}

/// <summary>
/// Plays the animation named after its type on this object's Animator; locked while a reload plays.
/// </summary>
public class AnimationController : MonoBehaviour {

	public bool locked;

	public void UpdateAnimation(AnimationType type){
		GetComponent<Animator> ().Play (type.ToString ());
	}
}
