///
/// DogChaserAI.cs
///
///     Controls behaviour of the Camel with Companion enemy in the game
///

using UnityEngine;
using System.Collections;

/// <summary>
/// Each FixedUpdate sets audio and animation state from the flags, places the chaser
/// zDistanceFromPlayer behind the player on z, and then runs the z-distance, smack, gravity and
/// smack-target steps, whose results show up in the next step's position.
/// </summary>
public class DogChaserAI : MonoBehaviour 
{
	#region Enums
	public enum CharacterState
	{
		Sprinting,
		SprintingSmacking,
		SprintingJumping,
		SprintingAngry,
		IdleVictory,
		Respawning,
		SprintingCloser,
		Crashed
	}
	#endregion
	
	#region const
	/// <summary>
	/// Seconds that must pass after a smack is initiated before its smack audio may play.
	/// </summary>
	float smackTimeDelay = 0.5f;
	#endregion
	
	#region Public Vars
	public int smackDistance;
	public float smackingTimeLength;
	public float goToSpeed;
	public float goBackSpeed;
	public float smackInterval;
	/// <summary>
	/// Set by GoToSmack and cleared by UpdateSmack once a finished smack is seen, or by Reset;
	/// while it is set no new periodic smack is scheduled.
	/// </summary>
	[SerializeField]bool smackInitiated;
	bool didSmack;
	bool smackIntervalChanged;
	bool smacking;
	public float smackIntervalMultiplierWhenClose;
	public GameObject splashWater;
	
	public int initialDistance;
	
	public float currentDistanceToPlayer;
	#endregion
	
	#region Private Vars
	CharacterController controller;
	public GameObject player;
	
	float xPosition;
	float zPosition;
	float yPosition;
	float yGroundPos;
	float zDistanceFromPlayer;
	
	/// <summary>
	/// distanceHealth eases toward newDistanceHealth each step, and ReduceDistanceHealth lowers the
	/// target.
	/// </summary>
	public int distanceHealth;
	public int newDistanceHealth;
    float timeLastSmack;
    public int penaltyDistanceSubtraction;
    
    Vector3 playerPosition;
    
    float initialSmackInterval;
	#endregion
	
	#region Obstacle Damage
	#endregion
	
	#region Timers
	public bool goingCloser;
	public bool inSmack;
	public bool goingAway;
	bool jumping;
	public bool hasCrashed;
	bool hasWon;
	#endregion

    #region For Debugging
	public bool fireSmackForTesting;
	public bool fireJump;
	#endregion
	
	#region Stuff
	public GameObject targetSphere;
	RaycastHit hit;
	DogChaserAudio dogAudio;
	#endregion
	
	#region animation stuff
	CharacterState _characterState;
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
	#endregion
	
	#region Audio triggers
	bool playedCrashed = false;
	bool playedCloser = false;
	bool playedAway = false;
	bool playedSmack = false;
	bool playedAngry = false;
	bool playedJump;
	float lastJumpTime;
	float smackInitTime;
	bool setSmackInit;
	public AudioSource dcHitObstacle;
	float lastSmackAudioTime;
	
	bool audioDisabled;
	bool crashStateSet;
	Vector3 rayOrigin;
	Vector3 smackPosition;
	Vector3 initialScale;
	bool spawnedSplash;
	
	#endregion
	
	#region Jumping
	public float gravity;
	float verticalSpeed;
	public float jumpApexHeight;
	#endregion
	
	void Start ()
	{
		dogAudio = GetComponent<DogChaserAudio>();
		distanceHealth = initialDistance;
		// The chaser starts initialDistance behind the player on z.
		zPosition = player.transform.position.z - initialDistance;
		zDistanceFromPlayer = initialDistance;
		didSmack = false;
		newDistanceHealth = distanceHealth;
		timeLastSmack = Time.time;
		initialSmackInterval = smackInterval;
		// The ground height is taken from the player's y at Start, and every jump lands back on
		// it.
		yGroundPos = player.transform.position.y;
		yPosition = yGroundPos;
		initialScale = targetSphere.transform.localScale;
		_characterState = CharacterState.Sprinting;
	}
	
