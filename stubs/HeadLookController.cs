// Stands in for the outside HeadLookController script, which bends bone chains so that a head looks
// at a point; written from its caller LookAtManager and its settings BendingSegment and
// NonAffectedJoints.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
	public BendingSegment[] segments;
	public NonAffectedJoints[] nonAffectedJoints;
	/// <summary>The world point to look at.</summary>
	public Vector3 target;

	Quaternion[] jointRotations;

	/// <summary>
	/// A segment's chain runs from firstTransform down to lastTransform. Its reference directions
	/// are this object's forward and up at Start, kept in lastTransform's own space.
	/// </summary>
	void Start()
	{
		foreach (BendingSegment segment in segments) {
			segment.chainLength = 1;
			for (Transform t = segment.lastTransform; t != segment.firstTransform; t = t.parent)
				segment.chainLength++;
			segment.origRotations = new Quaternion[segment.chainLength];
			Transform bone = segment.lastTransform;
			for (int i = segment.chainLength - 1; i >= 0; i--, bone = bone.parent)
				segment.origRotations[i] = bone.localRotation;
			segment.referenceLookDir = segment.lastTransform.InverseTransformDirection(transform.forward);
			segment.referenceUpDir = segment.lastTransform.InverseTransformDirection(transform.TransformDirection(Vector3.up));
			segment.angleH = segment.angleV = 0f;
		}
		jointRotations = new Quaternion[nonAffectedJoints.Length];
		for (int i = 0; i < nonAffectedJoints.Length; i++)
			jointRotations[i] = nonAffectedJoints[i].joint.localRotation;
	}

	/// <summary>
	/// Puts the bones back in their Start pose, then bends each segment toward the target and lets
	/// each non-affected joint keep its world orientation by its effect.
	/// </summary>
	void LateUpdate()
	{
		foreach (BendingSegment segment in segments) {
			Transform bone = segment.lastTransform;
			for (int i = segment.chainLength - 1; i >= 0; i--, bone = bone.parent)
				bone.localRotation = segment.origRotations[i];
		}
		var kept = new Quaternion[nonAffectedJoints.Length];
		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			nonAffectedJoints[i].joint.localRotation = jointRotations[i];
			kept[i] = nonAffectedJoints[i].joint.rotation;
		}

		foreach (BendingSegment segment in segments)
			Bend(segment);

		for (int i = 0; i < nonAffectedJoints.Length; i++) {
			Transform joint = nonAffectedJoints[i].joint;
			joint.rotation = Quaternion.Slerp(joint.rotation, kept[i], nonAffectedJoints[i].effect);
		}
	}

	/// <summary>
	/// The horizontal and vertical angles from the head's look to the target, less the threshold,
	/// times bendingMultiplier; the head never trails the target by more than maxAngleDifference
	/// nor bends more than maxBendingAngle. The angles follow at responsiveness per second, and the
	/// turn is shared evenly over the bones of the chain.
	/// </summary>
	void Bend(BendingSegment segment)
	{
		Transform head = segment.lastTransform;
		Vector3 look = head.TransformDirection(segment.referenceLookDir).normalized;
		segment.dirUp = head.TransformDirection(segment.referenceUpDir).normalized;
		Vector3 right = Vector3.Cross(segment.dirUp, look);
		Vector3 toTarget = (target - head.position).normalized;

		float ahead = Vector3.Dot(toTarget, look);
		float side = Vector3.Dot(toTarget, right);
		float angleH = Mathf.Atan2(side, ahead) * Mathf.Rad2Deg;
		float angleV = Mathf.Atan2(Vector3.Dot(toTarget, segment.dirUp), Mathf.Sqrt(ahead * ahead + side * side)) * Mathf.Rad2Deg;

		float dt = Time.deltaTime * segment.responsiveness;
		segment.angleH = Mathf.Lerp(segment.angleH, WantedBend(segment, angleH), dt);
		segment.angleV = Mathf.Lerp(segment.angleV, WantedBend(segment, angleV), dt);

		Quaternion turn = Quaternion.AngleAxis(segment.angleH, segment.dirUp) * Quaternion.AngleAxis(-segment.angleV, right);
		Quaternion share = Quaternion.Slerp(Quaternion.identity, turn, 1f / segment.chainLength);
		Transform[] chain = new Transform[segment.chainLength];
		Transform bone = head;
		for (int i = segment.chainLength - 1; i >= 0; i--, bone = bone.parent)
			chain[i] = bone;
		foreach (Transform t in chain)
			t.rotation = share * t.rotation;
	}

	static float WantedBend(BendingSegment segment, float angle)
	{
		float beyond = Mathf.Max(0f, Mathf.Abs(angle) - segment.thresholdAngleDifference);
		float bend = Mathf.Max(beyond * segment.bendingMultiplier, beyond - segment.maxAngleDifference);
		return Mathf.Sign(angle) * Mathf.Min(bend, segment.maxBendingAngle);
	}
}
