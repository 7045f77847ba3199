using UnityEngine;

/// <summary>
/// Fades a full-screen black texture in and out, notifies the player and managers at each stage,
/// and can load a scene once fully black.
/// </summary>
public class FadeScene : MonoBehaviour {
	
	/// fading texture and values
	public float fadeSpeed = 0.1f;
	public Texture blackTexture;
	private float alphaFadeValue;
	private float fadeDelta;
	private bool isFading = false;
	private string nextScene;
	private bool showingLoadingProgress = false;
	public bool autoStart = true;
	

	void Start() {
		if (autoStart) FadeIn();
	}

	void Update() {
		
		// if we're fading, modify alpha...
		if (isFading) {
			// fadeDelta is negative when fading in and positive when fading out, so alpha moves
			// toward 0 or 1. At fadeSpeed 0.1 a full fade takes about ten seconds.
			alphaFadeValue += Time.deltaTime * fadeDelta;
			
			// fade in...
			if (fadeDelta < 0 && alphaFadeValue <= 0) {
				Notify("OnFadedIn");
				isFading = false;
			}
			
			// fade out...
			if (fadeDelta > 0 && alphaFadeValue >= 1) {
				Notify("OnFadedOut");
				// A fade-in that a receiver of the notice starts keeps running.
				if (fadeDelta > 0) isFading = false;

				// load next level, if asked fo...
				if (nextScene != null) {
					if (Application.CanStreamedLevelBeLoaded(nextScene)) {
						Application.LoadLevel(nextScene);	
					} else {
						// If the scene is not yet streamed, OnGUI keeps checking and draws the
						// percentage until it can load.
						showingLoadingProgress = true;
					}
				} // else, nextScene is null, so don't load anything
			}			
		}
	}
	
	
	/// FadeIn: Fade from black...
	public void FadeIn() {
		
		// Starting a new fade resets alpha, but reversing a fade mid-way continues from the
		// current alpha so there is no jump.
		if (!isFading) {
			alphaFadeValue = 1;
		} // else, continue from same alpha value
		
		fadeDelta = -1*fadeSpeed;
		isFading = true;
		Notify("OnFadingIn");
	}


	/// FadeOut: Fade to black...
	public void FadeOut() {
		
		if (!isFading) {
			alphaFadeValue = 0;
		} // else, continue from same alpha value
		// A plain fade out clears any pending scene; the overload below sets it again after this
		// call.
		nextScene = null;
		fadeDelta = fadeSpeed;
		isFading = true;
		
		Notify("OnFadingOut");
	}	
	
	/// FadeOut: Fade to black and load scene...
	public void FadeOut(string sceneOnFaded) {
		FadeOut();
		nextScene = sceneOnFaded;
	}

	
	/// Notify player and manager...
	public void Notify(string msg) {

		// Both lookups run on every notify; missing receivers are ignored because of
		// DontRequireReceiver.
		GameObject player = GameObject.Find("Player");
		if (player != null) {
			player.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		}
		GameObject[] managers = GameObject.FindGameObjectsWithTag("Manager");
		foreach(GameObject manager in managers) {
			manager.SendMessage(msg, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// GUI: Fading texture and loading scene progress...
	void OnGUI() {
	
		// draw fading texture...
		if (alphaFadeValue > 0) {
			// Alpha can overshoot past 1 or below 0 by one frame's step; the GUI color is given
			// the value unclamped.
			GUI.color = new Color(0f, 0f, 0f, alphaFadeValue);
			GUI.DrawTexture(new Rect(0, 0, AspectUtility.screenWidth, AspectUtility.screenHeight), blackTexture);
		}	
		
		// currently loading level...
		if (showingLoadingProgress) {
			if (Application.CanStreamedLevelBeLoaded(nextScene)) {
				Application.LoadLevel(nextScene);	
			} else {
				
				// draw loading progess...
				GUIStyle myStyle= GUI.skin.GetStyle("Label");
				// This changes the shared skin's Label style, so every other label drawn with that
				// style is centred as well.
				myStyle.alignment = TextAnchor.MiddleCenter;
				GUIContent text = new GUIContent(Mathf.Round(Application.GetStreamProgressForLevel(nextScene)*100.0f).ToString() + "%");
				Vector2 size = myStyle.CalcSize(text);
				Rect pos = new Rect(AspectUtility.screenWidth/2f - size.x/2, AspectUtility.screenHeight/2f - size.y/2, size.x, size.y);
				GUI.Label(pos, text, myStyle);
			}
		}
	}
}
