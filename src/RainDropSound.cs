using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class RainDropSound: MonoBehaviour {
	
	public AudioSource drop;        // the source of the "regular sound"
	
	// array of sounds
	public AudioClip[] drops;
	public AudioClip clipx;
	public float masterVolume;
	int ran;
	
	public float minTime;
	public float maxTime;
	
	public int minDist;
	
	float timer = 0.3f;

	void Start() {
		// ran is 0 here, so the first drop is always the first clip.
		clipx = drops[ran];
		drop.clip = drops[ran];
	}
	
	void Update() {
		timer -= Time.deltaTime;
		
		//REGular sound
		if(!drop.isPlaying && timer < 0)
		{
			drop.clip = drops[ran];
			clipx = drops[ran];
			
			drop.pitch = Random.Range(0.91f, 1.1f);
			drop.volume = masterVolume+Random.Range(-0.05f, 0.07f);
			drop.minDistance = minDist;
			
			drop.Play();
			// The int overload excludes the upper bound, so any clip in drops can be picked.
			ran = Random.Range(0, drops.Length);
			
			timer = Random.Range(minTime, maxTime);
		}

	}
}
