/*
 * Spawns a car at this object's position and rotation after random waits between the min and max
 * intervals. Each car gets the shared target and speed.
 */
using UnityEngine;

public class CarSpawner : MonoBehaviour {
	
	public GameObject carGameObejct;
	
	public GameObject carTarget;
	public float carSpeed;
	
	private float lastSpawnTime;
	
	public float spawnIntervalMin = 3;
	public float spawnIntervalMax = 5;
	
	private float spawnWait;
	
	// Use this for initialization
	void Start () 
	{
	    spawnWait = Random.Range( spawnIntervalMin, spawnIntervalMax );
	}
	
	// Called once per physics step
	void FixedUpdate () 
	{
	    // lastSpawnTime starts at 0, so the first car appears once Time.time passes the first
	    // wait.
	    if( Time.time - lastSpawnTime > spawnWait )
	    {
	    	SpawnCar();
	    	lastSpawnTime = Time.time;
	    	spawnWait = Random.Range( spawnIntervalMin, spawnIntervalMax );
	    }
	}
	
	void SpawnCar()
	{
		GameObject newCar = (GameObject)Instantiate( carGameObejct, transform.position, transform.rotation );
		newCar.GetComponent<Car>().target = carTarget;
		newCar.GetComponent<Car>().speed = carSpeed;
	}
}
