/*
 * Sizes its GUITexture to the screen via AspectUtility and starts the audio and subtitles at once.
 * It plays the movie texture immediately or after delayTime, keeping isDelaying true in between so
 * a watcher does not take the unstarted movie as finished.
 */
using UnityEngine;
using System.Collections;

public class Movie : MonoBehaviour {

	public string nextScene;	
	public GameObject showAfterPlay;
	public float showAfterPlayTime;
	
	public float delayTime;	
	[HideInInspector]
	public bool isDelaying;
	
	private MovieTexture movieTex;
		
	void Start(){
		
		
		Rect r = new Rect();
		r.width = AspectUtility.screenWidth;
		r.height = AspectUtility.screenHeight;
		
		// Negative half-size offsets centre the inset on the GUITexture's position.
		r.x = -AspectUtility.screenWidth/2;
		r.y = -AspectUtility.screenHeight/2;
		
		guiTexture.pixelInset = r;
		movieTex = (MovieTexture) guiTexture.texture;
		
		if(delayTime == 0){
			Play();
			audio.Play();
			SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage("Cutscenes/" + audio.clip.name);
		}else{
			isDelaying = true;
			GetComponent<GUITexture>().enabled = false;
			
			audio.Play();
			SingletonMonoBehaviour<SubtitleManager>.Instance.PlayPassage("Cutscenes/" + audio.clip.name);
			
			StartCoroutine(PlayDelayed());
		}
	}
	
	void Play(){
		GetComponent<GUITexture>().enabled = true;
		movieTex.Play();
	}
	
	IEnumerator PlayDelayed(){
		yield return new WaitForSeconds(delayTime);
		
		Play();
		isDelaying = false;
	}
	
	
	void Update() {
	}
}
