/*
 * Records its own transform as the player's checkpoint on first Player contact, then disables its
 * collider so it cannot fire again.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	private void OnTriggerEnter(Collider coll)
	{
		if(coll.tag != "Player")
		{
			return;
		}
		
		coll.gameObject.GetComponent<ChaseController>().SetCheckpoint(transform);
		collider.enabled = false;
		
	}
	
	void OnDrawGizmos()
	{
	}
}
