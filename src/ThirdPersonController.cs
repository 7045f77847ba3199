using System.Collections.Generic;
using UnityEngine;

public class ThirdPersonController : MonoBehaviour
{
	// The current global direction we want the character to move in.
	Vector3 moveDirection = Vector3.zero;

    public bool inWindZone;	// Is the character in a wind zone?

	public enum CharacterState
	{
		Idle = 0,        // Dog is stationary
        Walking,         // Dog is walking
        Trotting,        // Dog is trotting
        Running,         // Dog is running
        JumpAnticipation,// Dog is doing the anticipation animation before a jump
        Jumping,         // Dog is jumping
        Landing,         // Dog is doing the landing after the jump
		Push,            // Dog is pushing
        Pull,            // Dog is pulling
        Dig,             // Dog is digging
        Eat,             // Dog is eating
        JumpRun,         // Dog is running and then decides to jump.
        Aligned,         // Dog is using its sense of direction
        IdleWind,        // Dog is stationary in a wind zone, if it isn't stationary, it will be in a Walking or Trotting or Running state
        WalkWind,        // Dog is walking in a wind zone and the starting positon of the wind walking animation is at the base
        UselessJump,     // Dog attempts a jump, but there is no Jumping Target nearby
        BeingSmacked,    // Dog is being smacked, this animation has priority over ALL other animations except the special "get smacked" animation
		WalkWindLeft,	 // Dog is walking in a wind zone and the starting position of the wind walking animation is left
		WalkWindBehind,	 // Dog is walking in a wind zone and the starting position of the wind walking animation is behind
		Tumble			 // Dog is tumbling in a combinated wind zone direction
    }
	
	private CharacterState _characterState;

	public CharacterState State
	{
		get{ return _characterState; }
	}

	public void SetCharState(CharacterState State)
	{
		_characterState = State;
	}

	public CharacterState GetCharacterState()
	{
		return _characterState;
	}

	// The speed when walking
	public float walkSpeed = 200.0f;
	// after trotAfterSeconds of walking we trot with trotSpeed
	public float trotSpeed = 400.0f;
	// when holding left shift we start running
	public float runSpeed = 600.0f;
	
	// The gravity for the character
	public float gravity = 2000.0f;
	// How fast the speed adapts to the target speed
	public float speedSmoothing = 1000.0f;
	// How fast does the character turn in
	public float rotateSpeed = 500.0f;
	// Upper limit for the move speed, ignored when zero
	[HideInInspector]
	public float speedInhibit;

	// After this many seconds of walking the dog starts trotting.
	public float trotAfterSeconds = 2.0f;
	
	private float verticalSpeed;
	private float moveSpeed;
	private CollisionFlags collisionFlags;

	private float walkTimeStart;	// Getting ready to trot...  or not.  Probably trot.

	Vector3 inAirVelocity = Vector3.zero;
	
	private bool isControllable = true;
	bool isMoving = false;

	private float horizontalSpeed = 400;

	private GameObject jumpTo;
	private List<JumpPoint> jumpingPoints = new List<JumpPoint>();

	public float maxJumpDistance = 100f;
	private float maxJumpAngle = 45f;

	private bool isJumping = false;
	private float jumpVerticalSpeed;
	private bool hasJumped;
	private float anticipationDuration;
	private float landDuration;
	private float jumpDuration;
	private float jumpTime;

	private float lockCameraTimer = 0.0f;
	
	private GameObject headSensor;

	private bool jumpOverride = false;
	private float targetSpeed;

	[SerializeField]
	private bool uselessApexReached = false;
	[SerializeField]
	private bool uselessJumping = false;
	[SerializeField]
	private bool uselessInAir = false;
	private CharacterController controller;
	public float uselessApex = 60f;
	private float uselessJumpStart;
	public float uselessJumpDelay = 0.25f;
	public float uselessRunJumpDelay = 0.166f;


	[HideInInspector]
	public float angleDiffWindZone;	// angle between dog and windzone direction
	[HideInInspector]
	public bool playTumble;			// Play Tumble sound in wind zone
	public bool tumbleActive = false;	// If dog is in a tumble activated wind zone

	private List<string> lowerJumpingPointNames = new List<string> 
	{
		"JumpPointA",
		"JumpPointB",
		"JumpPointC",
		"JumpPointD",
		"JumpPointAB",
		"JumpPointBC",
		"JumpPointCD",
		"JumpPointDA"
	};

	
	public float MoveSpeed {
		get { return moveSpeed; }
	}
	
	public bool IsControllable {
		get { return isControllable; }
	}
	
