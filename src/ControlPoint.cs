/*
 * Marks a path waypoint in the editor with one of three gizmo icons; isNextPosition takes
 * precedence over isFinalPosition.
 */
using UnityEngine;

public class ControlPoint : MonoBehaviour
{
	
	public bool isNextPosition;
	public bool isFinalPosition;

	void OnDrawGizmos()
	{
		if(isNextPosition){
			Gizmos.DrawIcon(transform.position, "WaypointHeading.png", false);	
		}else if (isFinalPosition){
			Gizmos.DrawIcon(transform.position, "WaypointEnding.png", false);
		}else{
			Gizmos.DrawIcon(transform.position, "Waypoint.png", false);		
		}
	}
}
