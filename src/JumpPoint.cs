/*
 * Keeps the player controller's list of jump points current as the player enters and leaves this
 * trigger, and forces a jump when the player leaves the top point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpPoint : MonoBehaviour {
public bool Top {
	get {
		return top;
	}
}
bool top;
public bool canBeBlocked;
public GameObject[] jumpToTargets;
protected ThirdPersonController dog;

void Start () {
dog = GameObject.FindGameObjectWithTag("Player").GetComponent<ThirdPersonController>();
top = (name == "JumpPointTOP");
}

public void OnTriggerEnter(Collider coll) {
if ( coll.tag == "Player" ) {
// The Contains check keeps this point from being listed twice.
if ( !dog.JumpingPoints.Contains(this) ) {
dog.JumpingPoints.Add(this);
}
}
}

void OnTriggerExit(Collider coll) {
	if ( coll.tag == "Player" ) {
	if ( dog.JumpingPoints.Contains(this) ) {
		if ( top ) {
			dog.ForceJump ();
		}
	dog.JumpingPoints.Remove(this);

	}
}
}
}
