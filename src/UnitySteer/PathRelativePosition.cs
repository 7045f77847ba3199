using UnityEngine;

namespace UnitySteer
{
	/// <summary>
	/// Struct to represent both a tangent and offset "position" along the path
	/// </summary>
	public struct PathRelativePosition
	{
		public float outside;
		public Vector3 tangent;
		/// <summary>
		/// Index of the path segment that the tangent belongs to.
		/// </summary>
		public int segmentIndex;
	}
}
