/*
 * Makes the object named DogCatcher jump, through its DogChaserAI, when it enters this trigger.
 */
using UnityEngine;

public class DogChaserJumpTrigger : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}

    private void OnTriggerEnter(Collider other) {
		
        if( other.name == "DogCatcher") {
			other.gameObject.GetComponent<DogChaserAI>().Jump();
		}   
    }
}
