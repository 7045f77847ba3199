using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Finds the box the player faces, walks the player to its side, and then keeps the player fixed
/// beside the box while it moves.
/// </summary>
public class AlignToBox: MonoBehaviour 
{
	public float radius = 75f;
	public float maxAngle = 45f;
	public float movementSpeed = 75f;
	public float maxHeightAboveBox = 10f;
	
	float displacementSize;
	
	//The nearby colliders and box gameobjects
	Collider[] closeColliders;
	List<GameObject> closeMoveableObjects;
	
	// The best box
	GameObject bestBox;
	float bestAngle;
	float bestDistance;
	
	//The player movement direction and the wanted drag direction
	Vector3 moveDirection;
	Vector3 desired_direction;
   
	//Saved start position and start rotation
	Vector3 startPosition;
	Quaternion startRotation;
	float moveInitiationTime;
	
	//MoveInitiation is wheter or not we are aligned with the box to movev it
	bool moveInitiated;
	
	//Tagged to a box
	bool taggedToBox;
	
	Vector3 wantedPlayerPosition;
	Vector3 changeVector;
	float startDistance;
	bool hasTriedToGrab = false;
	
	//Can we lock the box
	bool mouseDown;

    /** accessors **/

	
	public bool MoveInitiated
	{
		set
		{
			this.moveInitiated = value;
		}
	}
	
	public bool TaggedToBox
	{
		set
		{
			this.taggedToBox = value;
		}
		get
		{
			return this.taggedToBox;
		}
	}
	
	public bool MouseDown
	{
		set
		{
			this.mouseDown = value;
		}
		get
		{
			return this.mouseDown;
		}
	}
	
	// Use this for initialization
	void Start () {
	
		this.closeMoveableObjects = new List<GameObject>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		//If we are aligned with the best box
		if(this.moveInitiated && this.taggedToBox && this.bestBox != null) {
				
				
				// While aligned, the player follows the box at displacementSize along
				// changeVector, keeping their own height.
				Vector3 newPlayerPosition = this.bestBox.transform.position + this.changeVector * this.displacementSize;
				newPlayerPosition.y = this.transform.position.y;
				
				//Send the player to the right position aligned with the box
				this.transform.position = newPlayerPosition;
		} else if(this.mouseDown &&
					this.bestBox != null) {
				
				
					GameObject.FindGameObjectWithTag("Player").transform.Find("LookPosition").GetComponent<LookAtManager>().DisableLookAt();
				
					// A zero start distance would divide by zero in the lerp below, so it is
					// raised to 1.
					if(this.startDistance == 0)  {
						this.startDistance = 1.0f;	
					}
				
					this.hasTriedToGrab = true;
				
					if(transform.position != this.wantedPlayerPosition) {
						GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Trotting);
					} else {
						GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Aligned);
					}
			
				
					// Lerp parameter is elapsed time times speed over distance, so any walk takes
					// about distance/speed seconds; 150 units at speed 75 takes 2 s.
					transform.position = Vector3.Lerp(this.startPosition, this.wantedPlayerPosition, ((Time.time-this.moveInitiationTime) * movementSpeed) / this.startDistance);
			
				
					//Set the direction to the box
			        desired_direction.x = bestBox.transform.position.x - transform.position.x;
			        desired_direction.z = bestBox.transform.position.z - transform.position.z;
			
					//Smoothly rotate to the box
					Quaternion rotation = Quaternion.LookRotation(desired_direction);		
					transform.rotation = Quaternion.Slerp( this.startRotation, rotation, ((Time.time-this.moveInitiationTime) * movementSpeed)/this.startDistance );
				
					//Set the direction to the box
				    GetComponent<ThirdPersonController>().setMoveDirection(transform.forward );
			
