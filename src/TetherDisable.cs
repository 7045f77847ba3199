/*
 * Spawns numberOfPigeons copies of pigeonObject tethered to this object's position, then flies the
 * flock up and back on player trigger events. While the player is inside, SendFlyingUp moves each
 * tether pigeonFlyHeight above the origin, raises evasion and wander, lets the vehicles leave the
 * plane and restores their air speed. On exit the tethers return to the origin, and each bird
 * steers to its chosen start position with comingDown set on its PigeonAnim. With spawnEnabled
 * false nothing spawns, and isEnabled keeps its inspector value.
 */
using UnityEngine;
using System.Collections;

public class TetherDisable : MonoBehaviour
{
	public GameObject pigeonObject; //will be turned into random pigeon thing
	public int numberOfPigeons;

	public bool flyUpOnEnter;
	public bool flyBackOnExit;

	public float pigeonFlyHeight;
	public float flyingDiameter;

	

	public float tetherWeightHigh;
	public float tetherWeightLow;
	public float wanderWeightHigh;

	bool goingUp;
	bool sentFlying;

	public bool isEnabled;

	float maximumDistance;

	float airSpeed;

	Vector3 originTether;
	Vector3 tetherHigh;

	ArrayList pigeons = new ArrayList();

	public bool spawnEnabled = true;


	// Use this for initialization
	void Start ()
	{
		//If not a dummy, dont spawn --> is replace by enabling script
		if (spawnEnabled == false) return;

		for (int i = 0; i < numberOfPigeons; i++)
		{
			GameObject pigeon = (GameObject) Instantiate(pigeonObject);
			SteerForTether tether = pigeon.GetComponent<SteerForTether>();
			tether.TetherPosition = transform.position;

			originTether = tether.TetherPosition;

			pigeon.transform.position = transform.position;

			pigeons.Add(pigeon);

			isEnabled = true;

			// Saved from the last pigeon and restored when flying up, since PigeonAnim caps max
			// speed at 40 on landing.
			airSpeed = pigeon.GetComponent<AutonomousVehicle>().MaxSpeed;

			// This uses integer division. With 10 pigeons the limit is 2, so indexes 0 to 2 keep
			// their audio and the other seven are silenced.
			if (i > numberOfPigeons/5) {
				pigeon.GetComponentInChildren<AudioSource>().enabled = false;
			}
		}

		//Calculate the highest Tether:
		tetherHigh = new Vector3 (originTether.x, originTether.y + pigeonFlyHeight, originTether.z);
	}

	
	// Update is called once per frame
	void Update ()
	{

		// Re-applied each frame while going up, since PigeonAnim switches vehicles back to planar
		// when they land.
		if (goingUp == true) {

			foreach (GameObject pigeon in pigeons) {
				if (pigeon != null) {
					AutonomousVehicle vehicle = pigeon.GetComponent<AutonomousVehicle>();
					vehicle.IsPlanar = false;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other){

		if (isEnabled == false)
			return;

		if (flyUpOnEnter == false)
			return;

		if (other.tag != "Player")
			return;

		if (sentFlying == false) SendFlyingUp();
	}

	void OnTriggerExit(Collider other){

		if (flyBackOnExit == false)
			return;
		
		if (other.tag != "Player")
			return;

		// Exit skips the isEnabled check, so the flock is sent back even when flying up is turned
		// off.
		sentFlying = false;

		//Send them back!
		foreach (GameObject pigeon in pigeons) {
			
			goingUp = false;

			SteerForEvasion evade = pigeon.GetComponent<SteerForEvasion>();
			evade.Weight = 0f;
		
			SteerForPoint goingDownSteer = pigeon.GetComponent<SteerForPoint>();
			SteerForTether returnTether = pigeon.GetComponent<SteerForTether>();
			SteerForWander wanderOn = pigeon.GetComponent<SteerForWander>();
			
			returnTether.Weight = tetherWeightLow;
			wanderOn.Weight = 0f;
			
			returnTether.TetherPosition = originTether;
			
			// A wide 60-unit leash is used while the birds descend toward their start points with
			// a point-steering weight of 50.
			returnTether.MaximumDistance = 60f;
			
			RandomizeStartPosition randomize = pigeon.GetComponent<RandomizeStartPosition>();
			
			PigeonAnim anim = pigeon.GetComponentInChildren<PigeonAnim>();
			
			anim.comingDown = true;
			
			//Please dont check this against calculated height
			goingDownSteer.TargetPoint = randomize.getChosenPostion();
			
			goingDownSteer.Weight = 50f;
			
		}
		
	}

	/// <summary>
	/// Runs SendFlyingUp every physics step while the player is inside. sentFlying, which is
	/// cleared on exit, lets Enter skip a second call.
	/// </summary>
	void OnTriggerStay(Collider other){

		if (isEnabled == false)
			return;

		if (flyUpOnEnter == false)
			return;

		if (other.tag == "Player") {
			sentFlying = true;
			SendFlyingUp();
		}
	}


	void SendFlyingUp ()
	{
		foreach (GameObject pigeon in pigeons) {
			if (pigeon != null){

				goingUp = true;
			
				SteerForPoint goingDownSteer = pigeon.GetComponent<SteerForPoint>();
				goingDownSteer.Weight = 0f;

				SteerForEvasion evade = pigeon.GetComponent<SteerForEvasion>();
				evade.Weight = 150f;

				SteerForTether goingUpTether = pigeon.GetComponent<SteerForTether>();
				AutonomousVehicle vehicle = pigeon.GetComponent<AutonomousVehicle>();
				vehicle.IsPlanar = false;
				SteerForWander wanderOn = pigeon.GetComponent<SteerForWander>();

			
				goingUpTether.TetherPosition = tetherHigh;
			
				goingUpTether.MaximumDistance = flyingDiameter;
				goingUpTether.Weight = tetherWeightHigh;
				wanderOn.Weight = wanderWeightHigh;
			
				PigeonAnim anim = pigeon.GetComponentInChildren<PigeonAnim>();
			
				anim.comingDown = false;
			
				Animation animate = pigeon.GetComponentInChildren<Animation>();
				animate.CrossFade("flying");

				pigeon.GetComponent<AutonomousVehicle>().MaxSpeed = airSpeed;
			}		
		}
		
	}

}
