using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
	public GameObject gimp;
	
	void OnTriggerEnter(Collider other)
	{
		// Besides locking the camera, the player is made immortal from here on; nothing in this
		// script turns that off.
		if(other.tag == "Player")
		{
			
			//set the boolean that locks the camera in place
			gimp.GetComponent<CameraGimp>().LockCamera();
			GameObject.FindGameObjectWithTag("Player").GetComponent<ChaseController>().isImmortal = true;
		}
	}
}
