/*
 * Drives a patrolling enemy on a NavMeshAgent. Each frame Update tests a vision cone and line of
 * sight to the Player-tagged object, then picks a state: walking the waypoint loop, chasing, going
 * to the last known position, searching further, looking around, angry or smacking. Chase states
 * widen vision and raise speed, and CalculateSpotlightAngle keeps the child spotlight in step with
 * those values. Barks or growls, the Angry and Drown flags and runAfterTheDogThroughTheDoor can
 * override the sight-based choice, and a close, clear sighting starts the smack and the level's
 * death sequence.
 */
using UnityEngine;
using System.Collections;
public class DogCatcher : MonoBehaviour
{
	public enum DogCatcherState { Walking, SeesDog, GoesToLastKnownPosition, SearchesFurther, LookingAround, Angry, Smacking, Drowning };

	private DogCatcherState state;

	public DogCatcherState State
	{
		get { return state; }
		set { state = value; }
	}

	/// <summary>
	/// While true, Update plays the drowning line, stops the agent and returns before any other
	/// logic.
	/// </summary>
	public bool Drown { get; set;}
	/// <summary>
	/// While true, and no door chase is running, he stands still in the Angry state.
	/// </summary>
	public bool Angry { get; set;}

	public int normalSpeed = 50;
	public int chaseSpeed = 150;
	
	public int normalVisionAngle = 40;
	public int chaseVisionAngle = 65;
	
	public int normalVisionDistance = 400;
	public int chaseVisionDistance = 600;

	/// <summary>
	/// Distance pushed past the last known position, along lastDogDirection, for the
	/// SearchesFurther leg.
	/// </summary>
	public int searchFurtherBy = 150;

	/// <summary>
	/// Seconds spent in LookingAround before he returns to patrol.
	/// </summary>
	public int giveUpLookingAfter = 4;
	/// <summary>
	/// Seconds without sight, counted only in Update's final branch, before he gives up and
	/// patrols.
	/// </summary>
	public int giveUpAfter = 15;

	/// <summary>
	/// Head-to-dog distance under which a clear sighting starts the smack.
	/// </summary>
	public int killRange = 100;
	
	/// <summary>
	/// Patrol waypoints visited in order; a null slot ends the loop early and sends him back to
	/// index 0.
	/// </summary>
	public GameObject[] destination;
	private int destinationIdx;

	private int visionAngle;
	private int visionDistance;

	private GameObject spotlight;
	private float spotlightAngle;

	private GameObject head;

	private float lookingAroundTime;
	private float notSeeingDog;

	/// <summary>
	/// Set by ReactOnBark or ReactOnGrowl and cleared when the bark is acted on or the dog is seen.
	/// </summary>
	private bool heardBark;
	
	// the navigation system
	private NavMeshAgent agent;
	// the object to hunt
	private GameObject dog;

	private Vector3 lastDogPosition;
	private Vector3 lastDogDirection;
	
	public AudioSource step;
	public AudioClip[] steps;
	
	/// <summary>
	/// Counts down; a footstep plays only once it is negative and the step source is idle.
	/// </summary>
	private float soundTimer = 0.3f;
	private int ranStep;
	
	public float masterVolume;
	
	private bool hasSmacked;
	
	public AudioSource verbal;
	public AudioClip[] verbals;
	
	public float verbalMasterVolume;
	
	private int ranVerbal;
	
	/// <summary>
	/// Counts up; a new voice line needs more than 3 seconds since the last one.
	/// </summary>
	private float verbalTimer;
	
	/// <summary>
	/// Units per second; moving less than this while chasing counts as being stuck.
	/// </summary>
	public float notMovingThreshold = 2;
	
	private bool hasDrowned;

