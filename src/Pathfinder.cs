using System.Collections.Generic;
using UnityEngine;

// This script contains the core code for pathfinding along waypoints.

class Pathfinder
{
	// A function for finding the list of nodes that comprise the shortest path from one node to another.

	public static List<NavNode> Pathfind(NavNode start, NavNode end) 
	{
		
		HashSet<NavNode> closedSet = new HashSet<NavNode>(); // The closedSet are nodes we've already traverse and computed optimal scores for
		HashSet<NavNode> openSet = new HashSet<NavNode>(); // The openSet are the nodes we're evaluating, neighboring the closed set. The one with the lowest f is picked next.
		Dictionary<NavNode, NavNode> backtrackMap = new Dictionary<NavNode, NavNode>(); // Keeps track of how we got to a node, essential for path reconstructio

		// Only g is seeded here; start.f keeps whatever an earlier search left, which LowestF
		// still reads on the first pass.
		start.g = HeuristicDistance(start, end); // The start node's g is seeded with the straight-line distance to the end
		openSet.Add(start);

		while(openSet.Count > 0) {

			// LowestF returns null when every f in the set is float.MaxValue or higher, so current
			// would then be null.
			var current = LowestF(openSet); // The f for a node is the entire computed trip distance using the g score plus a guess on the rest of the way

			// The check happens when a node is popped rather than when it is first reached, so the
			// returned path uses the best g found.
			if(current == end) return ReconstructPath(backtrackMap, current); // If the current node is the end there is no more work to do

			openSet.Remove(current);
			closedSet.Add(current);

			// Quick prune of dead neighbors to dodge pesky Waypoints that have been deleted at runtime

			if(current.neighbors.FindAll(x => x == null).Count > 0) {
					Debug.LogWarning("Waypoint had dead neighbors");
					current.neighbors.RemoveAll(x => x == null);
			}

			// Examine each neighbor to check if there is a shorter path: if the targetNode has not been evaluated and one of the current node's neighbors is in the open set.

			foreach (var neighbor in current.neighbors) { // The neighbors of the current best guess
				// A closed node is never reopened, so a cheaper route to it found later is
				// ignored.
				if (closedSet.Contains(neighbor)) continue; // If the neighbor has already been wholy evaluated we skip ahead
				
				var gScore = current.g + Cost(current, neighbor); // The computed g score for the neighbor

				// If the neighbor hasn't already been evaluated or if our g score is better than when evaluated previously we do a backtrack update for the neighbor

				if (!openSet.Contains(neighbor) || gScore < neighbor.g) {
					backtrackMap[neighbor] = current; // current node is best previous path for a given neighbor (for backtracking)
					neighbor.g = gScore;
					neighbor.f = neighbor.g + HeuristicDistance(neighbor, end);

					if (!openSet.Contains(neighbor)) {
						openSet.Add(neighbor);
					}
				}
			}
		}

		// Null means end cannot be reached from start through the neighbor links.
		return null;
	}


	// Backtrack to the current best nodes to reconstruct the list of the path. The stop condition is a node without a backtrack which should be the start node.

   public static List<NavNode> ReconstructPath(Dictionary<NavNode, NavNode> backtrack, NavNode current)
   {
		List<NavNode> path = new List<NavNode>();
		// Recursion depth equals path length, so very long paths use deep call stacks.
		if(backtrack.ContainsKey(current)) path.AddRange(ReconstructPath(backtrack, backtrack[current]));
		path.Add(current);
		return path;
	}

	// Uses Euclidean distance to determine the cost between two nodes

	public static float Cost(NavNode current, NavNode neighbor) {
		return Vector3.Distance(current.transform.position, neighbor.transform.position);
	}

	// Used to select the best node so far of an open set

	public static NavNode LowestF(HashSet<NavNode> set) {
		float minF = float.MaxValue;
		NavNode minNode = null;
		foreach (var node in set) {
			if (node.f < minF) {
				minF = node.f;
				minNode = node;
			}
		}
		return minNode;
	}

	// Straightline heurstic distance to the end

	public static float HeuristicDistance(NavNode start, NavNode end) {
		return Vector3.Distance(start.transform.position, end.transform.position);
	}

	// A function for determining if neighbors should be linked: if they're within a certain distance (so they don't get linked automatically across the level) and if there's clear line of site between them (so they don't get linked between level stories).

