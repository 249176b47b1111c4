// Stand-in for the GoKit tweening library's GoSpline: a path through nodes (a line for 2, a quadratic or cubic Bezier for 3 or 4, else a Catmull-Rom curve through all; or straight lines), walked at even speed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoSpline
{
	const int SamplesPerSegment = 24;
	readonly List<Vector3> _nodes;
	readonly bool _useStraightLines;
	Vector3[] _points;
	float[] _distances;

	public float pathLength { get; private set; }

	public GoSpline(List<Vector3> nodes, bool useStraightLines = false)
	{
		_nodes = new List<Vector3>(nodes);
		_useStraightLines = useStraightLines;
	}

	public GoSpline(Vector3[] nodes, bool useStraightLines = false) : this(new List<Vector3>(nodes), useStraightLines)
	{
	}

	// Samples the path and measures it, so that points can be found by the share of the distance travelled.
	public void buildPath()
	{
		int count = _nodes.Count;
		if (_useStraightLines || count <= 2) _points = _nodes.ToArray();
		else
		{
			int samples = SamplesPerSegment * (count - 1);
			_points = new Vector3[samples + 1];
			for (int i = 0; i <= samples; i++)
				_points[i] = curvePoint((float)i / samples);
		}
		_distances = new float[_points.Length];
		for (int i = 1; i < _points.Length; i++)
			_distances[i] = _distances[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
		pathLength = _points.Length > 0 ? _distances[_points.Length - 1] : 0f;
	}

	Vector3 curvePoint(float u)
	{
		float v = 1f - u;
		var n = _nodes;
		if (n.Count == 3) return v * v * n[0] + 2f * v * u * n[1] + u * u * n[2];
		if (n.Count == 4) return v * v * v * n[0] + 3f * v * v * u * n[1] + 3f * v * u * u * n[2] + u * u * u * n[3];
		int segments = n.Count - 1;
		int i = Math.Min((int)(u * segments), segments - 1);
		float f = u * segments - i;
		Vector3 p0 = n[Math.Max(i - 1, 0)], p1 = n[i], p2 = n[i + 1], p3 = n[Math.Min(i + 2, segments)];
		return 0.5f * (2f * p1 + (p2 - p0) * f + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (f * f) + (3f * p1 - p0 - 3f * p2 + p3) * (f * f * f));
	}

	// The point at this share (0..1, beyond it along the end segments) of the path's length.
	public Vector3 getPointOnPath(float t)
	{
		if (_points == null) buildPath();
		if (_points.Length == 0) return Vector3.zero;
		if (_points.Length == 1 || pathLength <= 0f) return _points[0];
		float distance = t * pathLength;
		int i = Array.BinarySearch(_distances, distance);
		if (i < 0) i = ~i - 1;
		i = Math.Max(0, Math.Min(i, _points.Length - 2));
		float span = _distances[i + 1] - _distances[i];
		float f = span > 0f ? (distance - _distances[i]) / span : 0f;
		return _points[i] + (_points[i + 1] - _points[i]) * f;
	}
}
