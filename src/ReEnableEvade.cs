using UnityEngine;

public class ReEnableEvade : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider collider)
	{
		// Only colliders tagged "RatLayer" get their evasion weight set back to 20.
		if(collider.tag != "RatLayer")
			return;
		collider.GetComponent<SteerForEvasion>().Weight = 20;

	}
}
