/*
 * Sequences a cutscene. It waits for the Movie object's texture to end or for Space or Escape,
 * fades out through FadeScene, then either fades in the afterplay object for showAfterPlayTime or
 * loads nextScene. The OnFadedOut and OnFadedIn messages carry the sequence on, and the state
 * field lets OnFadedOut act only on the fade that ended the movie.
 */
using UnityEngine;
using System.Collections;

public class CutsceneManager : MonoBehaviour {
	
	public string nextScene;
	public GameObject showAfterPlay;
	public float showAfterPlayTime;
	public bool hasAfterPlay = true, hasMovie = true, autoFadeOut;
	public float autoFadeOutDelay = 1f;
	
	enum State { 
		MOVIE, MOVIE_FADING_OUT, AFTERPLAY_FADING_IN, AFTERPLAY_FADING_OUT
	}
	
	private MovieTexture movieTex;
	private Movie movieScript;
	
	private State state;
	
	void Start(){
		if(hasMovie){
			movieScript = GameObject.Find("Movie").GetComponent<Movie>();
			movieTex = (MovieTexture) movieScript.GetComponent<GUITexture>().texture;
		}else if(hasAfterPlay){
			StartCoroutine(AfterPlay());	
		}
	}
	
	void Update() {
		if(hasMovie && state == State.MOVIE){
			// A key press counts only while the texture is playing, so pressing during a start
			// delay does nothing.
			bool interruptedByKeyboard = movieTex.isPlaying && (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown (KeyCode.Escape));
			
			// isDelaying keeps a movie that has not started yet from looking finished.
			if((!movieTex.isPlaying && !movieScript.isDelaying) || interruptedByKeyboard){
				state = State.MOVIE_FADING_OUT;
				GetComponent<FadeScene>().FadeOut();
			}
		}
	}
	
	void OnFadedOut(){
		
		if(state == State.MOVIE_FADING_OUT){
			// start fading in afterplay
			if(hasAfterPlay){
				// Hides the movie object before the afterplay content fades in.
				GameObject.Find("Movie").active = false;
				StartCoroutine(AfterPlay());
			}else{
				GetComponent<FadeScene>().FadeOut(nextScene);
			}		
		}		
	}
	
	void OnFadedIn(){
		if(autoFadeOut){
			StartCoroutine(AutoFadeOut());	
		}
	}
	
	IEnumerator AutoFadeOut(){
		yield return new WaitForSeconds(autoFadeOutDelay);

		GetComponent<FadeScene>().FadeOut(nextScene);
	}
	
	IEnumerator AfterPlay(){
		
		// The GUIText's current text is used as a localization key under Cutscenes/ and is
		// replaced by the looked-up string.
		if (showAfterPlay.GetComponent<GUIText>() != null) 
			showAfterPlay.GetComponent<GUIText>().text = LocalizationManager.GetString("Cutscenes/" + showAfterPlay.GetComponent<GUIText>().text);
		
		state = State.AFTERPLAY_FADING_IN;
		
		showAfterPlay.SetActiveRecursively(true);
		GetComponent<FadeScene>().FadeIn();
		
		yield return new WaitForSeconds(showAfterPlayTime);
		
		state = State.AFTERPLAY_FADING_OUT;
		GetComponent<FadeScene>().FadeOut(nextScene);
	}
	
}
