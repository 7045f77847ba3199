/*
 * Drives the level scenes through the test host and checks what the level managers do: saved
 * progress, the pause menu, brightness, food states, door and catcher shots, scene changes,
 * deaths, the second level's hat and gate, and the developer cheats. Each test registers a scene
 * builder, loads it, then moves the dog, presses keys or clicks, and advances time with Host.Step
 * or Host.Run before asserting on scene objects, the DataStore and the recorded events. Most tests
 * end by checking that the host recorded no faults.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using S = LevelGameManager.LevelProgressionState;

/// <summary>Jobs J11-J13, J27, J29-J31, J39 and the level manager's rules, in levels built on the example's scenes.</summary>
public class LevelsTests : EngineTest
{
	/// <summary>
	/// The base ambient colour that brightness steps are added to. J13 shows the rule: three L
	/// presses store 0.15, so each step is a twentieth, and step 2 gives a green of 0.2 + 0.1.
	/// </summary>
	static readonly Color Ambient = new Color(0.2f, 0.2f, 0.2f, 1f);
	/// <summary>
	/// These shortcuts look the object up again on every use, so they always follow the scene that
	/// is loaded now.
	/// </summary>
	static LevelGameManager Gm { get { return LevelGameManager.Instance; } }
	static GameObject Dog { get { return GameObject.FindWithTag("Player"); } }
	static ThirdPersonCameraController Cam { get { return Gm.Camera; } }
	static bool Controllable { get { return Dog.GetComponent<ThirdPersonController>().IsControllable; } }
	/// <summary>
	/// Keys of every recorded event, in order, with duplicates kept so tests can count repeats.
	/// </summary>
	static string[] Events { get { return Lumos.Recorded.Select(e => e.Key).ToArray(); } }
	/// <summary>
	/// GameObject.Find returns null when nothing has the name, so these helpers throw instead of
	/// returning a missing object.
	/// </summary>
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
	static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
	/// <summary>
	/// Passes only when the distance is strictly below the limit, which defaults to one unit; the
	/// message shows both vectors.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float within = 1f) { Assert.True(Vector3.Distance(expected, actual) < within, actual + " is not at " + expected); }

	/// <summary>
	/// xUnit builds a new instance for each test, so clearing here limits Events to what the
	/// current test caused.
	/// </summary>
	public LevelsTests() { Lumos.Recorded.Clear(); }

	/// <summary>Registers and loads the example's first level under a scene name, with extra objects.</summary>
	static void Level(string scene, System.Action extra = null) {
		// The extra builder runs after the Level1a content, so it can find, rename or extend
		// objects that content made. The scene name decides the progress key, such as
		// "Level1c_progress", and which foods count.
		Host.Register(scene, () => { Scenes.Level1a(); if (extra != null) extra(); });
		Load(scene);
	}
	/// <summary>
	/// Two frames let the new scene's objects start before the test reads them.
	/// </summary>
	static void Load(string scene) { Host.Load(scene); Host.Step(2); }
	/// <summary>
	/// Builds a bare level for manager type T: ground, a dog with a follow camera, a GameManager
	/// tagged Manager with a fade, data services with no spawn points, and the in-game menu. The
	/// builder sets level fields on the returned manager.
	/// </summary>
	static T Lvl<T>() where T : LevelGameManager {
		// A box 10 high centred at y -5 spans -10 to 0, so the ground's top lies at y 0.
		Scenes.Obj("Ground", new Vector3(0f, -5f, 0f)).AddComponent<BoxCollider>().size = new Vector3(4000f, 10f, 4000f);
		Scenes.FollowCamera(Scenes.Dog(Vector3.zero));
		var go = Scenes.Obj("GameManager", Vector3.zero);
		go.tag = "Manager";
		go.AddComponent<FadeScene>().blackTexture = Host.Texture("Black", 1, 1);
		var m = go.AddComponent<T>();
		m.DataStoreGO = Scenes.LevelServices(new Transform[0]);
		m.ingameMenuGameObject = Scenes.IngameMenu();
		return m;
	}
	/// <summary>
	/// A cube trigger with the given edge length. The parent is optional.
	/// </summary>
	static GameObject Trig(string name, Vector3 pos, float size, Transform parent = null) {
		var go = Scenes.Obj(name, pos, parent);
		var box = go.AddComponent<BoxCollider>();
		box.size = Vector3.one * size;
		box.isTrigger = true;
		return go;
	}
	/// <summary>
	/// Attaches an AudioSource with a five-second clip named after the object.
	/// </summary>
	static AudioSource Sound(GameObject go) { var s = go.AddComponent<AudioSource>(); s.clip = Host.Clip(go.name, 5f); return s; }
	static AudioClip[] Clips(int n) { return Enumerable.Range(0, n).Select(i => Host.Clip("C" + i, 0.5f)).ToArray(); }
	/// <summary>
	/// Reads x,z pairs. Posts(1500, 0, 1500, 600) gives D0 at (1500, 0, 0) and D1 at (1500, 0,
	/// 600). Integer division drops an odd trailing value.
	/// </summary>
	static GameObject[] Posts(params float[] xz) { return Enumerable.Range(0, xz.Length / 2).Select(i => Scenes.Obj("D" + i, new Vector3(xz[2 * i], 0f, xz[2 * i + 1]))).ToArray(); }
	/// <summary>
	/// The catcher prefab: a tall kinematic box, a NavMeshAgent, step and verbal sources with 12
	/// and 15 half-second clips, and a head-control child 150 above.
	/// </summary>
	static GameObject Catcher() {
		var c = Host.Prefab("DogCatcher");
		c.tag = "DogCatcher";
		c.AddComponent<BoxCollider>().size = new Vector3(40f, 160f, 40f);
		c.AddComponent<Rigidbody>().isKinematic = true;
		c.AddComponent<NavMeshAgent>();
		var dc = c.AddComponent<DogCatcher>();
		dc.step = c.AddComponent<AudioSource>();
		dc.verbal = c.AddComponent<AudioSource>();
		dc.steps = Clips(12);
		dc.verbals = Clips(15);
		Scenes.Obj("Dogcatcher_HeadCtrl", new Vector3(0f, 150f, 0f), c.transform);
		return c;
	}
	/// <summary>
	/// Gives the GameManager a two-node camera rail at height 300, running from z -500 to z 500.
	/// The show flag decides whether the establishing shot plays, and the shot lasts half a second.
	/// </summary>
	static void Rail(bool show) {
		var m = Get<LevelGameManager>("GameManager");
		m.firstCameraRailNode = Scenes.Obj("RailA", new Vector3(0f, 300f, -500f)).AddComponent<CameraRailNode>();
		m.firstCameraRailNode.next = Scenes.Obj("RailB", new Vector3(0f, 300f, 500f)).AddComponent<CameraRailNode>();
		m.hasEstablishingShot = show;
		m.establishingShotTime = 0.5f;
	}

	/// <summary>Moves the dog (into a trigger) and runs two frames, so a physics step sees it.</summary>
	static void Put(Vector3 p) { Dog.transform.position = p; Host.Step(2); }
	/// <summary>
	/// Moves onto the food, clicks, then waits 2.2 s so the eating has finished before the test
	/// checks.
	/// </summary>
	static void Eat(string food) { Put(At(food)); Click(); Host.Run(2.2f); }
	/// <summary>
	/// Holds LeftControl and Return for one frame, then holds the given keys together for one
	/// frame. With no keys only the chord is sent, which J39 expects to log "Cheater!".
	/// </summary>
	static void Cheat(params KeyCode[] keys) {
		Host.Hold(KeyCode.LeftControl); Host.Hold(KeyCode.Return); Host.Step();
		Host.Release(KeyCode.LeftControl); Host.Release(KeyCode.Return);
		foreach (var k in keys) Host.Hold(k);
		Host.Step();
		foreach (var k in keys) Host.Release(k);
		Host.Step();
	}

	[Fact]
	public void J11_SavingAndResume_ReplaysLevel1StateAndForgetsItOnClear() {
		// The scene's ChickenLeg is renamed Pigeon and gets DestroyByStartState, so it should
		// vanish when the stored state is FOOD_A_EATEN or FOOD_B_EATEN. The extra spawn point
		// shows where a resumed game places the dog.
		Level("Level1c", () => {
			GameObject.Find("ChickenLeg").name = "Pigeon";
			var d = GameObject.Find("Pigeon").AddComponent<DestroyByStartState>();
			d.stateSubjunction = new[] { S.FOOD_A_EATEN, S.FOOD_B_EATEN };
			d.destroyScentTargets = true;
			Scenes.Obj("PlayerSpawnB", new Vector3(500f, 0f, 0f));
		});
		Eat("Pigeon");
		var store = DataStore.Instance;
		Assert.Equal(S.FOOD_B_EATEN, (S)store["Level1c_progress"]);
		// On reload the same DataStore object survives, with only one in the scene. The stored
		// state opens the door, places the dog at PlayerSpawnB, and removes the pigeon together
		// with its scent targets.
		Load("Level1c");
		Assert.Same(store, DataStore.Instance);
		Assert.Single(Object.FindObjectsOfType(typeof(DataStore)));
		Assert.Equal(S.FOOD_B_EATEN, Gm.LevelCurrentState);
		Assert.True(Get<HingeJoint>("EndDoor").useMotor);
		Near(new Vector3(500f, 0f, 0f), Dog.transform.position);
		Assert.Null(GameObject.Find("Pigeon"));
		Assert.Empty(ScentTrailManager.Instance.targets);
		// After the store is cleared, a reload starts fresh: the state is NORMAL, the door is
		// closed, the pigeon is back and the dog is at the origin.
		LevelGameManager.ClearDataStore();
		Load("Level1c");
		Assert.Equal(S.NORMAL, Gm.LevelCurrentState);
		Assert.False(Get<HingeJoint>("EndDoor").useMotor);
		Assert.NotNull(GameObject.Find("Pigeon"));
		Near(Vector3.zero, Dog.transform.position);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J12_PauseMenu_PausesRunsItemsAndStoresKnobs() {
		Host.Register("MainMenu", () => { });
		Level("Level1a");
		var menu = Gm.ingameMenuGameObject;
		Assert.False(menu.activeInHierarchy);
		// M opens the pause menu: time stops, the cursor unlocks, and the controls card is laid
		// out over a 1280x720 inset.
		Host.Press(KeyCode.M);
		Assert.True(Gm.Paused);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(Screen.lockCursor);
		Assert.Equal(new Rect(-640f, -360f, 1280f, 720f), menu.transform.Find("ControlsCard").guiTexture.pixelInset);
		Assert.Equal("Exit to menu", GameObject.Find("ExitToMenu").guiText.text);
		var restart = GameObject.Find("Restart");
		Host.Mouse(restart, "OnMouseEnter");
		Assert.Equal(22, restart.guiText.fontSize);
		// The Controls card replaces the menu items until Space closes it.
		Host.Click(GameObject.Find("Controls"));
		Assert.NotNull(GameObject.Find("ControlsCardBack"));
		Assert.Null(GameObject.Find("Restart"));
		Host.Press(KeyCode.Space);
		Assert.Null(GameObject.Find("ControlsCardBack"));
		Host.Click(GameObject.Find("Options"));
		Assert.Equal("Done", GameObject.Find("OptionsCardDone").guiText.text);
		Host.Click(GameObject.Find("SubtitlesOnOff"));
		Assert.False(SubtitleManager.Instance.subtitlesEnabled);
		Assert.Equal("Off", GameObject.Find("SubtitlesOnOff").guiText.text);
		// Dragging the brightness knob with the mouse at x 690 lands on step 14, stored as 0.7, or
		// 14 twentieths. The sensitivity drag at x 570 stores 0.1, both in the DataStore and on
		// the camera.
		Host.MousePosition = new Vector3(690f, 360f, 0f);
		Host.Mouse(GameObject.Find("BrightnessKnob"), "OnMouseDrag");
		Host.MousePosition = new Vector3(570f, 360f, 0f);
		Host.Mouse(GameObject.Find("SensitivityKnob"), "OnMouseDrag");
		Host.Step();
		Assert.Equal(14, Gm.currentAmbientColor);
		Assert.Equal(0.7f, (float)DataStore.Instance["AmbientLevel"], 3);
		Assert.Equal(0.1f, Cam.SensitivityAdjustment, 3);
		Assert.Equal(0.1f, (float)DataStore.Instance["Sensitivity"], 3);
		Assert.Equal(40f, GameObject.Find("BrightnessKnob").guiTexture.pixelInset.x, 2);
		Host.Click(GameObject.Find("OptionsCardDone"));
		Host.Click(GameObject.Find("Return"));
		Host.Step();
		Assert.False(Gm.Paused);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(menu.activeInHierarchy);
		// Escape also opens the menu. Exit to menu then loads MainMenu within two seconds.
		Host.Press(KeyCode.Escape);
		Host.Click(GameObject.Find("ExitToMenu"));
		Host.Run(2f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J13_Brightness_LAndKStepAmbientAndRestoreNextTime() {
		Level("Level1a");
		// Three L presses reach step 3, stored as 0.15. After keypad minus, keypad plus and one K,
		// step 2 is stored as 0.1, and a reload reads that back.
		for (int i = 0; i < 3; i++) Host.Press(KeyCode.L);
		Assert.Equal(0.15f, (float)DataStore.Instance["AmbientLevel"], 4);
		Host.Press(KeyCode.KeypadMinus);
		Host.Press(KeyCode.KeypadPlus);
		Host.Press(KeyCode.K);
		Assert.Equal(Ambient.g + 0.1f, RenderSettings.ambientLight.g, 4);
		Assert.Equal(0.1f, (float)DataStore.Instance["AmbientLevel"], 4);
		Load("Level1a");
		Assert.Equal(2, Gm.currentAmbientColor);
		Assert.Equal(Ambient.g + 0.1f, RenderSettings.ambientLight.g, 4);
	}

	[Fact]
	public void AmbientLevel_StepsClampAndStoredFractionReadsBackToTheSameStep() {
		const int n = 20;
		// The extra builder sets the colour count before the manager starts, so the manager builds
		// exactly n colours.
		Level("Level1a", () => Get<LevelGameManager>("GameManager").numberOfAmbientColors = n);
		var m = Gm;
		Assert.Equal(n, m.ambientColors.Length);
		// The last colour adds (n-1)/n to the base. With n = 20 its blue is 0.2 + 0.95 = 1.15, and
		// its alpha stays 1.
		Assert.Equal(Ambient.b + (n - 1f) / n, m.ambientColors[n - 1].b, 4);
		Assert.Equal(1f, m.ambientColors[n - 1].a);
		// K at step 0 stays at 0 and stores nothing.
		Host.Press(KeyCode.K);
		Assert.Equal(0, m.currentAmbientColor);
		Assert.False(DataStore.Instance.Contains("AmbientLevel"));
		// The 20th L press stays at step 19. After each press, the stored fraction fed back
		// through AmbientLevel must give the same step, so the stored value round-trips.
		for (int i = 1; i <= n; i++) {
			Host.Press(KeyCode.L);
			int step = Mathf.Min(i, n - 1);
			Assert.Equal(step, m.currentAmbientColor);
			Assert.Equal(m.ambientColors[step], RenderSettings.ambientLight);
			m.AmbientLevel = (float)DataStore.Instance["AmbientLevel"];
			Assert.Equal(step, m.currentAmbientColor);
		}
	}

	[Theory]
	[InlineData("Level1b", "ChickenLeg", "RussianMeatPie", S.FOOD_A_EATEN, S.FOOD_AB_EATEN)]
	[InlineData("Level1b", "RussianMeatPie", "Rat", S.FOOD_B_EATEN, S.FOOD_AB_EATEN)]
	[InlineData("Level1c", "Rat", "Pigeon", S.FOOD_A_EATEN, S.FOOD_AB_EATEN)]
	[InlineData("Level1c", "Pigeon", "RussianMeatPie", S.FOOD_B_EATEN, S.FOOD_AB_EATEN)]
	[InlineData("Level1c", "ChickenLeg", "Rat", S.NORMAL, S.FOOD_A_EATEN)]
	[InlineData("Level1a", "ChickenLeg", "RussianMeatPie", S.NORMAL, S.NORMAL)]
	public void Level1FoodStates_FollowFoodNamesByLevel(string scene, string first, string second, S afterFirst, S afterSecond) {
		// The first food is the scene's ChickenLeg renamed, and the second is a new trigger at
		// (300, 0, 300). The rows show which names count in each level: in Level1b ChickenLeg and
		// Rat complete A and RussianMeatPie is B; in Level1c Rat and RussianMeatPie act as A,
		// Pigeon as B, and ChickenLeg moves nothing; in Level1a no name changes the state.
		Level(scene, () => {
			GameObject.Find("ChickenLeg").name = first;
			Trig(second, new Vector3(300f, 0f, 300f), 60f).AddComponent<Food>();
		});
		Eat(first);
		Assert.Equal(afterFirst, Gm.LevelCurrentState);
		Eat(second);
		Assert.Equal(afterSecond, Gm.LevelCurrentState);
	}

	[Fact]
	public void J27_Level1_FoodUnlocksDoorThroughCameraShotAndLevel1bRevealsCatcher() {
		Level("Level1a", () => Get<Level1GameManager>("GameManager").endCameraShotLocation = Scenes.Obj("EndShot", new Vector3(0f, 200f, -400f)));
		// The unlock event is recorded at once, but the door motor starts only after the camera
		// shot has begun.
		Eat("ChickenLeg");
		Assert.Contains("Unlocked door in Level1a", Events);
		Assert.False(Get<HingeJoint>("EndDoor").useMotor);
		// At 1.7 s the camera is at EndShot with the dog locked. The door motor swings toward its
		// 120 limit, the end light is on, and the manager plays "Door0". Control returns within
		// five more seconds.
		Host.Run(1.7f);
		Near(At("EndShot"), Cam.transform.position);
		Assert.False(Controllable);
		var door = Get<HingeJoint>("EndDoor");
		Assert.True(door.useMotor);
		Assert.Equal(120f, door.limits.max);
		Assert.True(Get<Light>("EndLight").enabled);
		Assert.Equal("Door0", Get<AudioSource>("GameManager").clip.name);
		Assert.True(Get<AudioSource>("GameManager").isPlaying);
		Host.Run(5f);
		Assert.Same(Dog, Cam.target);
		Assert.True(Controllable);

		// A Level1b built from Lvl: eating the pie places the catcher at D0 with both posts as
		// destinations. The camera cuts to the catcher spot at 3.9 s and gives control back two
		// seconds later.
		Host.Register("Level1b", () => {
			var m = Lvl<Level1BGameManager>();
			m.dogCatcher = Catcher();
			m.destinations = Posts(1500f, 0f, 1500f, 600f);
			Trig("Pie", new Vector3(0f, 0f, 300f), 60f).AddComponent<Food>();
			Scenes.Obj("DogCatcherCameraPos", new Vector3(1000f, 300f, 0f));
		});
		Load("Level1b");
		Put(At("Pie"));
		Click();
		var dc = GameObject.FindWithTag("DogCatcher").GetComponent<DogCatcher>();
		Near(At("D0"), dc.transform.position, 10f);
		Assert.Equal(2, dc.destination.Length);
		Host.Run(3.9f);
		Near(At("DogCatcherCameraPos"), Cam.transform.position);
		Assert.False(Controllable);
		Host.Run(2f);
		Assert.Same(Dog, Cam.target);
		Assert.True(Controllable);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J29_LevelEnd_FadesToNextSceneAfterChaseOrEndingAndDoorFiresOnce() {
		Host.Register("Level1b", () => { });
		Host.Register("Level1c", () => { });
		Level("Level1a", () => {
			// Both triggers share the name DoorEvent2. The first spans z -50 to 250 and so holds
			// the dog at the origin. Three clicks record one activation and disable the other
			// door's collider.
			Trig("DoorEvent2", new Vector3(0f, 0f, 100f), 300f).AddComponent<DoorCollider>();
			Trig("DoorEvent2", new Vector3(2000f, 0f, 0f), 50f).AddComponent<DoorCollider>();
		});
		var other = Object.FindObjectsOfType(typeof(DoorCollider)).Cast<DoorCollider>().First(d => d.transform.position.x > 0f);
		for (int i = 0; i < 3; i++) Click();
		Assert.Single(Events, e => e == "Activated door: DoorEvent2");
		Assert.False(other.collider.enabled);
		Host.Run(1f);
		// Entering, leaving and re-entering the exit completes the level only once. A second later
		// the music is between 0.8 and 0.9 and the black overlay is above 0.4 alpha, and Level1b
		// is loaded 1.1 s after that.
		var exit = At("ChangeSceneTrigger");
		Put(exit);
		Put(Vector3.zero);
		Put(exit);
		Assert.Single(Events, e => e == "Completed Level1a");
		Host.Run(1f);
		Assert.InRange(Get<AudioSource>("Music").volume, 0.8f, 0.9f);
		Assert.Contains(Host.Drawn, d => d.texture != null && d.texture.name == "Black" && d.color.a > 0.4f);
		Host.Run(1.1f);
		Assert.Equal("Level1b", Application.loadedLevelName);

		// In Level2a the exit takes control away at once, yet the scene changes late: the test
		// still sees Level2a at 7 s and Level1b at 12.2 s.
		Level("Level2a");
		Put(At("ChangeSceneTrigger"));
		Assert.False(Controllable);
		Host.Run(7f);
		Assert.Equal("Level2a", Application.loadedLevelName);
		Host.Run(5.2f);
		Assert.Equal("Level1b", Application.loadedLevelName);

		// A catcher copy is placed at (1500, 0, 1500), with end waypoint and chase camera spots
		// behind the dog. Entering the exit hides the copy found before; two seconds later the
		// catcher is 100 to 260 units from the dog, still with no fade drawn. The fade starts in
		// the third second and Level1c loads by the fifth.
		Level("Level1b", () => {
			((GameObject)Object.Instantiate(Catcher(), new Vector3(1500f, 0f, 1500f), Quaternion.identity)).GetComponent<DogCatcher>().destination = Posts(1500f, 1500f);
			Scenes.Obj("DogCatcherEndWaypoint", new Vector3(0f, 0f, -900f));
			Scenes.Obj("DogCatcherChaseCameraPos", new Vector3(0f, 300f, -900f));
			Get<ChangeSceneTrigger>("ChangeSceneTrigger").nextScene = "Level1c";
		});
		var dc = GameObject.FindWithTag("DogCatcher");
		Put(At("ChangeSceneTrigger"));
		Assert.False(dc.activeInHierarchy);
		Host.Run(2f);
		Assert.InRange(Vector3.Distance(dc.transform.position, Dog.transform.position), 100f, 260f);
		Assert.Empty(Host.Drawn);
		Host.Run(1f);
		Assert.Contains(Host.Drawn, d => d.color.a > 0.1f);
		Assert.Equal("Level1b", Application.loadedLevelName);
		Host.Run(2f);
		Assert.Equal("Level1c", Application.loadedLevelName);
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J30_Deaths_WaterAndCarReloadTheLevel() {
		Level("Level1a", () => {
			// The water kills on entry and glides the camera by the given offset. Cars spawn every
			// 1.5 s at (150, 20, 600) and drive at 300 per second toward the target and destroyer
			// at x -100.
			Trig("Water", new Vector3(-1000f, 0f, 1000f), 100f).AddComponent<DeathTrigger>().camGlideOffset = new Vector3(0f, 100f, 100f);
			var parked = Scenes.Obj("ParkedCar", new Vector3(600f, 20f, 200f));
			var ct = Trig("CarTrigger", new Vector3(600f, 0f, 0f), 60f).AddComponent<CarTrigger>();
			ct.car = parked;
			ct.carSound = Sound(parked);
			var car = Host.Prefab("Car");
			car.AddComponent<BoxCollider>().size = new Vector3(40f, 30f, 80f);
			car.AddComponent<Rigidbody>();
			car.AddComponent<Car>().carSound = Sound(car);
			var s = Scenes.Obj("CarSpawner", new Vector3(150f, 20f, 600f)).AddComponent<CarSpawner>();
			s.carGameObejct = car;
			s.carTarget = Scenes.Obj("CarTarget", new Vector3(-100f, 20f, 600f));
			s.carSpeed = 300f;
			s.spawnIntervalMin = s.spawnIntervalMax = 1.5f;
			Trig("CarDestroyer", new Vector3(-100f, 20f, 600f), 60f).AddComponent<CarDestroyer>();
		});
		var dog = Dog;
		// Drowning detaches the camera and locks the dog, and the reload after 3.2 s destroys this
		// dog and records one "Died".
		Put(At("Water"));
		Assert.Null(Cam.target);
		Assert.False(Controllable);
		Host.Run(3.2f);
		Assert.True(dog == null);
		Assert.Single(Events, e => e == "Died");
		var carA = Object.FindObjectsOfType(typeof(Car)).Cast<Car>().Single(c => c.transform.position.z > 0f);
		Assert.Equal(At("CarTarget"), carA.target.transform.position);
		// The car trigger moves the parked car to x 100 and plays its sound. carA covers the 250
		// units to the destroyer in about 0.83 s, so it is gone after one second.
		Put(At("CarTrigger"));
		Host.Run(1f);
		Assert.True(carA == null);
		Assert.Equal(100f, At("ParkedCar").x, 0);
		Assert.True(Get<AudioSource>("ParkedCar").isPlaying);
		dog = Dog;
		// The dog is put on the car lane at z 600. Within two seconds a car has hit it: control
		// off, controller radius zero and the camera detached. The reload after that records a
		// second "Died".
		Put(new Vector3(0f, 0f, 600f));
		Host.Run(2f);
		Assert.False(Controllable);
		Assert.Equal(0f, dog.GetComponent<CharacterController>().radius);
		Assert.Null(Cam.target);
		Host.Run(8f);
		Assert.True(dog == null);
		Assert.Equal(2, Events.Count(e => e == "Died"));
	}

	/// <summary>
	/// A 100-unit trigger that sends "OnTriggerEnter_" plus its name to the target, only for the
	/// given tag and at most once.
	/// </summary>
	static void OnEnter(string name, string tag, Vector3 pos, GameObject target) {
		var s = Trig(name, pos, 100f).AddComponent<SendMessageOnTrigger>();
		s.target = target;
		s.messageOnTriggerEnter = "OnTriggerEnter_" + name;
		s.tagRestraint = tag;
		s.triggerMaxCount = 1;
	}
	/// <summary>
	/// Builds Level2b: a manager with the catcher and posts D0 and D1, a gate with collider, sound
	/// and hinge child, two camera spots, a block under IceblockBreakable, RespawnPlayer under
	/// RevealDogCatcher, two message triggers, and the hat with its path, animations and triggers.
	/// </summary>
	static void Level2() {
		var m = Lvl<Level2GameManager>();
		m.dogCatcher = Catcher();
		m.destinations = Posts(1500f, 0f, 1500f, 600f);
		m.gateGO = Scenes.Obj("Gate", new Vector3(-500f, 0f, 0f));
		m.gateGO.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 10f);
		Sound(m.gateGO);
		Scenes.Obj("GateHinge", Vector3.zero, m.gateGO.transform).AddComponent<HingeJoint>();
		Scenes.Obj("DogCatcherCameraPos", new Vector3(1000f, 300f, 0f));
		Scenes.Obj("DogCatcherKillZoneCameraPos", new Vector3(1000f, 300f, 600f));
		Scenes.Obj("Block", new Vector3(1500f, 0f, 700f), Scenes.Obj("IceblockBreakable", Vector3.zero).transform).AddComponent<Rigidbody>().isKinematic = true;
		Scenes.Obj("RespawnPlayer", new Vector3(-300f, 0f, 0f), Scenes.Obj("RevealDogCatcher", Vector3.zero).transform);
		OnEnter("SpawnDogCatcher", "Player", new Vector3(0f, 0f, 300f), m.gameObject);
		OnEnter("DogCatcherKillZone", "DogCatcher", new Vector3(1500f, 0f, 450f), m.gameObject);
		var hat = Scenes.Obj("Hat", new Vector3(0f, 50f, -300f));
		var path = hat.AddComponent<HatPathFollow>();
		path.speedMultiplier = 10f;
		path.movementListener = m.gameObject;
		// Control point i sits at x = -100(i+1), so point 8 is at x -900 and point 13, the final
		// one, at x -1400.
		path.controlPoint = Enumerable.Range(0, 14).Select(i => Scenes.Obj("HatControlPoint" + i, new Vector3(-100f * (i + 1), 50f, -300f))).ToArray();
		foreach (var c in path.controlPoint) c.AddComponent<ControlPoint>();
		path.controlPoint[8].GetComponent<ControlPoint>().isNextPosition = true;
		path.controlPoint[13].GetComponent<ControlPoint>().isFinalPosition = true;
		var anim = hat.AddComponent<Animation>();
		foreach (var clip in new[] { "idle", "approuch", "flyaway" }) anim.AddClip(Host.AnimClip(clip, 1f), clip);
		var handle = hat.AddComponent<AnimHandle>();
		(handle.innerTrigger = Trig("Inner", Vector3.zero, 60f, hat.transform)).AddComponent<InnerTrigger>();
		(handle.outerTrigger = Trig("Outer", Vector3.zero, 300f, hat.transform)).AddComponent<OuterTrigger>();
	}

	[Fact]
	public void J31_Level2_HatOpensGateCatcherRevealedAndDrownedFallRespawns() {
		Host.Register("Level2b", Level2);
		Load("Level2b");
		var hat = GameObject.Find("Hat");
		var gate = Get<Level2GameManager>("GameManager").gateGO;
		// At z -420 the dog is 120 from the hat on z and 50 below it: inside the 300 outer
		// trigger, whose half-size is 150, but outside the 60 inner one. The hat plays approuch
		// and the gate stays shut.
		Put(new Vector3(0f, 0f, -420f));
		Host.Run(0.5f);
		Assert.True(hat.animation.IsPlaying("approuch"));
		Assert.False(gate.GetComponentInChildren<HingeJoint>().useMotor);
		// Inside the inner trigger the hat flies away. Within 2.5 s it reaches point 8, and the
		// gate opens with its collider off and its sound playing.
		Put(new Vector3(0f, 0f, -300f));
		Assert.True(hat.animation.IsPlaying("flyaway"));
		Host.Run(2.5f);
		Near(At("HatControlPoint8"), hat.transform.position);
		Assert.True(gate.GetComponentInChildren<HingeJoint>().useMotor);
		Assert.False(gate.collider.enabled);
		Assert.True(gate.audio.isPlaying);
		// With the dog moved to point 8's x, the hat goes on to point 13 within 1.5 s.
		Put(new Vector3(-900f, 0f, -300f));
		Host.Run(1.5f);
		Near(At("HatControlPoint13"), hat.transform.position);

		// Entering SpawnDogCatcher places an angry catcher at D0 and stores AT_DC_SPAWN. A camera
		// shot follows, then control returns and the catcher walks at speed 150.
		Put(At("SpawnDogCatcher"));
		var dc = GameObject.FindWithTag("DogCatcher").GetComponent<DogCatcher>();
		Assert.True(dc.Angry);
		Assert.Equal(At("D0"), dc.transform.position);
		Assert.Equal(S.AT_DC_SPAWN, (S)DataStore.Instance["Level2b_progress"]);
		Host.Run(1.8f);
		Near(At("DogCatcherCameraPos"), Cam.transform.position);
		Assert.False(Controllable);
		Host.Run(4f);
		Assert.Same(Dog, Cam.target);
		Assert.Equal(DogCatcher.DogCatcherState.Walking, dc.State);
		Assert.Equal(150, dc.normalSpeed);
		// The kill zone at z 450 lies between D0 and D1. Six seconds on, the catcher is drowning,
		// with its agent off and its rigidbody falling under gravity.
		Host.Run(6f);
		Assert.Equal(DogCatcher.DogCatcherState.Drowning, dc.State);
		Assert.False(dc.GetComponent<NavMeshAgent>().enabled);
		Assert.True(dc.rigidbody.useGravity && !dc.rigidbody.isKinematic);
		Host.Run(4f);
		Assert.True(Controllable);

		var dog = Dog;
		// Falling to y -150 detaches the camera. After the reload a new dog is at RespawnPlayer,
		// the catcher is calm near D0 again, and the hat keeps its final point.
		Put(new Vector3(0f, -150f, 0f));
		Assert.Null(Cam.target);
		Host.Run(3.2f);
		Assert.True(dog == null);
		Near(At("RespawnPlayer"), Dog.transform.position);
		dc = GameObject.FindWithTag("DogCatcher").GetComponent<DogCatcher>();
		Assert.False(dc.Angry);
		Near(At("D0"), dc.transform.position, 20f);
		Assert.Equal(At("HatControlPoint13"), At("Hat"));
		Assert.Empty(Host.Faults);
	}

	[Fact]
	public void J39_DeveloperTools_CheatsCountersAndProbes() {
		Level("Level1a", () => {
			// The FPS counter is hidden until the cheat chord. KeyCodeTest shows the last key. The
			// Yeller overlaps the Wall, so a "Wall" line is logged on load.
			var fps = Scenes.Obj("FPSCounter", Vector3.zero);
			fps.AddComponent<GUIText>();
			fps.AddComponent<FPS>();
			Scenes.Obj("KeyCodeTest", Vector3.zero).AddComponent<GUIText>().gameObject.AddComponent<KeyCodeTest>();
			var yell = Scenes.Obj("Yeller", new Vector3(800f, 100f, 800f));
			yell.AddComponent<BoxCollider>();
			yell.AddComponent<Rigidbody>();
			yell.AddComponent<YellCollision>();
			Scenes.Obj("Wall", new Vector3(800f, 100f, 800f)).AddComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
			Trig("Puddle", new Vector3(-800f, 0f, 0f), 60f).AddComponent<CollisionState>();
			((GameObject)Object.Instantiate(Catcher(), new Vector3(1500f, 0f, 1500f), Quaternion.identity)).name = "DogCatcher";
			Get<DogCatcher>("DogCatcher").destination = Posts(1500f, 1500f);
			Rail(false);
		});
		var fpsText = Get<GUIText>("FPSCounter");
		Assert.False(fpsText.enabled);
		Assert.Contains("Wall", Host.Logged);
		Cheat();
		Assert.Contains("Cheater!", Host.Logged);
		Assert.True(fpsText.enabled);
		Host.Press(KeyCode.Q);
		Assert.Equal("KeyCode: Q", Get<GUIText>("KeyCodeTest").text);
		// F9 with Alpha2 eats ChickenLeg and opens the door, and F10 deactivates the catcher.
		Cheat(KeyCode.F9, KeyCode.Alpha2);
		Assert.Contains("Ate food: ChickenLeg", Events);
		Assert.True(Get<HingeJoint>("EndDoor").useMotor);
		var catcher = GameObject.Find("DogCatcher");
		Cheat(KeyCode.F10);
		Assert.False(catcher.active);
		Host.Press(KeyCode.M);
		// F7 plays the rail flyover even though the level disables it: the camera starts at RailA,
		// returns to the dog within a second, and stores the played flag.
		Cheat(KeyCode.F7);
		Assert.Null(Cam.target);
		Near(At("RailA"), Cam.transform.position, 5f);
		Host.Run(1f);
		Assert.Same(Dog, Cam.target);
		Assert.True(DataStore.Instance.Contains("Level1a_PlayedEstablishingShot"));
		// IsTouching holds while the dog is in the puddle, and IsTriggering is false after it
		// leaves.
		var puddle = Get<CollisionState>("Puddle");
		Put(At("Puddle"));
		Assert.True(puddle.IsTouching);
		Put(Vector3.zero);
		Assert.False(puddle.IsTriggering);
		// The host runs at 60 frames per second, so the counter shows 60 in green. After nine
		// seconds exactly one "FPS" event, near 60, has been recorded.
		Assert.StartsWith("FPS: 60", fpsText.text);
		Assert.Equal(Color.green, fpsText.material.color);
		Host.Run(9f);
		Assert.Equal(60f, Lumos.Recorded.Single(e => e.Key == "FPS").Value, 1);
	}

	[Fact]
	public void ElapsedLevelTime_IsThePositiveTimeSinceTheLevelStarted() {
		// A second passes before the load, yet the elapsed time is between 2 and 2.1 s, so it
		// counts from the level's start.
		Host.Run(1f);
		Level("Level1a");
		Host.Run(2f);
		Assert.InRange(Gm.ElapsedLevelTime, 2f, 2.1f);
	}

	[Theory]
	[InlineData(KeyCode.F1, "Level1a")]
	[InlineData(KeyCode.F2, "Level1b")]
	[InlineData(KeyCode.F4, "Level1c")]
	[InlineData(KeyCode.F5, "Level2a")]
	[InlineData(KeyCode.F6, "Level2b")]
	[InlineData(KeyCode.Backspace, "Level1b")]
	public void CheatLevelLoad_ShowsThatLevelsFlyoverAgain(KeyCode key, string scene) {
		// Each key reloads its scene and shows the flyover again, even though the first run stored
		// the played flag: the old dog is destroyed and the camera is detached once more.
		Level(scene, () => Rail(true));
		Assert.Null(Cam.target);
		Host.Run(1f);
		Assert.True(DataStore.Instance.Contains(scene + "_PlayedEstablishingShot"));
		var dog = Dog;
		Assert.Same(dog, Cam.target);
		Cheat(key);
		Assert.True(dog == null);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Null(Cam.target);
	}
}