	public static void AutoLinkNeighbors(NavNode waypoint, List<NavNode> network, float maxAutoLinkDistance) {
		foreach (var other in network) {
			var distance = Vector3.Distance(waypoint.transform.position, other.transform.position);
			// A node in the network list links to itself, since its distance is 0; duplicates are
			// also possible because neighbors are added without a check.
			if(distance < maxAutoLinkDistance) {
				Ray ray = new Ray(waypoint.transform.position, (other.transform.position - waypoint.transform.position).normalized);
				// NameToLayer returns -1 for an unknown layer name, and shifting by -1 sets the
				// top bit instead of failing.
				int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("IgnoreCameraRaycast"));
				// Both directions are added so the graph stays symmetric, letting a search walk
				// the link either way.
				if(!Physics.Raycast(ray, distance, mask)) {
					waypoint.neighbors.Add(other);
					other.neighbors.Add(waypoint);
				}
			}
		}
	}

	// Build a list of points for the various pavers based on the waypoints

	public static List<Vector2> BuildPositions(List<NavNode> path, float pointDistance, float jitterModifier = 0f) {
		List<Vector2> positions =new List<Vector2>();
		// Needs at least one node; an empty path throws here.
		var lastNode = path[0];

		// For each node try to build points between it and the node following it

		for(int i = 1; i < path.Count; i++) {
			var subPoint = lastNode.transform.position;
			var increment = (path[i].transform.position - lastNode.transform.position).normalized * pointDistance;

			// Determine how many units the points can be placed away from each other

			var numSteps = (int)((path[i].transform.position - lastNode.transform.position).magnitude / pointDistance);
			for (int step = 0; step < numSteps; step++) {

				// Jitter the points to give a little more organic feel

				var jittered = Random.insideUnitCircle * jitterModifier;
				positions.Add(new Vector2(subPoint.x, subPoint.z) + jittered);

				subPoint += increment;
			}
			lastNode = path[i];
		}
		var lastPos = path[path.Count - 1].transform.position;
		// The final node is always added with no jitter, so the route ends exactly on it.
		positions.Add(new Vector2(lastPos.x, lastPos.z));
		return positions;
	}

	// A function for smoothing the path so the positions bend rather than just point to point. It does this by computing a path average for every point over a certain distance and take it.

	public static List<Vector2> SmoothPath(List<Vector2> rawPath, int smoothDist) {
		// Integer halving: smoothDist 5 gives halfDist 2.
		int halfDist = smoothDist / 2;

		var smoothedPath = new List<Vector2>();

		for(int i = 0; i < rawPath.Count; i++) {
			// Indices clamp to the first and last points near the ends, so the window shrinks at
			// the edges.
			var a = rawPath[(i < smoothDist ? 0 : i - smoothDist)];
			var b = rawPath[(i < halfDist ? 0 : i - halfDist)];
			var c = rawPath[i];
			var d = rawPath[i < rawPath.Count - halfDist ? i + halfDist : rawPath.Count - 1];
			var e = rawPath[i < rawPath.Count - smoothDist ? i + smoothDist : rawPath.Count - 1];

			// Project the line (a,c) onto line (a,e) and measure distance to point c

			var ae = e - a;
			var aeSlope = ae.normalized;
			var aeDistance = (ae - b - Vector3.Dot((ae - b), aeSlope) * aeSlope).magnitude;
			var acDistance = (ae - c - Vector3.Dot((ae - c), aeSlope) * aeSlope).magnitude;
			var aeDistanceLast = (ae - d - Vector3.Dot((ae - d), aeSlope) * aeSlope).magnitude;

			// Project timestep onto path

			Vector2 k = c - Vector2.Dot(c, ae) / Vector2.Dot(ae, ae) * ae;

			var aveDistance = (aeDistance + acDistance + aeDistanceLast) / 3f;

			// Build a normalized point and amplify it

			var smoothedPoint = c - k + k.normalized * aveDistance;
			smoothedPath.Add(smoothedPoint);
		}
		return smoothedPath;
	}

	// Use a raycast down to find the terrain's height underneath an X,Z position.

	public static float FindGroundHeight(Vector2 vec, float maxGroundHeight) {
		var ray = new Ray(new Vector3(vec.x, maxGroundHeight, vec.y), Vector3.down);
		RaycastHit hit;
		int mask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("IgnoreCameraRaycast"));
		if(Physics.Raycast(ray, out hit, maxGroundHeight, mask)) {
			// Converts the hit distance back to world Y, e.g. a ray starting at 50 that hits after
			// 12 gives 38. A miss returns 0, which also covers ground lying below y = 0.
			return maxGroundHeight - hit.distance;
		}
		else return 0;
	}
}
