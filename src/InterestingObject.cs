/*
 * Tracks whether the player is inside this trigger and points the player's LookAtManager at this
 * object while it is.
 */
using UnityEngine;

public class InterestingObject : MonoBehaviour {
	public InterestingObjectType objType;
	public bool playerInside;

	public enum InterestingObjectType {
		NotDefined = 0,
		FireHydrant = 1,
		Fence = 2,
		DigSite = 3
	};

	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Player") {
			other.gameObject.transform.Find("LookPosition").GetComponent<LookAtManager>().setInterestingObject(gameObject);
			playerInside = true;
		}
	}

	void OnTriggerExit(Collider other) {
		if(other.gameObject.tag == "Player") {
			other.gameObject.transform.Find("LookPosition").GetComponent<LookAtManager>().resetLookAt();
			playerInside = false;
		}

	}

	/// <summary>
	/// Food reaches this through SendMessage("Destroy") to remove dig sites the player is standing
	/// in.
	/// </summary>
	void Destroy() {
		Destroy(gameObject);
	}

	public bool PlayerInside(){
		return playerInside;

	}
}
