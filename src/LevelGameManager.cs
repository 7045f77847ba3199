/*
 * Runs one scene's game flow as a singleton. Awake records the start time, finds the dog and
 * camera and restores saved progress; Start then builds a ramp of ambient colors and applies the
 * saved sensitivity and brightness. Progress, flyover flags and ambient level live in a DataStore
 * that outlives scene loads and is keyed by scene name. Update plays the one-time establishing
 * flyover and handles cheat keys, brightness keys and pausing. Deaths reload the current scene
 * through PlayerDie, and ResumeProgress adds steps when this instance is a Level1GameManager or
 * Level2GameManager.
 */
using UnityEngine;
using System.Collections;

public class LevelGameManager : SingletonMonoBehaviour<LevelGameManager>
{
    /// <summary>
    /// Start fills this with numberOfAmbientColors shades, each brighter than the scene's starting
    /// ambient light; index 0 is the starting light itself.
    /// </summary>
    public Color[] ambientColors;
    public int currentAmbientColor;
    /// <summary>
    /// This is both the length of ambientColors and the divisor that maps an index to a 0–1 level.
    /// </summary>
    public int numberOfAmbientColors = 20;
    private bool cheatsEnabled;

    private DataStore _dataStoreInstance;

    public enum LevelProgressionState
    {
        NORMAL,
        FOOD_A_EATEN,
        FOOD_B_EATEN,
        FOOD_AB_EATEN,
        AT_DC_SPAWN
    }

    /// <summary>
    /// Writes through LevelCurrentState also store the value in the DataStore; a direct write to
    /// this field does not.
    /// </summary>
    public LevelProgressionState _levelCurrentState = 0;
    public LevelProgressionState levelStartState
    {
        get
        {
            // Reads the DataStore on each access under '<scene>_progress', the same key
            // LevelCurrentState writes; NORMAL is the default handed to GetSafe.
            return (LevelProgressionState)(int)DataStoreInstance.GetSafe(Application.loadedLevelName + "_progress", LevelProgressionState.NORMAL);
        }
    }

    public GameObject DataStoreGO;
    public DataStore DataStoreInstance
    {
        get
        {
            // Prefers a DataStore singleton that already exists, such as one kept from an earlier
            // scene; otherwise it builds one from the DataStoreGO prefab.
            if (SingletonMonoBehaviour<DataStore>.HasInstance)
            {
                return SingletonMonoBehaviour<DataStore>.Instance;
            }
            else if (DataStoreGO == null)
            {
                Debug.LogWarning("LevelGameManager does not have a DataStore gameobject attached.");
                return null;
            }
            else
            {
                // Reuses the copy this manager made earlier instead of spawning a second one.
                if (_dataStoreInstance != null)
                    return _dataStoreInstance;

                GameObject newDataStoreInstance = (GameObject)Instantiate(DataStoreGO, Vector3.zero, Quaternion.identity);
                _dataStoreInstance = newDataStoreInstance.GetComponent<DataStore>();
                // Keeps the spawned store alive across scene loads, so progress and flags survive
                // level reloads.
                DontDestroyOnLoad(newDataStoreInstance);
                return _dataStoreInstance;
            }
        }
    }

    public LevelProgressionState LevelCurrentState
    {
        get { return _levelCurrentState; }
        set
        {
            _levelCurrentState = value;
            // Saves under the current scene's key, e.g. 'Level1c_progress', and calls Dump after
            // every change.
            SingletonMonoBehaviour<DataStore>.Instance[Application.loadedLevelName + "_progress"] = _levelCurrentState;
            SingletonMonoBehaviour<DataStore>.Instance.Dump();

        }
    }

    public GUISkin guiSkin;

    public float AmbientLevel
    {
        get
        {
            // The index as a fraction of numberOfAmbientColors: index 10 of 20 gives 0.5.
            return (float)currentAmbientColor / numberOfAmbientColors;
        }
        set
        {
            // Maps a 0–1 level back to an index and clamps it; with 20 colors, 0.5 gives index 10
            // and 1.0 gives 20, clamped to 19. ambientColors must already be built, which Start
            // does before setting this.
            currentAmbientColor = Mathf.Clamp((int)(numberOfAmbientColors * value), 0, ambientColors.Length-1);
            RenderSettings.ambientLight = ambientColors[currentAmbientColor];
        }
    }

    /// <summary>
    /// Set in Awake from Time.time and read by ElapsedLevelTime.
    /// </summary>
    public float StartTime { get; private set; }

    public float ElapsedLevelTime
    {
        get
        {
            // Seconds since the level started.
            return Time.time - StartTime;
        }
    }

