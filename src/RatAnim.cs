/*
 * Switches the rat's child animation between RunCycle, when the Speedometer reads above 1, and one
 * of two sniffing idles. A chosen idle is kept for timeToChooseNewIdle seconds. PlayDeath freezes
 * the rat on Death and ends further clip changes.
 */
using UnityEngine;

public class RatAnim : MonoBehaviour
{
	private Speedometer speed;
	public float timeToChooseNewIdle;
	private bool idleChosen;

	private bool isDead;
	
	private float lastIdleChosen;

	// Use this for initialization
	void Start ()
	{
		speed = GetComponent<Speedometer>();

		lastIdleChosen = Time.time;
		idleChosen = false;

		GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isDead)
		{
			return; // No Rat movement animation after death
		}

		if (speed.Speed > 1)
		{
			GetComponentInChildren<Animation>().CrossFade("RunCycle");
			idleChosen = false;
		}
		else
		{
			if (Time.time - lastIdleChosen > timeToChooseNewIdle) 
			{
				idleChosen = false;
			}

			if (idleChosen) 
			{
				return;
			}

			// The floor of a draw from 1.0 to 2.99 gives 1 for draws under 2, about 50.3% of the
			// range, and 2 otherwise. A CrossFade that throws is ignored and leaves idleChosen
			// false, so it retries on the next frame.
			if (Mathf.Floor(Random.Range(1.0f, 2.99f)) == 1)
			{
				try {
					GetComponentInChildren<Animation>().CrossFade("IdleSniffing");
					idleChosen = true;
					lastIdleChosen = Time.time;
				}
				catch {}

			}
			else
			{
				try{
					GetComponentInChildren<Animation>().CrossFade("IdleSniffingLow");
	                idleChosen = true;
	                lastIdleChosen = Time.time;
				}
				catch {}
			}
		}
	}
	
	public void PlayDeath ()
	{
		isDead = true; //No Steering And no random movement animation
		
		GetComponentInChildren<Animation>().wrapMode = WrapMode.ClampForever;
		GetComponentInChildren<Animation>()["Death"].wrapMode = WrapMode.ClampForever;
		
		GetComponentInChildren<Animation>().CrossFade("Death");
	}
}
