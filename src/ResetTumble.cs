/*
 * When the Player-tagged object enters this trigger, sets its tumbleActive flag, or clears
 * playTumble and tumbleActive two seconds later, depending on the two flags.
 */
using UnityEngine;
using System.Collections;

public class ResetTumble : MonoBehaviour {
	public bool resetToTrue = false;
	public bool resetToFalse = false;

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player") {
			if (resetToFalse) StartCoroutine("WaitDisableTumble");
			// If both flags are set, tumbleActive turns true now and the coroutine sets it back to
			// false after two seconds.
			if (resetToTrue) GameObject.FindGameObjectWithTag ("Player").GetComponent<ThirdPersonController> ().tumbleActive = true; 
		}
	}

	IEnumerator WaitDisableTumble() {
		yield return new WaitForSeconds(2f);
		GameObject.FindGameObjectWithTag ("Player").GetComponent<ThirdPersonController> ().playTumble = false;
		GameObject.FindGameObjectWithTag ("Player").GetComponent<ThirdPersonController> ().tumbleActive = false;
	}
}
