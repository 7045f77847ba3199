/*
 * Tracks whether this object's collider is inside a trigger or touching a collider, set through
 * Unity's enter and exit callbacks and exposed as read-only flags.
 */
using UnityEngine;

public class CollisionState : MonoBehaviour {

	private bool _isTriggering = false;
	private bool _isColliding = false;
	
	public bool IsTriggering{
		get{
			return _isTriggering;
		}
	}
	
	public bool IsColliding{
		get{
			return _isColliding;
		}
	}

	public bool IsTouching{
		get{
			return IsTriggering || IsColliding;
		}
	}

	/// <summary>
	/// These are plain booleans rather than counts, so leaving one of two overlapping triggers
	/// already clears the flag.
	/// </summary>
	void OnTriggerEnter() {
		_isTriggering = true;
	}
	
	void OnTriggerExit() {
		_isTriggering = false;
	}
	
	void OnCollisionEnter() {
		_isColliding = true;
	}
	
	void OnCollisionExit() {
		_isColliding = false;
	}
}