	void FixedUpdate ()
	{
		if(inSmack == false && goingAway == false)
		{
			playedSmack = false;
		}
		// if the DC has crashed, he can do nothing else but sorta stand still
		if(hasCrashed == true)
		{
			if(playedCrashed == false && !audioDisabled)
			{
				dogAudio.Crashed();
				playedCrashed = true;
			}
			// Once crashed, this early return skips all movement, smacking and gravity.
			if(crashStateSet == false)
			{
				SetCharState(CharacterState.Crashed);
			}
			return;
			
		}
		
		if(goingCloser == true && hasCrashed == false)
		{
					playedAway = false;
					playedSmack = false;
					playedAngry = false;
				
				if(playedCloser == false && !audioDisabled)
				{
					dogAudio.GoingCloser();
					playedCloser = true;
				}

				SetCharState(CharacterState.SprintingCloser);
			
		}
		
		if(goingAway == true && hasCrashed == false)
		{
			playedCloser = false;
				
				
			if(playedAway == false && !audioDisabled)
			{
				dogAudio.GoingAway();
				playedAway = true;
			}
			
		}
		
		// While Respawning and the player is not sprinting, the chaser drops any approach or
		// retreat and holds still.
		if(_characterState == CharacterState.Respawning && hasCrashed == false
		&& player.GetComponent<ChaseController>().GetCharacterState() != ChaseController.CharacterState.Sprinting)
		{
			goingAway = false;
			goingCloser = false;
		    return;

		}
		
		if(jumping && hasCrashed == false)
		{
			// Jump audio plays at most once per jump and at most once every 5 seconds.
			if(playedJump == false && Time.time - lastJumpTime > 5 && !audioDisabled)
			{
				dogAudio.Jump();
				lastJumpTime = Time.time;
				playedJump = true;
			}
			SetCharState(CharacterState.SprintingJumping);
		}
		//set state to sprinting only
		else if(!smacking && !goingCloser && hasCrashed == false)
		{
			SetCharState(CharacterState.Sprinting);
			
		}
		//set state to sprinting and smacking
		else if(smacking && !goingCloser && hasCrashed == false)
		{
			SetCharState(CharacterState.SprintingSmacking);
			
		}
		
		else if(goingCloser == true && hasCrashed == false)
		{
			playedAway = false;
			playedSmack = false;
			
			if(playedCloser == false && !audioDisabled)
			{
				dogAudio.GoingCloser();
				playedCloser = true;
			}
			
			SetCharState(CharacterState.SprintingCloser);
			
		}
		
		if(smackInitiated == true && goingCloser == false && hasCrashed == false)
		{
			if(playedSmack == false && setSmackInit == false)
			{
				smackInitTime = Time.time;
				setSmackInit = true;
			}
			// Smack audio waits smackTimeDelay after initiation and at least 2 seconds since the
			// last smack sound.
			if(playedSmack == false && Time.time - smackInitTime > smackTimeDelay
			&& Time.time - lastSmackAudioTime > 2 && !audioDisabled)
			{
				dogAudio.Smack();			
				playedSmack = true;
				setSmackInit = false;
				lastSmackAudioTime = Time.time;
			}
		}
		  
		// The angry line can play between 1 second and smackInterval/2 after the last smack, after
		// 20 seconds of play; playedAngry is cleared only when an approach begins.
		if(Time.time - timeLastSmack > 1 && Time.time - timeLastSmack < smackInterval / 2 &&
		 GetCharacterState() == CharacterState.Sprinting && playedAngry == false && 
		 smacking == false && Time.time > 20 && !audioDisabled)            
		{
			playedAngry = true;
			dogAudio.AngrySlur();
		}

        playerPosition = player.transform.position;
		
        // if the distance health hasn't been messed with, let's move the DC towards his target
		if(smackIntervalChanged == false && hasCrashed == false)
		{			
			// Mathf.Lerp clamps t to 0..1. With distanceHealth 40, target 30 and goToSpeed 0.2,
			// Lerp gives 39, and the next step gives floor(38.1) = 38, so it steps down to exactly
			// 30. Easing stops once close mode sets smackIntervalChanged.
			distanceHealth = Mathf.FloorToInt(Mathf.Lerp(distanceHealth, newDistanceHealth, 0.5f*goToSpeed));
		}

	    // This value is positive while the chaser is behind the player on z.
	    currentDistanceToPlayer = playerPosition.z - transform.position.z;
	
		//do x position stuff
		if(goingCloser == false && smacking == false && hasCrashed == false)
		{
			// x follows the player at 3% of the gap per step, but is frozen while approaching or
			// smacking.
			xPosition = Mathf.Lerp(transform.position.x, playerPosition.x, 0.03f);
		}
		else
		{
			xPosition = transform.position.x;
		}
		
		
		//do z position stuff
		zPosition = playerPosition.z;
		// z is always locked to the player's z, so the chaser's motion along the track comes only
		// from zDistanceFromPlayer.
		zPosition -= zDistanceFromPlayer;
		
		if(hasCrashed == false)
		{
			transform.position = new Vector3(xPosition, yPosition, zPosition);
		}
		
		if(fireSmackForTesting == true)
		{
			GoToSmack();
		}
		
		// A periodic smack starts when smackInterval seconds have passed since the last one and
		// none is pending.
		if(Time.time - timeLastSmack > smackInterval && smackInitiated == false)
		{
			GoToSmack();
		}
		
		// The test flag is cleared every step, so setting it fires a single smack.
		fireSmackForTesting = false;
		
		if(fireJump == true)
		{
			Jump();
			fireJump = false;
		}
		UpdateZDistance();
		UpdateSmack();
		ApplyGravity();
		UpdateSmackTarget();
		
		// if the DC gets close to the player...
		if(distanceHealth < smackDistance)
		{
			//play whether to smack or not
			if(smackIntervalChanged == false)
			{
				smackInterval *= smackIntervalMultiplierWhenClose;
				smackIntervalChanged = true;
				playedSmack = false;
			}
			
			newDistanceHealth = smackDistance;
			distanceHealth = smackDistance;
			
		}

	}
	