	void Start()
	{
		agent = GetComponent<NavMeshAgent>();
		dog = GameObject.FindGameObjectWithTag("Player");
		
		state = DogCatcherState.Walking;
		
		visionDistance = normalVisionDistance;
		visionAngle = normalVisionAngle;
		agent.speed = normalSpeed;

		// His own head and spotlight, so each catcher in a scene sees and lights from his own.
		foreach(Transform t in GetComponentsInChildren<Transform>()) {
			if(t.name == "Dogcatcher_HeadCtrl") head = t.gameObject;
			if(t.name == "Spotlight") spotlight = t.gameObject;
		}

		CalculateSpotlightAngle();

		// Seeds the stuck test so the first frame is measured from the spawn point.
		lastAgentPosition = transform.position;

		// In this level he starts with chase vision and speed, and Update sends him straight at
		// the dog unless an earlier branch applies.
		if(Application.loadedLevelName == "Level2a")
		{
			visionAngle = chaseVisionAngle;
			visionDistance = chaseVisionDistance;
			agent.speed = chaseSpeed;
			CalculateSpotlightAngle();
		}
	}
		
	
	/// <summary>
	/// Widens the spotlight cone to twice the vision half-angle and its range to visionDistance,
	/// then derives the pitch used by RotateSpotlight as visionAngle plus the angle whose tangent
	/// is height over visionDistance, with height the light's offset above him plus 65. Example:
	/// offset 135, visionDistance 400, visionAngle 40 gives 40 + atan(200/400) ≈ 40 + 26.6 = 66.6
	/// degrees.
	/// </summary>
	void CalculateSpotlightAngle()
	{
		if(spotlight != null)
		{
			spotlight.light.spotAngle = visionAngle*2;
			spotlight.light.range = visionDistance;

			float opposite = visionDistance;
			float adjacent = spotlight.transform.position.y - transform.position.y + 65;

			spotlightAngle = visionAngle + Mathf.Atan (adjacent/opposite)*Mathf.Rad2Deg;
		}
	}
	
	void RotateSpotlight()
	{
		spotlight.transform.rotation = Quaternion.Euler(spotlightAngle, 0, 0);
	}
	
	void playVerbal(){
		if(!verbal.isPlaying && verbalTimer > 3){
			// Random.Range's int upper bound is exclusive, so only verbals 0 to 11 are drawn; 13
			// and 14 are played for the club hit and drowning.
			ranVerbal = Random.Range(0,12);
			verbal.clip = verbals[ranVerbal];
			verbal.volume = verbalMasterVolume;
			verbal.Play();
			verbalTimer = 0;	
		}
	}
	
	Vector3 lastAgentPosition;
	
