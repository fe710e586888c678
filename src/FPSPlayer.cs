using UnityEngine;

/// <summary>
/// The player's hit points; at 0 the player dies and the level is failed.
/// </summary>
public class FPSPlayer : MonoBehaviour {

	public float hitPoints = 100f;

	public void ApplyDamage(float damage){
		if (hitPoints <= 0)
			return;
		hitPoints -= damage;
		if (hitPoints <= 0) {
			LevelControl.instance.SendMessage ("PlayerIsDead");
			LevelControl.instance.GameStatusChange (GameStatus.Failed);
		}
	}
}
