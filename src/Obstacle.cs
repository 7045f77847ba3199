using UnityEngine;

/// <summary>
/// The penalty is copied in Start, so editing inputBumpPenaltyPercentage later has no effect.
/// </summary>
public class Obstacle : MonoBehaviour {
	public float killtime;
    public float inputBumpPenaltyPercentage; //The penalty for colliding with a bumpstacle, lower is worse, with 1.0 being when it has no impact.

	float originY;
	protected float bumpPenaltyPercentage;
	protected ChaseController player;
	
	protected Transform parentTrans;

	// Use this for initialization
	void Start () {
		// Throws if no object is tagged Player.
		player = GameObject.FindGameObjectWithTag("Player").GetComponent<ChaseController>();
        bumpPenaltyPercentage = inputBumpPenaltyPercentage;
	}
	// Update is called once per frame
	void Update () {
	}
}
