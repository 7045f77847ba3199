/*
 * Returns a knocked-over obstacle to the pose it had at Awake. ResetObstacle makes the rigidbody
 * kinematic, and Update then eases position and rotation back each frame. Once the obstacle is
 * within 0.2 units, Update snaps the rotation and hands the body back to physics. DestroyMe
 * removes the object after five seconds.
 */
using UnityEngine;
using System.Collections;

public class ObstacleResetter : MonoBehaviour {
	Vector3 originalPos;
	Quaternion originalRotation;
	bool resetting;
	bool startedReset;
	// Use this for initialization
	void Awake () {
		originalPos = transform.position;
		originalRotation = transform.rotation;
		resetting = false;
	}
	// Update is called once per frame
	void Update () {
		// startedReset guards this, so an obstacle resting at its origin is left alone when no
		// reset was requested.
		if (Vector3.Distance (transform.position, originalPos) < 0.2f && startedReset) {
			transform.rotation = originalRotation;
			resetting = false;
			startedReset = false;
			rigidbody.isKinematic = false;
		}
		
		if (!resetting) return;
		transform.position = Vector3.Lerp(transform.position, originalPos, Time.deltaTime * 2);
		transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, Time.deltaTime * 3);
	}
	
	public void ResetObstacle(){
		resetting = true;
		startedReset = true;
		rigidbody.isKinematic = true;
	
		// Clears the child's bumped flag so the obstacle can be bumped again after the reset.
		if (GetComponentInChildren<Bumpstacle>() != null) {
            GetComponentInChildren<Bumpstacle>().beenBumped = false;
        }
	}
	
	public void DestroyMe(){
		StartCoroutine("DestroyAfterTime");
	}
	
	IEnumerator DestroyAfterTime(){
		yield return new WaitForSeconds(5.0f);
		
		Destroy (gameObject);
	}
}
