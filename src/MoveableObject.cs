using UnityEngine;

public class MoveableObject : MonoBehaviour
{
	// Variables
	private bool pull = false;
	private bool push = false;
	private bool moveInitiated = false;	//if moving has already begun
	private float moveInitiationTime;	//Start of moving
	private Vector3 oldPosition;
	private Vector3 newPosition;
	/// <summary>
	/// Also the unit for lerp timing: a slide of N steps takes N times as long as one step.
	/// </summary>
	public float moveStepDistance = 50f; //distance of one move step -- one tile length + safety
	public float movementSpeed = 0.5f; //or use iTween
	private Vector3 playerRelatedToObject;
	
	// maximal number of Subtiles to slide
	public int maxSlideTiles = 200;	

	// Ice stuff
	public bool isBoxOnIce = false;
	public float displacementSize = 55;

	// ------------------------- Initialization -------------------------
	void Start () 
	{
		newPosition = transform.position;
	}
	
	// ------------------------- Frame Update -------------------------
	void Update () 
	{
		// Ice manager update
		isBoxOnIce = SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(gameObject);
		
		if (pull && !moveInitiated)
		{
			SetPlayerRelation();
			
			// The player, Ignore Raycast and RatLayer layers are excluded so neither the player
			// nor rats block a pull.
			LayerMask layerMask = ~((1 << LayerMask.NameToLayer("Player")) | 1 << LayerMask.NameToLayer("Ignore Raycast") | (1 << LayerMask.NameToLayer("RatLayer")));
	
			
			//raycast in direction of player, if anything is too close, don't move
			if (Physics.Raycast(transform.position, playerRelatedToObject, (moveStepDistance*2), layerMask))
			{
				pull = false;	//no move
			}
			else
			{
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				
				// The player now perfectly aligns with the box and gets into pull-from-above mode
				player.GetComponent<AlignToBox>().SetMoveInitiationStatus(true);
				player.GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Pull);
				
				//we don't need to check any further
				moveInitiated = true;
				pull = false;
				moveInitiationTime = Time.time;			
				oldPosition = transform.position;	//initiate move
				
				//don't walk through walls
				Vector3 destination = transform.position;		
				
				// Off ice the box moves exactly one step; on ice it slides until the next cell is
				// not ice, something lies within two steps ahead, or maxSlideTiles steps are
				// reached.
				for (int i=0; i < maxSlideTiles; ++i)
				{
					// on ice: keep sliding until the ice ends
					Vector3 nextDestination = (destination + (playerRelatedToObject*moveStepDistance));
					// Stopping without taking nextDestination keeps the box on the last ice cell.
					if(SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(gameObject) && !SingletonMonoBehaviour<IceManager>.Instance.aboveIce(nextDestination)) {
						break;
					}
					if(!SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(gameObject)) {
						destination = nextDestination;
						break;
					}
					// The blocking cell is still taken, so the box stops next to the obstacle
					// rather than a step short.
					if(Physics.Raycast(nextDestination, playerRelatedToObject, (moveStepDistance*2), layerMask)) {
						destination = nextDestination;
						break;
					}
					destination = nextDestination;
				}
				newPosition = destination;
				
				//send tutorial progress event
				SingletonMonoBehaviour<TutorialManager>.Instance.Disable(TutorialManager.TutorialType.MoveableBox);
			}
		}
		//for push
		if (push && !moveInitiated)
		{
			SetPlayerRelation();
			
			LayerMask layerMask = ~((1 << LayerMask.NameToLayer("Ignore Raycast")) | 1 << LayerMask.NameToLayer("Player") | (1 << LayerMask.NameToLayer("RatLayer")));
			// Uses the x extent only, so it is a square box's half width that lets the ray reach
			// past the far face.
			float boxDepth = (collider.bounds.max.x - collider.bounds.min.x); //needed for raycast on one side of the box
			//raycast in direction of player, if anything is too close, don't move
			if (Physics.Raycast(transform.position, -1f*playerRelatedToObject, (moveStepDistance+boxDepth/2), layerMask))
			{
				push = false;	//no move
			}
			else
			{
				GameObject player = GameObject.FindGameObjectWithTag("Player");
				
				// The player now perfectly aligns with the box and gets into pull-from-above mode
				player.GetComponent<AlignToBox>().SetMoveInitiationStatus(true);
				player.GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Push);
				
				//we don't need to check any further
				moveInitiated = true;
				push = false;
				moveInitiationTime = Time.time;			
				oldPosition = transform.position;	//initiate move
				
				//don't walk through walls
				Vector3 destination = transform.position;	
				
				for (int i=0; i < maxSlideTiles; ++i)
				{
					// on ice: keep sliding until the ice ends
					Vector3 nextDestination = (destination - (playerRelatedToObject*moveStepDistance));
					if(SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(gameObject) && !SingletonMonoBehaviour<IceManager>.Instance.aboveIce(nextDestination)) {
						break;
					}
					if(!SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(gameObject)) {
						destination = nextDestination;
						break;
					}
					if(Physics.Raycast(nextDestination, -1f*playerRelatedToObject, (moveStepDistance), layerMask)) {
						destination = nextDestination;
						break;
					}
					destination = nextDestination;
				}
				newPosition = destination;
				
				//send tutorial progress event
				SingletonMonoBehaviour<TutorialManager>.Instance.Disable(TutorialManager.TutorialType.MoveableBox);
			}
		}
		
		if (moveInitiated)
		{
			//Distance between start and destination
			float movedDistance = Vector3.Distance(oldPosition, newPosition);
			
			//PUSH Movement
			GameObject player = GameObject.FindGameObjectWithTag("Player").gameObject;
			ThirdPersonController.CharacterState status = player.GetComponent<ThirdPersonController>().State;
			// On a push, control returns to the player once the box has passed one step, before
			// the slide ends.
			if (status == ThirdPersonController.CharacterState.Push
				&& Vector3.Distance(oldPosition, transform.position) > moveStepDistance)
			{
				player.GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Idle);
				player.GetComponent<AlignToBox>().TaggedToBox = false;
				player.GetComponent<ThirdPersonController>().SetIsControllable(true);
			}
			
			if (oldPosition != newPosition)
				transform.position = Vector3.Lerp(oldPosition, newPosition, ((Time.time-moveInitiationTime) * movementSpeed)/(movedDistance/moveStepDistance));
			
			// Exact equality holds because Lerp returns newPosition once clamped at 1.
			if (transform.position == newPosition)
			{
				GameObject.FindGameObjectWithTag("Player").GetComponent<AlignToBox>().SetMoveInitiationStatus(false);
				moveInitiated = false;
			}
		}
	}
	
	// ------------------------- Methods -------------------------
	private void SetPlayerRelation()
	{
		Vector3 playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;
		playerRelatedToObject = new Vector3(0,0,0);
		
		if (playerPos.x > transform.position.x)
			playerRelatedToObject.x = 1f;
		
		if (playerPos.x < transform.position.x)
			playerRelatedToObject.x = -1f;
		
		if (playerPos.z < transform.position.z)
			playerRelatedToObject.z = -1f;
		
		if (playerPos.z > transform.position.z)
			playerRelatedToObject.z = 1f;
		
		//take less dependend side
		if (Mathf.Abs(transform.position.x-playerPos.x) > Mathf.Abs(transform.position.z-playerPos.z))
			playerRelatedToObject.z = 0;
		else
			playerRelatedToObject.x = 0;
	}
	
	//Moveable gets pull
	public bool GetPullStatus()
	{
		return pull;
	}
	public void SetPullStatus(bool newStatus)
	{
		pull = newStatus;
	}
	
	
	//Moveable gets push
	public bool GetPushStatus()
	{
		return push;
	}
	public void SetPushStatus(bool newStatus)
	{
		push = newStatus;
	}
	
	public float GetMoveStepDistance()
	{
		return moveStepDistance;
	}
}
