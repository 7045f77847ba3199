/*
 * Blinks this object's light on a fixed cycle: on at Intensity for FrequencyInSec seconds, then
 * off for OffTimeInSec seconds, timed against Time.time in Update.
 */
using UnityEngine;

public class FlickeringLightForSputnik : MonoBehaviour {
    
    public float FrequencyInSec = 2f;
    public float OffTimeInSec = 2f;
    public float Intensity = 0.5f;

    private float spawnTime;
    private bool isOn;
    private float nextOff;
    private float nextOn;

	// Use this for initialization
	void Start () {
        isOn = true;
        light.intensity = Intensity;
        nextOff = Time.time + FrequencyInSec;
	}
	
	// Update is called once per frame
	void Update () {
        
        if(Time.time >= nextOff && isOn)
        {
            light.intensity = 0;
            isOn = false;
            nextOn = Time.time + OffTimeInSec;
        }

        // This runs after the off branch, so with OffTimeInSec at 0 the light is relit in the same
        // frame it goes dark.
        if(Time.time >= nextOn && !isOn)
        {
            light.intensity = Intensity;
            isOn = true;
            nextOff = Time.time + FrequencyInSec;
        }
	}
}
