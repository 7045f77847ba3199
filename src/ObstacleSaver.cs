/*
 * Trigger that passes each entering object on layer 12 that has an ObstacleResetter to the
 * player's ChaseController through AddObstacleToSave.
 */
using UnityEngine;

public class ObstacleSaver : MonoBehaviour {
	ChaseController controller;

	void Start () {
		controller = GameObject.FindGameObjectWithTag("Player").GetComponent<ChaseController>();
	}
	
	void Update () {
	
	}
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.layer == 12 && other.gameObject.GetComponent<ObstacleResetter>() != null) {
			controller.AddObstacleToSave(other.gameObject);
		}
	}
}
