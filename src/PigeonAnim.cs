/*
 * Animates and voices a pigeon model from the steering vehicle on parentObject. Update reads the
 * vehicle's speed and velocity, measures the height above originPoint, keeps the parent from
 * sinking below it and sets grounded, and then DoAnim picks a flying, take-off, idle or walk clip.
 * A climbing velocity starts DoTakeOff, which blocks DoAnim for takeoffTime and then sets
 * hasTakenOff. Once the bird is back under 7.5 units, Update snaps it to the ground and runs
 * DoLand. Idle and walk choices are held by IdleBlock and WalkBlock, and sounds wait on
 * soundTimer.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (AudioSource))]
public class PigeonAnim : MonoBehaviour
{
	public GameObject parentObject;
	AutonomousVehicle vehicle;

	[SerializeField] float speed;
	[SerializeField] Vector3 direction;
	[SerializeField] bool blocked;
	bool idleBlocked;
	bool walkBlocked;
	
	[SerializeField] public Vector3 originPoint;
	[SerializeField] float distanceFromOrigin;

	bool inAir;
	bool hasLanded;
	bool hasTakenOff;
	
	//Ground check, depending on height of model I vary this heigt
	public bool grounded = false;
	
	public float takeoffTime;
	
	public float wanderWeight;

	public bool comingDown;

	public AudioClip[] pigeonSounds;
	public AudioSource pigeonSound;
	public float pigeonMasterVolume;
	public float cooMasterVolume;
	int ranPigeon;
	int ranPigeonIdle;
	
	public float minTime, maxTime;
	/// <summary>
	/// Counts down each frame, and flight, idle and walk sounds start only once it is below zero.
	/// Each sound resets it to a random value between minTime and maxTime.
	/// </summary>
	float soundTimer;

	//This will be set to true when the pigeon gets shot!!
	bool isDead = false;

	// Use this for initialization
	void Start ()
	{
		vehicle = parentObject.GetComponent<AutonomousVehicle>();
		
		blocked = false;
		
		grounded = false;
		inAir = false;
		comingDown = false;

		originPoint = parentObject.transform.position;
		
		// The clip multipliers come from flyingAnimationSpeed and takeoffAnimationSpeed, which are
		// declared below Start. A value of 1 keeps a clip's normal speed.
		animation.wrapMode = WrapMode.Loop;
		//Edit Animation speed:
		animation["flying"].normalizedSpeed *= flyingAnimationSpeed;
		animation["TakeOff"].normalizedSpeed *= takeoffAnimationSpeed;
		
		parentObject.GetComponent<SteerForWander>().Weight = wanderWeight;

		soundTimer = Random.Range(minTime, maxTime);

		if (! pigeonSound.enabled) {
			pigeonSound.Pause();
			pigeonSound.Stop();
		}
	}

	public float flyingAnimationSpeed;
	public float takeoffAnimationSpeed;
	
	// Update is called once per frame
	void Update ()
	{
		if (! pigeonSound.enabled) {
				
			pigeonSound.Pause();
			pigeonSound.Stop();
		}

		soundTimer -= Time.deltaTime;
		
		distanceFromOrigin = (parentObject.transform.position.y - originPoint.y);

		speed = vehicle.Speed;
		direction = vehicle.Velocity;

		// If the bird sinks more than 0.1 below the origin, its y is snapped back while x and z
		// are kept.
		if (distanceFromOrigin < -0.1f) {
			
			Vector3 newpos = new Vector3(
				parentObject.transform.position.x,
				originPoint.y,
				parentObject.transform.position.z);
			
			parentObject.transform.position = newpos;
			
		}
		
		if (distanceFromOrigin > 1.0f) {
			grounded = false;
		} else {
			grounded = true;
			inAir = false;
		}

		// Landing. hasTakenOff is set only when DoTakeOff ends, so a bird still under 7.5 units at
		// that moment lands on the next frame. Landing restores planar steering, drops the
		// point-steering weight, snaps the bird to ground height and caps its max speed at 40.
		if (distanceFromOrigin < 7.5f && hasTakenOff) {

			hasTakenOff = false;
			vehicle.IsPlanar = true;
			inAir = false;
			parentObject.GetComponent<SteerForPoint>().Weight = 0f;

			Vector3 newpos = new Vector3(
				parentObject.transform.position.x,
				originPoint.y,
				parentObject.transform.position.z);
			
			parentObject.transform.position = newpos;
			parentObject.GetComponent<AutonomousVehicle>().MaxSpeed = 40f;
			StartCoroutine ("DoLand");
		}

		//Animation trigger
		if (isDead == false) {
			DoAnim();
		}
	}

	void DoAnim ()
	{
		//fly velocity if in air:
		if (blocked) {
			return; //We're done here!
		}
		
		// The flight call uses pigeonSounds[6], so the array needs at least seven clips. Its
		// volume is pigeonMasterVolume lowered by up to 0.25.
		if (speed > 0.1f) {
			if (inAir) {
				animation.CrossFade("flying");
				
				if (pigeonSound != null){
					
					if (pigeonSound.enabled && !pigeonSound.isPlaying && soundTimer < 0)  {
					
						pigeonSound.clip = pigeonSounds[6];
						pigeonSound.pitch = Random.Range(0.85f, 1.1f);
						pigeonSound.volume = pigeonMasterVolume + Random.Range( -0.25f, 0f);
						pigeonSound.PlayOneShot(pigeonSound.clip, pigeonSound.volume);
						
						soundTimer = Random.Range(minTime, maxTime);
					}
				}
			}
		}

		// Take-off fires on a climbing velocity. DoTakeOff blocks the animation updates until its
		// takeoffTime has passed, so only one runs.
		if (speed > 0.2f && direction.y > 0.2f && !inAir) {
			StartCoroutine("DoTakeOff");
			return; //Fly away, we're done here!
		}

		if (grounded && speed < 0.2f) {
			if (idleBlocked == true) return;

			// Integer Random.Range(0,2) gives 0 or 1, so the default branch is not reached. IdleA
			// also turns the model once by Time.deltaTime degrees.
			int randomizer = Random.Range(0,2);
			switch (randomizer){
				
			case 0: animation.CrossFade("IdleA"); //walk around in idle
				transform.Rotate(0.0f, Time.deltaTime, 0.0f);
				StartCoroutine("IdleBlock");
				break;
				
			case 1: animation.CrossFade("IdleC"); //still
				StartCoroutine("IdleBlock");
				break;
				
			default: Debug.Log("IdleAnim error");
				break;
			}
		}
		
		if (grounded && speed > 0.2f)
		{
			if (walkBlocked == true) return;

			int randomizer = Random.Range(0,2);
			switch (randomizer){
				
			case 0: animation.CrossFade("WalkA"); //Pek pek
				StartCoroutine("WalkBlock");
				break;
				
			case 1: animation.CrossFade("WalkB");
				StartCoroutine("WalkBlock");
				break;
				
			default: Debug.Log("WalkAnim error");
				break;
			}
		}

		// On the way down, between 1.5 and 8 units up, wander steering is set to 2.
		if (distanceFromOrigin > 1.5f && distanceFromOrigin < 8 && comingDown == true) {

			parentObject.GetComponent<SteerForWander>().Weight = 2f;
		}
	}

	/// <summary>
	/// After a delay of up to 0.25 s, plays take-off clip 0 or 1 at pigeonMasterVolume shifted by
	/// -0.5 to +0.2. It then marks the bird as in the air and keeps DoAnim returning early until
	/// takeoffTime has passed.
	/// </summary>
	IEnumerator DoTakeOff ()
	{
		blocked = true;
		//I guess this is pretty hardsetted ..
		if (pigeonSound != null){

			if (pigeonSound.enabled && !pigeonSound.isPlaying) {
					
				ranPigeon = Random.Range(0, 2);
				pigeonSound.clip = pigeonSounds[ranPigeon];
				pigeonSound.pitch = Random.Range(0.92f, 1.02f);
				pigeonSound.volume = pigeonMasterVolume + Random.Range(-0.5f, 0.2f);
			
				yield return new WaitForSeconds(Random.Range(0f, 0.25f));

				pigeonSound.Play();
			}
		}


		inAir = true;
		yield return new WaitForSeconds(takeoffTime);
		
		blocked = false;

		hasTakenOff = true;


	}

	/// <summary>
	/// Raises wander to 10 for takeoffTime. It then clears the flight flags, zeroes wander and
	/// levels the parent by dropping its x rotation.
	/// </summary>
	IEnumerator DoLand ()
	{
		SteerForWander wander = parentObject.GetComponent<SteerForWander>();
		wander.Weight = 10f;

		yield return new WaitForSeconds(takeoffTime);

		inAir = false;
		blocked = false;
		hasTakenOff = false;
		wander.Weight = 0f;

		parentObject.transform.rotation = Quaternion.Euler (0f, parentObject.transform.eulerAngles.y, parentObject.transform.eulerAngles.z);
	}

	/// <summary>
	/// Holds the chosen idle clip for 2 to 7 whole seconds, since integer Random.Range(2,8)
	/// excludes 8. If the timer allows, it first plays clip 3 or 4 after a short random delay.
	/// </summary>
	IEnumerator IdleBlock ()
	{
		idleBlocked = true;
		if (pigeonSound != null){
				
			if (pigeonSound.enabled && !pigeonSound.isPlaying && soundTimer < 0)  {

				ranPigeonIdle = Random.Range(3, 5);
				pigeonSound.clip = pigeonSounds[ranPigeonIdle];
				
				
				pigeonSound.pitch = Random.Range(0.92f, 1.02f);
				
				pigeonSound.volume = pigeonMasterVolume + Random.Range(-0.5f, 0.2f);
				
				yield return new WaitForSeconds(Random.Range(0f, 0.25f));
				
				pigeonSound.PlayOneShot(pigeonSound.clip, pigeonSound.volume);

				soundTimer = Random.Range(minTime, maxTime);
			}
		}
		
		yield return new WaitForSeconds(Random.Range(2,8));
		
		idleBlocked = false;
	}

	/// <summary>
	/// Uses the same timing and clip choice as IdleBlock, but for the walk flag.
	/// </summary>
	IEnumerator WalkBlock ()
	{
		walkBlocked = true;
		if (pigeonSound != null){
				
			if (pigeonSound.enabled && !pigeonSound.isPlaying && soundTimer < 0)  {
				
				ranPigeonIdle = Random.Range(3, 5);
				pigeonSound.clip = pigeonSounds[ranPigeonIdle];
				
				pigeonSound.pitch = Random.Range(0.92f, 1.02f);
				
				pigeonSound.volume = pigeonMasterVolume + Random.Range(-0.5f, 0.2f);
				
				yield return new WaitForSeconds(Random.Range(0f, 0.25f));
				
				pigeonSound.PlayOneShot(pigeonSound.clip, pigeonSound.volume);

				soundTimer = Random.Range(minTime, maxTime);
			}
		}
		
		yield return new WaitForSeconds(Random.Range(2,8));
		
		walkBlocked = false;
	}

	/// <summary>
	/// ClampForever holds the last frame of DieAnim. Update keeps running its height and landing
	/// handling, and only DoAnim is skipped.
	/// </summary>
	public void PlayDeath ()
	{
		isDead = true; //No Steering And no random movement animation
		
		animation["DieAnim"].wrapMode = WrapMode.ClampForever;
		animation.wrapMode = WrapMode.ClampForever;
		
		animation.CrossFade("DieAnim");
	}
}
