/*
 * When the named convertible trigger enters, the target object is swapped for the becomes object,
 * which is placed at the target with an offset. The trigger's parent and this converter are
 * removed, and the player's box interaction is ended.
 */
using UnityEngine;

public class BoxStackConverter : MonoBehaviour {
	
	public GameObject target;
	public GameObject becomes;
	public Vector3 positionOffset;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.name == "ConvertableTrigger") {
			Destroy(target);
			// Destroy is deferred until the end of the frame, so the target's transform can still
			// be read after the call.
			becomes.transform.position = target.transform.position;
			becomes.transform.position += positionOffset;
			// The trigger collider must sit under a parent, because the parent object is destroyed
			// here.
			Destroy(other.transform.parent.gameObject);
			GameObject.FindGameObjectWithTag("Player").GetComponent<Actions>().ForceStopBoxInteraction();
			Destroy(gameObject);
		}
	}
}
