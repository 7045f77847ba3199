/*
 * Extends the level manager so that the first food item eaten spawns the dog catcher at the first
 * destination and plays a short camera cut to show it. SpawnDogCatcher gives the spawned
 * DogCatcher the whole destinations array and registers a narration event if one exists in the
 * scene. RevealDogCatcher takes control away from the player, flies the camera to a marker and
 * back, then restores player control and the camera target.
 */
using UnityEngine;
using System.Collections;

public class Level1BGameManager : Level1GameManager {
    public GameObject dogCatcher;
    public GameObject[] destinations;

    
    public override void FoodItemEaten(string name, int amount = 1)
    {
        base.FoodItemEaten(name, amount);
        // Only a count of exactly 1 triggers this, so later food items don't spawn another
        // catcher.
        if (eatenFoodItems == 1)
        {
            if (dogCatcher != null && destinations != null && destinations.Length > 0)
            {
                SpawnDogCatcher();

                StartCoroutine(RevealDogCatcher());
            }
        }
    }

	private void SpawnDogCatcher(){

		GameObject instance = (GameObject)Instantiate(dogCatcher,
		                           destinations [0].transform.position, Quaternion.identity);
        instance.GetComponent<DogCatcher>().destination = destinations;

        GameObject anEvent = GameObject.Find("NarrationTriggerAllHer");
        if(anEvent != null)
        {
            SingletonMonoBehaviour<NarrationManager>.Instance.Register(anEvent.GetComponent<NarrationEvent>()); 
        }
	}
    
    public override void FoodEatenBeforeSpawn(int amount)
    {
        base.FoodEatenBeforeSpawn(amount);
        // Unlike FoodItemEaten, this path spawns the catcher without the camera reveal.
        if (amount >= 1)
            SpawnDogCatcher();
    } 


    IEnumerator RevealDogCatcher()
    {
        // The camera's target, position and rotation are saved before any flight, so the second
        // FlyTo can return to them and the target can be restored at the end.
        GameObject oldCamTarget = Camera.target;
        Vector3 oldCamPos = Camera.transform.position;
        Quaternion oldCamRot = Camera.transform.rotation;

        GameObject target = GameObject.Find("DogCatcherCameraPos");

        yield return new WaitForSeconds(2f);

        GameObject player = GameObject.FindGameObjectWithTag("Player").gameObject;
        player.GetComponent<ThirdPersonController>().SetIsControllable(false);

        // Yielding on the nested coroutine waits for each flight to finish before the next step
        // starts.
        yield return StartCoroutine(Camera.FlyTo(target.transform.position, target.transform.rotation, 2f, 0.01f, Interpolate.EaseType.EaseInOutExpo));

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Camera.FlyTo(oldCamPos, oldCamRot, 4f, 0.03f, Interpolate.EaseType.EaseInOutExpo));

        player.GetComponent<ThirdPersonController>().SetIsControllable(true);

        Camera.target = oldCamTarget;
    }
}
