/*
 * Loops a sound while the object moves. Each frame the volume rises by fadeSpeedUp up to
 * maxVolume, and it falls by fadeSpeedDown once the object stops or SetLidOff marks the lid as
 * off.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class BoxSound : MonoBehaviour {

	public AudioSource currentSound;
	
	bool isMoving = false;
	
	Vector3 curPos;
	Vector3 lastPos;
	Vector3 oldPos;
	
	float timer = 0.290f;
	public float fadeSpeedUp = 0.001f;
	public float fadeSpeedDown = 0.005f;
	
	public float maxVolume;
	
	bool lidOff;
	
	// Use this for initialization
	void Start () {
		
		isMoving = false;
		
		lastPos = this.transform.position;
		oldPos = this.transform.position;
		
		currentSound.volume = 0.0f;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		curPos = this.transform.position;
		
		timer = timer - Time.deltaTime;
		if (timer < 0) {
			oldPos = curPos;
			timer = 0.290f;
		}
		
		// The object counts as moving when its position differs from the average of last frame's
		// position and a sample refreshed every 0.29 s. A still object has all three equal, so it
		// counts as stopped.
		if (curPos != (lastPos+oldPos)/2 && (! lidOff)){
			isMoving = true;	
			
			if (! currentSound.isPlaying) {
				currentSound.Play();
			}
			
			currentSound.loop = true;
		}
		else if (lidOff || curPos == (lastPos+oldPos)/2)
		{
			isMoving = false;
			currentSound.loop = false;
		}
		
		lastPos = curPos;
		
        if (isMoving && currentSound.volume < maxVolume)
            currentSound.volume += fadeSpeedUp;

        if (!isMoving || lidOff) 
		{
            if (currentSound.volume > 0.0f)
                currentSound.volume -= fadeSpeedDown;

        }
		
	}
	
	public void SetLidOff(bool newState)
	{
		lidOff =  newState;
	}
}
