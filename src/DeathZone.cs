///
/// DeathZone.cs
/// 
/// Provides an area which will kill the player to start.
///

using UnityEngine;

public class DeathZone : MonoBehaviour 
{
	///
	/// The is deadly flag is used to make encounters which can
	/// trigger the death zone work
	///
	public bool isDeadly = true;
	
	[System.NonSerializedAttribute]
	public bool didKill = false;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
	
	}
	
	void OnTriggerEnter(Collider coll)
	{
		// Entry kills whenever the zone is deadly, even if didKill is already set.
		if((coll.transform).tag == "Player" && isDeadly == true)
		{
			ChaseController player = coll.gameObject.GetComponent<ChaseController>();
			
			player.Kill(gameObject);
		}
	}
	
	
	void OnTriggerStay(Collider coll)
	{
		// Staying inside kills only once until didKill is cleared, which Reset on the chaser does
		// for its target sphere.
		if((coll.transform).tag == "Player" && isDeadly == true && didKill == false)
		{
			didKill = true;
			ChaseController player = coll.gameObject.GetComponent<ChaseController>();
			
			player.Kill(gameObject);
		}
	}
}
