// Stands in for UnitySteer's steering behaviours (an outside steering library); written from their
// callers, the rats and pigeons.
using UnityEngine;

/// <summary>
/// Heads in a direction that drifts at random.
/// </summary>
public class SteerForWander : Steering
{
	Vector3 heading;

	internal override bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted)
	{
		if (heading == Vector3.zero)
			heading = vehicle.transform.forward;
		Vector3 jitter = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
		heading = (heading + jitter * (10f * Time.deltaTime)).normalized;
		wanted = heading * vehicle.MaxSpeed;
		return true;
	}
}

/// <summary>
/// Pulls the vehicle back toward TetherPosition once it is farther than MaximumDistance.
/// </summary>
public class SteerForTether : Steering
{
	public Vector3 TetherPosition;
	public float MaximumDistance = 10f;

	internal override bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted)
	{
		Vector3 offset = Offset(vehicle, TetherPosition);
		wanted = offset.normalized * vehicle.MaxSpeed;
		return offset.magnitude > MaximumDistance;
	}
}

/// <summary>
/// Seeks TargetPoint, slowing so as to stop on it.
/// </summary>
public class SteerForPoint : Steering
{
	public Vector3 TargetPoint;

	internal override bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted)
	{
		wanted = Vector3.ClampMagnitude(Offset(vehicle, TargetPoint) / Time.deltaTime, vehicle.MaxSpeed);
		return true;
	}
}

/// <summary>
/// Flees at full speed from Menace (the transform of a vehicle or of anything else, set in the
/// scene) while it is nearer than SafetyDistance.
/// </summary>
public class SteerForEvasion : Steering
{
	public Transform Menace;
	public float SafetyDistance = 10f;

	internal override bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted)
	{
		wanted = Vector3.zero;
		if (Menace == null)
			return false;
		Vector3 away = -Offset(vehicle, Menace.position);
		wanted = away.normalized * vehicle.MaxSpeed;
		return away.magnitude < SafetyDistance;
	}
}

/// <summary>
/// Pushes away from the solid colliders within Radius, harder the nearer they are; the vehicle's
/// own colliders and those of its children are not obstacles.
/// </summary>
public class SteerForSphericalObstacleRepulsion : Steering
{
	public float Radius = 10f;

	internal override bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted)
	{
		Vector3 push = Vector3.zero;
		foreach (Collider obstacle in Physics.OverlapSphere(transform.position, Radius)) {
			if (obstacle.isTrigger || IsOwn(obstacle.transform))
				continue;
			Vector3 away = -Offset(vehicle, obstacle.ClosestPointOnBounds(transform.position));
			if (away.sqrMagnitude > 0f)
				push += away.normalized * Mathf.Max(0f, 1f - away.magnitude / Radius);
		}
		// Added to the current velocity, so the force is the push alone.
		wanted = vehicle.Velocity + push * vehicle.MaxSpeed;
		return push != Vector3.zero;
	}

	bool IsOwn(Transform t)
	{
		for (; t != null; t = t.parent)
			if (t == transform)
				return true;
		return false;
	}
}
