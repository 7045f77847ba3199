/*
 * Puts the object named DogCatcher into its crashed state when it enters this trigger, matching by
 * name rather than by tag.
 */
using UnityEngine;

public class CrashTrigger : MonoBehaviour 
{
	
	void Start ()
	{
	
	}
	
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
	    if(other.name == "DogCatcher")
		{
		    other.gameObject.GetComponent<DogChaserAI>().CrashTheMotherfucker();
		}
	}
}
