using UnityEngine;

public class FootPrintFade : MonoBehaviour {
	
	private float instantiationTime;
	private float tempTime;
	public float fadeTime = 10f;
	 
	// Use this for initialization
	void Start () {
		instantiationTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		// Drifts back 0.2 units per second along local z and is destroyed fadeTime seconds after
		// Start.
		transform.Translate(new Vector3(0f,0f,-(0.2f*Time.deltaTime)));
		if(Time.time > instantiationTime+fadeTime)
			Destroy(gameObject);
	}
}