	/// <summary>
	/// Starts an approach unless crashed; UpdateZDistance then pulls the chaser toward
	/// smackDistance - 10.
	/// </summary>
	void GoToSmack()
	{
		if(hasCrashed == true)
		{
			return;
		}
		goingCloser = true;
		smackInitiated = true;
	}
	
	/// <summary>
	/// targetSphere carries the DeathZone that does the hitting; this method arms or disarms it and
	/// places it.
	/// </summary>
	void UpdateSmackTarget()
	{
		if(hasCrashed == true)
		{
			return;
		}
		
		
		if(inSmack == true)
		{
			// One splash per smack, destroyed after 3 seconds.
			if(spawnedSplash != true)
			{
				// At most one splash is made per inSmack period, because spawnedSplash is cleared
				// only when inSmack goes false.
				GameObject temp = (GameObject)Instantiate( 
					splashWater, 
					targetSphere.gameObject.transform.position,
					Quaternion.identity
				);
				
				// Parenting keeps the splash on the sphere as it moves, until Destroy removes it
				// after 3 seconds.
				temp.transform.parent = targetSphere.transform;
				
				spawnedSplash = true;
				Destroy(temp,3);
			}
			
			targetSphere.GetComponent<DeathZone>().isDeadly = true;
			dogAudio.Hit();
		}
		else
		{
			targetSphere.GetComponent<DeathZone>().isDeadly = false;
			spawnedSplash = false;
		}
		
		// While a ground smack is under way, the sphere sits at the chaser's x and y but at the
		// player's z, and its scale regrows halfway to full each step. Otherwise it is parked at
		// the origin with scale zero, since Lerp with t = 1 returns the target.
		if(smacking == true && jumping == false)
		{
			smackPosition = transform.position;
			smackPosition.z = playerPosition.z;
			targetSphere.transform.position = smackPosition;
			targetSphere.transform.localScale = Vector3.Lerp(targetSphere.transform.localScale, initialScale, 0.5f);
		}
		else
		{
			targetSphere.transform.position = Vector3.zero;
			targetSphere.transform.localScale = Vector3.Lerp(targetSphere.transform.localScale, Vector3.zero, 1);
		}
	}
	
	/// <summary>
	/// There are two ways to start a smack: in close mode, where the distances are pinned, it
	/// smacks in place; otherwise it smacks once within smackDistance + 10. A completed smack,
	/// marked by didSmack, is cleared here.
	/// </summary>
	void UpdateSmack()
	{
		if(hasCrashed == true)
		{
			return;
		}	
		// Starts the coroutine only while no smack is under way, so PerformSmack runs never
		// overlap.
		if(distanceHealth == smackDistance && smackInitiated == true)
		{
			goingCloser = false;
			goingAway = false;
			smackInitiated = true;
			// The coroutine starts only while no smack is running, so PerformSmack runs never
			// overlap.
			if(smacking == false)
				StartCoroutine("PerformSmack");
			
			if(didSmack == true)
			{
				didSmack = false;
				smackInitiated = false;
			}
			
			if(didSmack == true && smackInitiated == true)
			{
				goingAway = false;
			}
			return;
		}
		else if(currentDistanceToPlayer < smackDistance - 10 || currentDistanceToPlayer <= smackDistance + 10)
		{
			if(smackInitiated == true)
			{
				goingCloser = false;
				// Holding zDistanceFromPlayer at smackDistance keeps the chaser in place for the
				// hit.
				zDistanceFromPlayer = smackDistance;
				if(smacking == false)
					StartCoroutine("PerformSmack");	
			}
		}
		
		// This test is effectively currentDistanceToPlayer >= distanceHealth - 10, meaning the
		// chaser is back near its resting distance.
		if(currentDistanceToPlayer >= distanceHealth - 10 || currentDistanceToPlayer >= distanceHealth + 10)
		{
			if(smackInitiated == true && didSmack == true)
			{
				smackInitiated = false;
				didSmack = false;	
				goingAway = false;
			}
		}
	}
	
