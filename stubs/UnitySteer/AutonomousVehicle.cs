// Stands in for UnitySteer's vehicle and steering base (an outside steering library); written from its
// callers, the rats and pigeons.
using UnityEngine;

/// <summary>
/// Each fixed step sums the weighted forces of the enabled steering behaviours on this object,
/// limits the speed to MaxSpeed and moves the transform, facing the way it goes.
/// </summary>
public class AutonomousVehicle : MonoBehaviour
{
	public float MaxSpeed = 10f;
	/// <summary>Planar vehicles keep their height.</summary>
	public bool IsPlanar = true;

	Vector3 velocity;

	public Vector3 Velocity {
		get { return velocity; }
	}

	public float Speed {
		get { return velocity.magnitude; }
	}

	/// <summary>
	/// Each behaviour's force is Weight * (its wanted velocity - velocity). The sum is applied over
	/// the step implicitly, so that heavy weights settle on the wanted velocity instead of
	/// overshooting it. With nothing steering, the vehicle brakes to a stop within a second.
	/// </summary>
	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		Vector3 sum = Vector3.zero;
		float weights = 0f;
		foreach (Steering steering in GetComponents<Steering>()) {
			Vector3 wanted;
			if (!steering.enabled || steering.Weight == 0f || !steering.WantedVelocity(this, out wanted))
				continue;
			sum += wanted * (steering.Weight * dt);
			weights += steering.Weight * dt;
		}
		if (weights > 0f)
			velocity = (velocity + sum) / (1f + weights);
		else
			velocity = Vector3.MoveTowards(velocity, Vector3.zero, MaxSpeed * dt);
		if (IsPlanar)
			velocity.y = 0f;
		velocity = Vector3.ClampMagnitude(velocity, MaxSpeed);
		transform.position += velocity * dt;
		if (velocity.sqrMagnitude > 0.0001f)
			transform.rotation = Quaternion.LookRotation(velocity);
	}
}

/// <summary>
/// The common base of the steering behaviours that an AutonomousVehicle on the same object sums.
/// </summary>
public abstract class Steering : MonoBehaviour
{
	public float Weight = 1f;

	/// <summary>
	/// The velocity this behaviour wants the vehicle to have now; false when it asks for nothing.
	/// </summary>
	internal abstract bool WantedVelocity(AutonomousVehicle vehicle, out Vector3 wanted);

	/// <summary>
	/// From the vehicle to point, without the height for a planar vehicle.
	/// </summary>
	protected static Vector3 Offset(AutonomousVehicle vehicle, Vector3 point)
	{
		Vector3 offset = point - vehicle.transform.position;
		if (vehicle.IsPlanar)
			offset.y = 0f;
		return offset;
	}
}
