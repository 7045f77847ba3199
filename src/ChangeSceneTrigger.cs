/*
 * Ends a level when the player enters this trigger, and also fades out the music object picked by
 * scene name in Start: Music for Level1a, Level1b, Level1c and Level2a, and ChaseLaika for
 * LevelChase. Level1b first plays a dog-catcher chase, Level2a first plays a short pause with the
 * dog frozen, and every other scene fades out at once. Each path sets the fade speed on the level
 * manager's FadeScene before calling FadeOut(nextScene).
 */
using UnityEngine;
using System.Collections;

public class ChangeSceneTrigger : MonoBehaviour {
	public string nextScene;

	private GameObject goMusic;
	
	void Start () {
		if (Application.loadedLevelName == "Level1a" || Application.loadedLevelName == "Level1b" || Application.loadedLevelName == "Level1c" || Application.loadedLevelName == "Level2a") {
			goMusic = GameObject.Find("Music");
		}
		
		if (Application.loadedLevelName == "LevelChase") {
			goMusic = GameObject.Find("ChaseLaika");
		}
	}

    private bool isFadingToChange;
    /// <summary>
    /// Applied before the immediate fade and the Level1b chase fade; FoundNiceMan uses a fixed 0.1
    /// instead.
    /// </summary>
    public float fadeOutSpeed = 0.5f;

	void Update () {
	}

	void OnTriggerEnter(Collider other) {
		// The Manager tag check lets the trigger fire only once.
		if(other.tag == "Player" && this.tag != "Manager") {
			// Records the level's completion along with the seconds since the level loaded.
			Lumos.Event("Completed "+Application.loadedLevelName, Time.timeSinceLevelLoad);

			// Retagging this object makes the check above fail on a second entry.
			this.tag = "Manager"; // make sure can only be triggered once

			if(Application.loadedLevelName == "Level1b") {
				StartCoroutine(DogCatcherChaseOutDoor());
				// no transition to next scene yet, but trigger the dog catcher
			}
			else if (Application.loadedLevelName == "Level2a") {
				StartCoroutine(FoundNiceMan());
			}
			else {
				SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().fadeSpeed = fadeOutSpeed; // Menu fade is different
				SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().FadeOut(nextScene);
				
				// trigger music change
				
				if(goMusic.GetComponent<MusicFader>() != null) {
					goMusic.GetComponent<MusicFader>().FadeMusic();
				}
			}
		}
	}

	/// <summary>
	/// If no DogCatcherEndWaypoint exists, nothing runs, so Level1b never fades out from this
	/// trigger.
	/// </summary>
	IEnumerator DogCatcherChaseOutDoor() {
		GameObject endWaypoint = GameObject.Find("DogCatcherEndWaypoint");
		if(endWaypoint != null) {
			GameObject go = GameObject.Find("DogCatcherChaseCameraPos");
			DogCatcher dc = GameObject.FindGameObjectWithTag("DogCatcher").GetComponent<DogCatcher>();
			// The dog catcher is hidden while the camera flies to the chase position and is shown
			// again only after FlyTo finishes.
			dc.gameObject.SetActiveRecursively(false);
			yield return StartCoroutine(SingletonMonoBehaviour<LevelGameManager>.Instance.Camera.FlyTo(go.transform.position, go.transform.rotation, 4, 0.01f, Interpolate.EaseType.EaseInOutExpo));
			dc.gameObject.SetActiveRecursively(true);
			dc.runAfterTheDogThroughTheDoor(endWaypoint.transform.position, 200.0f);
			// Waits frame by frame until the dog catcher is within 100 units of the dog, then
			// fades.
			while(Vector3.Distance(dc.transform.position, SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.transform.position) > 100) {
				yield return new WaitForEndOfFrame();
			}
			SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().fadeSpeed = fadeOutSpeed; // Menu fade is different
			SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().FadeOut(nextScene);
			
			// trigger music change
			
			if(goMusic.GetComponent<MusicFader>() != null) {
				goMusic.GetComponent<MusicFader>().FadeMusic();
			}
		}
	}

	IEnumerator FoundNiceMan () {
		// The dog is frozen in Idle for two seconds before the slower 0.1 fade begins.
		SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.SetIsControllable(false);
		SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.SetCharState(ThirdPersonController.CharacterState.Idle);
		yield return new WaitForSeconds(2);
		SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().fadeSpeed = 0.1f; // Menu fade is different
		SingletonMonoBehaviour<LevelGameManager>.Instance.GetComponent<FadeScene>().FadeOut(nextScene);

		// trigger music change
		
		if(goMusic.GetComponent<MusicFader>() != null) {
			goMusic.GetComponent<MusicFader>().FadeMusic();
		}
		yield return null;
	}

}
