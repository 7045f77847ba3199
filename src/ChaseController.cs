using UnityEngine;
using System;
using System.Collections;
using Random = UnityEngine.Random;

/// <summary>
/// Runs the player along the path: forward at maxSpeed times speedPercentage, sideways from the
/// Horizontal axis, and up or down from verticalSpeed. The character state is worked out again on
/// every fixed step.
/// </summary>
public class ChaseController : MonoBehaviour {

	public enum CharacterState
	{
		SlowedDown,
		Sprinting,
		Jumping,
		CrashedInDitch,
		SmackedByDogcatcher
		
	}
	
	//Configurable stuff
	public bool enabled;
	public Vector3 position; // position relative to the runningpath
	public Vector3 velocity; // planar speeds
	public float maxSpeed; // max forwarding speed
	public float acceleration; // acceleratin usualy forwarding
	public float strafeSpeed; //speed when traveling from left to right and vice versa
	public float jumpSpeed; //Max height a character can 'jump'. Notice there is no 'jumping' at all, only raising speed a lot so the character is forced out of the ground
	public float gravity; // gravity usualy pulling down
	public float jumpApex;
	public float dragPercentage;
	public float airSpeedPercentage; // 'Slow down' factor, xValue as you move to the left or the right, relative to your current speed.
	public float regainStrafePercentage; //The regain percentage as you slow down in air
	
	private AnimationState run;
	private AnimationState runFast;
	private AnimationState jumpAnticipation;
	private AnimationState jumpAir;
	private AnimationState jumpLand;
	private AnimationState jumpRun;
    private AnimationState crash;
    public float animRunSpeed;
    public float runBlendMultiplier = 4.0f;
    public float runFastBlendMultiplier = 4.0f;
    public float jumpAntiBlendMultiplier = 4.0f;
    public float jumpAirBlendMultiplier = 4.0f;
    public float jumpLandBlendMultipier = 4.0f;
    public float crashBlendMultiplier = 4.0f;
	
	private float runTargetWeight;
	private float runFastTargetWeight = 1.0f;
	private float jumpAntiTargetWeight;
	private float jumpAirTargetWeight;
	private float jumpLandTargetWeight;
	private float crashTargetWeight;
	
	private bool playedAnticipation = false;
	private bool playedAir = false;
	private bool playedLand = false;
	private bool playedCrash = false;
	
	// Privates
	private bool isMoving; //is the character moving in the current direction
	private bool hasAcceleratedToStart; // The character should accelerate to its max speed at the start of the race
	private bool jumping;
	private bool jumpApexReached; // Did the character reached jump apex
	private float verticalSpeed; //current vertical speed, eg affected by gravity
	private float horizontalSpeed;
	private float speedPercentage = 0.1f;
	private float strafePercentageModifier = 1f;
	[SerializeField] private bool isDead = false;
	
	//Tilt stuffs
	public float maxTiltAngle;
	public float tiltSpeed;
	public float currentZ_angle;
	public float toNormalTiltSpeed;
	
	// Rotation
	public float currentY_angle;
    //Character State
    private CharacterState _characterState;

	//Manager
	private CharacterController controller;

	public AudioSource actionSound;
	public AudioClip[] actionSounds;
	public float actionMasterVolume;

	//Die!
	public AudioSource dieSound;

	//Respawn
	private Vector3 currentCheckpoint;
	[SerializeField] private bool respawning = false;
	public float respawnTimeAfterDeath;
	public bool isImmortal;
	
	//ObstacleList
	private System.Collections.ArrayList obstacleList = new System.Collections.ArrayList();

    public CharacterState State { get { return _characterState; } }
	public void SetCharState( CharacterState State )
	{
		 _characterState = State;
	}
	 
	public CharacterState GetCharacterState(){
		return _characterState;
	}
	
