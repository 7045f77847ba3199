/*
 * Destroys this object on Awake if the level's start state matches any entry in stateSubjunction.
 * It can first remove scent targets within 300 units.
 */
using UnityEngine;

public class DestroyByStartState : MonoBehaviour {

    public LevelGameManager.LevelProgressionState[] stateSubjunction;
    public bool destroyScentTargets;

	void Awake () {

		foreach (LevelGameManager.LevelProgressionState state in stateSubjunction) {

			if(SingletonMonoBehaviour<LevelGameManager>.Instance.levelStartState == state) {
				Debug.Log("Removed "+gameObject.name+" due to level progression state.");

                if (destroyScentTargets) {
                    SingletonMonoBehaviour<ScentTrailManager>.Instance.RemoveTargetNear(gameObject.transform.position, 300f);
                }
				Destroy(gameObject);
				// Stops after the first match, since the object is already queued for destruction.
				break;
			}
		}

	}
}