	/// <summary>
	/// Branches in priority order: drowning, door chase, Angry flag, smacking, Level2a pursuit,
	/// sight, heard bark, patrol, then the search sequence. SeesDog runs before the branches, so a
	/// sighting in range can switch state to Smacking within this frame.
	/// </summary>
	void Update()
	{
		soundTimer -= Time.deltaTime;
		verbalTimer += Time.deltaTime;
		
		// drown after falling into the water
		if(Drown)
		{
			state = DogCatcherState.Drowning;
			
			// hasDrowned lets the drowning line play once even though this branch runs every
			// frame.
			verbal.clip = verbals[14];
			verbal.volume = verbalMasterVolume;
			if(!verbal.isPlaying && !hasDrowned){
				verbal.Play();	
				hasDrowned = true;
			}
			
			if(agent.enabled)
			{
				agent.ResetPath();
			}
			
			return;
		}

		bool seesDog = SeesDog();

		// This chase follows the dog's live position and never smacks, because SeesDog checks the
		// same flag before StartHittingTheDog.
		if(runAfterTheDogWithoutKillingHim)
		{			
			state = DogCatcherState.GoesToLastKnownPosition;
			agent.SetDestination(dog.transform.position);
			
			playRunSteps();
			playVerbal();
		}

		else if(Angry)
		{
			agent.ResetPath();
			state = DogCatcherState.Angry;
			playVerbal();
		}

		else if(state == DogCatcherState.Smacking)
		{
			agent.ResetPath();
			playVerbal();
		}

		else if(Application.loadedLevelName == "Level2a")
		{
			lastDogPosition = dog.transform.position;
			agent.SetDestination(lastDogPosition);
			state = DogCatcherState.SeesDog;
		}
		
		else if(seesDog)
		{
			notSeeingDog = 0;
			lastDogPosition = dog.transform.position;

			agent.SetDestination(lastDogPosition);

			// stop the angry state when the target is close
			if(state == DogCatcherState.Angry && Vector3.Distance(transform.position, agent.destination) < 200)
			{
				agent.ResetPath();
			}

			// Moving less than notMovingThreshold per second while chasing the dog counts as being
			// stuck, e.g. against a wall; he turns to the dog and turns angry.
			if((state == DogCatcherState.SeesDog || state == DogCatcherState.Angry) && Vector3.Distance(lastAgentPosition, transform.position) < notMovingThreshold * Time.deltaTime)
			{
				// the dog catcher if hitting his head at a wall
				Vector3 d = dog.transform.position - transform.position;
				d.y = 0;

				transform.rotation = Quaternion.LookRotation(d.normalized);

				state = DogCatcherState.Angry;
				playVerbal();
			}

			// SeesDog = first time a dog is seen
			else if(state != DogCatcherState.SeesDog)
			{
				state = DogCatcherState.SeesDog;
				visionAngle = chaseVisionAngle;
				visionDistance = chaseVisionDistance;
				agent.speed = chaseSpeed;
				CalculateSpotlightAngle();
			}

			heardBark = false;
			
			if(state != DogCatcherState.Angry){
				playRunSteps();
				playVerbal();
			}
		}
		
		else if(heardBark && state != DogCatcherState.Angry)
		{
			// A bark reveals the dog's current position even out of sight; a zero lastDogDirection
			// makes the later search-further leg end where this one does.
			notSeeingDog = 0;
			
			lastDogPosition = dog.transform.position;
			agent.SetDestination(lastDogPosition);
			state = DogCatcherState.GoesToLastKnownPosition;
			lastDogDirection = Vector3.zero;
			
			visionAngle = chaseVisionAngle;
			visionDistance = chaseVisionDistance;
			agent.speed = chaseSpeed;
			CalculateSpotlightAngle();

			heardBark = false;
			playRunSteps();
		}
		
		else if(!heardBark && state == DogCatcherState.Walking)
		{
			// Patrol runs only while walking with no bark pending.
			walkToNextWaypoint();
		}
		
		else
		{
			// Reached in any non-walking state without sight, and while Angry with a bark pending.
			notSeeingDog += Time.deltaTime;

			// Giving up resets to patrol values; the state checks below still run this frame, but
			// Walking matches none of them.
			if(notSeeingDog > giveUpAfter || lookingAroundTime > giveUpLookingAfter)
			{
				lookingAroundTime = 0f;

				state = DogCatcherState.Walking;
				visionAngle = normalVisionAngle;
				visionDistance = normalVisionDistance;
				agent.speed = normalSpeed;
				CalculateSpotlightAngle();
			}

			// Sight was just lost, so he heads for the last position seen.
			if(state == DogCatcherState.SeesDog)
			{
				state = DogCatcherState.GoesToLastKnownPosition;
				agent.SetDestination(lastDogPosition);
				
				playRunSteps();
				playVerbal();
			}
			else if(state == DogCatcherState.GoesToLastKnownPosition &&
			   (Vector3.Distance(transform.position, agent.destination) < 100 
			   || !agent.hasPath))
			{
				// Within 100 units of the target, or with no path, he pushes on by searchFurtherBy
				// along lastDogDirection.
				state = DogCatcherState.SearchesFurther;
				lastDogPosition += searchFurtherBy * lastDogDirection;
				agent.SetDestination(lastDogPosition);
				
				playRunSteps();
				playVerbal();
			}
			else if(state == DogCatcherState.Angry ||
					(state == DogCatcherState.SearchesFurther && 
			   (Vector3.Distance(transform.position, agent.destination) < 100 
				|| !agent.hasPath)))
			{
				// Anger without sight and the end of the further search both lead to standing
				// still; lookingAroundTime then grows until giveUpLookingAfter.
				state = DogCatcherState.LookingAround;
				lookingAroundTime = 0;
				agent.ResetPath();
				
				playVerbal();
			}
			else if(state == DogCatcherState.LookingAround)
			{
				lookingAroundTime += Time.deltaTime;
			}
		}
		
		// Stored after every non-drowning frame for the next frame's stuck test.
		lastAgentPosition = transform.position;
	}
	
