using UnityEngine;

/// <summary>
/// Keeps the camera rig on Laika's z and halfway between its start x and Laika's x, and aims the
/// child camera at a point level with the rig's starting height.
/// </summary>
public class CameraGimp : MonoBehaviour {
	
	//Keep a reference to the player, so we can follow them
	public GameObject laika;
	
	//The starting point of the camera
	private Vector3 origin;
	
	//A flat version of the player's position to stay oriented	
	private Vector3 dummyLaika;
	
	public bool fireShake;
	
	private bool cameraLocked = false;
	// Use this for initialization
	void Start () {
		// Start the rig on Laika so that origin records her spawn point, not the rig's placed
		// position.
		transform.position = laika.transform.position;
		origin = transform.position;
	}
	
	// Update is called once per frame
	void Update () {		
		//Create a location that's flat with respect to Laika, so we can look in the right direction
		dummyLaika = new Vector3(laika.transform.position.x, origin.y, laika.transform.position.z);
		
		// Once locked, the rig stays where it is, but the camera keeps turning to face Laika.
		if(!cameraLocked) {
			//Take the average of x-axis input between the start and the player
			transform.position = new Vector3((origin.x + laika.transform.position.x)/2.0F, transform.position.y, laika.transform.position.z);
		}
		
		//Face forward
		this.GetComponentInChildren<Camera>().transform.LookAt(dummyLaika);
	}
	
	
	/// <summary>
	/// There is no unlock; once set, the lock holds for the rest of this component's life.
	/// </summary>
	public void LockCamera() {
		cameraLocked = true;
	}
}
