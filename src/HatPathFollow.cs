/*
 * Moves this object along the controlPoint waypoints, lerping between consecutive points at 50
 * units per second scaled by speedMultiplier. It waits at its start until the child InnerTrigger
 * reports the player. It passes plain waypoints straight through, holds at an isNextPosition one
 * until the player is in the trigger again, and stops at an isFinalPosition one. Each advance
 * broadcasts OnHatMove with the new index to movementListener.
 */
using UnityEngine;

public class HatPathFollow : MonoBehaviour
{
	public GameObject[] controlPoint;
	public GameObject movementListener;
	private float duration;
	private float speed;
	private Vector3 startPoint;
	private Vector3 endPoint;
	private Vector3 differenceVec;
	private float distance;
	private float startTime;
	private int targetWaypoint;
	private float lerpDuration;
	private bool atStart;
	private bool startTrigger;
	private Vector3 initialPos;
	
	public float speedMultiplier = 1;
	
	
	void Start()
	{
		atStart = true;
		startTrigger = false;
		speed = 50f;

		startPoint = transform.position;
		initialPos = transform.position;
		startTime = Time.time;

		if(controlPoint.Length <= 0)
		{
			Debug.Log("No waypoints found");
		}
		
		targetWaypoint = 0;
		endPoint = controlPoint[targetWaypoint].transform.position;
	}
	
	void MoveToNext()
	{
		if(lerpDuration >= 1f)
		{
			startTime = Time.time;
			lerpDuration = 0f;
			
			// At the last waypoint the index stays put, so the next leg starts and ends at the
			// same point.
			if(targetWaypoint < controlPoint.Length-1)
			{
				targetWaypoint++;
			}
			
			startPoint = endPoint;
			endPoint = controlPoint[targetWaypoint].transform.position;
			
			if(movementListener != null)
			{
				movementListener.BroadcastMessage("OnHatMove", targetWaypoint);
			}
		}
		
		if(atStart){
			atStart = false;
		}
	}
	
	
	/// <summary>
	/// Starts the first leg as if the player had entered the trigger.
	/// </summary>
	void FakeTrigger()
	{
		startTrigger = true;
		startTime = Time.time; //so no swapping
		atStart = false;
	}
	
	void Update()
	{
		differenceVec = endPoint - startPoint;
		distance = differenceVec.magnitude;
		duration = distance/speed;
		// Fraction of the current leg: a 100-unit leg at speed 50 and multiplier 1 reaches 1 after
		// 2 seconds and keeps growing, and Lerp clamps the position at the end.
		lerpDuration = ((Time.time - startTime)/duration) * speedMultiplier;
		
		if(atStart)
		{

			transform.position = 
					startTrigger ? Vector3.Lerp(startPoint, endPoint, lerpDuration) : Vector3.Lerp(startPoint, endPoint, 0f);
			
			// While the player stays inside, startTime is reset every frame, which holds
			// lerpDuration near zero until the player leaves.
			if(gameObject.GetComponentInChildren<InnerTrigger>().innerTrigger){
				startTrigger = true;
				startTime = Time.time;
				
				if(lerpDuration >= 1f && atStart){
					atStart = false;
				}
			}
			
		}
		else
		{
			transform.position = Vector3.Lerp(startPoint, endPoint, lerpDuration);
			
			if(controlPoint[targetWaypoint].GetComponent<ControlPoint>().isNextPosition){
				if(gameObject.GetComponentInChildren<InnerTrigger>().innerTrigger){
					MoveToNext();
				}
				// playFlyAnim is cleared only after the object reaches a holding waypoint.
				if(lerpDuration >= 1f && gameObject.GetComponentInChildren<InnerTrigger>().playFlyAnim){
					gameObject.GetComponentInChildren<InnerTrigger>().playFlyAnim = false;
				}
			}else 
			if(controlPoint[targetWaypoint].GetComponent<ControlPoint>().isFinalPosition){
				if(lerpDuration >= 1f && gameObject.GetComponentInChildren<InnerTrigger>().playFlyAnim){
					gameObject.GetComponentInChildren<InnerTrigger>().playFlyAnim = false;
				}
			}else MoveToNext();
			
		}
	}
	
	void OnDrawGizmos()
	{
		// Editor lines from the start position through each waypoint in order.
		Gizmos.DrawLine(initialPos,controlPoint[0].transform.position);
		
		for(int i = 0; i < controlPoint.Length-1; i++)
		{
			Gizmos.DrawLine(controlPoint[i].transform.position, controlPoint[i+1].transform.position);
		}
	}
}
