/*
 * Flickers a light on a random schedule. Update alternates between an on phase lasting
 * minFrequencyInSec to maxFrequencyInSec seconds and an off phase lasting minOffTimeInSec to
 * maxOffTimenSec seconds. Each time the light comes back on, it gets a random intensity between
 * minIntensity and maxIntensity.
 */
using UnityEngine;
using System;

public class FlickeringFire : MonoBehaviour {

    public Light lightSource;

    public float maxFrequencyInSec = 10f;
    public float minFrequencyInSec = 0.1f;
    public float minOffTimeInSec = 0.1f;
    public float maxOffTimenSec = 1f;
    public float minIntensity = 0.5f;
    public float maxIntensity = 1.5f;

    
    private float spawnTime;
    private bool isOn;
    private float nextOff;
    private float nextOn;

	// Use this for initialization
	void Start () {
        spawnTime = Time.time;
        isOn = true;
        // isOn starts true while the intensity is zero, so the light stays dark through the first
        // on phase until its first off phase ends.
        lightSource.intensity = 0;
        nextOff = Time.time + UnityEngine.Random.Range(minFrequencyInSec, maxFrequencyInSec);
	}
	
	// Update is called once per frame
	void Update () {
        if(Time.time >= nextOff && isOn)
        {
            lightSource.intensity = 0;
            isOn = false;
            nextOn = Time.time + UnityEngine.Random.Range(minOffTimeInSec, maxOffTimenSec);
        }

        if(Time.time >= nextOn && !isOn)
        {
            lightSource.intensity = UnityEngine.Random.Range(minIntensity, maxIntensity);
            isOn = true;
            nextOff = Time.time + UnityEngine.Random.Range(minFrequencyInSec, maxFrequencyInSec);
        }
	}
}
