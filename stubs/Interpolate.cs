// Stands in for the outside Interpolate utility (easing functions and eased Bezier sequences) that the
// camera flights use; written from its callers.
using System.Collections.Generic;
using UnityEngine;

public static class Interpolate
{
	public enum EaseType
	{
		EaseInOutQuad,
		EaseInOutExpo
	}

	/// <summary>
	/// The eased value between start and start + distance when elapsedTime of duration has passed.
	/// </summary>
	public delegate float Function(float start, float distance, float elapsedTime, float duration);

	public static Function Ease(EaseType type)
	{
		switch (type) {
		case EaseType.EaseInOutExpo:
			return EaseInOutExpo;
		default:
			return EaseInOutQuad;
		}
	}

	static float EaseInOutQuad(float start, float distance, float elapsedTime, float duration)
	{
		float t = elapsedTime / (duration / 2f);
		if (t < 1f)
			return start + distance / 2f * t * t;
		t -= 1f;
		return start - distance / 2f * (t * (t - 2f) - 1f);
	}

	static float EaseInOutExpo(float start, float distance, float elapsedTime, float duration)
	{
		if (elapsedTime <= 0f)
			return start;
		if (elapsedTime >= duration)
			return start + distance;
		float t = elapsedTime / (duration / 2f);
		if (t < 1f)
			return start + distance / 2f * Mathf.Pow(2f, 10f * (t - 1f));
		return start + distance / 2f * (2f - Mathf.Pow(2f, -10f * (t - 1f)));
	}

	public static IEnumerable<Vector3> NewBezier(Function ease, Vector3[] points, float duration)
	{
		return Bezier(ease, () => points, duration);
	}

	/// <summary>
	/// The nodes' positions are read at each step, so moving nodes bend the curve.
	/// </summary>
	public static IEnumerable<Vector3> NewBezier(Function ease, Transform[] nodes, float duration)
	{
		return Bezier(ease, () => {
			var points = new Vector3[nodes.Length];
			for (int i = 0; i < nodes.Length; i++)
				points[i] = nodes[i].position;
			return points;
		}, duration);
	}

	/// <summary>
	/// The clock starts at the first advance; the last point is yielded once duration has passed,
	/// then the sequence ends.
	/// </summary>
	static IEnumerable<Vector3> Bezier(Function ease, System.Func<Vector3[]> points, float duration)
	{
		float startTime = Time.time;
		while (true) {
			float elapsed = Mathf.Min(Time.time - startTime, duration);
			yield return BezierPoint(points(), ease(0f, 1f, elapsed, duration));
			if (elapsed >= duration)
				yield break;
		}
	}

	// De Casteljau: repeated linear interpolation between neighbouring control points.
	static Vector3 BezierPoint(Vector3[] points, float t)
	{
		var p = (Vector3[])points.Clone();
		for (int n = p.Length - 1; n > 0; n--)
			for (int i = 0; i < n; i++)
				p[i] = p[i] + (p[i + 1] - p[i]) * t;
		return p[0];
	}
}
