/*
 * Draws a full-screen black texture whose alpha Update moves toward 0 (FadeIn) or toward 1
 * (FadeOut) at fadeSpeed per second. OnGUI draws it only while alpha is above zero. With fadeSpeed
 * at 0.1, a full fade takes ten seconds.
 */
using UnityEngine;

public class SimpleFader : MonoBehaviour {
	
	public Texture blackTexture;
	
	public float fadeSpeed = 0.1f;
	public bool autoStart = true;
	
	private float alphaFadeValue;
	private float fadeDelta;
	private bool isFading = false;
	
	private string nextScene;
	
	// Use this for initialization
	void Start (){
		if(autoStart)
			FadeIn();
	}
	
	// Update is called once per frame
	void Update (){
		
		if(isFading)
		{
			alphaFadeValue += Time.deltaTime * fadeDelta;
			
			if(fadeDelta < 0 && alphaFadeValue <= 0)
				isFading = false;
			
			if(fadeDelta > 0 && alphaFadeValue >= 1)
				isFading = false;
			
		}
	}
	
	public void FadeIn() 
	{
		// The fade restarts from fully black only when no fade is running, so reversing mid-fade
		// continues from the current alpha.
		if(!isFading)
			alphaFadeValue = 1;
		
		fadeDelta = -1 * fadeSpeed;
		isFading = true;
	}
	
	public void FadeOut()
	{
		if(!isFading)
			alphaFadeValue = 0;
		
		fadeDelta = fadeSpeed;
		isFading = true;
	}
	
	public void FadeOut(string sceneOnFaded)
	{
		FadeOut();
	}
	
	void OnGUI()
	{
		if(alphaFadeValue > 0)
		{
			
			GUI.color = new Color(0, 0, 0, alphaFadeValue);
			
			GUI.DrawTexture(new Rect(0, 0, AspectUtility.screenWidth, AspectUtility.screenHeight), blackTexture);
		}
	}
}
