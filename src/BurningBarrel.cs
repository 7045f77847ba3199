using UnityEngine;

public class BurningBarrel : MonoBehaviour {
	
	bool closeToStickLighter = false;
	public GameObject burningBarrel;
	
	GameObject oilBarrel;
	public float meltSnowInRange = 100;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter(Collider other) {
		if (other.name == "aStickLighter") {
			closeToStickLighter = true;
		}
		
		// Only an object carrying a StickLighter lights the barrel once the lighter has been near.
		if (closeToStickLighter && other.gameObject.GetComponent<StickLighter>() != null && other.gameObject.GetComponent<StickLighter>().pickedUp && other.gameObject.GetComponent<StickLighter>().isBurning)
		{
			other.gameObject.GetComponent<GlowControl>().Glow(false);
			
			//Destroy OilBarrel and place a burning barrel
			oilBarrel = transform.parent.gameObject;
			// With no burning barrel prefab nothing changes and the glow stays off.
			if (burningBarrel == null) {
				return;
			}
			Instantiate(burningBarrel, oilBarrel.transform.position, oilBarrel.transform.rotation);
			Collider[] snowpiles = Physics.OverlapSphere(transform.position, meltSnowInRange);
			foreach (Collider pile in  snowpiles) {
				// Only colliders named exactly Snowpile within meltSnowInRange melt.
				if (pile.name == "Snowpile") {
					pile.GetComponent<MeltingSnow>().setMelting(true);
				}
			}

			Destroy(oilBarrel);
			
			//Drop StickLighter
			other.gameObject.transform.parent = null;	
			// Destroy is deferred, so collider here still finds the old collider until the frame
			// ends, not the new BoxCollider.
			Destroy(other.gameObject.collider);
			other.gameObject.AddComponent<BoxCollider>();
			Destroy(other.gameObject.transform.FindChild("StickFlame(Clone)").gameObject);
			other.gameObject.collider.isTrigger = false;
			other.gameObject.rigidbody.isKinematic = false;
			other.gameObject.GetComponent<StickLighter>().pickedUp = false;

		}
	}
	
	void OnTriggerExit(Collider other) {
		if (other.name == "aStickLighter") {
			closeToStickLighter = false;
		}
	}
}
