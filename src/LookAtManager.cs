/*
 * Each LateUpdate moves this object to a look point and feeds it to the head-look target. If the
 * camera's heading is within maxAngle of the player's, the point lies ahead of the camera view,
 * otherwise ahead of the player. A set interesting object takes over the target while within that
 * angle. Disabling the look-at forces the point in front of the player, and enabling it rescans
 * for tagged objects.
 */
using UnityEngine;

public class LookAtManager : MonoBehaviour {

	public float maxAngle = 85f;
	public float lookAtPointAtDistance = 200.0f;
	public HeadLookController headLook;
	public bool disableLookAt;

	private float angle;
	private Vector3 playerDir;
	private Vector3 playerPos;

	public GameObject interestingObject;

	// Use this for initialization
	void Start () {
	
	}

	void LateUpdate(){

		playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;
		playerDir = GameObject.FindGameObjectWithTag("Player").transform.forward;
		// Flattening both directions to y = 0 makes the angle compare horizontal headings only.
		playerDir.y = 0;

		if(disableLookAt){
			LookInFrontOfPlayer();
			return;
		}

		Vector3 camDir = Camera.main.transform.forward;
		camDir.y = 0;

		angle = Vector3.Angle(camDir, playerDir);


		if (angle < maxAngle){
			// The viewport point (0.5, 0.7) is centred horizontally at 70% of the screen height,
			// and z gives the distance from the camera.
			Vector3 lookPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.7f,  lookAtPointAtDistance));
			transform.position = lookPos;
		}else{
			LookInFrontOfPlayer();
		}

		// The camera point becomes the target when no interesting object is set; otherwise the
		// object does, unless the camera is turned too far and the head looks in front.
		if(interestingObject == null){
			headLook.target = transform.position;
		} else if(angle < maxAngle){
			headLook.target = interestingObject.transform.position;
		}


	}

	void LookInFrontOfPlayer(){
		transform.position =playerPos + (playerDir * lookAtPointAtDistance);
		headLook.target = transform.position;
	}

	public void setInterestingObject(GameObject obj){
		if(!disableLookAt){
			interestingObject = obj;
			headLook.target = interestingObject.transform.position;
		}
	}

	public void resetLookAt(){
		interestingObject = null;
	}

	public void DisableLookAt(){
		resetLookAt ();
		disableLookAt = true;
	}

	public void EnableLookAt(){
		disableLookAt = false;

		GameObject[] objects = GameObject.FindGameObjectsWithTag ("InterestingObject");
		foreach(GameObject obj in objects)
		{
			// Each match calls setInterestingObject, so the last match in the array is the one
			// that stays.
			if(obj.GetComponent<InterestingObject>().PlayerInside())
			{
				setInterestingObject(obj);
			}
		}
	}
}
