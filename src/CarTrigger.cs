/*
 * Once the Player enters the trigger, the car glides each frame toward a spot 500 units down x
 * from where it stood at Awake, and carSound plays once.
 */
using UnityEngine;

public class CarTrigger : MonoBehaviour 
{
	public GameObject car;
	
	bool movingCar = false;
	Vector3 endPos;
	
	public AudioSource carSound;
	bool playedSound;
	
	void Awake()
	{
		endPos = car.transform.position;
		endPos.x -= 500;
	
	}
	
	void Update()
	{
		if(movingCar == true)
		{
			if(!carSound.isPlaying)
			{
				if(!playedSound)
				{
					carSound.Play();
				}
				
				// Setting playedSound on the first silent frame means the sound never restarts
				// after it ends.
				playedSound = true;
			}
			
			// With t = Time.deltaTime*10 the car covers that fraction of the remaining gap each
			// frame, so it slows as it nears endPos.
			car.transform.position = Vector3.Lerp(car.transform.position, endPos, Time.deltaTime * 10);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			movingCar = true;
		}
	}
}
