/*
 * Forwards trigger enter and exit events to a target object as named messages, optionally filtered
 * by tag and capped by one shared count.
 */
using UnityEngine;

public class SendMessageOnTrigger : MonoBehaviour
{
	public GameObject target;
	public string messageOnTriggerEnter;
	public string messageOnTriggerExit;
	public string tagRestraint = string.Empty;

	/// <summary>
	/// Zero means unlimited; enter and exit events both count toward this same limit.
	/// </summary>
	public int triggerMaxCount;
	private int timesTriggered = 0;

	private void OnTriggerEnter(Collider collider)
	{
		if(target != null && messageOnTriggerEnter != string.Empty) {
			if(tagRestraint == string.Empty || collider.tag == tagRestraint) {

				// The counter increments before the check, so with a limit of 2 the third matching
				// event is dropped.
				timesTriggered++;
				if(timesTriggered <= triggerMaxCount || triggerMaxCount == 0)
					target.SendMessage(messageOnTriggerEnter, collider, SendMessageOptions.RequireReceiver);
			}
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		if(target != null && messageOnTriggerExit != string.Empty) {
			if(tagRestraint == string.Empty || collider.tag == tagRestraint) {
				timesTriggered++;
				if(timesTriggered <= triggerMaxCount || triggerMaxCount == 0)
					target.SendMessage(messageOnTriggerExit, collider, SendMessageOptions.RequireReceiver);
			}
		}
	}
}
