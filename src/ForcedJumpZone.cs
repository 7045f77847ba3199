/*
 * Makes the dog jump as soon as it enters the zone.
 */
using UnityEngine;

public class ForcedJumpZone : JumpPoint {

	public void OnTriggerEnter(Collider coll) {
		if(coll.tag == "Player") {
			// Adds this zone to the dog's jump points only while ForceJump runs.
			dog.JumpingPoints.Add(this);
			dog.ForceJump(true);
			dog.JumpingPoints.Remove(this);
		}
	}

	void OnTriggerExit(Collider coll) {
	
	}
	
}
