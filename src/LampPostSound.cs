using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class LampPostSound : MonoBehaviour {

	Transform listenerObject;
	public AudioSource lampPostSound;

	
    bool oldState = true;
	float maxDistance = 400f;
	public bool outOfRange = true;


	void Start () {
		AudioListener listenerComponent = (AudioListener)FindObjectOfType(typeof(AudioListener));
		listenerObject = listenerComponent.transform;
	}

	void Update () {
        // Compares squared distances, so the range is 400 units.
        if ((listenerObject.position - transform.position).sqrMagnitude > maxDistance * maxDistance) {
            outOfRange = true;
        }else {
			outOfRange = false;
		}
        

		// The sound restarts only when the listener enters range and stops when it leaves.
		// oldState starts out of range, so a lamp already in range on the first frame starts
		// playing.
		if (oldState != outOfRange) {
			lampPostSound.Stop();
		}

        if (oldState != outOfRange && !outOfRange) {
            lampPostSound.Play();
        }



        oldState = outOfRange;

    }
}
