/*
 * Fires lightning about every minTime seconds. Update calls Strike, which switches the light on,
 * plays thunder with a random pitch and volume, and starts a coroutine that turns the light off
 * after 0.1 seconds. numberOfStrikes, set in Update to 1 or 2, decides whether DoubleLightning
 * adds a second flash half a second later.
 */
using UnityEngine;
using System.Collections;

public class LightningScript :MonoBehaviour{

    Light light;
    int numberOfStrikes = 0;
    public AudioSource thunder;
    float lastTime = 5;
    public float minTime = 15;

	// Use this for initialization
	void Start ()
    {
       light = gameObject.GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if ((Time.time - lastTime) > minTime)
        {
            lastTime = Time.time;
            
			numberOfStrikes = Random.Range(1,3);
            Strike();
        }

       
	}

    void Strike()
    {

        light.enabled = true;
        thunder.pitch = Random.Range(.9f,1.29f);
		thunder.volume = Random.Range(.58f,1.0f);
        if(!thunder.isPlaying)
            thunder.Play();

		StartCoroutine("WaitDisableLightning");
    }

    IEnumerator WaitDisableLightning()
    {
        yield return new WaitForSeconds(0.1f);

        light.enabled = false;
        StartCoroutine("DoubleLightning");
        // lastTime is reset after each flash, so the minTime wait counts from the end of the last
        // flash, not from the first strike.
        lastTime = Time.time;
    }

    IEnumerator DoubleLightning()
    {
        if(numberOfStrikes > 1)
        {
            yield return new WaitForSeconds(0.5f);

            Strike();

            // Set to 1 so the second strike's own DoubleLightning call, which runs 0.1 seconds
            // later, does not chain a third flash.
            numberOfStrikes = 1;
            lastTime = Time.time;
        }
    }
}
