using UnityEngine;

/// <summary>
/// Emits a burst of particles at each breath interval rather than at a steady rate.
/// </summary>
public class breathTest : MonoBehaviour {
	public ParticleSystem breathParticles;
	public float breathInterval = 1.0f;
	public int numberOfParticles = 100;
	
	private float lastTime;

	// Use this for initialization
	void Start () {
		lastTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time > lastTime + breathInterval) {
			breathParticles.Emit(numberOfParticles);
			// The timer restarts from the current time, so lateness builds up rather than being
			// made up.
			lastTime = Time.time;
		}
		
	}
}
