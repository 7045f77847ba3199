using UnityEngine;

public class CarDestroyer : MonoBehaviour {
	
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		// Only objects whose name is exactly that of a spawned car instance are removed.
		if( other.gameObject.name == "Car(Clone)" )
			Destroy(other.gameObject);
	}
}