    public ThirdPersonController _dog;
    public ThirdPersonCameraController _camera;

    public GameObject ingameMenuGameObject;

    public ThirdPersonController Dog
    {
        get { return _dog; }
    }
    public ThirdPersonCameraController Camera
    {
        get { return _camera; }
    }

    /// <summary>
    /// Runs from Awake after the dog has been found, so it can move the dog to a saved spawn point.
    /// It does nothing unless a DataStore exists and this scene's stored progress is something
    /// other than NORMAL.
    /// </summary>
    private void ResumeProgress()
    {
        if (SingletonMonoBehaviour<DataStore>.HasInstance &&
            (LevelProgressionState)(int)SingletonMonoBehaviour<DataStore>.Instance.GetSafe(Application.loadedLevelName + "_progress", LevelProgressionState.NORMAL) != LevelProgressionState.NORMAL)
        {
            // Setting this through the property also writes the same value back to the store and
            // calls Dump.
            LevelCurrentState = (LevelProgressionState)(int)SingletonMonoBehaviour<DataStore>.Instance[Application.loadedLevelName + "_progress"];
            

            if (this is Level1GameManager)
            {
                // Tells a level-1 manager how many food items were eaten before the spawn: 1 for
                // either A or B, 2 for both.
                switch (levelStartState)
                {
                    case LevelProgressionState.FOOD_A_EATEN:
                    case LevelProgressionState.FOOD_B_EATEN:
                        ((Level1GameManager)this).FoodEatenBeforeSpawn(1);
                        break;
                    case LevelProgressionState.FOOD_AB_EATEN:
                        ((Level1GameManager)this).FoodEatenBeforeSpawn(2);
                        break;
                }

                // In Level1c, once food B has been eaten, the dog restarts at PlayerSpawnB instead
                // of its scene position.
                if (Application.loadedLevelName == "Level1c")
                {
                    if (levelStartState == LevelProgressionState.FOOD_B_EATEN || levelStartState == LevelProgressionState.FOOD_AB_EATEN)
                    {
                        Dog.transform.position = GameObject.Find("PlayerSpawnB").transform.position;
                    }
                }

            }

            // On a level-2 manager, any saved progress puts the dog at the RespawnPlayer child of
            // RevealDogCatcher, calls SpawnDogCatcher(false), and moves the Hat to
            // HatControlPoint13.
            if (this is Level2GameManager)
            {
                Dog.transform.position = GameObject.Find("RevealDogCatcher").transform.FindChild("RespawnPlayer").transform.position;
                Dog.transform.rotation = GameObject.Find("RevealDogCatcher").transform.FindChild("RespawnPlayer").transform.rotation;
                ((Level2GameManager)this).SpawnDogCatcher(false);

                GameObject hat = GameObject.Find("Hat");

                if (hat != null)
                    Debug.Log("Found hat");

                hat.transform.position = GameObject.Find("HatControlPoint13").transform.position;

            }
        }



    }

    public bool hasEstablishingShot;
    public CameraRailNode firstCameraRailNode;

    private bool hasShownEstablishingShot;
    private bool isShowingEstablishingShot;

    private bool _paused;

