/*
 * Builds the splash, main menu and first level in code and registers each builder with Host under
 * a scene name. Small helpers create a named object and attach a component, box collider, audio
 * source or fader, and each scene method chains them. Level1a is the largest. It lays out the
 * ground, builds the dog through Dog and points FollowCamera at it. It then places the food, whose
 * transform LevelServices passes to the scent trail manager, and wires the game manager to the
 * store that LevelServices returns and to the menu tree from IngameMenu.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Plain scene builders standing in for the scene files of the game's opening path: the splash,
/// the main menu and the first level. Clips, textures and sounds are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Each name must equal the string that other scenes pass on: the splash's nextScene is
	/// MainMenu and the menu's FirstLevelScene is Level1a.
	/// </summary>
	public static void RegisterAll() {
		Host.Register("Splash", Splash);
		Host.Register("MainMenu", MainMenu);
		Host.Register("Level1a", Level1a);
	}

	/// <summary>
	/// The parent is set before localPosition, so position counts from the parent when one is given
	/// and is a world position otherwise.
	/// </summary>
	public static GameObject Obj(string name, Vector3 position, Transform parent = null) {
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = position;
		return go;
	}

	static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger) {
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Clip names are the name plus an index: Clips("MenuMouse", 2, 0.2f) gives MenuMouse0 and
	/// MenuMouse1, both of length 0.2.
	/// </summary>
	static AudioClip[] Clips(string name, int count, float length) {
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Host.Clip(name + i, length);
		return clips;
	}

	static AudioSource Source(GameObject go, AudioClip clip) {
		var source = go.AddComponent<AudioSource>();
		source.clip = clip;
		return source;
	}

	static FadeScene Fader(GameObject go, float speed) {
		var fade = go.AddComponent<FadeScene>();
		fade.fadeSpeed = speed;
		fade.blackTexture = Host.Texture("Black", 1, 1);
		return fade;
	}

	/// <summary>
	/// The MainCamera tag is what Unity's Camera.main searches for, and the AudioListener rides on
	/// the same object.
	/// </summary>
	static Camera MainCamera(string name) {
		var cam = Obj(name, Vector3.zero);
		cam.tag = "MainCamera";
		Add<AudioListener>(cam);
		return Add<Camera>(cam);
	}

	public static LocalizationManager Localization() {
		var lm = Add<LocalizationManager>(new GameObject("LocalizationManager"));
		lm.languageFiles = new[] { Language("English"), Language("Danish") };
		return lm;
	}

	static TextAsset Language(string name) {
		// Reads name.xml from the Data/Languages folder under the program's base directory;
		// File.ReadAllText throws when the file is absent, so a missing language file throws out
		// of whichever builder called Localization.
		return Host.Text(name, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Languages", name + ".xml")));
	}

	public static DataStore Store() { return Add<DataStore>(new GameObject("DataStore")); }

	public static void Splash() {
		MainCamera("Camera");
		var manager = Obj("SplashManager", Vector3.zero);
		manager.tag = "Manager";
		Fader(manager, 2f);
		var splash = Add<SplashManager>(manager);
		splash.nextScene = "MainMenu";
		splash.waitTime = 1f;
	}

	public static void MainMenu() {
		Store();
		Localization();
		var cam = MainCamera("Camera");
		var music = Add<MenuMusic>(cam.gameObject);
		music.musicMasterVolume = 1f;
		// The intro's source sits on the camera itself and the other two on child objects; the
		// clip lengths work out to 352800 / 44100 + 0.5 = 8.5, 8.5 again, and 1323000 / 44100 +
		// 0.5 = 30.5.
		music.musicPieces = new[] {
			Source(cam.gameObject, Host.Clip("MenuIntro", 352800 / 44100f + 0.5f)),
			Source(Obj("Groove", Vector3.zero, cam.transform), Host.Clip("MenuGroove", 352800 / 44100f + 0.5f)),
			Source(Obj("Theme", Vector3.zero, cam.transform), Host.Clip("MenuTheme", 1323000 / 44100f + 0.5f))
		};

		var managerGo = Obj("MainMenuManager", Vector3.zero);
		managerGo.tag = "Manager";
		Fader(managerGo, 1f);
		Add<ToggleFullscreen>(managerGo);
		var manager = Add<MainMenuManager>(managerGo);
		manager.FirstLevelScene = "Level1a";
		manager.CreditsScene = "Credits";
		manager.menuItemsGO = Obj("MenuItems", Vector3.zero);
		var sounds = Clips("MenuMouse", 2, 0.2f);
		string[] items = { "Play", "Controls", "Credits", "Fullscreen" };
		// Items stack downward under MenuItems at y = 0, -1, -2 and -3, and all of them share the
		// one sounds array.
		for (int i = 0; i < items.Length; i++) MenuItem(items[i], new Vector3(0f, -i, 0f), manager.menuItemsGO.transform, sounds);
		manager.controlsCardGO = Obj("ControlsCard", Vector3.zero);
		Add<MeshRenderer>(manager.controlsCardGO);
		MenuItem("ControlsCardBack", Vector3.down, manager.controlsCardGO.transform, sounds);
		manager.controlsCardMatDa = new Material(Shader.Find("ControlsDanish"));
		manager.controlsCardMatEn = new Material(Shader.Find("ControlsEnglish"));
		foreach (var language in new[] { "Danish", "English" }) {
			var select = Obj(language, new Vector3(3f, 0f, 0f));
			Box(select, Vector3.one, false);
			Add<LanguageSelect>(select);
		}
	}

	static void MenuItem(string name, Vector3 position, Transform parent, AudioClip[] sounds) {
		var go = Obj(name, position, parent);
		Add<TextMesh>(go);
		Box(go, Vector3.one, false);
		var item = Add<MainMenuItem>(go);
		item.mouseSounds = sounds;
		item.mouseSound = Source(go, null);
		item.mouseMasterVolume = 1f;
	}

	/// <summary>The dog as the scripts need it, standing with its feet at position.</summary>
	public static GameObject Dog(Vector3 position) {
		var dog = Obj("Player", position);
		dog.tag = "Player";
		dog.layer = LayerMask.NameToLayer("Player");
		var controller = Add<CharacterController>(dog);
		// Height 40 with center 20 makes the capsule span y = 0 to 40 above the object's origin,
		// which is why position is where the feet are; radius 15 sets its width.
		controller.radius = 15f;
		controller.height = 40f;
		controller.center = new Vector3(0f, 20f, 0f);
		var animation = Add<Animation>(dog);
		foreach (var clip in new[] { "IdleIdle", "IdleSit", "BarkIdle", "BarkAdditional", "Walk", "Trot", "Jerk", "Run",
			"JumpAnticipation", "JumpAir", "JumpLand", "RunningJump", "Pull", "Push", "Dig", "Eat", "SniffIdle", "SniffFromIdle",
			"SniffWalk", "SniffTrot", "BoxInteraction", "Roll", "IdleInWind", "WalkInWind", "WalkInWindLeft", "WalkInWindBehind",
			"UselessJump", "Smack", "Tumble" })
			animation.AddClip(Host.AnimClip(clip, 1f), clip);
		Obj("HeadSensor", new Vector3(0f, 30f, 15f), dog.transform);
		var head = Add<HeadLookController>(dog);
		Add<ThirdPersonController>(dog);
		var actions = Add<Actions>(dog);
		actions.aclips = Clips("DogSound", 13, 0.5f);
		actions.aclip = dog.GetComponent<AudioSource>();
		actions.maxTimeShortClick = 0.3f;
		actions.barkMasterVolume = 1f;
		Add<CharAnim>(dog);
		Add<AlignToBox>(dog);
		// The look manager lives on a child named LookPosition and is handed the
		// HeadLookController added above.
		Add<LookAtManager>(Obj("LookPosition", Vector3.zero, dog.transform)).headLook = head;
		return dog;
	}

	/// <summary>The third-person camera following target.</summary>
	public static ThirdPersonCameraController FollowCamera(GameObject target) {
		var cam = MainCamera("ThirdPersonCamera");
		Add<ToggleFullscreen>(cam.gameObject);
		var follow = Add<ThirdPersonCameraController>(cam.gameObject);
		follow.target = target;
		return follow;
	}

	/// <summary>The level's manager objects that the dog's scripts look up.</summary>
	public static GameObject LevelServices(Transform[] scentTargets) {
		// The store comes from Host.Prefab with a DataStore added, and it is returned so the
		// level's game manager can hold it.
		var store = Host.Prefab("DataStore");
		Add<DataStore>(store);
		Localization();
		var scent = Add<ScentTrailManager>(new GameObject("ScentTrailManager"));
		// The scent trail manager's targets are exactly the transforms passed in; Level1a passes
		// the food alone.
		scent.targets.AddRange(scentTargets);
		scent.trailPrefab = Host.Prefab("ScentTrail");
		Add<TutorialManager>(new GameObject("TutorialManager"));
		Add<NarrationManager>(new GameObject("NarrationManager"));
		var subtitles = Add<SubtitleManager>(new GameObject("SubtitleManager"));
		subtitles.backdrop = Host.Texture("SubtitleBackdrop", 800, 100);
		return store;
	}

	public static void Level1a() {
		var ground = Obj("Ground", new Vector3(0f, -5f, 0f));
		// A 4000 by 10 by 4000 box centred at y = -5 has its top face at y = 0, where the dog is
		// placed.
		Box(ground, new Vector3(4000f, 10f, 4000f), false);
		var dog = Dog(Vector3.zero);
		FollowCamera(dog);

		var food = Obj("ChickenLeg", new Vector3(0f, 0f, 300f));
		// The food is a trigger 60 units on a side, 300 forward of the dog's start.
		Box(food, new Vector3(60f, 60f, 60f), true);
		Add<Food>(food);
		var store = LevelServices(new[] { food.transform });

		var managerGo = Obj("GameManager", Vector3.zero);
		managerGo.tag = "Manager";
		Fader(managerGo, 1f);
		var manager = Add<Level1GameManager>(managerGo);
		manager.DataStoreGO = store;
		// The door and the light 100 above it sit at z = -600, behind the start, and the light
		// starts switched off.
		manager.endDoor = Obj("EndDoor", new Vector3(0f, 0f, -600f));
		Add<HingeJoint>(manager.endDoor);
		manager.endLight = Add<Light>(Obj("EndLight", new Vector3(0f, 100f, -600f)));
		manager.endLight.enabled = false;
		manager.doorSounds = Clips("Door", 2, 1f);
		manager.doorSound = Source(managerGo, null);
		manager.doorMasterVolume = 1f;
		manager.ingameMenuGameObject = IngameMenu();

		// The exit trigger at z = -650 lies just past the door and names Level1b as its next
		// scene.
		var exit = Obj("ChangeSceneTrigger", new Vector3(0f, 0f, -650f));
		Box(exit, new Vector3(100f, 100f, 20f), true);
		Add<ChangeSceneTrigger>(exit).nextScene = "Level1b";
		var music = Obj("Music", Vector3.zero);
		Add<MusicFader>(music).music = Source(music, Host.Clip("Level1aMusic", 120f));
	}

	/// <summary>The in-game menu: its manager beside the items and the two cards.</summary>
	public static GameObject IngameMenu() {
		var root = Obj("IngameMenu", Vector3.zero);
		Add<IngameMenuManager>(Obj("IngameMenuManager", Vector3.zero, root.transform));
		var items = Obj("IngameMenuItems", Vector3.zero, root.transform);
		// Every main item is clickable and all of them sit at the same local position under
		// IngameMenuItems.
		foreach (var name in new[] { "Restart", "Options", "Controls", "Return", "ExitToMenu", "Fullscreen" }) MenuLabel(name, items.transform, true);
		var controls = Obj("ControlsCard", Vector3.zero, root.transform);
		Add<GUITexture>(controls);
		// The back button carries both the GUIText from MenuLabel and a GUITexture with a 100 by
		// 40 pixel inset.
		Add<GUITexture>(MenuLabel("ControlsCardBack", controls.transform, true).gameObject).pixelInset = new Rect(0f, 0f, 100f, 40f);
		var options = Obj("OptionsCard", Vector3.zero, root.transform);
		foreach (var name in new[] { "OptionsCardDone", "SubtitlesOnOff" }) MenuLabel(name, options.transform, true);
		// These three labels get no IngameMenuItem, so they carry only their GUIText.
		foreach (var name in new[] { "Brightness", "Sensitivity", "Subtitles" }) MenuLabel(name, options.transform, false);
		foreach (var name in new[] { "BrightnessKnob", "SensitivityKnob" }) {
			var knob = Obj(name, new Vector3(0.5f, 0.5f, 0f), options.transform);
			Add<GUITexture>(knob).pixelInset = new Rect(0f, 0f, 20f, 20f);
			// The knob's name picks which message its slider sends: BrightnessKnob gives
			// OnBrightnessSliderChange and the other knob OnSensitivitySliderChange.
			Add<MoveSlider>(knob).changeMessage = name == "BrightnessKnob" ? "OnBrightnessSliderChange" : "OnSensitivitySliderChange";
		}
		return root;
	}

	static GUIText MenuLabel(string name, Transform parent, bool clickable) {
		var go = Obj(name, Vector3.zero, parent);
		var text = Add<GUIText>(go);
		text.fontSize = 20;
		if (clickable) Add<IngameMenuItem>(go);
		return text;
	}
}
