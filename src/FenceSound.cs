/*
 * On each collision, plays one fence source with a slightly random pitch and volume.
 */
using UnityEngine;

public class FenceSound : MonoBehaviour {
	public AudioSource[] fences;
	AudioSource fence;
	public float masterVolume;
    int ran;


	void Start () {
		if (fences.Length != 0) {
			
			foreach(AudioSource fence in fences) {
				fence.volume = masterVolume;
			}
					
				
			}else {
			Debug.LogWarning("No sources attached to FenceSound");
		}
	}

	void OnCollisionEnter () {
		
			// Plays the current index and then picks the next one, so the first hit always plays
			// index 0.
			fences[ran].pitch = Random.Range(0.91f,1.10f);
			fences[ran].volume = masterVolume+ Random.Range(-0.05f, 0.07f);
			fences[ran].Play();
			// The integer Random.Range excludes its maximum, so the index stays in 0 to Length-1.
			ran = Random.Range(0, fences.Length);
		
		
		
	}



	void Update(){
	
	}

}