	// Use this for initialization
	void Start () {
		currentCheckpoint = this.transform.position;

		controller = GetComponent<CharacterController>();
		isMoving = true;
		jumpApexReached = false;
		jumping = false;
		isDead = false;
		speedPercentage = 0.01f;
		
		run = animation["Run"];
		run.wrapMode = WrapMode.Loop;
		run.blendMode = AnimationBlendMode.Blend;
		run.enabled = true;
		run.weight = runTargetWeight;
		
		runFast = animation["RunReallyFast"];
		runFast.wrapMode = WrapMode.Loop;
		runFast.blendMode = AnimationBlendMode.Blend;
		runFast.enabled = true;
		runFast.weight = runFastTargetWeight;
		
		jumpAnticipation = animation["JumpAnticipationChase"];
		jumpAnticipation.wrapMode = WrapMode.ClampForever;
		jumpAnticipation.blendMode = AnimationBlendMode.Blend;
		jumpAnticipation.enabled = true;
		jumpAnticipation.weight = jumpAntiTargetWeight;
		// Starting at the clip's end with ClampForever holds the final pose, so nothing plays
		// until Update rewinds normalizedTime to 0 on a jump.
		jumpAnticipation.normalizedTime = 1.0f;
		jumpAnticipation.normalizedSpeed = 5.0f;
		
		jumpAir = animation["JumpAirChase"];
		jumpAir.wrapMode = WrapMode.ClampForever;
		jumpAir.blendMode = AnimationBlendMode.Blend;
		jumpAir.enabled = true;
		jumpAir.weight = jumpAirTargetWeight;
		jumpAir.normalizedTime = 1.0f;
		jumpAir.normalizedSpeed = 1.5f;
		
		jumpLand = animation["JumpLandChase"];
		jumpLand.wrapMode = WrapMode.ClampForever;
		jumpLand.blendMode = AnimationBlendMode.Blend;
		jumpLand.enabled = true;
		jumpLand.weight = jumpLandTargetWeight;
		jumpLand.normalizedTime = 1.0f;
		jumpLand.normalizedSpeed = 2.0f;

        crash = animation["Crash"];
        crash.wrapMode = WrapMode.ClampForever;
        crash.blendMode = AnimationBlendMode.Blend;
        crash.enabled = true;
        crash.weight = crashTargetWeight;
        crash.normalizedTime = 1.0f;

        //Set collision ignoring parameters
        Physics.IgnoreLayerCollision( 2, 12 );
		// Layer collision settings apply to all physics in the scene, not only to this object.
		Physics.IgnoreLayerCollision( 12, 2 );
		Physics.IgnoreLayerCollision( 12, 15 );
	}


	void FixedUpdate()
	{
		// Order matters: SlowedDown overrides Sprinting whenever speedPercentage is below 1. While
		// dead none of these lines run, so the state set by Kill is kept.
		if(jumping && !isDead) _characterState = CharacterState.Jumping;
		if(!jumping && !isDead) _characterState = CharacterState.Sprinting;
		if(!jumping && !isDead && speedPercentage < 1.0f) _characterState = CharacterState.SlowedDown;

		// This is the class's own enabled field, which hides Behaviour.enabled. Clearing it stops
		// movement and blending, but Update still handles jumps.
		if(enabled)
		{
			// Ramp-up at the start and after BumpDog adds dragPercentage/2 each fixed step until
			// it clamps at 1. With dragPercentage 0.02, the Start value of 0.01 reaches 1 in about
			// 99 steps.
			if(!hasAcceleratedToStart)
				speedPercentage += dragPercentage/2;
			
			if(speedPercentage >= 1.0f && !hasAcceleratedToStart)
			{
				speedPercentage = 1.0f;
				hasAcceleratedToStart = true;
			}
			
			if(isMoving)
			{
				// Each step closes a deltaTime times multiplier share of the gap to the target
				// weight; at 0.02 s and 4 that is 8 percent. The product must stay below 1, or the
				// weight overshoots.
				run.weight += (runTargetWeight - run.weight) * Time.deltaTime * runBlendMultiplier;
				runFast.weight += (runFastTargetWeight-runFast.weight) * Time.deltaTime * runFastBlendMultiplier ;
				jumpAnticipation.weight += (jumpAntiTargetWeight-jumpAnticipation.weight) * Time.deltaTime * jumpAntiBlendMultiplier;
				jumpAir.weight += (jumpAirTargetWeight-jumpAir.weight) * Time.deltaTime * jumpAirBlendMultiplier ;
				jumpLand.weight += (jumpLandTargetWeight-jumpLand.weight) * Time.deltaTime * jumpLandBlendMultipier;
				crash.weight += (crashTargetWeight-crash.weight) * Time.deltaTime * crashBlendMultiplier;
				
				if(!jumping){
					if(_characterState == CharacterState.Sprinting){
						runFastTargetWeight = 1.0f;
						runTargetWeight = 0f;					
						jumpAntiTargetWeight = 0f;			
						jumpAirTargetWeight = 0f;			
						jumpLandTargetWeight = 0f;		
						crashTargetWeight = 0f;	
						// Clearing these lets the next jump play its anticipation, air and land
						// clips again in Update.
						playedAnticipation = false;
						playedAir = false;
						playedLand = false;
						playedCrash = false;
					}
					if(_characterState == CharacterState.SlowedDown){
						runFastTargetWeight = 0;
						runTargetWeight = 1.0f;
						jumpAntiTargetWeight = 0;			
						jumpAirTargetWeight = 0f;			
						jumpLandTargetWeight = 0f;	
						crashTargetWeight = 0f;	
					}
					if(_characterState == CharacterState.CrashedInDitch){
						// playedCrash stops the clip from being rewound to 0.45 on every step
						// while crashed.
						if(!playedCrash){
							runFastTargetWeight = 0f;
							runTargetWeight = 0f;
							jumpAntiTargetWeight = 0f;
							jumpAirTargetWeight = 0f;			
							jumpLandTargetWeight = 0f;	
							crashTargetWeight = 1f;	
							crash.normalizedTime = 0.45f;
							playedCrash = true;
						}
					}
				} 

				UpdateGravity();
				UpdateHorizontalAirSpeed();
				UpdateTilting();

				// Gather horizontal speed
				horizontalSpeed = Input.GetAxis("Horizontal") * -1f * strafeSpeed * strafePercentageModifier;
				
				// x and z are scaled by deltaTime here, and the whole vector is scaled twice more
				// below. So x and z move by deltaTime cubed and y by 100 times deltaTime squared.
				// Changing any factor rescales every tuned speed.
				velocity = new Vector3(horizontalSpeed * Time.deltaTime, verticalSpeed*100f, maxSpeed * speedPercentage * Time.deltaTime);
				
				// No movement is applied while dead or respawning. Lerp with 1.0 snaps straight to
				// the checkpoint, so the distance test passes in the same step and the colliders
				// come back at once.
				if (isDead || respawning)
				{
					if (respawning) {
						transform.position = Vector3.Lerp(transform.position, currentCheckpoint, 1.0f);
						GameObject.Find("DogCatcher").GetComponent<CharacterController>().enabled = false;
						GetComponent<CharacterController>().collider.enabled = false;
					}

					if (Vector3.Distance(transform.position, currentCheckpoint) < 1.0f) {
						GameObject.Find("DogCatcher").GetComponent<CharacterController>().enabled = true;
						GetComponent<CharacterController>().collider.enabled = true;
						respawning = false;
					}
					return;
				}
				
				velocity *= Time.deltaTime;
				controller.Move(velocity * Time.deltaTime);
				
				// Runs after Move so that isGrounded reflects this step's movement.
				CheckForGround();
			}
		}
	}	
	