	public bool IsMoving {
		get { return isMoving; }
	}
	
	public List<JumpPoint> JumpingPoints {
		get { return jumpingPoints; }
	}

	public bool IsJumping {
		get { return isJumping; }
	}

	public bool HasJumped {
		get { return hasJumped; }
	}

	public float JumpDuration {
		get { return jumpDuration; }
	}

	public float LockCameraTimer {
		get { return lockCameraTimer; }
	}

	public float TargetSpeed {
		get { return targetSpeed; }
	}

	public bool UselessJumping {
		get { return uselessJumping; }
	}

	public bool BeingSmacked {
		get; set;
	}

	void Awake () {
		moveDirection = transform.TransformDirection(Vector3.forward);
		headSensor = transform.FindChild("HeadSensor").gameObject;
	}
	
	void Start () {
		hasJumped = false;
		controller = GetComponent<CharacterController>();
		anticipationDuration = animation["JumpAnticipation"].length;
		landDuration = animation["JumpLand"].length;
		BeingSmacked = false;
	}
	
	void UpdateSmoothedMovementDirection(float v, float h) {
		Transform cameraTransform = Camera.main.transform;
		Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
		// Flatten the forward vector.
		forward.y = 0f;
		forward = forward.normalized;
		// Create a right vector relative to the forward vector.
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		bool wasMoving = isMoving;
		// Combined axis input must pass 0.1 to count as moving; 0.05 on each axis stays idle.
		isMoving = Mathf.Abs(h) + Mathf.Abs(v) > 0.1f;
		
		Vector3 targetDirection = h * right + v * forward;

		if (IsGrounded()) {
			lockCameraTimer += Time.deltaTime;
			// The timer restarts only when movement begins from a standstill, not on every moving
			// frame.
			if (isMoving && !wasMoving) {
				lockCameraTimer = 0.0f;
			}
			if (targetDirection != Vector3.zero) {
				float z = moveDirection.z;
				float x = moveDirection.x;
				// Lerp clamps t to 1. With rotateSpeed 500 at 60 fps, t is about 8.3, so the
				// direction snaps to the input in one frame.
				z = Mathf.Lerp(z, targetDirection.z, Time.deltaTime * rotateSpeed);
				x = Mathf.Lerp(x, targetDirection.x, Time.deltaTime * rotateSpeed);
				moveDirection = new Vector3(x, moveDirection.y, z);
				moveDirection = moveDirection.normalized;
			}
			// Smooth the speed based on the current target direction.
			float curSmooth = speedSmoothing * Time.deltaTime;
			// Capped at 1 so diagonal input (length about 1.41) is no faster than straight input.
			targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);

			// Determine which state the dog is in.
			//   Default, dog should be in Idle state.	Walking trigger changes to walking state.
			//   Holding left shift while moving changes to running state.
			//   After walking for more than trotAfterSeconds, dog changes from walking to trotting state.
			if(_characterState != CharacterState.Aligned && inWindZone == false && uselessInAir == false)  // Don't reset here if using alignment or is in wind zone!
				_characterState = CharacterState.Idle;
			else if(inWindZone == true) _characterState = CharacterState.IdleWind;

			if (Input.GetKey(KeyCode.LeftShift) && targetSpeed > 0 && inWindZone == false) {
				// Disable running tutorial
				SingletonMonoBehaviour<TutorialManager>.Instance.Disable(TutorialManager.TutorialType.Run);
				
				targetSpeed *= runSpeed;
				_characterState = CharacterState.Running;
			}
			else if (Time.time - trotAfterSeconds > walkTimeStart && inWindZone == false) {
				targetSpeed *= trotSpeed;
				_characterState = CharacterState.Trotting;
			}
			else if (targetSpeed > 0) {
				targetSpeed *= walkSpeed;
				if (inWindZone)
				{
					if(playTumble) _characterState = CharacterState.Tumble;
					// At exactly 90 degrees neither branch matches, and the state stays IdleWind.
					if(Mathf.Abs(angleDiffWindZone) > 90 && playTumble == false)
					{
						if(angleDiffWindZone > 0) _characterState = CharacterState.WalkWind;
						else _characterState = CharacterState.WalkWindLeft;
					} 
					else if(Mathf.Abs(angleDiffWindZone) < 90 && playTumble == false)
					{
						_characterState = CharacterState.WalkWindBehind;
					}
				}
				else
				{
					_characterState = CharacterState.Walking;
				}
			}
			// With speedSmoothing 1000, t only falls below 1 above 1000 fps, so speed normally
			// reaches the target in the same frame.
			moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);
			