	/// <summary>
	/// Re-targets the current waypoint each frame; within 100 units it advances, wrapping to 0 at
	/// the array end or at a null slot. Example: with 3 waypoints, reaching index 2 gives 3, which
	/// wraps to 0.
	/// </summary>
	void walkToNextWaypoint()
	{
		agent.SetDestination(destination[destinationIdx].transform.position);
		agent.speed = normalSpeed;
		
		if(Vector3.Distance(transform.position, destination[destinationIdx].transform.position) < 100)
		{
			destinationIdx++;
			
			if(destinationIdx >= destination.Length || destination[destinationIdx] == null)
			{
				destinationIdx = 0;
			}
		}
		
		playWalkSteps();
	}
	
	/// <summary>
	/// Plays the clip picked last time, then draws the next index by level: 0 to 2 in the first
	/// group of levels, 4 to 10 in the second, while other levels keep the current index. Running
	/// steps are spaced 0.4 to 0.45 seconds apart.
	/// </summary>
	void playRunSteps(){
		
		if(!step.isPlaying && soundTimer < 0)
		{
			step.clip = steps[ranStep];
			step.pitch = Random.Range(0.79f, 1f);
			step.volume = masterVolume + Random.Range (-0.1f, 0.07f);
			step.Play();
			
			if(Application.loadedLevelName == "Level1b" | Application.loadedLevelName == "Level1c" |Application.loadedLevelName == "LevelChase") ranStep = Random.Range(0,3);
			if(Application.loadedLevelName == "Level2a" | Application.loadedLevelName == "Level2b") ranStep = Random.Range (4,11);
			soundTimer = Random.Range(0.4f, 0.45f);
		}
	}
	
	/// <summary>
	/// Same as playRunSteps but with a 0.6 to 0.65 second gap.
	/// </summary>
	void playWalkSteps(){
		
		if(!step.isPlaying && soundTimer < 0)
		{
			step.clip = steps[ranStep];
			step.pitch = Random.Range(0.79f, 1f);
			step.volume = masterVolume + Random.Range (-0.1f, 0.07f);
			step.Play();
			
			if(Application.loadedLevelName == "Level1b" | Application.loadedLevelName == "Level1c" |Application.loadedLevelName == "LevelChase") ranStep = Random.Range(0,3);
			if(Application.loadedLevelName == "Level2a" | Application.loadedLevelName == "Level2b") ranStep = Random.Range (4,11);
			soundTimer = Random.Range(0.6f, 0.65f);
		}
	}