	private void UpdateGravity()
	{
		verticalSpeed -= gravity * Time.deltaTime;
	}
	
	
	private void UpdateJumping()
	{	
		// Are we jumping in the current frame?
		// If yes then are we at the apex?
		if(jumping && verticalSpeed <= 0)
		{
			jumpApexReached = true;
		}

		if (controller.isGrounded && Input.GetButtonDown("Jump")) {
			verticalSpeed = CalculateJumpVerticalSpeed(jumpApex);
			TutorialManager.Instance.Disable( TutorialManager.TutorialType.Jump );
		}
	}
	
	private void CheckForGround()
	{
		// At take-off the controller can still be grounded, so landing is ignored until the apex
		// has been reached.
		if(!jumpApexReached) return;
		
		if(controller.isGrounded)
		{
			jumping = false;
			jumpApexReached =false;
		}
	}
	
	private void UpdateInAirDrag()
	{
		if(jumping)
		{
			speedPercentage -= dragPercentage;
		}
		
		if(controller.isGrounded && !jumping)
		{
			if(speedPercentage < 1)
				speedPercentage += dragPercentage;
			
			if(speedPercentage > 1)
				speedPercentage = 1f;
		}
	}
	
	
	private void UpdateHorizontalAirSpeed()
	{
		// In the air the modifier is multiplied down each step and then regains, settling at
		// regain/(1 - airSpeedPercentage). With 0.9 and 0.05 it settles at 0.5, so strafing
		// halves.
		if(jumping)
		{
			strafePercentageModifier *= airSpeedPercentage;
		}
		
		if(strafePercentageModifier < 1)
			strafePercentageModifier += regainStrafePercentage;
		
		if(strafePercentageModifier > 1)
			strafePercentageModifier = 1f;
	}
	
	
	// Applies the tilt from the current transform. 
	private void UpdateTilting()
	{
		
		// Past ±4 degrees, input tilts by tiltSpeed per step; inside ±4 it tilts by tiltSpeed
		// times toNormalTiltSpeed. currentZ_angle must mirror every Rotate. Bounds are checked
		// before adding, so one step can pass maxTiltAngle: with max 20 and speed 3, 19 becomes
		// 22.
		if( Input.GetAxis("Horizontal") > 0.05f && 
			currentZ_angle <= maxTiltAngle && currentZ_angle > 4.0f )
			{
				currentZ_angle += tiltSpeed;
				transform.Rotate(Vector3.forward * tiltSpeed);
			}
				
		if( Input.GetAxis("Horizontal") < -0.05f && 
			currentZ_angle >= -maxTiltAngle && currentZ_angle < -4.0f)
			{
				currentZ_angle -= tiltSpeed;
				transform.Rotate(-Vector3.forward * tiltSpeed);
			}
					
		if( Input.GetAxis("Horizontal") < -0.05f && 
			currentZ_angle >= -maxTiltAngle && currentZ_angle > -4.0f)
			{
				currentZ_angle -= tiltSpeed * toNormalTiltSpeed;
				transform.Rotate(-Vector3.forward * tiltSpeed*toNormalTiltSpeed);
			}
				
			
		if( Input.GetAxis("Horizontal") > 0.05f && 
			currentZ_angle <= maxTiltAngle && currentZ_angle < 4.0f)
			{
				currentZ_angle += tiltSpeed*toNormalTiltSpeed;
				transform.Rotate(Vector3.forward * tiltSpeed* toNormalTiltSpeed);
			}
		// Returning to level reads the a and d keys directly, not the Horizontal axis.
		if( !Input.GetKey("a") && !Input.GetKey("d") )
			{
				if(currentZ_angle > 0.0f)
				{
					currentZ_angle -= tiltSpeed * toNormalTiltSpeed;
					transform.Rotate(-Vector3.forward * tiltSpeed * toNormalTiltSpeed);
				}
				if(currentZ_angle < 0.0f)
				{
					currentZ_angle += tiltSpeed*toNormalTiltSpeed;
					transform.Rotate(Vector3.forward * tiltSpeed*toNormalTiltSpeed);
				}
			}
	}

