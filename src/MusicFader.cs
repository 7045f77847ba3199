/*
 * Lowers the music volume by 0.002 each frame after FadeMusic is called, so full volume fades out
 * in about 500 frames.
 */
using UnityEngine;

public class MusicFader : MonoBehaviour {
	
	  bool fadeTimerBool;
	public AudioSource music;
	
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	public void FadeMusic()
	{
		fadeTimerBool = true;
	}
	
	void Update ()
	{
	
	
	if(fadeTimerBool)
	{
		
			if(music.volume > 0.0f)
			{ 	
			music.volume -= 0.002f;
			}
		
		
	}
}
}
