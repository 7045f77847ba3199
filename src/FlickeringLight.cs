/*
 * Drives a fire-like light and three particle emitters. With startSlow set, Update first fades the
 * light intensity and every emitter's size and emission up from zero to the values captured in
 * Start. It then runs a random on/off cycle: on for minFrequencyInSec to maxFrequencyInSec
 * seconds, off for minOffTimeInSec to maxOffTimenSec seconds, and relit at a random intensity
 * between minIntensity and maxIntensity.
 */
using UnityEngine;
using System;

public class FlickeringLight : MonoBehaviour {

    public ParticleEmitter innerCore;
    public ParticleEmitter outerCore;
    public ParticleEmitter smoke;
    public Light lightSource;

    public float maxFrequencyInSec = 10f;
    public float minFrequencyInSec = 0.1f;
    public float minOffTimeInSec = 0.1f;
    public float maxOffTimenSec = 1f;
    public float minIntensity = 0.5f;
    public float maxIntensity = 1.5f;
    public bool startSlow = true;
    public float fadeUpFactor = 0.25f;




    /// <summary>
    /// The emitter values set in the editor are captured here as the fade-up targets, because the
    /// emitters themselves are overwritten every frame while fading.
    /// </summary>
    float innerMaxSize;
    float innerMinSize;
    float innerMaxEmission;
    float innerMinEmission;

    float outerMaxSize;
    float outerMinSize;
    float outerMaxEmission;
    float outerMinEmission;

    float smokeMaxSize;
    float smokeMinSize;
    float smokeMaxEmission;
    float smokeMinEmission;


    float spawnTime;
    private bool isOn;
    private float nextOff;
    private float nextOn;

	// Use this for initialization
	void Start () {
        innerMaxSize = innerCore.maxSize;
        innerMinSize = innerCore.minSize;
        innerMaxEmission = innerCore.maxEmission;
        innerMinEmission = innerCore.minEmission;

        outerMaxSize = outerCore.maxSize;
        outerMinSize = outerCore.minSize;
        outerMaxEmission = outerCore.maxEmission;
        outerMinEmission = outerCore.minEmission;

        smokeMaxSize = smoke.maxSize;
        smokeMinSize = smoke.minSize;
        smokeMaxEmission = smoke.maxEmission;
        smokeMinEmission = smoke.minEmission;
        
        // spawnTime is the zero point of the fade; every Lerp below uses the fraction (Time.time -
        // spawnTime) * fadeUpFactor.
        spawnTime = Time.time;
        isOn = true;
        lightSource.intensity = 0;
        nextOff = Time.time + UnityEngine.Random.Range(minFrequencyInSec, maxFrequencyInSec);
	}
	
	// Update is called once per frame
	void Update () {

        if(startSlow)
        {
            // Mathf.Lerp clamps its fraction to the range 0 to 1, so with fadeUpFactor 0.25 every
            // value reaches its full captured size 4 seconds after Start and is at half of it
            // after 2 seconds.
            lightSource.intensity = Mathf.Lerp(0, maxIntensity, (Time.time - spawnTime) * fadeUpFactor);

            innerCore.maxSize = Mathf.Lerp(0, innerMaxSize, (Time.time - spawnTime) * fadeUpFactor);
            innerCore.minSize = Mathf.Lerp(0, innerMinSize, (Time.time - spawnTime) * fadeUpFactor);

            outerCore.maxSize = Mathf.Lerp(0, outerMaxSize, (Time.time - spawnTime) * fadeUpFactor);
            outerCore.minSize = Mathf.Lerp(0, outerMinSize, (Time.time - spawnTime) * fadeUpFactor);

            smoke.maxSize = Mathf.Lerp(0, smokeMaxSize, (Time.time - spawnTime) * fadeUpFactor);
            smoke.minSize = Mathf.Lerp(0, smokeMinSize, (Time.time - spawnTime) * fadeUpFactor);

            innerCore.maxEmission = Mathf.Lerp(0, innerMaxEmission, (Time.time - spawnTime) * fadeUpFactor);
            innerCore.minEmission = Mathf.Lerp(0, innerMinEmission, (Time.time - spawnTime) * fadeUpFactor);

            outerCore.maxEmission = Mathf.Lerp(0, outerMaxEmission, (Time.time - spawnTime) * fadeUpFactor);
            outerCore.minEmission = Mathf.Lerp(0, outerMinEmission, (Time.time - spawnTime) * fadeUpFactor);

            smoke.maxEmission = Mathf.Lerp(0, smokeMaxEmission, (Time.time - spawnTime) * fadeUpFactor);
            smoke.minEmission = Mathf.Lerp(0, smokeMinEmission, (Time.time - spawnTime) * fadeUpFactor);
            
            // Ends the fade once the light reaches maxIntensity, and schedules the first off time
            // from this moment rather than from Start.
            if (lightSource.intensity >= maxIntensity)
            {
                startSlow = false;
                nextOff = Time.time + UnityEngine.Random.Range(minFrequencyInSec, maxFrequencyInSec);
            }
        }

        if (Time.time >= nextOff && isOn)
        {
            // While still fading, a due off time only jitters the intensity by up to plus or minus
            // fadeUpFactor instead of switching the light off. The Lerp on the next frame
            // overwrites that jitter, and the check above runs before it, so the jitter cannot end
            // the fade in this frame.
            if (startSlow)
            {
                lightSource.intensity += UnityEngine.Random.Range(-1f, 1f) * fadeUpFactor;
            }else
            {
                lightSource.intensity = 0;
                isOn = false;
                nextOn = Time.time + UnityEngine.Random.Range(minOffTimeInSec, maxOffTimenSec);
            }   
        }



        // nextOn is read only after an off phase has set it, since isOn starts true.
        if(Time.time >= nextOn && !isOn)
        {
            lightSource.intensity = UnityEngine.Random.Range(minIntensity, maxIntensity);
            isOn = true;
            nextOff = Time.time + UnityEngine.Random.Range(minFrequencyInSec, maxFrequencyInSec);
        }
	}
}
