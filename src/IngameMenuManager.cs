/*
 * Drives the pause menu, which has three screens tracked in state: the main item list, a controls
 * card and an options card. Menu items report clicks by name to OnMenuItem, which acts only while
 * the level is paused. The two Toggle methods swap which sibling is active and then refresh the
 * localized labels through OnLanguageChanged. OnShow must run before either toggle, since it looks
 * up the sibling objects they use. Update closes an open card on Space, Escape or Return, and
 * keeps the fullscreen label in step with the real screen mode.
 */
using UnityEngine;

public class IngameMenuManager : SingletonMonoBehaviour<IngameMenuManager> {
	private FadeScene fadeScene;
	private ToggleFullscreen fullscreenToggler;

	enum State {
		MAIN,CONTROLS,OPTIONS
	}

	/// <summary>
	/// Starts as MAIN, the first enum value.
	/// </summary>
	State state;

	private GameObject ingameMenuItemsGameObject;
	private GameObject controlsCardGameObject;
	private GameObject optionsCardGameObject;
	/// <summary>
	/// Lets Update notice fullscreen changes made outside the menu button and refresh the label
	/// once per change.
	/// </summary>
	private bool lastFullscreenState;

	private void Start() {
		fadeScene = LevelGameManager.Instance.GetComponentInChildren<FadeScene>();
		if(GameObject.FindGameObjectWithTag("MainCamera") != null) {
			fullscreenToggler = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ToggleFullscreen>();
		}
		// A late Register sends OnLanguageChanged at once; if OnShow has not yet set the sibling
		// references, the null checks there skip the work.
		LocalizationManager.Instance.Register(gameObject);
		lastFullscreenState = Screen.fullScreen;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
		{
			// On the MAIN screen these keys do nothing here.
			switch (state)
			{
				case State.CONTROLS:
					ToggleControlsCard(false);
					break;
				case State.OPTIONS:
					ToggleOptionsCard(false);
					break;
			}
		}
	
		if (Screen.fullScreen != lastFullscreenState)
		{
			lastFullscreenState = Screen.fullScreen;
			if (fullscreenToggler != null)
				fullscreenToggler.isFullScreen = Screen.fullScreen;
			SetFullscreenText();
		}
	}

	private void OnShow() {
		// The parent must have children named IngameMenuItems, ControlsCard and OptionsCard,
		// otherwise .gameObject is read from a null result.
		ingameMenuItemsGameObject = transform.parent.Find("IngameMenuItems").gameObject;
		controlsCardGameObject = transform.parent.Find("ControlsCard").gameObject;
		optionsCardGameObject = transform.parent.Find("OptionsCard").gameObject;
		Rect r = new Rect();
		r.width = AspectUtility.screenWidth;
		r.height = AspectUtility.screenHeight;
		// The inset is centred on the card's position and spans the whole screen: for 1280x720 it
		// is x -640, y -360, width 1280, height 720.
		r.x = -AspectUtility.screenWidth / 2;
		r.y = -AspectUtility.screenHeight / 2;
		controlsCardGameObject.guiTexture.pixelInset = r;

		var backButton = controlsCardGameObject.transform.Find("ControlsCardBack").gameObject.GetComponent<GUITexture>();
		var buttonRect = backButton.pixelInset;
		// Places the back button's far corner 50 px inside the card's (+w/2, +h/2) corner: for
		// width 1280 and a 100 px button, x = 640 - 100 - 50 = 490.
		buttonRect.x = (AspectUtility.screenWidth / 2) - (buttonRect.width) - 50;
		buttonRect.y = (AspectUtility.screenHeight / 2) - (buttonRect.height) - 50;
		backButton.guiTexture.pixelInset = buttonRect;

		// Hides both cards, shows the main list and leaves state at MAIN.
		ToggleControlsCard(false);
		ToggleOptionsCard(false);
	}

	/// <summary>
	/// One of these is assigned to the controls card each time ToggleControlsCard runs, chosen by
	/// the current language.
	/// </summary>
	public Texture controlsCardTexDa;
	public Texture controlsCardTexEn;

	private void OnLanguageChanged() {
		if (ingameMenuItemsGameObject != null) {
			ingameMenuItemsGameObject.transform.Find("Restart").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Restart");
			ingameMenuItemsGameObject.transform.Find("Options").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Options");
			ingameMenuItemsGameObject.transform.Find("Controls").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Controls");
			ingameMenuItemsGameObject.transform.Find("Return").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Return");
			ingameMenuItemsGameObject.transform.Find("ExitToMenu").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/ExitToMenu");
			
			SetFullscreenText();
		}
		// Option labels are refreshed only while the options card is showing. ToggleOptionsCard
		// sets state before calling here, so opening the card refreshes them.
		if (optionsCardGameObject != null && state == State.OPTIONS) {
			optionsCardGameObject.transform.Find("OptionsCardDone").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Done");
			optionsCardGameObject.transform.Find("Brightness").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Brightness");
			optionsCardGameObject.transform.Find("Sensitivity").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Sensitivity");
			optionsCardGameObject.transform.Find("Subtitles").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Subtitles");
		}
	}

