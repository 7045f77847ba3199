/*
 * On entering a trigger tagged "snow", this object spawns a run or walk footprint prefab at its
 * own position, chosen from the Player's controller state.
 */
using UnityEngine;

public class LeaveFootprint : MonoBehaviour {
	public Transform footPrintWalk;
	public Transform footPrintRun;
	private string theCurrentCharacterstate;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider theOtherCollider)
	{
		if(theOtherCollider.gameObject.CompareTag("snow"))
		{
			theCurrentCharacterstate = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>().GetCharacterState().ToString();
			// The enum name is compared as text, so every state other than "Running" gets the walk
			// print.
			if(theCurrentCharacterstate == "Running")
			{
				// LookRotation(Vector3.up) turns the print's forward axis to point upward.
				Instantiate(footPrintRun, transform.position, Quaternion.LookRotation(Vector3.up));
			}
			else
			{
				Instantiate(footPrintWalk, transform.position, Quaternion.LookRotation(Vector3.up));
			}
		}
	}
}
