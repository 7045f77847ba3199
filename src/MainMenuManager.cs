/*
 * Runs the main menu as a singleton, choosing an action by the name of the clicked item. Play
 * clears the level data store and fades out both the scene and the music; OnFadedOut then loads
 * the stored scene, or hands over to OnGUI, which shows streaming progress until the scene can
 * load. Controls swaps the menu for a card in the current language. Update closes the card on key
 * presses and keeps the fullscreen label in step with the screen.
 */
using UnityEngine;

public class MainMenuManager : SingletonMonoBehaviour<MainMenuManager>
{
	
	
	public string FirstLevelScene;
	public string CreditsScene;
	public string ControlsScene;
	
	private FadeScene fadeScene;
	private ToggleFullscreen fullscreenToggler;
	private bool showingControls;
	private string nextScene;
	private bool showingLoadingProgress;

	public GameObject menuItemsGO;
	public GameObject controlsCardGO;
	public Material controlsCardMatDa;
	public Material controlsCardMatEn;

	GameObject cam;
	bool lastFullscreenState;

	// Use this for initialization
	void Start ()
	{
		fadeScene = GetComponent<FadeScene> ();
		fullscreenToggler = GetComponent<ToggleFullscreen> ();
		// Registration lets OnLanguageChanged relabel the menu items by their object names.
		SingletonMonoBehaviour<LocalizationManager>.Instance.Register (gameObject);
		
		cam = GameObject.Find ("Camera");
		ToggleControlsCard (false);
		Screen.lockCursor = false;
		lastFullscreenState = Screen.fullScreen;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (showingControls) {
			if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Return)) {
				ToggleControlsCard (false);
			}
		}
		// Catches fullscreen changes made other than through the menu item, so the toggler and
		// label stay in step.
		if (Screen.fullScreen != lastFullscreenState) {
			lastFullscreenState = Screen.fullScreen;
			fullscreenToggler.isFullScreen = Screen.fullScreen;	
			SetFullscreenText ();
		}
	}
	
	void OnLanguageChanged ()
	{
		GameObject.Find ("Play").GetComponent<TextMesh> ().text = LocalizationManager.GetString ("MenuItems/Play");
		GameObject.Find ("Controls").GetComponent<TextMesh> ().text = LocalizationManager.GetString ("MenuItems/Controls");
		GameObject.Find ("Credits").GetComponent<TextMesh> ().text = LocalizationManager.GetString ("MenuItems/Credits");
		SetFullscreenText ();
	}
	
	void SetFullscreenText ()
	{
		if (fullscreenToggler.isFullScreen)
			GameObject.Find ("Fullscreen").GetComponent<TextMesh> ().text = LocalizationManager.GetString ("MenuItems/ExitFullscreen");
		else
			GameObject.Find ("Fullscreen").GetComponent<TextMesh> ().text = LocalizationManager.GetString ("MenuItems/Fullscreen");
	}
	
	internal void OnMenuItem (string item)
	{
		if (item == "Play") {
			LevelGameManager.ClearDataStore();
			// Stored so that OnFadedOut knows which scene to load; Credits passes its scene
			// straight to FadeOut instead.
			nextScene = SingletonMonoBehaviour<MainMenuManager>.Instance.FirstLevelScene;
			fadeScene.FadeOut ();
			cam.GetComponent<MenuMusic> ().FadeMusic ();
		}
		if (item == "Controls") {
			ToggleControlsCard (true);
		}
		if (item == "Credits") {
			fadeScene.FadeOut (SingletonMonoBehaviour<MainMenuManager>.Instance.CreditsScene);
		}
		if (item == "Fullscreen") {
			fullscreenToggler.Toggle ();
			SetFullscreenText ();
		}
		if (item == "ControlsCardBack") {
			ToggleControlsCard (false);
		}
	}

	void ToggleControlsCard (bool v)
	{
		showingControls = v;
		// The card and the menu items are always shown one at a time.
		controlsCardGO.SetActiveRecursively (v);
		
		menuItemsGO.SetActiveRecursively (!v);
		
		if (v) {
			if (SingletonMonoBehaviour<LocalizationManager>.Instance.Language == LocalizationManager.LanguageName.DANISH) {
				this.controlsCardGO.GetComponent<MeshRenderer>().material = this.controlsCardMatDa;
			} else {
				this.controlsCardGO.GetComponent<MeshRenderer>().material = this.controlsCardMatEn;	
			}
		}
	}
	
	void OnFadedOut ()
	{
		// When the scene has not streamed in yet, OnGUI takes over and loads it once it becomes
		// available.
		if (Application.CanStreamedLevelBeLoaded (nextScene)) {
			Application.LoadLevel (nextScene);
		} else
			showingLoadingProgress = true;
	}
	
	void OnGUI ()
	{
		if (showingLoadingProgress) {
			if (Application.CanStreamedLevelBeLoaded (nextScene))
				Application.LoadLevel (nextScene);
			else {
				// Progress is shown as a whole percentage; a stream progress of 0.437 shows as
				// 44%.
				float progress = Mathf.Round (Application.GetStreamProgressForLevel (nextScene) * 100);
				GUIStyle s = GUI.skin.GetStyle ("Label");
				s.alignment = TextAnchor.MiddleCenter;
				GUIContent c = new GUIContent (progress.ToString () + "%");
				Vector2 size = s.CalcSize (c);
				Rect r = new Rect (AspectUtility.screenWidth / 2 - size.x / 2, AspectUtility.screenHeight / 2 - size.y / 2, size.x, size.y);
				GUI.Label (r, c, s);
			}
		}
	}
}
