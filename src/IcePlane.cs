/*
 * Each frame, once the Player-tagged object is within minDistancePlayerIce of this collider's
 * bounds, a downward raycast from the player checks whether this object lies directly beneath it,
 * and the result goes into playerOnIce.
 */
using UnityEngine;

public class IcePlane : MonoBehaviour
{
	public float minDistancePlayerIce = 10f;
	public bool playerOnIce = false;

	private float distancePlayerIce;
	private GameObject player;
	 
	void Start()
	{
		FindPlayer();
	}

	void FindPlayer() {
		player = GameObject.FindGameObjectWithTag ("Player");
	}

	bool PlayerCloseToIce() {
		Vector3 point = this.collider.ClosestPointOnBounds (player.transform.position);
		distancePlayerIce = Vector3.Distance (point, player.transform.position);
		return distancePlayerIce < minDistancePlayerIce;
	}

	void Update()
	{
		if (player == null) {
			FindPlayer();
			if (player == null) {
				return;
			}
		}
		// While the player is farther away, playerOnIce keeps its last value.
		if (!PlayerCloseToIce()) {
			return;
		} else {
			playerOnIce = isObjectOnIce(player);
		}
	}

	public bool isObjectOnIce(GameObject obj)
	{
		return isPointAboveIce(obj.transform.position);
	}
	
	public bool isPointAboveIce(Vector3 point)
	{
		RaycastHit hit;
		// The ray reaches 100 units down; it returns false on no hit or when another collider is
		// hit first.
		if (Physics.Raycast(point, Vector3.down, out hit, 100)) {
			return hit.collider.gameObject == this.gameObject;
		} 
		return false;
	}
}