	public void BumpDog(float reductionAmount){

		speedPercentage -= reductionAmount;
		// Clearing this makes FixedUpdate ramp the speed back up to 1.
		hasAcceleratedToStart = false;

		// actionSounds needs at least two clips: index 0 is played on jump and index 1 here.
		// Volume is 0.4 below actionMasterVolume.
		actionSound.clip = actionSounds[1];
		actionSound.volume = (actionMasterVolume-0.4f);
		actionSound.pitch = Random.Range(0.86f, 1.02f);
		actionSound.Play();
	}
	
	
	// Jump custom method
	
	/*
		Jump height * gravity will give you the initial velocity you need to get that jump height. 
		The square root of 2 times the desired jump height times gravity. Or 
		Mathf.Sqrt(2 * jumpHeight * gravity).
	*/
	private float CalculateJumpVerticalSpeed(float _jumpApex)
	{
		// Example: an apex of 2 with gravity 9.81 gives about 6.26. A negative product gives NaN.
		return Mathf.Sqrt(2 * _jumpApex * gravity);
	}


	void Update (){
		if(jumping)
		{
			// Forced to zero every frame while jumping, overriding the blend in FixedUpdate.
			runFast.weight = 0f;

			// Each clip starts once per jump. Air follows once anticipation runs past its end, and
			// land follows once air does too. ClampForever lets normalizedTime grow past 1.
			if(jumpAnticipation.weight < 1f && !playedAnticipation){
				jumpAnticipation.normalizedTime = 0f;
				jumpAnticipation.weight = 1.0f;
				jumpAir.weight = 0f;
				jumpLand.weight = 0f;
				playedAnticipation = true;
			}else if(jumpAnticipation.normalizedTime > 1f && !playedAir){
				jumpAir.normalizedTime = 0f;
				jumpAnticipation.weight = 0f;
				jumpLand.weight = 0f;
				jumpAir.weight = 1f;
				playedAir = true;
			}else if(jumpAnticipation.normalizedTime > 1f && jumpAir.normalizedTime > 1f && !playedLand){
				jumpLand.normalizedTime = 0f;
				jumpAnticipation.weight = 0f;
				jumpAir.weight = 0f;
				jumpLand.weight = 1f;
				playedLand = true;
			}
		}
		// jumping is set before UpdateJumping below, so the same press, still reported by
		// GetButtonDown this frame, gives the launch speed.
		if (Input.GetButtonDown("Jump") && !jumping) {
			jumping = true;

			actionSound.clip = actionSounds[0];
			actionSound.volume = actionMasterVolume;
			actionSound.pitch = Random.Range(0.92f, 1.02f);
			actionSound.Play();
		}

		if (jumping) {
			UpdateJumping();	
		}
	}


