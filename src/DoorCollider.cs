/*
 * Lets the player activate a door by clicking while inside its trigger with the door in the
 * third-person camera's view. The first activation logs a Lumos event, swaps the music for
 * DoorEvent1, and can disable the colliders of other doors with the same name.
 */
using UnityEngine;

public class DoorCollider : MonoBehaviour {
	
	GameObject cam;
	UnityEngine.Vector3 viewPos;
	
	public bool disableHomonymsOnActivation = true;
	public AudioSource musicSource;
	public AudioSource triggeredAudioSource;
	
	private bool doorClosed;

	void Update () {
		cam = GameObject.Find ("ThirdPersonCamera");
		viewPos = cam.camera.WorldToViewportPoint(gameObject.GetComponent<Transform>().position);
	}

	
	void OnTriggerStay(Collider other) {

		if (other.tag == "Player"){
	
			// Viewport x in 0 to 1 means the door is horizontally on screen and z at least 0 means
			// in front of the camera; y is not checked.
			if(viewPos.x >=0 && viewPos.x <=1 && viewPos.z >=0){
				if(Input.GetMouseButtonDown(0)){
					DoorActivated();
				}
			}
		}
	}
	void DoorActivated(){
		
		if(!doorClosed)
		{
			Lumos.Event("Activated door: " + this.gameObject.name, 
						SingletonMonoBehaviour<LevelGameManager>.Instance.ElapsedLevelTime);
			
			doorClosed = true;
			
			if(this.name == "DoorEvent1"){
				musicSource.Stop();		
				triggeredAudioSource.Play();
			}
			
			if(disableHomonymsOnActivation)
			{
				DisableHomonyms();	
			}
		}
	}

	void DisableHomonyms()
	{
		DoorCollider[] doors =  (DoorCollider[]) FindObjectsOfType(typeof(DoorCollider));
		
		foreach(DoorCollider d in doors)
		{
			if(d.gameObject.name == this.gameObject.name && !d.gameObject.Equals(gameObject))
			{
				d.collider.enabled = false;
			}
		}
	}
}
