/*
 * Moves the object along axis and rotates it about tiltAxis, both following sine waves of time
 * from the start position, which gives a continuous bob and sway.
 */
using UnityEngine;

public class Bob : MonoBehaviour {
	
	public Vector3 axis = Vector3.up;
	public float min = -10;
	public float max = 10;
	public float speed = 1;
	private float phasing;
	private Vector3 initialPosition;
	public Vector3 tiltAxis = Vector3.right;
	
	public float tiltMin = -10;
	public float tiltMax = 10;
	public float tiltSpeed = 0.3f;
	
	public bool randomTiltAxis = false;

	// Use this for initialization
	void Start () {
		// A random phase per instance keeps several bobbing objects out of step. A random tilt
		// axis is a unit direction in the horizontal XZ plane.
		phasing = Random.Range(-3.14f, 3.14f);
		initialPosition = transform.position;
		
		if (randomTiltAxis) {
			Vector2 randTiltAx = Random.insideUnitCircle.normalized;
			tiltAxis = new Vector3 (randTiltAx.x, 0, randTiltAx.y);
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = initialPosition + axis * (min + Mathf.Sin((Time.time + phasing) * speed) * (max - min));
		
		transform.rotation = Quaternion.AngleAxis(tiltMin + Mathf.Sin((Time.time + phasing) * tiltSpeed) * (tiltMax - tiltMin), tiltAxis);
		
	}
}
