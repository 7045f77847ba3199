/*
 * Flags the player inside this trigger; playFlyAnim is set on entry but left set on exit, so other
 * scripts must clear it.
 */
using UnityEngine;


public class InnerTrigger : MonoBehaviour {
	
	public bool innerTrigger;
	public bool playFlyAnim;

	void OnTriggerEnter(Collider other) {
		if(other.tag == "Player"){
			innerTrigger = true;
			playFlyAnim = true;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.tag == "Player"){
			innerTrigger = false;
		}
	}
}
