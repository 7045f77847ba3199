/*
 * Counts the food items the player eats and opens the end door once, as soon as the count reaches
 * neededFoodItems. In Level1b and Level1c each eaten item also moves LevelCurrentState through
 * FOOD_A, FOOD_B and FOOD_AB, chosen by the prefix of the food's name. When a camera shot location
 * is set, the door opens during a scripted camera fly-over; otherwise it opens at once. The
 * spawnedEndTrigger flag keeps the opening from repeating.
 */
using UnityEngine;
using System.Collections;

public class Level1GameManager : LevelGameManager
{
	/// <summary>
	/// Set outright by FoodEatenBeforeSpawn and added to by FoodItemEaten.
	/// </summary>
	protected int eatenFoodItems = 0;

	// Spawn end trigger only once
	private bool spawnedEndTrigger = false;
	
	// only for trigger door event
	public GameObject endDoor;
	public Light endLight;
	
	// Camera Target to Jump to
	public GameObject endCameraShotLocation;
	
	public int maxFoodItems = 1;
	public int neededFoodItems = 1;
	
	public float showDoorTime = 3f;

	// door sounds
	public AudioClip[] doorSounds;
	public AudioSource doorSound;
	public float doorMasterVolume;

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected override void Start() {
		base.Start();
	}
	
	protected override void Update () {
		base.Update();
	}
	
	/// <summary>
	/// Takes an absolute count rather than an increment, and opens the door directly, with no
	/// camera sequence, narration or analytics event.
	/// </summary>
	public virtual void FoodEatenBeforeSpawn(int amount) {
		eatenFoodItems = amount;
		if(eatenFoodItems >= neededFoodItems && !spawnedEndTrigger) {
			OpenEndDoor();
			spawnedEndTrigger = true;
		}
	}
	
	public virtual void FoodItemEaten(string name, int amount = 1) {
		eatenFoodItems += amount;
		Lumos.Event("Ate food: " + name, Time.timeSinceLevelLoad);
		
		// only for 1b
		if(Application.loadedLevelName == "Level1b")
		{
			// Once A or B is recorded, any further item moves the state to FOOD_AB_EATEN.
			// Otherwise the name prefix picks A or B, and an unmatched name leaves the state as it
			// is. Example: eating "ChickenLeg2" sets FOOD_A_EATEN, and the next item of any name
			// sets FOOD_AB_EATEN.
			if(SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState == LevelProgressionState.FOOD_A_EATEN || SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState == LevelProgressionState.FOOD_B_EATEN)
			{
				SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_AB_EATEN;
			}
			else{
				if(name.StartsWith("ChickenLeg")) {
					SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_A_EATEN;
				}
				if(name.StartsWith("RussianMeatPie")) {
					SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_B_EATEN;
				}
			}
		}
		// only for 1c
		else if(Application.loadedLevelName == "Level1c")
		{
			if(SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState == LevelProgressionState.FOOD_A_EATEN || SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState == LevelProgressionState.FOOD_B_EATEN)
			{
				SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_AB_EATEN;
			}
			else{
				if(name.StartsWith("Rat")) {
					SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_A_EATEN;
				}
				if(name.StartsWith("Pigeon")) {
					SingletonMonoBehaviour<LevelGameManager>.Instance.LevelCurrentState = LevelProgressionState.FOOD_B_EATEN;
				}
			}
		}
		
		// With neededFoodItems = 1, the first item eaten spawns the trigger, and the flag blocks
		// it for every later item.
		if(eatenFoodItems >= neededFoodItems && !spawnedEndTrigger) {
				SpawnEndTrigger();
				spawnedEndTrigger = true;
		}
	}
	
