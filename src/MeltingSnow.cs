/*
 * Sinks and spreads a snow object once melting starts, and removes it after it has sunk by its own
 * collider height. Sink speed ramps linearly from 0 to `meltingConstant` over 10 seconds after
 * setMelting(true). Each physics step also widens x and z by `flattenConstant`.
 */
using UnityEngine;

public class MeltingSnow : MonoBehaviour {
    public bool melting;
    public float meltingConstant;
    public float flattenConstant;

    private float snowHeight;
    private float startY;
    private float stopY;

    private float startMeltTime;
    private float meltingDerp;

    // Use this for initialization
    void Start () {
        snowHeight = collider.bounds.max.y - collider.bounds.min.y;
        startY = transform.position.y;
        stopY = startY - snowHeight;
    }
	
	// Called once per physics step
	void FixedUpdate () {
        if (melting)
        {
            // For example, 5 seconds after melting starts, t = 0.5, so the speed is half of
            // `meltingConstant`; after 10 seconds Lerp clamps it to the full value.
            meltingDerp = Mathf.Lerp(0, meltingConstant, (Time.time - startMeltTime) * .1f);
            transform.Translate( -1 * Vector3.up * Time.deltaTime * meltingDerp);
            transform.localScale += new Vector3(flattenConstant, 0, flattenConstant);
        }
        // This check runs even when melting is off.
        if (transform.position.y < stopY) {
            Destroy(gameObject);
        }
	}

    public void setMelting(bool val)
    {
        if (val)
        {
            startMeltTime = Time.time;
        }

        melting = val;
    }
}
