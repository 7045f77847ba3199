/*
 * Dig site that spawns a buried object. While the player is inside its trigger, it registers
 * itself as the DigSite on the player's Actions component. Dig then places objectToDigOut on the
 * terrain surface under the given point and hands its Food component to the player as CanEat.
 * canDig is cleared by Dig, and is false from the start when no object is assigned, so each site
 * can be dug once at most.
 */
using UnityEngine;

public class DigOut : MonoBehaviour {
    public GameObject objectToDigOut;
    Actions dog;
	public AudioSource digSound;
	bool canDig = true;
	// Use this for initialization
	void Start () {
        dog = GameObject.FindGameObjectWithTag("Player").GetComponent<Actions>();
		
		if (objectToDigOut == null) {
			canDig = false;
			Debug.LogWarning("No object is assigned to the dig site", this);
		}
	}
	
	public void OnTriggerEnter(Collider coll) {
		
		if (canDig && coll.tag == "Player") {
			dog.DigSite = this;
		}
    }
	
    void OnTriggerExit(Collider coll) {

		// Clears the reference only if it still points at this site, so leaving one site doesn't
		// unregister another site the player has entered since.
		if (canDig && coll.tag == "Player" && dog.DigSite == this) {
			dog.DigSite = null;
		}
    }
	
	public void playParticles(Vector3 position, Vector3 direction){
		Transform trans = this.transform.FindChild("DirtParticles");
		trans.position = position;
		// Forcing y to 1 before normalizing tilts the spray upward; for example, a direction of
		// (1,0,0) becomes (1,1,0), aiming 45 degrees up.
		direction.y = 1;
		trans.rotation = Quaternion.LookRotation(direction.normalized);
		trans.gameObject.particleSystem.Play();
		digSound.Play();
	}
	
	
	public void Dig(Vector3 position){
		// Cleared first so the triggers stop re-registering this site once it has been dug.
		canDig = false;
        float yValue = Terrain.activeTerrain.SampleHeight(position);
        // SampleHeight is relative to the terrain; the terrain's y is added to it.
        yValue += Terrain.activeTerrain.transform.position.y;
        Debug.Log(yValue);

        if(objectToDigOut != null)
        {
            GameObject instance = (GameObject)Instantiate(objectToDigOut,
                                       new Vector3(position.x, yValue, position.z), Quaternion.identity);
            // The player can eat the spawned object only if it carries a Food component.
            dog.CanEat = instance.GetComponent<Food>();
        }


		dog.DigSite = null;
	}
	
}