    /// <summary>
    /// Pausing sets timeScale to 0, which freezes Time.time-based motion and WaitForSeconds; it
    /// also frees the cursor and shows the in-game menu. Unpausing reverses all three.
    /// </summary>
    public bool Paused
    {
        get { return _paused; }
        set {
            _paused = value;
            if (_paused)
                Time.timeScale = 0;
            else
                Time.timeScale = 1;

            

            Screen.lockCursor = !_paused;
            ingameMenuGameObject.SetActiveRecursively(_paused);
            // OnShow is sent on both pause and unpause, and an object without that method does not
            // raise an error.
            ingameMenuGameObject.BroadcastMessage("OnShow", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Runs after Awake, so ResumeProgress has already run by now.
    /// </summary>
    protected virtual void Start()
    {
        Lumos.Event("Entered " + Application.loadedLevelName, Time.realtimeSinceStartup);

        ambientColors = new Color[numberOfAmbientColors];
        Color ambient = RenderSettings.ambientLight;
        // Each step brightens red, green and blue by i/numberOfAmbientColors; with 20 colors and a
        // base of 0.1, index 5 is 0.1 + 0.25 = 0.35. Alpha stays as it was in the scene.
        for (int i = 0; i < numberOfAmbientColors; i++)
        {
            float brightnessIncrease = i * (1.0f / numberOfAmbientColors);
            ambientColors[i] = new Color(ambient.r + brightnessIncrease, ambient.g + brightnessIncrease, ambient.b + brightnessIncrease, ambient.a);
        }
        currentAmbientColor = 0;

        // 0.5 is the sensitivity default handed to GetSafe.
        if (Camera != null)
            Camera.SensitivityAdjustment = (float)DataStoreInstance.GetSafe("Sensitivity", 0.5f);
        
        // Applies the saved brightness through AmbientLevel, which picks the color and sets
        // RenderSettings. This must follow the loop above that fills ambientColors.
        AmbientLevel = (float)DataStoreInstance.GetSafe("AmbientLevel", 0.0f);

        IsShowingDeathSequence = false;
        // Going through the setter also hides the menu, locks the cursor and sets timeScale to 1,
        // a value that persists across scene loads.
        Paused = false;
    }

    /// <summary>
    /// The time in seconds the establishing flyover takes from the first rail node to the last.
    /// </summary>
    public float establishingShotTime = 12;

    /// <summary>
    /// Order matters: the dog and camera references are set before ResumeProgress uses Dog. In
    /// LevelChase, the references assigned in the inspector are kept.
    /// </summary>
    private void Awake()
    {
        StartTime = Time.time;
        if (Application.loadedLevelName != "LevelChase")
        {
            _dog = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>();
            _camera = GameObject.Find("ThirdPersonCamera").GetComponent<ThirdPersonCameraController>();
        }
        ResumeProgress();


    }

    protected virtual void Update()
    {
        // Starts the flyover at most once per scene load, and only if the DataStore has no
        // '<scene>_PlayedEstablishingShot' entry; the coroutine adds that entry when it ends.
        if (hasEstablishingShot &&
            !hasShownEstablishingShot &&
            !DataStoreInstance.Contains(Application.loadedLevelName + "_PlayedEstablishingShot"))
        {
            hasShownEstablishingShot = true;
            StartCoroutine(ShowEstablishingShot());
        }

        // Holding Period skips the flyover, because the coroutine checks this flag each frame and
        // ends early.
        if (Input.GetKey(KeyCode.Period) && isShowingEstablishingShot)
            isShowingEstablishingShot = false;

        // Ctrl+Return turns cheats on for the rest of this manager's life and shows the FPS
        // counter if one exists.
        if (Input.GetKey(KeyCode.LeftControl) &&
             Input.GetKey(KeyCode.Return) &&
            !cheatsEnabled)
        {
            cheatsEnabled = true;
            Debug.Log("Cheater!");

            var fps = GameObject.Find("FPSCounter");
            if (fps != null)
                fps.GetComponent<GUIText>().enabled = true;
        }
        if(cheatsEnabled)
        {
            // These keys use GetKey, so they fire every frame while held, and the first match in
            // the chain wins.
            if (Input.GetKey(KeyCode.F1))
            {
                // The setter writes under the current scene's name, so this resets the progress of
                // the scene being left before Level1a loads.
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                // Forgets the flyover of the level being loaded, so it shows again.
                DataStoreInstance.Remove("Level1a_PlayedEstablishingShot");
                Application.LoadLevel("Level1a");
            }
            else if (Input.GetKey(KeyCode.F2))
            {
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                DataStoreInstance.Remove("Level1b_PlayedEstablishingShot");
                Application.LoadLevel("Level1b");
            }
            else if (Input.GetKey(KeyCode.F3))
            {
                // LevelChase is loaded without resetting progress or flyover state.
                Application.LoadLevel("LevelChase");
            }
            else if (Input.GetKey(KeyCode.F4))
            {
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                DataStoreInstance.Remove("Level1c_PlayedEstablishingShot");
                Application.LoadLevel("Level1c");
            }
            else if (Input.GetKey(KeyCode.F5))
            {
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                DataStoreInstance.Remove("Level2a_PlayedEstablishingShot");
                Application.LoadLevel("Level2a");
            }
            else if (Input.GetKey(KeyCode.F6))
            {
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                DataStoreInstance.Remove("Level2b_PlayedEstablishingShot");
                Application.LoadLevel("Level2b");
            }
            else if (Input.GetKey(KeyCode.Backspace))
            {
                SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.NORMAL;
                DataStoreInstance.Remove(Application.loadedLevelName + "_PlayedEstablishingShot");
                Application.LoadLevel(Application.loadedLevelName);

            }
            else if (Input.GetKey(KeyCode.F10))
            {
                // F10 also toggles pause further down in this Update.
                GodMode();
            }
            else if (Input.GetKey(KeyCode.F9) && Input.GetKeyDown(KeyCode.Alpha2) && SingletonMonoBehaviour<LevelGameManager>.Instance is Level1GameManager)
            {
                ((Level1GameManager)SingletonMonoBehaviour<LevelGameManager>.Instance).FoodItemEaten("ChickenLeg", 1);
            }
            else if (Input.GetKey(KeyCode.F9) && Input.GetKeyDown(KeyCode.Alpha1) && SingletonMonoBehaviour<LevelGameManager>.Instance is Level1GameManager)
            {
                ((Level1GameManager)SingletonMonoBehaviour<LevelGameManager>.Instance).FoodItemEaten("RussianMeatPie", 1);
            }
            else if (Input.GetKey(KeyCode.F7) && !isShowingEstablishingShot)
            {
                // F7 replays the flyover even if it has been shown before, but not while one is
                // already running.
                StartCoroutine(ShowEstablishingShot());
            }
        }

        // Brightness steps use GetKeyUp, so there is one step per release, and they work without
        // cheats.
        if (Input.GetKeyUp(KeyCode.L) || Input.GetKeyUp(KeyCode.KeypadPlus))
        {
            NextColor();
        }
        else if (Input.GetKeyUp(KeyCode.K) || Input.GetKeyUp(KeyCode.KeypadMinus))
        {
            PrevColor();
        }

        // Escape toggles pause only in builds, not in the Windows or macOS editor; F10 and M work
        // everywhere.
        if (Input.GetKeyDown(KeyCode.F10) || (Application.platform != RuntimePlatform.WindowsEditor &&
                                            Application.platform != RuntimePlatform.OSXEditor &&
                                            Input.GetKeyDown(KeyCode.Escape)) || Input.GetKeyDown(KeyCode.M))
        {
            Paused = !Paused;
        }
    }

    /// <summary>
    /// Detaches the camera from its target and takes control away from the dog for the length of
    /// the flyover, then restores both.
    /// </summary>
    private IEnumerator ShowEstablishingShot()
    {
        GameObject oldTarget = Camera.target;
        Camera.target = null;

        Dog.SetIsControllable(false);
        isShowingEstablishingShot = true;

        var positionVectors = new System.Collections.Generic.List<Vector3>();
        var rotationVectors = new System.Collections.Generic.List<Vector3>();

        CameraRailNode currentNode = firstCameraRailNode;

        // Follows the next links from firstCameraRailNode until a node has none, collecting each
        // node's position and forward direction as Bezier control points.
        while(currentNode != null)
        {
            positionVectors.Add(currentNode.transform.position);
            rotationVectors.Add(currentNode.transform.TransformDirection(Vector3.forward));
            currentNode = currentNode.next;
        }

        var ease = Interpolate.Ease(Interpolate.EaseType.EaseInOutQuad);
        // Both curves use the same easing and duration, so position and look direction stay in
        // step.
        var posSeq = Interpolate.NewBezier(ease, positionVectors.ToArray(), establishingShotTime).GetEnumerator();
        var rotSeq = Interpolate.NewBezier(ease, rotationVectors.ToArray(), establishingShotTime).GetEnumerator();

        // This is checked every frame, so clearing isShowingEstablishingShot ends the flyover at
        // the current point.
        while (posSeq.MoveNext() && isShowingEstablishingShot)
        {
            Camera.transform.position = posSeq.Current;
            if (rotSeq.MoveNext())
            {
                // The interpolated forward vector becomes a rotation that faces along it.
                Camera.transform.rotation = Quaternion.LookRotation(rotSeq.Current);
            }
            yield return new WaitForEndOfFrame();
        }
        Camera.target = oldTarget;

        Dog.SetIsControllable(true);
        isShowingEstablishingShot = false;

        // Recorded even when the flyover is skipped, so Update will not play it again on a later
        // load of this scene.
        DataStoreInstance[Application.loadedLevelName + "_PlayedEstablishingShot"] = true;
    }

    private void NextColor()
    {
        if (ambientColors == null)
            return;
        // Stops at the last index; with 20 colors that is 19.
        if (currentAmbientColor == ambientColors.Length-1)
            return;

        currentAmbientColor++;
        RenderSettings.ambientLight = ambientColors[currentAmbientColor];

        // Saves the index as a fraction, e.g. 10 of 20 gives 0.5, which the AmbientLevel setter
        // turns back into index 10 at the next Start.
        DataStoreInstance["AmbientLevel"] = (float)currentAmbientColor / ambientColors.Length;
    }

    private void PrevColor()
    {
        if (ambientColors == null)
            return;
        if (currentAmbientColor == 0)
            return;

        currentAmbientColor--;
        RenderSettings.ambientLight = ambientColors[currentAmbientColor];

        DataStoreInstance["AmbientLevel"] = (float)currentAmbientColor / ambientColors.Length;
    }

    /// <summary>
    /// Deactivates the object named DogCatcher if there is one; it is not turned back on here.
    /// </summary>
    private void GodMode()
    {
        GameObject dogCatcher = GameObject.Find("DogCatcher");
        if (dogCatcher != null)
            dogCatcher.active = false;
    }

    public void LoadNextLevel()
    {
        Debug.Log("Load next level");
    }

    public void PlayerDie()
    {
        Lumos.Event("Died", Time.timeSinceLevelLoad);
        // Reloads the current scene by index, and the saved progress lets ResumeProgress return
        // the player to the stage they reached.
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Takes control away at once and reloads after the given number of seconds; it must be run
    /// with StartCoroutine.
    /// </summary>
    public IEnumerator PlayerDieAfter(float seconds)
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>().SetIsControllable(false);
        yield return new WaitForSeconds(seconds);
        PlayerDie();
    }

    /// <summary>
    /// This is static, so it is shared by every manager; Start clears it and PlayerDeathSequence
    /// sets it.
    /// </summary>
    public static bool IsShowingDeathSequence { get; set; }

    /// <summary>
    /// Timeline: control goes off and the camera flight starts at 0 s, the fade-out starts at 1 s,
    /// the dog catcher turns angry at 1.1 s, and the scene reloads at 2 s.
    /// </summary>
    public IEnumerator PlayerDeathSequence()
    {
        IsShowingDeathSequence = true;

		GameObject dcgo = GameObject.FindWithTag("DogCatcher");
		if(dcgo != null)
		{
			Debug.Log("Found dc");
			// Moving the dog catcher to the Player layer keeps it visible once the camera below
			// renders only the Player and IngameMenu layers.
			SetLayerRecursively(dcgo, LayerMask.NameToLayer("Player"));
		}

        Camera.target = null;
        Camera.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        Camera.GetComponent<Camera>().backgroundColor = Color.black;
        // A bit mask with one bit per layer; every other layer is culled, so only objects on these
        // two layers show on the black background.
        Camera.GetComponent<Camera>().cullingMask = (1 << LayerMask.NameToLayer("Player")) | (1 << LayerMask.NameToLayer("IngameMenu")) ;
        Dog.SetIsControllable(false);

        // A point 300 units above the dog, 100 to the right and 100 back, looking down at the dog.
        var targetPos = Dog.transform.position + Vector3.up * 300 + Vector3.right * 100 + Vector3.back * 100;
        var targetRot = Quaternion.LookRotation(Dog.transform.position - targetPos);

        // Runs alongside this coroutine, so the waits below overlap the 3 second flight.
        StartCoroutine(Camera.FlyTo(targetPos, targetRot, 3, 0.01f, Interpolate.EaseType.EaseInOutExpo));

        yield return new WaitForSeconds(1);

        GetComponent<FadeScene>().fadeSpeed = 1f;
        GetComponent<FadeScene>().FadeOut();

        yield return new WaitForSeconds(0.1f);

		if(dcgo != null)
		{
			dcgo.GetComponent<DogCatcher>().Angry = true;
		}

        yield return new WaitForSeconds(0.9f);

        PlayerDie();
    }

	/// <summary>
	/// Depth first: sets the object's layer, then recurses into each child's subtree; a null object
	/// ends that branch.
	/// </summary>
	public static void SetLayerRecursively(GameObject obj, int newLayer)
	{
		
		if ( null == obj )
		{
			return;
		}
		
		obj.layer = newLayer;
		
		foreach ( Transform child in obj.transform )
		{
			if ( null == child )
			{
				continue;
			}
			SetLayerRecursively( child.gameObject, newLayer );
		}
	}

    protected virtual void OnGUI()
    {
        
    }

    /// <summary>
    /// Forgets the flyover flags and progress for Level1a, Level1b, Level1c and Level2a; it needs
    /// an existing DataStore singleton.
    /// </summary>
    public static void ClearDataStore()
    {
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1a_PlayedEstablishingShot");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1b_PlayedEstablishingShot");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1c_PlayedEstablishingShot");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level2a_PlayedEstablishingShot");

        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1a_progress");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1b_progress");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level1c_progress");
        SingletonMonoBehaviour<DataStore>.Instance.Remove("Level2a_progress");
    }



}
