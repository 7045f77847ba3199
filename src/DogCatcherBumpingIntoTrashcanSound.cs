/*
 * Plays trashSound whenever an object tagged DogCatcher collides with this object.
 */
using UnityEngine;


public class DogCatcherBumpingIntoTrashcanSound : MonoBehaviour {
	public AudioSource trashSound;

	void Start () {
		
	}

	void Update () {
	
	}

	void OnCollisionEnter (Collision other){
		if(other.gameObject.CompareTag("DogCatcher")){
			Debug.Log("Dogcatcher collided!");
			trashSound.Play();
		}
	}
}
