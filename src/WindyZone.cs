/*
 * Pushes the player along the zone's forward direction while they are inside its trigger. The push
 * grows every frame and, if `angleDependant`, is stronger when the player faces with the wind.
 * With `canBeBlocked`, a raycast toward the player cancels the push if anything else is hit first.
 * A moveable object in the trigger becomes `blockedBy`: the snow `subSystem` follows its z
 * position and its box snow grows each frame. Exit callbacks undo the player settings and the
 * blocking. The controller reads `angleDiff` to adjust the player.
 */
using UnityEngine;

public class WindyZone : MonoBehaviour {
public bool angleDependant = true;
public float windStrength = 10f;
public float windStrengthFromAngle = 50f;
public float acceleration = 10f;
public float speedInhibit = 50f;
private float velFromAccel = 1f;
public bool canBeBlocked;
private bool playerInZone;
private GameObject player;	
private Vector3 startPosition;
private Vector3 newSnowPosition;

public GameObject blockedBy;

public Transform subSystem;

private float angle;
private float angleDiff;
private Vector3 crossDiff;
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		newSnowPosition = subSystem.position;
		startPosition = subSystem.position;
		blockedBy = null;
	}
	
	// Update is called once per frame
	void Update () {
		if(blockedBy != null)
			{
				// Only z follows the blocker; x and y keep their start values.
				newSnowPosition.z = blockedBy.transform.position.z;
				subSystem.transform.position = newSnowPosition;
				blockedBy.GetComponentInChildren<boxSnowGrow>().AddToScale();
			}
		if(playerInZone)
		{
			
			angle = 0;
			
			if(angleDependant)
			{
			// The dot of the two forwards lies in [-1, 1], so after the increment below it is 2
			// with the wind and 0 against it. Without angle dependence it is 1.
			angle = Vector3.Dot(player.transform.TransformDirection(Vector3.forward), transform.TransformDirection(Vector3.forward));
			angleDiff = Vector3.Angle(player.transform.TransformDirection(Vector3.forward), transform.TransformDirection(Vector3.forward));
			crossDiff = Vector3.Cross(player.transform.TransformDirection(Vector3.forward), transform.TransformDirection(Vector3.forward));
			
			if(crossDiff.y < 0)
			{
				// The cross product's y sign makes `angleDiff` signed, telling left from right.
				angleDiff = -angleDiff;
			}
			}
				
				angle ++;
				velFromAccel += (angle * acceleration);
				// The build-up is per frame, not per second. For example, with angle 1 and
				// acceleration 10: 1 becomes 11, then 10.9, then 20.8, a gain of 9.9 each frame.
				// It never drops below 1.
				velFromAccel = Mathf.Max(1, velFromAccel - .1f);
				// For example, with windStrength 10, velFromAccel 10.9, windStrengthFromAngle 50
				// and angle 1: 109 + 50 = 159.
				float windModifier = (windStrength * velFromAccel) + (windStrengthFromAngle * angle);
			
			bool notBlocked = true;
			if(canBeBlocked)
			{
			//Is something blocking me?
			Ray r = new Ray(transform.position, transform.TransformDirection(Vector3.forward));
			float playerDist = Vector3.Distance(transform.position, player.transform.position);
	         // The mask excludes only the Ignore Raycast layer.
	         int layerMask = ~(1 << LayerMask.NameToLayer("Ignore Raycast"));
			RaycastHit hit;
			// The ray stops at the player's distance, so only objects between the zone origin and
			// the player can block.
			if(Physics.Raycast(r, out hit, playerDist, layerMask))
			{
				if(!hit.transform.gameObject.CompareTag("Player"))
				{
			  		notBlocked = false;
			   }
			}
			}
			
			if(notBlocked)
			{
				player.transform.position += transform.TransformDirection(Vector3.forward) * windModifier * Time.deltaTime;
				// The tumble is requested only when the controller allows it.
				if(player.GetComponent<ThirdPersonController>().tumbleActive)
				{
					player.GetComponent<ThirdPersonController>().playTumble = true;
				} 
			}
		}

	}

	void OnDrawGizmos()
			{
		   Gizmos.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * 100);
		   Gizmos.DrawLine(transform.position + transform.TransformDirection(Vector3.forward * 100), transform.position + transform.TransformDirection(Vector3.forward) * 80 + transform.TransformDirection(Vector3.right) * 20);
		   Gizmos.DrawLine(transform.position + transform.TransformDirection(Vector3.forward * 100), transform.position + transform.TransformDirection(Vector3.forward) * 80 + transform.TransformDirection(Vector3.left) * 20);
     
	         Gizmos.DrawIcon(transform.position, "WindZone.png", false);
			}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			playerInZone = true;
			other.GetComponent<ThirdPersonController>().speedInhibit = speedInhibit;
			other.GetComponent<ThirdPersonController>().inWindZone = true;
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.tag == "Player")
		{
			other.GetComponent<ThirdPersonController>().angleDiffWindZone = angleDiff;
		}
		
		if(other.CompareTag("MoveableObject"))
		{
			if(blockedBy != null)
				{
					// Among the moveable objects inside, the one with the largest z becomes the
					// blocker.
					if(other.transform.position.z > blockedBy.transform.position.z)
					{
					blockedBy = other.transform.gameObject;
					}
				}
				else
				{
					blockedBy = other.transform.gameObject;
				}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Player")
		{
			playerInZone = false;	
			// Resetting restarts the build-up from 1 on the next entry.
			velFromAccel = 1f;
			other.GetComponent<ThirdPersonController>().speedInhibit = 0;
			other.GetComponent<ThirdPersonController>().inWindZone = false;
		}
	
		if(other.CompareTag("MoveableObject"))
		{
			if(other.transform.gameObject == blockedBy)
			{
				transform.Translate(0,0,0);
				// The snow returns to where it started once the blocker leaves.
				subSystem.transform.position = startPosition;
				blockedBy = null;
			}
						
		}
	}

	public bool getPlayerInZone()
	{
		return playerInZone;
	}
		
}
