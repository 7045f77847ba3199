/*
 * Waypoint component storing linked neighbors and the f and g scores that pathfinding overwrites.
 */
using UnityEngine;
using System.Collections.Generic;

public class NavNode : MonoBehaviour
{
	public List<NavNode> neighbors;
	public float f, g;
}
