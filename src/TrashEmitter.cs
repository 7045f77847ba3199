/*
 * Checks every frame whether the can has tipped over, judged by how far its forward axis is from
 * straight down. While tipped and under the trashToSpawn quota, it spills a batch of trash prefabs
 * in front of the opening each frame. The first batch also spills one edible item, makes the can
 * heavier and tells the lid sound that the lid is off. A hit from a DogCatcher-tagged object plays
 * the trash sound.
 */
using UnityEngine;

public class TrashEmitter : MonoBehaviour {
	float angleToDown;
	int trashObjectsSpawned = 0;
	public int trashToSpawn = 12;
	bool spawnedFoodItem = false;
	public Transform myLid;
	
	public Transform trashPrefab1;
	public Transform trashPrefab2;
	public Transform trashPrefab3;
	public Transform trashPrefab4;
	public Transform trashPrefab5;
	public Transform eatableTrash;
	/// <summary>
	/// Gives read-only access to whether the first spill has already changed the can's mass.
	/// </summary>
	public bool HasDisplacedLid {
		get {
			return hasDisplacedLid;
		}
	}
	
	/** Has the trash can already displaced the lid (changed mass)? */
	private bool hasDisplacedLid = false;
	
	public AudioSource trashSound;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// A forward axis pointing straight down measures 180, so a value under 170 means it has
		// tilted more than 10 degrees from down.
		angleToDown = Vector3.Angle(transform.forward, Vector3.down);
		
		// The quota is checked before each batch, which adds 5 items (6 on the first). With
		// trashToSpawn = 12 the counts go 0 → 6 → 11 → 16, so three batches spawn.
		if (angleToDown < 170 && trashObjectsSpawned < trashToSpawn) {

			// Changes the global collision matrix: contacts between layers 15 and 12 are ignored
			// for every object, not only this can.
			Physics.IgnoreLayerCollision(15, 12);

						// The lid is displaced on the first spill.
						if (!hasDisplacedLid) {
								transform.rigidbody.mass = 100;
								hasDisplacedLid = true;
						}
						trashSound.Play();
						this.gameObject.GetComponentInChildren<BoxSound>().SetLidOff(true);
						// Three items are spread sideways around a point 50 units out along
						// forward, pulled back 3 along the lid's forward. Items 4 and 5 land
						// straight ahead at 50 and 60 units.
						Instantiate (trashPrefab1, transform.position + transform.forward * 50 + new Vector3 (12, 0, 12) - myLid.transform.forward * 3, Random.rotation);
						trashObjectsSpawned += 1;
						Instantiate (trashPrefab2, transform.position + transform.forward * 50 + new Vector3 (-12, 0, -12) - myLid.transform.forward * 3, Random.rotation);
						trashObjectsSpawned += 1;
						Instantiate (trashPrefab3, transform.position + transform.forward * 50 + new Vector3 (-12, 0, 12) - myLid.transform.forward * 3, Random.rotation);
						trashObjectsSpawned += 1;
						Instantiate (trashPrefab4, transform.position + transform.forward * 50, Random.rotation);
						trashObjectsSpawned += 1;
						Instantiate (trashPrefab5, transform.position + transform.forward * 60, Random.rotation);
						trashObjectsSpawned += 1;
						if (!spawnedFoodItem) {
								spawnedFoodItem = true;
								Instantiate (eatableTrash, transform.position + transform.forward * 60, Random.rotation);
								trashObjectsSpawned += 1;
						}
				}

	}
	

	
	
	void OnCollisionEnter(Collision other) {
		// Trigger sound IF DogCatcher hits trash can - first time
		if (other.gameObject.CompareTag("DogCatcher")) {
			Debug.Log ("Dogcatcher collided!");
			trashSound.Play();
		}
	}
}