	// Setting a new checkpoint and clearing the ropes the player had in his path
	public void SetCheckpoint( Transform tranny ){
		// Keeps the player's own x and y; only z comes from the checkpoint. Crossed obstacles
		// behind it are destroyed.
		currentCheckpoint = new Vector3( transform.position.x, transform.position.y, tranny.position.z );
		ClearObstacleSave();
	}


	// Respawn mechanics start here
	public void Respawn(){
		respawning = true;
		isDead = false;

		// Rotate and animate
		SpawnAnimation();
		
		// Wait until the ChaseController is back at the respawning location
		StartCoroutine("WaitForRespawn");
	}

	public void Kill( GameObject killer ) {
		// isImmortal also blocks repeat kills during a death. It is set below and cleared only by
		// WaitForRespawn.
		if(isImmortal){
			return;
		}

		gameObject.GetComponent<SimpleFader>().FadeOut();

		isDead = true;
		// Both branches crash the player; only the non-smack branch also lifts them 3 units.
		if(killer.name == "DogCatcherSmackSphere"){
			_characterState = CharacterState.CrashedInDitch;
		}else{
			_characterState = CharacterState.CrashedInDitch;	
			float y = transform.position.y;
			y += 3f;
			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}
		dieSound.Play();

		// Clear all previous ropes that have been crossed by the player. 
		ResetObstacles();

		isImmortal = true;

		StartCoroutine("WaitThenRespawn");
	}

	/* 
	 * spawn animation
	 * 
	 * rotates and grows in size.
	 * 
	 */
	void SpawnAnimation(){
		return;
	}

	/* 
	 * IEnumerator
	 * 
	 * Let the Player be dead for a while before respawning him
	 * at his last death position.
	 * 
	 * Check if the DogCatcher hasn't crashed in.
	 */
	private IEnumerator WaitThenRespawn(){
		DogChaserAI dogCatcher = GameObject.Find("DogCatcher").GetComponent<DogChaserAI>();

		// Two waits of respawnTimeAfterDeath run back to back: dead before Respawn, immortal after
		// it. With 2 s the chase resumes 4 s after Kill. If the DogCatcher has crashed, neither
		// happens, and isDead and isImmortal stay true.
		if(!dogCatcher.hasCrashed){

			dogCatcher.SetCharState(DogChaserAI.CharacterState.Respawning);
			yield return new WaitForSeconds(respawnTimeAfterDeath);

			dogCatcher.Reset();
			Respawn();
		}
	}

	/* 
	 * IEnumerator
	 * 
	 * Fades the player back in and, unless the DogCatcher has crashed,
	 * resumes the chase after a delay.
	 */
	private IEnumerator WaitForRespawn(){
		gameObject.GetComponent<SimpleFader>().FadeIn();
		DogChaserAI dogCatcher = GameObject.Find("DogCatcher").GetComponent<DogChaserAI>();
		if(!dogCatcher.hasCrashed){
			dogCatcher.SetCharState(DogChaserAI.CharacterState.Respawning);
			yield return new WaitForSeconds(respawnTimeAfterDeath);

			dogCatcher.SetCharState(DogChaserAI.CharacterState.Sprinting);
			_characterState = CharacterState.Sprinting;
			isImmortal = false;
			isDead = false;
		}

	}


	// Add crossed obstacle to the list
	public void AddObstacleToSave(GameObject obstacle){
		// Each entry needs an ObstacleResetter. Entries destroyed later are skipped as null by
		// both loops below.
		obstacleList.Add(obstacle);
	}


	// Remove all crossed ropes BEFORE the new checkpoint position. Because we don't want to
	// remove ropes in front of us that haven't yet been crossed.
	private void ClearObstacleSave(){
		foreach(GameObject obj in obstacleList){
			if(obj != null){
				obj.GetComponent<ObstacleResetter>().DestroyMe();
			}
		}

		obstacleList.Clear();
	}

	// Reset all crossed ropes. Called when the player died.
	private void ResetObstacles(){
		// The list is kept, so the same obstacles can be reset again on another death before the
		// next checkpoint.
		foreach(GameObject obj in obstacleList){
			if(obj != null){
				ObstacleResetter resetter = obj.GetComponent<ObstacleResetter>();
				resetter.ResetObstacle();
			}
		}
	}
}