	/// <summary>
	/// True when the dog is within visionDistance of a point 15 units ahead of the head, within
	/// visionAngle of the head's facing on the horizontal plane, and nothing outside the ignored
	/// layers lies between. Example: a dot product of 0.8 is about 36.9 degrees, seen at a
	/// visionAngle of 40. A sighting inside killRange may also start the smack.
	/// </summary>
	bool SeesDog()
	{
		// once the guy is smacking the dog the dog catcher SEES
		if(state == DogCatcherState.Smacking)
			return true;

		// vision of the head in front of the head object (it's offset forward)
		Vector3 headPosition = head.transform.position + head.transform.forward*15;
		
		// measure distance between enemy and player
		float distance = Vector3.Distance(headPosition, dog.transform.position);	
		
		// see dog within this radius
		if(distance < visionDistance)
		{				    
			// to get from vector3 to unity2d again, just use new Vector2(myVector3.x, myVector3.z);
		    Vector3 forward = head.transform.TransformDirection(Vector3.forward);
		    // The angle is taken from the body position, while the ray starts at the head point.
		    Vector3 toOther = dog.transform.position - transform.position;
			
			Vector2 forwardVec = new Vector2(forward.x, forward.z).normalized;
			Vector2 toOtherVec = new Vector2(toOther.x, toOther.z).normalized;
		    
			// dot products to evaluate angles
			float dot = Vector2.Dot(forwardVec, toOtherVec);

			if(dot >= 0 && Mathf.Acos(dot)*Mathf.Rad2Deg < visionAngle)
			{
				Vector3 direction = dog.transform.position - headPosition;
				
				RaycastHit hit;
				Ray ray = new Ray(headPosition, direction.normalized);
				
				// Rays pass through the player's layer and both ignore layers, so any hit means
				// something blocks the view.
				int ignoreMask = (1 << LayerMask.NameToLayer("IgnoreCameraRaycast") 
								  | 1 << LayerMask.NameToLayer("Ignore Raycast")
								  | 1 << LayerMask.NameToLayer("Player"));
				
				if(!Physics.Raycast(ray, out hit, direction.magnitude, ~ignoreMask))
				{
					// START SMACKING THE DOG!
					if(distance < killRange)
					{
						// dog catcher needs have a greater y position
						if(headPosition.y > dog.transform.position.y)
						{
							// and the player must still be on the street
							if(transform.position.y - 20 < dog.transform.position.y && !runAfterTheDogWithoutKillingHim)
								StartHittingTheDog(direction);
						}
					}

					return true;
				}
			}
		}              
		return false;
	}
	
	/// <summary>
	/// Faces the dog on the horizontal plane and locks state to Smacking, so SeesDog returns true
	/// from then on; flags the player's controller, schedules the hit sound and starts the death
	/// sequence unless it is already showing.
	/// </summary>
	void StartHittingTheDog(Vector3 direction)
	{
		direction.y = 0; // only rotate around y axis.
		
		transform.rotation = Quaternion.LookRotation(direction.normalized);
		
		state = DogCatcherState.Smacking;
		
		if(!step.isPlaying && !hasSmacked){
			hasSmacked = true;
		}
		
		dog.GetComponent<ThirdPersonController>().BeingSmacked = true;
		StartCoroutine(PlayClubHit());
		
		if(!LevelGameManager.IsShowingDeathSequence){
			StartCoroutine(SingletonMonoBehaviour<LevelGameManager>.Instance.PlayerDeathSequence());
		}
	}
	
	IEnumerator PlayClubHit(){
		// The hit sound comes 0.82 seconds after the smack starts; Stop cuts off any voice line
		// still playing.
		yield return new WaitForSeconds(0.82f);
		
		verbal.Stop();
		verbal.clip = verbals[13];
		verbal.volume = verbalMasterVolume;
		verbal.Play();
	}

	// dog effects the situation without him even seeing him
	public void ReactOnBark(float effect)
	{
		// Any call sets the flag that Update's heard-bark branch acts on next frame.
		heardBark = true;
	}
	
	public void ReactOnGrowl(float effect)
	{
		heardBark = true;
	}
	
	/// <summary>
	/// Once set, Update's door-chase branch outranks everything but drowning.
	/// </summary>
	bool runAfterTheDogWithoutKillingHim;
	
	// call this method in LevelGameManager when the player runs through the door
	public void runAfterTheDogThroughTheDoor(Vector3 startingPosition, float minDistanceToTheStartingPos)
	{
		runAfterTheDogWithoutKillingHim = true;
		
		// Moves him to startingPosition; chase vision and speed apply from here on.
		transform.position = startingPosition;

		visionAngle = chaseVisionAngle;
		visionDistance = chaseVisionDistance;
		agent.speed = chaseSpeed;
		CalculateSpotlightAngle();
	}
}
