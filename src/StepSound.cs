/*
 * Plays a randomly chosen footstep clip at intervals tied to speed while the grounded character
 * moves. Step volume slowly drops over long walks. A looping breath sound fades in while walking
 * and fades out after stopping, faster when the walk was short.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class StepSound: MonoBehaviour {

	public AudioSource step;
	public AudioClip[] clips;
	
	public AudioSource breath;
	public AudioClip[] breaths;
	
	public float stepMasterVolume;
	public float breathMasterVolume;
	float dynamicVolume;
	int ranStep;
	
	float stepCounter;
	public float fadeStep;
	public float fadeSpeed;
	float fadeCounter;
	
	public ParticleEmitter breathParticles;
	private ThirdPersonController controller;
	
	float timer = 0.3f;
	float ranMinTime = 0.25f;
	float ranMaxTime = 0.35f;

	void Start() {
		controller = GetComponent<ThirdPersonController>();
		dynamicVolume = stepMasterVolume;
		step.clip = clips[ranStep];
		breath.clip = breaths[0];
		breath.volume = 0;
		breath.Play();	// for dynamic volume
	}
	
	void Update() {
		timer -= Time.deltaTime;
		if (controller.IsGrounded() && controller.IsMoving) {
			//STEP 
			
			if(timer < 0)
			{
				step.clip = clips[ranStep];
				step.pitch = Random.Range (0.9f, 1.1f);
				
				breath.pitch = breath.pitch + (Random.Range (-0.05f, 0.03f));
				if(breath.pitch < 0.95f)
					breath.pitch = 0.95f;
				
				stepCounter++;
				// Steps 9 to 49 each lower the volume by (stepCounter - 8) * fadeStep / 500000.
				// Step 9 lowers it by fadeStep / 500000 and step 10 by twice that. The drop resets
				// when movement stops.
				if(stepCounter > 8 && stepCounter < 50)
					dynamicVolume -= (stepCounter-8)*fadeStep/500000;
				step.volume = dynamicVolume + Random.Range (-0.005f, 0.008f);
				if(step.volume < 0.005f)
					step.volume = 0.005f;
				
				
				step.Play();
				
				if(Application.loadedLevelName == "Level1a"
					| Application.loadedLevelName == "Level1b"
					| Application.loadedLevelName == "Level1c"
					| Application.loadedLevelName == "LevelChase") {
					// The int Random.Range excludes its upper bound, so level 1 scenes pick clips
					// 5–10 and level 2 scenes pick 0–3. Other scenes keep the last index.
					ranStep = Random.Range(5, 11);
				}
				if (Application.loadedLevelName == "Level2a" | Application.loadedLevelName == "Level2b") {
					ranStep = Random.Range(0, 4);
				}
				
				// FASTER STEPS IF FASTER
				if(controller.TargetSpeed > 0.0f) {
					// The interval shrinks as speed rises: a TargetSpeed of 95 gives 0.25–0.35 s
					// between steps.
					ranMinTime = 23.75f / controller.TargetSpeed;
				}
				ranMaxTime = ranMinTime + 0.1f;
				
				timer = Random.Range(ranMinTime, ranMaxTime);
			}
			//BREATH
			if (breath.isPlaying && breath.volume < breathMasterVolume)
			{
				breath.volume += fadeSpeed;
			}
		}
		if (!controller.IsMoving)
		{
			if(stepCounter > 0)
			{
				// Keeps the length of the last walk. The breath fade is 8 / fadeCounter *
				// fadeSpeed per frame: 4 steps fade it at 2 * fadeSpeed and 16 steps at 0.5 *
				// fadeSpeed.
				fadeCounter = stepCounter;
				stepCounter = 0;
				dynamicVolume = stepMasterVolume;
			}

			if (breath.volume > 0) {
				breath.volume -= (8.0f/fadeCounter)*fadeSpeed;
			}
		}
	}
}