					// Push or pull begins only once the player has reached the exact wanted
					// position and no move is in progress.
					if(Input.GetKey(KeyCode.W) &&
						!this.moveInitiated &&
						this.transform.position == this.wantedPlayerPosition) {
							GetComponent<ThirdPersonController>().setMoveDirection(transform.forward );
							this.bestBox.GetComponent<MoveableObject>().SetPushStatus(true);
					} else if(Input.GetKey(KeyCode.S) &&
								!this.moveInitiated &&
								this.transform.position == this.wantedPlayerPosition &&
								!SingletonMonoBehaviour<IceManager>.Instance.objectOnIce(bestBox)) {
									GetComponent<ThirdPersonController>().setMoveDirection(transform.forward );
									this.bestBox.GetComponent<MoveableObject>().SetPullStatus(true);
					}
					
		
		} else if(!this.mouseDown && this.hasTriedToGrab) {
			this.hasTriedToGrab = false;
			GetComponent<ThirdPersonController>().SetCharState(ThirdPersonController.CharacterState.Idle);
			GameObject.FindGameObjectWithTag("Player").transform.Find("LookPosition").GetComponent<LookAtManager>().EnableLookAt();
		}
		
	}
	
	/*
		Find best box
	*/
	public bool FindBestBox() {
		
		//Reset the best box
		this.bestBox = null;
		// Any allowed angle is below 180, so the first box that passes the filter becomes best.
		this.bestAngle = 180;					//Initial the best angle to a bad start vector
		this.bestDistance = this.radius;
		
		//Get all close colliders within a radius
		this.closeMoveableObjects.Clear();
        // Only colliders on the Boxes layer and tagged MoveableObject are considered.
        closeColliders = Physics.OverlapSphere(transform.position, radius, (1 << LayerMask.NameToLayer("Boxes")));
		
		//any box objects in the close colliders
		foreach(Collider col in closeColliders)
		{
			if(col.tag == "MoveableObject") {
					this.closeMoveableObjects.Add(col.gameObject);
			}
		}
		
		foreach(GameObject box in closeMoveableObjects) {
			
			//Get the move direction of the player			
			Vector3 gameObjectDirection = box.transform.position - transform.position;
			moveDirection = GetComponent<ThirdPersonController>().getMoveDirection ();
			
			//Calculate the angle between the two vectors
			float angle = Vector2.Angle(new Vector2(moveDirection.x, moveDirection.z), new Vector2(gameObjectDirection.x, gameObjectDirection.z));
			float distance = Vector3.Distance(transform.position, box.transform.position);
			
			//Set the direction of the box to the direction we need to move
			this.changeVector = this.getChangeVector(box);
			
			
			float moveStep = box.GetComponent<MoveableObject>().GetMoveStepDistance();
			// Mask of every layer except Player, Ignore Raycast and RatLayer, so the dog and rats
			// do not block a move.
			int layer = ~((1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("Ignore Raycast"))| (1 << LayerMask.NameToLayer("RatLayer")));
			
			//cast ray to boxes from the inside
			bool boxToBoxRaycast = Physics.Raycast(box.transform.position, changeVector, moveStep, layer);
			
			//If the angle is smaller then the best angle then use the new box as the 
			//forwarded object in case the box is not already being used in another
			//and the raycast does not hit a box
			
			
			if  (angle > this.maxAngle ||
					boxToBoxRaycast ||
					transform.position.y - box.transform.position.y > maxHeightAboveBox) { //too high up
				continue;
			}
			
			// A later box replaces the best only if it is both closer in angle and nearer; a box
			// better on only one of these is ignored.
			if(this.bestBox == null || (angle < this.bestAngle && distance < this.bestDistance)) {		
				
				this.bestBox = box;
				this.bestAngle = angle;
				this.bestDistance = distance;
			}
		}
		
		//Color - for debugging and prototyping
		if(Application.loadedLevelName == "BoxAlignPlayerTest") {
			//Color the boxes according to if it has the box that is closest to 
			//the movement direction
			foreach(GameObject closeBox in GameObject.FindGameObjectsWithTag("MoveableObject")){
				if(closeBox == this.bestBox) {
					closeBox.GetComponentInChildren<Renderer>().material.color = Color.green;
				} else if(this.closeMoveableObjects.Contains(closeBox)) {
					closeBox.GetComponentInChildren<Renderer>().material.color = Color.yellow;
				} else {
					closeBox.GetComponentInChildren<Renderer>().material.color = Color.grey;
				}
			}
		}
		
		if(this.bestBox == null) {
			return false;
			
		}
		
		this.displacementSize = this.bestBox.GetComponent<MoveableObject>().displacementSize;
		//Save initiation time
		this.moveInitiationTime = Time.time;
		
	
		//save start rotation
		this.startRotation = transform.rotation;
		this.startPosition = transform.position;
		
		//Set the direction of the box to the direction we need to move
		this.changeVector = this.getChangeVector(this.bestBox);
		
		// The player stands displacementSize from the box centre on the chosen axis, at their own
		// height.
		this.wantedPlayerPosition = bestBox.transform.position + this.displacementSize * this.changeVector;
		this.wantedPlayerPosition.y = this.transform.position.y;
		this.startDistance = Vector3.Distance(startPosition, wantedPlayerPosition);
		
		
		return true;
	

	}
	
	
	public bool GetMoveInitiationStatus()
	{
		return this.moveInitiated;
	}
	
	public void SetMoveInitiationStatus(bool newMoveStatus)
	{
		this.moveInitiated = newMoveStatus;
		// Alignment and attachment to the box always change together.
		this.taggedToBox = newMoveStatus;
		
		if(!newMoveStatus) {
			// On release the goal becomes the current position so no leftover walk target remains.
			this.wantedPlayerPosition = this.transform.position;
		}
		
	}
	
	/// <summary>
	/// Returns a unit step on the single axis along which the player is farther from the box; ties
	/// go to z. A player at (3,0,1) with a box at origin gets (1,0,0).
	/// </summary>
	private Vector3 getChangeVector(GameObject box) {
		 	Vector3 playerPosition = transform.position;
			
		 	Vector3 boxPosition = box.transform.position;
			
			changeVector = new Vector3(0,0,0);
		
		 	if(playerPosition.x > boxPosition.x) {
				changeVector.x = 1;
			}
		
		 	if(playerPosition.x < boxPosition.x) {
				changeVector.x = -1;	
			}
		
		 	if(playerPosition.z < boxPosition.z) {
				changeVector.z = -1;
			}
		
		 	if(playerPosition.z > boxPosition.z) {
				changeVector.z = 1;	
			}
		
		if(Mathf.Abs(boxPosition.x - playerPosition.x) > Mathf.Abs(boxPosition.z - playerPosition.z)) {
				changeVector.z = 0;
			} else {
				changeVector.x = 0;	
			}
		
		return changeVector;
	}

}