	/// <summary>
	/// Keeps smacking true for smackingTimeLength seconds, then restarts the interval timer and
	/// sets didSmack. It retreats only outside close mode. If the chaser is crashed or respawning
	/// at the start, it does nothing and smacking stays false.
	/// </summary>
	IEnumerator PerformSmack()
	{
		if(hasCrashed == false && GetCharacterState() != CharacterState.Respawning)
		{
			smacking = true;
			_characterState = CharacterState.SprintingSmacking;
			yield return new WaitForSeconds(smackingTimeLength);
			if(hasCrashed == false)
			{
				targetSphere.GetComponent<DeathZone>().isDeadly = false;
				_characterState = CharacterState.Sprinting;
				timeLastSmack = Time.time;
				
				if(smackIntervalChanged == false)
				{
					goingAway = true;
				}
				didSmack = true;
				
				smacking = false;
			}
		}
	}
	
	/// <summary>
	/// With zDistanceFromPlayer 50, smackDistance 20 and goToSpeed 0.1, an approach gives 50 + (10
	/// - 50)*0.1 = 46. If both flags are set, the approach Lerp runs last and wins.
	/// </summary>
	void UpdateZDistance()
	{
		//if camel is going away...
		if(goingAway == true && hasCrashed == false)
		{
			zDistanceFromPlayer = Mathf.Lerp(zDistanceFromPlayer, distanceHealth - 10, goBackSpeed);
		}
		
		//if camel is going closer...
		if(goingCloser == true && hasCrashed == false)
		{
			zDistanceFromPlayer = Mathf.Lerp(zDistanceFromPlayer, smackDistance - 10, goToSpeed);
		}
		
		//default position...
		if(goingAway == false && goingCloser == false && smackInitiated == false && hasCrashed == false)
		{
			zDistanceFromPlayer = Mathf.Lerp(zDistanceFromPlayer, distanceHealth - 10, goBackSpeed);
		}
	}
	
	void ApplyGravity()
	{
		if(hasCrashed == true)
		{
			return;
		}
		
		// This is per-step Euler motion: gravity and speed are in units per fixed step, not per
		// second, and any y at or below the ground ends the jump.
		if(yPosition > yGroundPos && jumping == true)
		{	
			verticalSpeed -= gravity;
			yPosition += verticalSpeed;
		}
		else
		{
			verticalSpeed = 0;
			jumping = false;
			yPosition = yGroundPos;	
		}
	}
	
	public void Jump()
	{
		verticalSpeed = CalculateJumpVerticalSpeed(jumpApexHeight);
		jumping = true;
		playedJump = false;
		// The first rise is applied right away so yPosition is above the ground and the airborne
		// branch runs on the next step.
		yPosition += verticalSpeed;
	}
	
	#region smack stuff
	/// <summary>
	/// The result is sqrt(2*jumpApexHeight*gravity); with height 2 and gravity 0.1 that is about
	/// 0.632 per step.
	/// </summary>
	float CalculateJumpVerticalSpeed(float _jumpApex)
	{
		return Mathf.Sqrt(2 * jumpApexHeight * gravity);
	}
	
	public void ReduceDistanceHealth()
	{
		// Only a target above smackDistance is lowered, so it can fall below once: 25 - 10 = 15
		// with smackDistance 20. FixedUpdate then pins both values back to 20.
		if(newDistanceHealth > smackDistance)
		{
			newDistanceHealth -= penaltyDistanceSubtraction;
		}
	}
	#endregion
	
	#region Reset
	/// <summary>
	/// Restores distances, interval and smack flags, and re-arms the DeathZone's kill. It does not
	/// clear hasCrashed.
	/// </summary>
	public void Reset()
	{
		smackIntervalChanged = false;
		distanceHealth = initialDistance;
		newDistanceHealth = initialDistance;
		smackInterval = initialSmackInterval;
		smackInitiated = false;
		goingAway = false;
		goingCloser = false;
		smacking = false;
		timeLastSmack = Time.time;
		targetSphere.GetComponent<DeathZone>().didKill = false;
		
		SetCharState(CharacterState.Sprinting);
		if(hasCrashed == false)
		{
			//Assign his position to the players position
			transform.position = new Vector3(playerPosition.x, transform.position.y
			, playerPosition.z - initialDistance);
		}
		audioDisabled = false;
	}
	
	#endregion
	public void CrashTheMotherfucker()
	{
		// This class never clears hasCrashed, so the chaser stays crashed.
		hasCrashed = true;
	}
	
	void OnTriggerEnter (Collider collision)
    {
        // Only colliders with an attached rigidbody play the obstacle-hit sound.
        if(collision.rigidbody != null)
		{
			dcHitObstacle.Play();
		}
	}
}
