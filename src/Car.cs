/*
 * Drives a car toward a target and crushes the player it hits. Each frame the car faces its target
 * and moves straight at it at `speed` units per second. While its sound is stopped, it picks a new
 * random pitch. Hitting a Player-tagged collider flattens the player and switches off its
 * collisions and control. It then flies the camera to a high view and asks the level manager to
 * end the life after 8 seconds.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	
	public GameObject target;
	public AudioSource carSound;
	public float speed = 10f;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// `target` is set by the spawner right after the car is instantiated.
		transform.LookAt(target.transform.position);

		Vector3 direction = target.transform.position - transform.position;		
		// Normalizing makes the step independent of distance, so speed 10 at 60 fps moves about
		// 0.167 units per frame.
		transform.position += direction.normalized * speed * Time.deltaTime;
		
		if( !carSound.isPlaying )
		{
			// The pitch changes only while the clip is stopped, within 0.86 to 1.05.
			carSound.pitch = Random.Range( 0.86f, 1.05f );
		}
		
	}
	
	void OnCollisionEnter(Collision other)
	{
		if( other.collider.tag == "Player" )
		{
			Vector3 playerScale = other.collider.transform.localScale;
			// Only y is overwritten; x and z keep the player's own scale.
			playerScale.y = 1f;
			other.collider.transform.localScale = playerScale;
			
			CharacterController charController = other.gameObject.GetComponent<CharacterController>();
			// A zero radius plus no collision detection lets later cars pass through the flattened
			// player.
			charController.radius = 0;
			charController.detectCollisions = false;
			
			ThirdPersonController dogController = other.gameObject.GetComponent<ThirdPersonController>();
			dogController.SetIsControllable( false );
			
			other.collider.transform.position += Vector3.up * 1;
			
			ThirdPersonCameraController cameraController = GameObject.Find("ThirdPersonCamera").GetComponent<ThirdPersonCameraController>(); // find camera.....
			// These are world-axis offsets from the already lifted player: 400 up, 100 right and
			// 400 back.
			Vector3 newPosition      = other.collider.transform.position + Vector3.up * 400 + Vector3.right * 100 + Vector3.back * 400;
			Quaternion newRotation   = Quaternion.LookRotation( other.collider.transform.position - newPosition );
			
			// Run on the camera and the manager, so a car destroyed soon after does not stop them.
			cameraController.StartCoroutine( cameraController.FlyTo( newPosition, newRotation, 1f, 0.01f, Interpolate.EaseType.EaseInOutExpo ) );
			SingletonMonoBehaviour<LevelGameManager>.Instance.StartCoroutine(SingletonMonoBehaviour<LevelGameManager>.Instance.PlayerDieAfter( 8f )); // Restart level after a leeetle while...
		}
	}
}