	internal void OnMenuItem(string item) {
		// Clicks are ignored unless paused, so items still visible after unpausing have no effect.
		if(!LevelGameManager.Instance.Paused) return;
		if(item == "Restart") {
			fadeScene.fadeSpeed = 0.6f;
			// Restart reloads the current scene through a slower fade, after resetting the level
			// state to NORMAL and removing this level's stored establishing-shot flag.
			LevelGameManager.Instance.LevelCurrentState = LevelGameManager.LevelProgressionState.NORMAL;
			//Checkpoint reset
			DataStore.Instance.Remove(Application.loadedLevelName + "_PlayedEstablishingShot");
			fadeScene.FadeOut(Application.loadedLevelName);
			
			LevelGameManager.Instance.Paused = false;
		}
		if(item == "Controls") {
			ToggleControlsCard(true);
		}
		if(item == "ControlsCardBack") {
			ToggleControlsCard(false);
		}
		if(item == "Return") {
			LevelGameManager.Instance.Paused = false;
		}
		if(item == "ExitToMenu") {
			fadeScene.fadeSpeed = 0.6f;
			fadeScene.FadeOut("MainMenu");
			LevelGameManager.Instance.Paused = false;
		}
		if(item == "Fullscreen") {
			// Toggle flips the mode; the label is then rewritten from isFullScreen.
			fullscreenToggler.Toggle();
			SetFullscreenText();
		}
		if(item == "Options") {
			ToggleOptionsCard(true);
		}
		if(item == "OptionsCardDone") {
			ToggleOptionsCard(false);
		}
		if (item == "SubtitlesOnOff") {
			SubtitleManager.Instance.subtitlesEnabled = !SubtitleManager.Instance.subtitlesEnabled;
			// Reopening the card rewrites the On/Off label from the new subtitle setting.
			ToggleOptionsCard(true);
		}
	}

	private void OnGUI() {
	}
	
	void SetFullscreenText () {
		// Without the toggler or the main item list, the label is left as it is.
		if (fullscreenToggler == null || ingameMenuItemsGameObject == null)
			return;
		
		if (fullscreenToggler.isFullScreen) {
			ingameMenuItemsGameObject.transform.Find("Fullscreen").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/ExitFullscreen");
		} else {
			ingameMenuItemsGameObject.transform.Find("Fullscreen").GetComponent<GUIText>().text = LocalizationManager.GetString("MenuItems/Fullscreen");
		}	
	}
	
	void ToggleControlsCard(bool v) {
		// State is set first because OnLanguageChanged, called below, checks it.
		state = v?State.CONTROLS:State.MAIN;
		controlsCardGameObject.SetActiveRecursively(v);
		ingameMenuItemsGameObject.SetActiveRecursively(!v);
		OnLanguageChanged();
		
		if(LocalizationManager.Instance.Language == LocalizationManager.LanguageName.DANISH) {
			controlsCardGameObject.guiTexture.texture = controlsCardTexDa;
		} else {
			controlsCardGameObject.guiTexture.texture = controlsCardTexEn;
		}
	}
	
	void ToggleOptionsCard(bool v) {
		state = v?State.OPTIONS:State.MAIN;
		optionsCardGameObject.SetActiveRecursively(v);
		ingameMenuItemsGameObject.SetActiveRecursively(!v);
		OnLanguageChanged();
		
		if (v)
		{
			// Sliders are loaded with the current values; the sensitivity slider keeps its old
			// value when there is no camera.
			optionsCardGameObject.transform.Find("BrightnessKnob").GetComponent<MoveSlider>().currentValue = LevelGameManager.Instance.AmbientLevel;
			optionsCardGameObject.transform.Find("SubtitlesOnOff").GetComponent<GUIText>().text = SubtitleManager.Instance.subtitlesEnabled ? LocalizationManager.GetString("MenuItems/On") : LocalizationManager.GetString("MenuItems/Off");
			if (LevelGameManager.Instance.Camera != null)
				optionsCardGameObject.transform.Find("SensitivityKnob").GetComponent<MoveSlider>().currentValue =LevelGameManager.Instance.Camera.SensitivityAdjustment;
		}
	}

	void OnBrightnessSliderChange (float value)
	{
		LevelGameManager.Instance.AmbientLevel = value;
		// The value is applied and also stored under "AmbientLevel".
		DataStore.Instance["AmbientLevel"] = value;
	}
	
	void OnSensitivitySliderChange (float value)
	{
		// With no camera the value is neither applied nor stored.
		if (LevelGameManager.Instance.Camera == null)
			return;
		LevelGameManager.Instance.Camera.SensitivityAdjustment = value;
		DataStore.Instance["Sensitivity"] = value;
	}
}
