// Stand-in for the Unify-wiki "Interpolate" script's NewCatmullRom, written from the game's callers: the points of a
// Catmull-Rom curve through the given nodes, slices points per span between two nodes.
using UnityEngine;
using System.Collections.Generic;

public static class Interpolate {
	// Starts at the first node and ends at the last (or back at the first when loop); the end nodes repeat as
	// their own outer control points when not looping.
	public static IEnumerable<Vector3> NewCatmullRom(Vector3[] points, int slices, bool loop) {
		if (points == null || points.Length == 0) yield break;
		int n = points.Length;
		yield return points[0];
		if (n < 2 || slices < 1) yield break;
		int spans = loop ? n : n - 1;
		for (int i = 0; i < spans; i++) {
			Vector3 p0 = points[loop ? (i - 1 + n) % n : Mathf.Max(i - 1, 0)];
			Vector3 p1 = points[i];
			Vector3 p2 = points[(i + 1) % n];
			Vector3 p3 = points[loop ? (i + 2) % n : Mathf.Min(i + 2, n - 1)];
			for (int s = 1; s <= slices; s++) {
				float t = (float)s / slices;
				yield return 0.5f * (2f * p1 + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t) + (-p0 + 3f * p1 - 3f * p2 + p3) * (t * t * t));
			}
		}
	}
}
