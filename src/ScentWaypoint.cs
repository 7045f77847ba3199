using UnityEngine;

/// <summary>
/// A node of the level's waypoint network, searched by Pathfinder for scent trails and camera
/// flights. Its links (neighbors) are set in the scene; the temporary points at the dog, the camera
/// and a goal are joined to it with Pathfinder.AutoLinkNeighbors.
/// </summary>
public class ScentWaypoint : NavNode {
}
