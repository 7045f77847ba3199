/*
 * Reports whether a point lies above any object tagged Ice, using each object's IcePlane check.
 */
using UnityEngine;

public class IceManager : SingletonMonoBehaviour<IceManager> {

	void Start () {
	
	}
	
	void Update () {
	
	}

	public bool objectOnIce(GameObject obj){
		return (aboveIce(obj.transform.position));
	}

    public bool aboveIce(Vector3 point)
    {
        // The tag search runs on every call, and the loop returns at the first match.
        GameObject[] iceObjects = GameObject.FindGameObjectsWithTag("Ice");

		foreach(GameObject io in iceObjects)
		{
			if(io.GetComponent<IcePlane>().isPointAboveIce(point)) {
				return true;
			}
		}

		return false;
	}
}
