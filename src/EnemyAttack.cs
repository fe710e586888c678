/*
 * Drives an enemy's hitscan gunfire at the player. A caller invokes Fire, which keeps a minimum
 * interval between shots and starts a timed reload coroutine once the clip is empty. Each shot
 * plays an animation and sound, spends one bullet and casts a ray from the forward transform. A
 * hit on a collider tagged Player emits a tracer and may apply damage. Update runs a repeating
 * countdown, and damage lands only during part of its cycle.
 */
using UnityEngine;
using System.Collections;

public class EnemyAttack : MonoBehaviour {

	[HideInInspector]
	public float damage = 60.0f;
	[HideInInspector]
	public float attackRange = 50.0f;
	[HideInInspector]
	public float shootingDelay = 0.83f;
	[HideInInspector]
	public float bulletsLeft = 30f;
	[HideInInspector]
	public float bulletsperclip = 30f;
	
	public ParticleEmitter bulletTracer;
	// The target marker.
	public Transform Player;
	public AudioClip fireSound;
	public AudioClip reloadSound;
	
	private float lastShootingTime;
	
	//create layer mask
	public LayerMask mask = 3;
	public Transform forward;
	
	bool reloading;
	
	bool isFirstFire = true;
	
	AnimationController anim;

	public GameObject muzzle;

	public float timer;

	public bool yes;
	
	void Start(){


		// An Inspector-assigned Player is kept; otherwise the object tagged Player is looked up,
		// and reading .transform fails if none exists.
		Player = Player == null ? GameObject.FindGameObjectWithTag("Player").transform : Player;

		anim = GetComponent<AnimationController>();
		// Starting at 3 rather than 5 delays the first damage window: the countdown reaches 0
		// after about 3 s, resets to 5, and damage is allowed while it stays at or above 4.
		timer = 3f;
	}
	
	public void Fire ( bool sniper = false ) {

		//set first time to current time
		if (!sniper)
		{
			// On the first call the shot clock starts now, so the first shot comes only after
			// shootingDelay (0.83 s) has passed.
			if ( isFirstFire ) {
				lastShootingTime = Time.time;
				isFirstFire = false;
			};

			if ( ( (Time.time - lastShootingTime) >= shootingDelay ) && bulletsLeft > 0 )
			{ 
				lastShootingTime = Time.time;
				muzzle.SetActive (true);
				FireOneShot();
				// The muzzle flash stays visible for 0.1 s.
				Invoke("MuzzleOff", 0.1f);
			} else if ( bulletsLeft <= 0 && !anim.locked) {
				StartCoroutine( "Reload" );
			}
		}
		else
		{
			if ( isFirstFire ) {
				lastShootingTime = Time.time;
				isFirstFire = false;
			};
			
			if ( ( (Time.time - lastShootingTime) >= shootingDelay ) && bulletsLeft > 0 )
			{ 
				lastShootingTime = Time.time;
				muzzle.SetActive (true);
				FireOneShot();
				Invoke("MuzzleOff", 0.1f);
			} else if ( bulletsLeft <= 0 && !anim.locked) {
				StartCoroutine( "Reload" );
			}
		}
	}
	
	
	IEnumerator Reload () {
		
		// This guard stops a second coroutine from running alongside the first.
		if ( reloading ) {
			yield break;
		};

		reloading = true;


		anim.UpdateAnimation (AnimationType.reload);
		anim.locked = true;


		if (reloadSound) {
			PlaySound.PlayClipAtPoint(reloadSound, transform.position, 1.0f);
		} 
		yield return new WaitForSeconds(2.2f);
		
		bulletsLeft = bulletsperclip;
		
		// Restarting the shot clock makes the first shot after a reload wait a full shootingDelay.
		lastShootingTime = Time.time;
		//reload
		anim.locked = false;
		reloading = false;
	}
	
	
	public void FireOneShot () {

		anim.UpdateAnimation (AnimationType.fire);
		
		//PlaySoundFire
		if (fireSound) {
			PlaySound.PlayClipAtPoint(fireSound, transform.position, 1.0f);
		}
		// We shot, so we reduce the remaining ammo.
		bulletsLeft--;

		// The bullet is spent before the ray is cast, so misses cost ammo too. The ray is limited
		// to attackRange and filtered by mask.
		RaycastHit hit;
		
		
		//if we hit something
	    if (Physics.Raycast (forward.position,forward.forward, out hit, attackRange, mask)){
			Debug.DrawLine (forward.position, hit.point, Color.red);
			
			if (hit.collider.tag == "Player"){
				EmitFireParticle();
				// Damage applies only while timer is between 4 and 5, which is about the first
				// second of each 5-second countdown. A hit outside that window still shows the
				// tracer.
				if(timer >=4f)
				{
					hit.collider.gameObject.GetComponent<FPSPlayer>().ApplyDamage(damage);
				}
			}
		}
	}
	
	void EmitFireParticle () {
		bulletTracer.Emit();
	}
	
	
	void MuzzleOff(){
		muzzle.SetActive (false);
	}
	
	void RayCastDetection(){
		RaycastHit hit;
		Physics.Raycast (transform.position,transform.forward, out hit);
		// The vector to the hit point is mirrored about the surface normal to draw the bounce
		// direction.
		Vector3 ray = hit.point - transform.position;
		Vector3 reflect = Vector3.Reflect (ray, hit.normal);
		Debug.DrawLine (transform.position, hit.point, Color.green);
		Debug.DrawRay (hit.point, reflect, Color.red);
	}

	void Update()
	{
		timer = timer - Time.deltaTime;
		if(timer <=0)
		{
			timer = 5f;
		}
	}
}
