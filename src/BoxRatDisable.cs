/*
 * While a collider tagged MoveableObject sits in this trigger, the rats listed by the linked
 * RatTargetDetector are calmed. The detector is switched off, each rat's evasion and obstacle
 * repulsion are zeroed, and each rat is told the box is in place; rats slower than speed 1 are
 * also made eatable. When the object leaves, OnTriggerExit undoes this and switches the detector
 * back on. Once either handler meets a destroyed rat, ratMissing stays true and both handlers
 * return early from then on.
 */
using System.Collections;
using UnityEngine;

public class BoxRatDisable : MonoBehaviour {
	public GameObject ratTarget;
	/// <summary>
	/// Set on the first null entry found in the rat list and never cleared.
	/// </summary>
	bool ratMissing;
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerStay(Collider collider)
	{
		if(collider.tag != "MoveableObject")
			return;
		
		if(ratMissing)
			return;

		RatTargetDetector ratScript = ratTarget.GetComponent<RatTargetDetector>();
		ratScript.detectorRunning = false;
		ArrayList ratList = ratScript.ratList;
		
		for(int i = 0; i < ratList.Count; i++)
		{
			GameObject rat = (GameObject)ratList[i];
			if(rat != null)
			{
				rat.BroadcastMessage("SetBoxInPlace", SendMessageOptions.RequireReceiver);
				rat.GetComponent<SteerForEvasion>().Weight = 0;
				rat.GetComponent<SteerForSphericalObstacleRepulsion>().Weight = 0;
				// This runs on every physics step the box stays, so a rat that slows below 1 later
				// is made eatable at that point.
				if(rat.GetComponent<Speedometer>().Speed < 1)
				{
					rat.BroadcastMessage("SetEatable", SendMessageOptions.RequireReceiver);
				}
			}
			else
				ratMissing = true;
			
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if(collider.tag != "MoveableObject")
			return;
		
		if(ratMissing)
			return;

		RatTargetDetector ratScript = ratTarget.GetComponent<RatTargetDetector>();
		ratScript.detectorRunning = true;
		ArrayList ratList = ratScript.ratList;
		for(int i = 0; i < ratList.Count; i++)
		{
			GameObject rat = (GameObject)ratList[i];
			
			if(rat != null)
			{
				SteerForEvasion steerScript = rat.GetComponent<SteerForEvasion>();
				// Moving the box out restores evasion weight 20, the prefab's obstacle repulsion
				// weight and max speed 200, and makes the rats uneatable again.
				steerScript.Weight = 20;
				rat.GetComponent<SteerForSphericalObstacleRepulsion>().Weight = ratScript.ratSpawner.GetComponent<RatSpawner>().ratObject.GetComponent<SteerForSphericalObstacleRepulsion>().Weight;
				rat.GetComponent<AutonomousVehicle>().MaxSpeed = 200;
				rat.BroadcastMessage("SetBoxNotInPlace", SendMessageOptions.RequireReceiver);
				rat.BroadcastMessage("SetUnEatable", SendMessageOptions.RequireReceiver);
			}
			else
				ratMissing = true;
		}
	}
}
