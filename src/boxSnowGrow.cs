using UnityEngine;

public class boxSnowGrow : MonoBehaviour {
private Vector3 goalScale = new Vector3(.3f, 3.5f, 1f);
private Vector3 growthFactor = new Vector3(.009f, .105f, .03f);

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void AddToScale()
	{
		// All axes grow while any one is below its goal, so an axis that has reached its goal
		// keeps growing until all have; the rate is per second.
		if(transform.localScale.y < goalScale.y || transform.localScale.x < goalScale.x || transform.localScale.z < goalScale.z)
		transform.localScale += growthFactor * Time.deltaTime;
	}
}
