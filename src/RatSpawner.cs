using UnityEngine;
using System.Collections;

public class RatSpawner : MonoBehaviour
{
	public GameObject ratObject; //will be turned into random rat thing
	public Vector3 spawnRadius; //The dimensions (x,y,z) of the spawnbox

	public float numberOfRats; //amount of rats

	public Transform target; //The node it is connected to
	
	public float tetherMaxDistance; //What radius to go around target
	public float tetherDistanceRange; //The range of the max distance above
	
	public bool ratsWander; //Wander yes no
	
	ArrayList ratList = new ArrayList();
	
	// Use this for initialization
	void Start ()
	{
		Spawn();
	}
	
	// Instancing Rats:
	void Spawn()
	{
		//Setting the options on the parentobject to minimize operations:
		RandomizeStartPosition randomizeStart = ratObject.GetComponent<RandomizeStartPosition>();
		randomizeStart.Radius = spawnRadius; //Bounds of the collider
		
		ratObject.transform.position = transform.position;
		
		//Spawning with spawnposition fixed around the node
		GameObject rat = null;
		// numberOfRats is a float, so a fractional count rounds up. For example, 2.5 spawns 3
		// rats.
		for (int i = 0; i < numberOfRats; i++){
			
			//Doing proper objects in the park
			rat = Instantiate(ratObject) as GameObject;
			
			//The object spawned should not wander right away, but on retract from player; the
			//prefab keeps its wander weight for UnFreezeRats.
			if (!ratsWander) {
				SteerForWander wander = rat.GetComponent<SteerForWander>();
				wander.Weight = 0f;
			} //else wandering is on
			
			randomizeStart = rat.GetComponent<RandomizeStartPosition>();
			randomizeStart.Radius = spawnRadius; //Bounds of the collider
			
			SteerForTether tether = rat.GetComponent<SteerForTether>();
			// Each rat gets its own tether radius in [max - range, max], which spreads them out
			// around the target.
			tether.MaximumDistance = Random.Range(tetherMaxDistance-tetherDistanceRange, tetherMaxDistance);
			
			tether.TetherPosition = target.position;
			
			ratList.Add(rat);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void FreezeRats()
	{
		//Displaying rats:
		for (int i = 0; i < ratList.Count; i++){
			GameObject rat = (GameObject) ratList[i];
			
			SteerForWander wander = rat.GetComponent<SteerForWander>();
			wander.Weight = 0f;
			
			
			//AND SWITCH ANIMATION
			
			if (Mathf.Floor(Random.Range(1.0f, 2.99f)) == 1)
			{
				rat.GetComponentInChildren<Animation>().CrossFade("IdleSniffing");
			}
			else
			{
				rat.GetComponentInChildren<Animation>().CrossFade("IdleSniffingLow");
			}
		}
	}
	
	/// <summary>
	/// Affects the first number rats in spawn order. If number is larger than the count, an
	/// ArgumentOutOfRangeException is thrown.
	/// </summary>
	public ArrayList FreezeRats(int number)
	{
		ArrayList spawnedGroup = new ArrayList();
		//Displaying rats:
		for (int i = 0; i < number; i++){
			GameObject rat = (GameObject) ratList[i];
			
			SteerForWander wander = rat.GetComponent<SteerForWander>();
			wander.Weight = 0f;
			
			
			//AND SWITCH ANIMATION
			
			if (Mathf.Floor(Random.Range(1.0f, 2.99f)) == 1)
			{
				rat.GetComponentInChildren<Animation>().CrossFade("IdleSniffing");
			}
			else
			{
				rat.GetComponentInChildren<Animation>().CrossFade("IdleSniffingLow");
			}
			
			
			spawnedGroup.Add(rat);
		}
		
		return spawnedGroup;
	}
	
	
	public void UnFreezeRats()
	{
		// Wander weights are restored from the prefab, which Spawn leaves as it is.
		SteerForWander wanderFactor = ratObject.GetComponent<SteerForWander>();
		
		//Displaying rats:
		for (int i = 0; i < ratList.Count; i++){
			
			GameObject rat = (GameObject) ratList[i];
			
			
			SteerForWander wander = rat.GetComponent<SteerForWander>();
			wander.Weight = wanderFactor.Weight;
			
			
			rat.GetComponentInChildren<Animation>().CrossFade("RunCycle");
		}
	}
	
	
	
	
	public void ChaseTarget(int ratAmount, Transform target)
	{
	}
	
	
	public void StayAtTarget(Transform target) 
	{
		//Change target for all rats
		for (int i = 0; i < ratList.Count; i++){
			GameObject rat = (GameObject) ratList[i];
			
			SteerForTether tether = rat.GetComponent<SteerForTether>();
			tether.TetherPosition = target.position;
		}
	}
	
	public ArrayList StayAtTarget(int ratAmount,Transform target) 
	{
		ArrayList group = new ArrayList();
		//Change target for all rats
		for (int i = 0; i < ratAmount; i++){
			GameObject rat = (GameObject) ratList[i];
			
			group.Add(rat);
			
			SteerForTether tether = rat.GetComponent<SteerForTether>();
			tether.TetherPosition = target.position;
		}
		
		return group;
	}
	
	
	public ArrayList GetRats()
	{
		
		return ratList;
	}
	
	void DestroyRats()
	{
		for (int i = ratList.Count - 1; i >= 0; i--){
			GameObject rat = (GameObject) ratList[i];
			
			ratList.Remove(rat);
			Destroy(rat);
		}
	}
	
	public void DestroyRats(int ratAmount)
	{
		for (int i = 0; i < ratAmount; i++){
			
			// Destroys the most recently spawned rats and drops them from the list.
			Destroy((GameObject) ratList[ratList.Count-1]);
			ratList.RemoveAt(ratList.Count-1);
		}
	}
	
	/// <summary>
	/// Hands out the most recently spawned rat and stops managing it. An empty list throws.
	/// </summary>
	public GameObject GiveOneRat()
	{
		GameObject ratGone = (GameObject) ratList[ratList.Count-1];
		
		ratList.RemoveAt(ratList.Count-1);
		
		return ratGone;
	}
}
