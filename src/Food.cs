using UnityEngine;

public class Food : MonoBehaviour {
	protected Actions dog;
	protected bool canEat = true;
	
	void Start () {
		// Requires a Player-tagged object that has an Actions component at Start.
		dog = GameObject.FindGameObjectWithTag ("Player").GetComponent<Actions>();
	}

	public void OnTriggerEnter(Collider coll) {
		if(canEat && coll.tag == "Player"){
		dog.CanEat = this;
		}
	}

	void OnTriggerExit (Collider coll){
		// Once eating has started, leaving the trigger does not clear the target.
		if(canEat && coll.tag == "Player" && dog.CanEat == this && !dog.StartedEating){
			dog.CanEat = null;
		}

	}

	/// <summary>
	/// Also removes any dig site the player is standing in, then stops this food from being offered
	/// again.
	/// </summary>
	public virtual void EatMe(){
		GameObject[] jumpPoints = GameObject.FindGameObjectsWithTag("InterestingObject");
		foreach(GameObject go in jumpPoints) {					//destroying dig in trigger with food
			if(go.GetComponent<InterestingObject>().objType == InterestingObject.InterestingObjectType.DigSite) {
				if(go.GetComponent<InterestingObject>().PlayerInside()){
					go.SendMessage("Destroy", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		canEat = false;

		if (transform.childCount == 0){ //no children? destroy and done, damn it.
			Destroy(gameObject);
		}
		else {		
			// Destroy takes effect at the end of the frame, so the child indices stay valid while
			// this loop runs.
			for(int i = 0; i < transform.childCount; i++){		//destroy all children that we want gone and are not tagged for exceptions
				if(transform.GetChild (i).gameObject.tag != "NotEdible") { 
					Destroy(transform.GetChild(i).gameObject);
				}
				
			}
		}
		dog.CanEat = null; //make sure we can't eat the food again
		
	}
}
