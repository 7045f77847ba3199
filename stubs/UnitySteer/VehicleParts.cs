// Stands in for UnitySteer's helper components (an outside steering library): Speedometer,
// RandomizeStartPosition and Radar; written from their callers.
using UnityEngine;

/// <summary>
/// Speed measured from how far the object moved over the last fixed step.
/// </summary>
public class Speedometer : MonoBehaviour
{
	float speed;
	Vector3 lastPosition;
	bool measuring;

	public float Speed {
		get { return speed; }
	}

	void FixedUpdate()
	{
		if (measuring)
			speed = (transform.position - lastPosition).magnitude / Time.deltaTime;
		lastPosition = transform.position;
		measuring = true;
	}
}

/// <summary>
/// On Start moves the object to a random point in the box of half-size Radius around it.
/// </summary>
public class RandomizeStartPosition : MonoBehaviour
{
	public Vector3 Radius;
	Vector3 chosenPosition;

	void Start()
	{
		transform.position += new Vector3(Random.Range(-Radius.x, Radius.x), Random.Range(-Radius.y, Radius.y), Random.Range(-Radius.z, Radius.z));
		chosenPosition = transform.position;
	}

	public Vector3 getChosenPostion()
	{
		return chosenPosition;
	}
}

/// <summary>
/// Only named by IRadarReceiver, which nothing implements.
/// </summary>
public class Radar : MonoBehaviour
{
}
