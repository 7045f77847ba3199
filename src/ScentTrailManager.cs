using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the level's scent targets and, on a sniff, lays a trail of trailPrefab copies from the dog
/// to the nearest remaining target along the ScentWaypoint network. Each piece is destroyed after
/// trailLifetime seconds.
/// </summary>
public class ScentTrailManager : SingletonMonoBehaviour<ScentTrailManager> {
	public List<Transform> targets;
	public GameObject trailPrefab;
	public float trailLifetime = 5f;
	public float pointDistance = 20f;
	public float jitter = 2f;
	public int smoothDistance = 4;
	public float maxAutoLinkDistance = 1000f;
	public float maxGroundHeight = 1000f;

	/// <summary>
	/// Temporary waypoints at the dog and the target are linked into the network for the search
	/// and unlinked and destroyed after it, so the network is left as it was.
	/// </summary>
	public void Sniff() {
		Transform dog = GameObject.FindGameObjectWithTag("Player").transform;
		Transform target = NearestTarget(dog.position);
		if (target == null) {
			Debug.Log("No scent target left to sniff.");
			return;
		}
		List<NavNode> network = new List<NavNode>(FindObjectsOfType(typeof(ScentWaypoint)) as ScentWaypoint[]);
		NavNode start = MakeWaypoint(dog.position);
		Pathfinder.AutoLinkNeighbors(start, network, maxAutoLinkDistance);
		// The dog's point joins the network first, so a target in plain sight is linked to it
		// directly.
		network.Add(start);
		NavNode end = MakeWaypoint(target.position);
		Pathfinder.AutoLinkNeighbors(end, network, maxAutoLinkDistance);

		List<NavNode> path = Pathfinder.Pathfind(start, end);
		if (path == null) {
			Debug.Log("No scent path to " + target.name + ".");
		} else {
			LayTrail(path);
		}

		foreach (NavNode node in network) {
			node.neighbors.RemoveAll(x => x == start || x == end);
		}
		Destroy(start.gameObject);
		Destroy(end.gameObject);
	}

	/// <summary>
	/// Drops every target within radius of position (eaten food, removed critters); targets that
	/// were destroyed go too.
	/// </summary>
	public void RemoveTargetNear(Vector3 position, float radius) {
		targets.RemoveAll(t => t == null || Vector3.Distance(t.position, position) <= radius);
	}

	Transform NearestTarget(Vector3 position) {
		Transform nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (Transform t in targets) {
			if (t == null) continue;
			float distance = Vector3.Distance(t.position, position);
			if (distance < nearestDistance) {
				nearestDistance = distance;
				nearest = t;
			}
		}
		return nearest;
	}

	NavNode MakeWaypoint(Vector3 position) {
		GameObject go = new GameObject("ScentPoint");
		go.transform.position = position;
		return go.AddComponent<ScentWaypoint>();
	}

	void LayTrail(List<NavNode> path) {
		List<Vector2> points = Pathfinder.BuildPositions(path, pointDistance, jitter);
		// A single point has no direction to smooth along (SmoothPath would divide by zero).
		if (points.Count > 1) {
			points = Pathfinder.SmoothPath(points, smoothDistance);
		}
		foreach (Vector2 point in points) {
			Vector3 position = new Vector3(point.x, Pathfinder.FindGroundHeight(point, maxGroundHeight), point.y);
			GameObject piece = (GameObject)Instantiate(trailPrefab, position, Quaternion.identity);
			Destroy(piece, trailLifetime);
		}
	}
}