	protected virtual void SpawnEndTrigger() {
		Lumos.Event("Unlocked door in " + Application.loadedLevelName, Time.timeSinceLevelLoad);
		// Narration stuff
		GameObject narrDoorUnlocked = GameObject.Find("NarrationTriggerThereWasHardly");
		if(narrDoorUnlocked != null)
			SingletonMonoBehaviour<NarrationManager>.Instance.Register(narrDoorUnlocked.GetComponent<NarrationEvent>());
		
		// The door opens inside the coroutine, so without a shot location it must be opened here
		// instead.
		if(endCameraShotLocation != null) {
			StartCoroutine(CameraShowEndSequence());
		} else {
			OpenEndDoor();
		}
	}
	/// <summary>
	/// Waits 2 s, saves the camera target and pose, and locks player input. It then flies to the
	/// shot, opens the door, holds for showDoorTime and flies back. Outside Level1a it takes the
	/// path-based flight and makes the DogCatcher angry for the duration. Level1a takes an
	/// expo-eased flight with a slower 4 s return.
	/// </summary>
	IEnumerator CameraShowEndSequence() {
		yield return new WaitForSeconds(2f);
		// store old cam values
		GameObject oldCamTarget = Camera.target;
		var oldCamPos = Camera.transform.position;
		var oldCamRot = Camera.transform.rotation;
		var targetPos = endCameraShotLocation.transform.position;
		var targetRot = endCameraShotLocation.transform.rotation;
		GameObject player = GameObject.FindGameObjectWithTag("Player").gameObject;
		player.GetComponent<ThirdPersonController>().SetIsControllable(false);
		
		if(Application.loadedLevelName != "Level1a") {
			// These levels need an object tagged DogCatcher that carries a DogCatcher component.
			DogCatcher dc = GameObject.FindGameObjectWithTag("DogCatcher").GetComponent<DogCatcher>();
			
			dc.Angry = true;
			yield return StartCoroutine(Camera.FlyToViaPath(targetPos, targetRot, 2f));
			OpenEndDoor();
			yield return new WaitForSeconds(showDoorTime);
			yield return StartCoroutine(Camera.FlyToViaPath(oldCamPos, oldCamRot, 1f));
			dc.Angry = false;
			dc.State = DogCatcher.DogCatcherState.LookingAround;
		} else {
			yield return StartCoroutine(Camera.FlyTo(targetPos, targetRot, 2f, 0.01f, Interpolate.EaseType.EaseInOutExpo));
			OpenEndDoor();
			yield return new WaitForSeconds(showDoorTime);
			yield return StartCoroutine(Camera.FlyTo(oldCamPos, oldCamRot, 4f, 0.01f, Interpolate.EaseType.EaseInOutExpo));
		}
		player.GetComponent<ThirdPersonController>().SetIsControllable(true);
		// The fly-back restores only the pose, so the follow target is set back here.
		Camera.target = oldCamTarget;
	}
	
	/// <summary>
	/// Opens the end door.
	/// Also fake endLight.
	/// </summary>
	private void OpenEndDoor() {
		
		if(endDoor != null) {
			// endDoor must carry a HingeJoint.
			HingeJoint door = endDoor.GetComponent<HingeJoint>();
			
			// for 1c
			if(Application.loadedLevelName == "Level1c") {
				// Level1c uses the second clip, so doorSounds needs at least two entries. It plays
				// 0.65 below the master volume.
				doorSound.clip = doorSounds[1];
				doorSound.volume = doorMasterVolume-0.65f;
				doorSound.Play();
			}
			// MEOW for 1b
			else if(Application.loadedLevelName == "Level1b") {
				// Play Narration
				GameObject narration = GameObject.Find("NarrationTriggerThereWasNo");
				if(narration != null) {
					SingletonMonoBehaviour<NarrationManager>.Instance.Register(narration.GetComponent<NarrationEvent>());
				}		
				doorSound.clip = doorSounds[0];
				doorSound.volume = doorMasterVolume;
				doorSound.Play();
			}
			// Any other level plays clip 0 at full doorMasterVolume.
			else {
				doorSound.clip = doorSounds[0];
				doorSound.volume = doorMasterVolume;
				doorSound.Play();
			}
			
			// JointLimits is a struct, so it is copied, changed and assigned back. Changing
			// door.limits.max directly would not reach the joint. The hinge can then swing to 120
			// degrees, driven by its motor.
			JointLimits limits = door.limits;
			limits.max = 120f;
			door.limits = limits;
			door.useMotor = true;
			
			// Set here as well, so a door opened from the camera sequence or FoodEatenBeforeSpawn
			// cannot be opened again.
			spawnedEndTrigger = true;
		} else {
			Debug.LogWarning("No door to end level assigned to GameManager.");
		}
		
		if(endLight != null) {
			endLight.enabled = true;
		}
	}
	
	protected override void OnGUI() {
		// The skin is assigned before the base draws, so the base GUI uses it.
		GUI.skin = guiSkin;
		base.OnGUI();
	}
}
