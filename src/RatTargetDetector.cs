/*
 * A trigger at the rats' destination. When the Player enters while it is running, it sends the
 * rats listed by RatMoveOnDetection back to that script's object at the spawner's tether distance
 * and re-arms that script. After BoxRatDisable has stopped it, the Player's entry instead holds
 * the rats near here on a 15 unit tether with no wandering or evasion. Leaving restores evasion.
 */
using System.Collections;
using UnityEngine;

public class RatTargetDetector : MonoBehaviour {
	
	public GameObject originalPosition;
	public GameObject ratSpawner;
	
	public ArrayList ratList;
	
	public bool detectorRunning;
	// Use this for initialization
	void Start () {
		detectorRunning = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Fetched again on each entry; it is the same ArrayList object, so rats gathered later are
		// seen.
		ratList = originalPosition.GetComponent<RatMoveOnDetection>().ratList;
		if(collider.tag == "Player" && detectorRunning)
		{
			for(int i = 0; i < ratList.Count; i++)
			{
				GameObject rat = (GameObject)ratList[i];
				if(rat == null)
					continue;
				SteerForTether tether = rat.GetComponent<SteerForTether>();
				SteerForWander wanderSteer = rat.GetComponent<SteerForWander>();
				
				wanderSteer.Weight = 20;
				tether.TetherPosition = originalPosition.transform.position;
				tether.MaximumDistance = ratSpawner.GetComponent<RatSpawner>().tetherMaxDistance;
			}
			originalPosition.GetComponent<RatMoveOnDetection>().detectorRunning = true;
		}

		// Stopped by BoxRatDisable: each rat stops wandering and evading and stays within 15 units
		// of its tether.
		if(collider.tag == "Player" && !detectorRunning)
		{
			for(int i = 0; i < ratList.Count; i++)
			{
				GameObject rat = (GameObject)ratList[i];
				if(rat!=null)
				{
					SteerForTether tether = rat.GetComponent<SteerForTether>();
					SteerForEvasion evadeSteer = rat.GetComponent<SteerForEvasion>();
					evadeSteer.Weight = 0;
					SteerForWander wanderSteer = rat.GetComponent<SteerForWander>();
					wanderSteer.Weight = 0;
					tether.MaximumDistance = 15;
				}
			}
		}
	}

	void OnTriggerStay(Collider collider)
	{

		// With the detector stopped (a box in place) a vehicle in the zone stops; while it runs,
		// the vehicle gets max speed 200 again.
		if(collider.GetComponent<AutonomousVehicle>() != null && !detectorRunning)
		{
			AutonomousVehicle speedScript = collider.GetComponent<AutonomousVehicle>();
			speedScript.MaxSpeed = 0;
		}
		
		if(collider.GetComponent<AutonomousVehicle>() != null && detectorRunning)
		{
			AutonomousVehicle speedScript = collider.GetComponent<AutonomousVehicle>();
			speedScript.MaxSpeed = 200;
		}
	}

	void OnTriggerExit(Collider collider)
	{
		// Every Player exit sets evasion to 20, whichever branch ran on entry.
		if(collider.tag == "Player")
		{
			for(int i = 0; i< ratList.Count; i++)
			{
				GameObject rat = (GameObject)ratList[i];
				if(rat!=null)
				{
					SteerForEvasion evadeSteer = rat.GetComponent<SteerForEvasion>();
					evadeSteer.Weight = 20;
				}
			}
		}
	}
}
