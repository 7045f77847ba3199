using UnityEngine;

public class DeathTrigger : MonoBehaviour {

	// trigger placed at bottom of a waterfall to kill the player when entering
	public Vector3 camGlideOffset;
	
	void OnTriggerEnter (Collider collider) {
		// if the player enters damaging volume
		if(collider.gameObject.tag == "Player") {
			// get rid of the lookat for the camera controller
			// turn on the killing of the doge
			SingletonMonoBehaviour<LevelGameManager>.Instance.Camera.target = null;

			ThirdPersonCameraController tpcController = GameObject.Find("ThirdPersonCamera").GetComponent<ThirdPersonCameraController>();
			// The offset is applied in world axes around the dog, and z is flipped because it uses
			// Vector3.back: an offset of (0, 5, 10) puts the camera 5 up and 10 toward -z.
			Vector3 curCamPos = SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.transform.position + Vector3.up*camGlideOffset.y + Vector3.right*camGlideOffset.x + Vector3.back*camGlideOffset.z;
			// The camera turns to face the dog from its new position.
			Quaternion targetRot = Quaternion.LookRotation(SingletonMonoBehaviour<LevelGameManager>.Instance.Dog.transform.position - curCamPos);
			StartCoroutine(tpcController.FlyTo(curCamPos, targetRot, 1f, 0.01f, Interpolate.EaseType.EaseInOutExpo));
			// have a delay for the doge to swim down, play drowning animation/sound
			StartCoroutine(SingletonMonoBehaviour<LevelGameManager>.Instance.PlayerDieAfter(3f));
		}
	}
}
