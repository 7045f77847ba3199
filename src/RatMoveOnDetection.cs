/*
 * When the Player first enters this trigger, it takes numberOfRats rats from the spawner and gives
 * them the glow material. It tethers them within 30 units of targetPoint, wandering without
 * evasion. It then stops itself; RatTargetDetector shares its ratList and switches it back on.
 */
using System.Collections;
using UnityEngine;

public class RatMoveOnDetection : MonoBehaviour {

	public int numberOfRats;
	
	public Transform targetPoint;
	public GameObject ratSpawner;
	
	public Material glowRat;

	public ArrayList ratList;
	
	public bool detectorRunning;

	bool ratMissing;
	public float wanderWeight;
	// Use this for initialization
	void Start () {
		ratList = new ArrayList();
		detectorRunning = true;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void GetRats(){
		// The list is filled once, so a later run skips the spawner while the count still matches.
		if(ratList.Count == numberOfRats)
			return;

		for(int i = 0; i < numberOfRats; i++)
		{
			ratList.Add(ratSpawner.GetComponent<RatSpawner>().GiveOneRat());
		}

	}

	void SendRatsToPoint()
	{
		for(int i = 0; i < ratList.Count; i++)
		{
			GameObject rat = (GameObject)ratList[i];
			if(rat != null)
			{
				rat.transform.FindChild("Rat").transform.FindChild("Rat_Rig_Root").transform.renderer.material = glowRat;
				SteerForTether tether = rat.GetComponent<SteerForTether>();
				SteerForWander wander = rat.GetComponent<SteerForWander>();
				SteerForEvasion evade = rat.GetComponent<SteerForEvasion>();
				tether.TetherPosition = targetPoint.position;
				tether.MaximumDistance = 30;
				evade.Weight = 0;
				wander.Weight = wanderWeight;
			}
			else
				ratMissing = true;
		}

	}
	
	void OnTriggerEnter(Collider collider)
	{
		if(!detectorRunning)
			return;

		// Once any listed rat has been destroyed, this trigger does nothing from then on.
		if(ratMissing)
			return;
		
		if(collider.tag == "Player")
		{
			GetRats();
			SendRatsToPoint();
			detectorRunning = false;
		}
	}
	

}
