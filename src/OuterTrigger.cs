/*
 * Keeps outerTrigger true while a Player-tagged collider is inside this trigger.
 */
using UnityEngine;

public class OuterTrigger : MonoBehaviour {
	
	public bool outerTrigger;
	
	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			outerTrigger = true;
		}
	}
	void OnTriggerExit(Collider other) {
		if(other.tag == "Player"){
			outerTrigger = false;
		}
	}
}