			// Reset walk time start when we slow down.
			if (moveSpeed < walkSpeed * 0.3f)
				walkTimeStart = Time.time;
		}
	}
	
	void ApplyGravity ()
	{
		if (isControllable) // don't move player at all if not controllable.
		{
			// On the ground outside a jump, vertical speed is zeroed. Otherwise gravity adds 2000
			// units per second downward each second.
			if (IsGrounded() && !isJumping && !uselessJumping)
				verticalSpeed = 0.0f;
			else
				verticalSpeed -= gravity * Time.deltaTime;
		}
	}
	
	void Update() {
		// While BeingSmacked is set, control is removed and vertical motion stopped every frame.
		// Control comes back only when something sets it again.
		if (BeingSmacked == true) {
			_characterState = CharacterState.BeingSmacked;
			isControllable = false;
			verticalSpeed = 0f;
		}
		if (isControllable) {
			// A new jump may start only when not jumping or during landing. Space with no valid
			// target starts a useless jump instead.
			if (!isJumping || _characterState == CharacterState.Landing) {
				if (!uselessJumping && !inWindZone) {
					if (Input.GetKeyDown(KeyCode.Space)) {
						hasJumped = false;
						if (CanJump(true)) {
							Jump ();
						} else {
							uselessJumpStart = Time.time;
							uselessJumping = true;
						}
					}
				} 
			}
		}
		if (!isControllable) {
			moveSpeed = 0;
		}
		// Cleared once a jump ends, so the next jump applies its vertical speed again.
		if (hasJumped == true && isJumping == false) {
			hasJumped = false;
		}
		if (uselessJumping) {
			UselessJumpUpdate();
		}
		if (isJumping) {
			JumpUpdate ();
		} 
		if (!uselessJumping) {
			if (!isJumping || _characterState == CharacterState.Landing) {
				if (isControllable) {
					float v = Input.GetAxisRaw ("Vertical");
					float h = Input.GetAxisRaw ("Horizontal");
					
					// During landing, movement resumes only on real input; otherwise JumpUpdate
					// keeps speed at zero.
					if (!isJumping || (_characterState == CharacterState.Landing && (Mathf.Abs (h) + Mathf.Abs (v) > 0.1f)))
						UpdateSmoothedMovementDirection (v, h);
				}
			}
		}
		
		ApplyGravity ();
		
		// Zero or negative means no cap.
		if (speedInhibit > 0.0f) {
			moveSpeed = Mathf.Min (speedInhibit, moveSpeed);
		}

		// Calculate actual motion
		Vector3 movement = moveDirection * moveSpeed + new Vector3 (0, verticalSpeed, 0) + inAirVelocity;
		// All speeds are per second and are scaled to this frame here.
		movement *= Time.deltaTime;

		// this prevents Idle animation to break when no keys are pressed
		if (_characterState == CharacterState.Idle)
			movement += (moveDirection * 0.001f);
		
		// Move the controller
		collisionFlags = controller.Move (movement);
		
		// Set rotation to the move direction
		if (IsGrounded ()) {
			// Airborne velocity is dropped on landing. Rotation follows the move direction only
			// while grounded.
			inAirVelocity = Vector3.zero;
			transform.rotation = Quaternion.LookRotation (moveDirection);
		}
	}
	
	bool MovementWouldCollide(Vector3 movement) {
		// Only horizontal motion is tested; zero length returns before normalizing.
		movement.y = 0;
		if (movement.magnitude == 0) {
			return false;
		}
		// A sphere of radius 20, starting one unit ahead of the head sensor, swept along the
		// horizontal motion.
		Ray testRay = new Ray (headSensor.transform.position + movement.normalized, movement.normalized);
		if (Physics.SphereCast (testRay, 20, movement.magnitude)) {
			return true;
		} 
		return false;
	}

	public void ForceJump(){
		ForceJump(false);
	}

	public void ForceJump(bool fastJump)
	{
		// Same preconditions as a Space jump, but wind zones are allowed and top points may target
		// lower points.
		if (isControllable && (!isJumping || _characterState == CharacterState.Landing) && !uselessJumping) {
			if (CanJump())
			{
				// A fast jump skips the anticipation and landing phases in JumpUpdate.
				jumpOverride = fastJump;
				hasJumped = false;
				Jump ();
			}
		}
	}

	private void Jump()
	{
		// Disable jump tutorial
		SingletonMonoBehaviour<TutorialManager>.Instance.Disable(TutorialManager.TutorialType.Jump);
		
		isJumping = true;

		// There's a catch to jumping
		// The animation has a unusually long anticipation animation which can't be changed in speed.
		// This means we have to calculate a lot of values and also account for how speed and height have to change during the subsequent animation.

		// First, we need to calculate speeds
		Vector3 dir = jumpTo.transform.position - transform.position;
		dir.y = 0;
		moveDirection = dir.normalized;
		Vector2 transPos = new Vector2(transform.position.x, transform.position.z);
		Vector2 jumpPos = new Vector2(jumpTo.transform.position.x, jumpTo.transform.position.z);
		float xyDistance = Vector2.Distance(transPos, jumpPos);
		float zDistance = Mathf.Abs(transform.position.y - jumpTo.transform.position.y);
		float g = gravity;

		// Account for minimum distance for a jump
		if (xyDistance < 10)
			xyDistance += 5;

		// Apex height above the higher end. For xy 60 and height difference 12: (30 + 12) / 3 =
		// 14. A blockable target doubles this to 28.
		float h = (xyDistance / 2f + zDistance) / 3f;

		if(jumpTo.GetComponent<JumpPoint>() != null && jumpTo.GetComponent<JumpPoint>().canBeBlocked) {
			h *= 2f;
		}

		// we can use these two equations to calculate times for air up, and down phase.
		// sqrt(2*(apex+zDistance)/g)
		// sqrt(2*apex/g)
		float up = Mathf.Sqrt(2 * (h + zDistance) / g);
		float down = Mathf.Sqrt(2 * h / g);

		// initialize values...
		float timeAirUp;
		float timeAirDown;
		float apex; // is absolute
		// Jumping downward swaps the phases: a short rise of h, then a long fall of h + z.
		if (transform.position.y > jumpTo.transform.position.y) {
			timeAirUp = down;
			timeAirDown = up;
			apex = 2*h;
		} else {
			timeAirUp = up;
			timeAirDown = down;
			apex = 2*(zDistance + h);
		}

		// and these are the final results
		// time to get to the jumpTo position horizontally
		jumpDuration = timeAirUp + timeAirDown;

		// speed upwards, xz-speed is easier, time stays the same, so we ad them together to get our final distance
		horizontalSpeed = xyDistance / jumpDuration;

		// vs = sqrt(2sq)
		// s = (2*apex+g*tAirUp*tAirUp)/(2*tAirUp)
		jumpVerticalSpeed = (apex + g * timeAirUp * timeAirUp) / (2 * timeAirUp);

		jumpTime = 0;
	}
	
	bool CanJump(bool spacePressed) {		
		Vector2 origin = new Vector2(moveDirection.x, moveDirection.z);
		Vector3 target = moveDirection;	

		// Picks the target with the smallest angle to the current facing; 180 means nothing is
		// found yet.
		float minAngle = 180;
		
		jumpTo = null;
		
		foreach (JumpPoint jumpingPoint in jumpingPoints) {
			GameObject[] targets = jumpingPoint.jumpToTargets;
			if (targets != null) {
				foreach (GameObject t in targets) {
					if (t == null) {
						continue;
					}
					// Only a Space press skips lower targets from a top point; ForceJump still
					// considers them.
					if (spacePressed && jumpingPoint.Top && lowerJumpingPointNames.Contains(t.name)) {
						continue;
					}
					target = t.transform.position - transform.position;
					float angle = Vector2.Angle(origin, new Vector2(target.x, target.z));
					if (angle < minAngle) {
						// Targets named Forced or PlatformJumpTarget skip the line-of-sight and
						// distance checks.
						if (t.name.StartsWith("Forced") || t.name.StartsWith("PlatformJumpTarget") || (PathExists(t) && InDistance(t))) {
							minAngle = angle;
							jumpTo = t;
						}
					}
				}
			}
		}
		
		// Forced targets are accepted at any angle; the others must lie within 45 degrees of the
		// facing.
		return jumpTo != null && (minAngle < maxJumpAngle || jumpTo.name.StartsWith("Forced"));
	}

	bool CanJump() {
		return CanJump(false);
	}

	bool InDistance(GameObject target)
	{
		// Full 3D distance, so height difference counts against maxJumpDistance.
		return maxJumpDistance > Vector3.Distance(transform.position, target.transform.position);
	}
	
	bool PathExists(GameObject target) {
		// Blockable targets always count as reachable.
		if (target.GetComponent<JumpPoint>() != null && target.GetComponent<JumpPoint>().canBeBlocked) {
			return true;
		}
		// The target must have a parent. That parent, or its own parent when that one has a
		// collider, is moved to Ignore Raycast so the ray is not stopped by the target's own
		// platform.
		GameObject parent = target.transform.parent.gameObject;
		if (parent.transform.parent != null && parent.transform.parent.gameObject != null && parent.transform.parent.gameObject.collider != null) {
			parent = parent.transform.parent.gameObject;
		}
		int oldLayer = parent.layer;
		parent.layer = LayerMask.NameToLayer("Ignore Raycast");
		RaycastHit hit;
		Vector3 direction = target.transform.position - transform.position;
		Ray ray = new Ray(transform.position, direction.normalized);
		int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Player"));
		bool collided = Physics.Raycast(ray, out hit, direction.magnitude, mask);
		// The layer is restored before returning, whatever the raycast found.
		parent.layer = oldLayer;
		return !collided;
	}

	void JumpUpdate() {
		jumpTime += Time.deltaTime;
		// A fast jump plays JumpRun for the whole air time and ends as soon as jumpDuration
		// passes.
		if (jumpOverride && jumpTime < jumpDuration) {
			isControllable = true;
			moveSpeed = horizontalSpeed;
			_characterState = CharacterState.JumpRun;
			if (!hasJumped) {
				verticalSpeed = jumpVerticalSpeed;
				gameObject.GetComponent<Actions>().SetIsJumping(true);
				hasJumped = true;
			}
		} else if (jumpTime < anticipationDuration && !jumpOverride) { // Is in anticipation phase
			isControllable = false;
			_characterState = CharacterState.JumpAnticipation;
			moveSpeed = 0;
			verticalSpeed = 0;
		} else if (jumpTime < anticipationDuration + jumpDuration && !jumpOverride) { // Is jumping phase
			if (!hasJumped) {
				verticalSpeed = jumpVerticalSpeed;
				gameObject.GetComponent<Actions>().SetIsJumping(true);
				hasJumped = true;
			}
			isControllable = true;
			_characterState = CharacterState.Jumping;
			
			moveSpeed = horizontalSpeed;
		} else if (jumpTime < anticipationDuration + jumpDuration + landDuration && !jumpOverride) {
			isControllable = true;
			_characterState = CharacterState.Landing;
			
			moveSpeed = 0;
		} else {
			isControllable = true;
			isJumping = false;
			jumpOverride = false;
		}
	}
	
	void OnControllerColliderHit (ControllerColliderHit hit) {
		if (hit.gameObject.tag == "Finish") {
			// RequireReceiver logs an error if nothing on the object handles PlayerCollided.
			hit.gameObject.SendMessage("PlayerCollided", SendMessageOptions.RequireReceiver);
		}
	}
	
	public bool IsGrounded ()
	{
		// Reflects the last controller.Move call, so checks made before this frame's Move see the
		// previous frame.
		return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
	}

	void Reset ()
	{
		// Runs in the editor when the component is added or reset.
		gameObject.tag = "Player";
	}
	
    public Vector3 getMoveDirection(){
        return moveDirection;
    }

    public void setMoveDirection(Vector3 dir){
        moveDirection = dir;
    }


    public void SetIsControllable(bool newState){
        isControllable = newState;
    }

    public float getMoveSpeed(){
        return targetSpeed;
    }

	void UselessJumpUpdate() {
		// From standing the takeoff waits 0.25 s; while moving it waits 0.166 s.
		if (targetSpeed == 0f) {
			_characterState = CharacterState.UselessJump;
			if (!uselessInAir && Time.time > uselessJumpStart + uselessJumpDelay) {
				uselessInAir = true;
				// Math.Sqrt(2 * h * gravity)
				verticalSpeed = Mathf.Sqrt(2 * uselessApex * gravity);
				gameObject.GetComponent<Actions>().SetIsJumping(true);
			}
		} else {
			_characterState = CharacterState.JumpRun;
			if (!uselessInAir && Time.time > uselessJumpStart + uselessRunJumpDelay) {
				uselessInAir = true;
				// Math.Sqrt(2 * h * gravity)
				verticalSpeed = Mathf.Sqrt(2 * uselessApex * gravity);
				gameObject.GetComponent<Actions>().SetIsJumping(true);
			}
		}

		// The apex counts as passed once the dog falls at 0.1 units/s or faster.
		if (!uselessApexReached && uselessInAir && uselessJumping && verticalSpeed <= -0.1f) {
			uselessApexReached = true;
		}

		// The jump ends only after the apex and on touching ground; the camera's Y lock is
		// released here.
		if (uselessApexReached && uselessInAir && controller.isGrounded) {
			uselessJumping = false;
			Camera.main.GetComponent<ThirdPersonCameraController>().LockY = false;
			uselessApexReached = false;
			uselessInAir = false;
		}
	}
	
}
