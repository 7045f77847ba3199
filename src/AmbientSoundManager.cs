/*
 * Chooses an ambience clip from the loaded level's name and plays it. Then, on every physics step,
 * it turns this object to match the main camera and sweeps the low-pass filter with slow sine
 * waves plus a small random jitter. In Level2a it also lowers the volume by a fixed step each
 * physics step for about 25 seconds.
 */
using UnityEngine;

[RequireComponent (typeof(AudioLowPassFilter))]
public class AmbientSoundManager : SingletonMonoBehaviour<AmbientSoundManager>
{
	public AudioClip[] ambiences;
	public AudioSource ambience;
	
	public float startLowPass;

	private float fadeAmbience;
	private bool ableToFade;	
	
	public bool AbleToFadeAmbience{
		get{ return ableToFade;}
	}
	
	void LowPass ()
	{
		GetComponent<AudioLowPassFilter>().cutoffFrequency = Mathf.Sin(Time.time/9)* 1000 + startLowPass- Mathf.Sin(Time.time/25)* 6000 + Random.Range(-20,20);
		GetComponent<AudioLowPassFilter>().lowpassResonaceQ = (float)(Mathf.Sin(Time.time/7)* -0.15 + 1.15);
	}

	Transform cameraTransform;

	// Use this for initialization
	void Start ()
	{
		cameraTransform = Camera.main.transform;

		if (Application.loadedLevelName=="Level1a" | Application.loadedLevelName=="Level1b" |
		    Application.loadedLevelName=="Level1c" | Application.loadedLevelName=="LevelChase")
			
		{
			ambience.clip = ambiences[0];
		}

		
		if (Application.loadedLevelName=="Level2a")
		{
			ambience.clip = ambiences[1];
			
			//Start fade out:
			ableToFade = true;
			// At a 0.02 s fixed step, 25 seconds is 1250 steps of 0.000078, which takes about 0.1
			// off the volume.
			fadeAmbience = 25;
		}
		
		ambience.Play();
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		transform.rotation = cameraTransform.rotation;
		
		if (ableToFade == true && fadeAmbience > 0)
		{
			ambience.volume = ambience.volume - 0.000078f;
			fadeAmbience = fadeAmbience - Time.deltaTime;
		}
		
		// The cutoff stays within about 4000 Hz of startLowPass, and the resonance runs from 1.0
		// to 1.3.
		audio.GetComponent<AudioLowPassFilter>().cutoffFrequency = Mathf.Sin(Time.time/9)* 1000 + startLowPass- Mathf.Sin(Time.time/25)* 3000 + Random.Range(-20,20);
		audio.GetComponent<AudioLowPassFilter>().lowpassResonaceQ = (float)(Mathf.Sin(Time.time/7)* -0.15 + 1.15);
	}
}
