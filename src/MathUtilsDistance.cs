using UnityEngine;

public partial class MathUtils : MonoBehaviour
{
	/// <summary>
	/// Distance from point to the line through start and end (to the segment between them when
	/// isSegment), with the nearest point on it. A zero-length line measures to start.
	/// </summary>
	public static float DistanceFromPointToLine(Vector2 start, Vector2 end, Vector2 point, bool isSegment, out Vector2 closestPoint)
	{
		float dx = end.x - start.x;
		float dy = end.y - start.y;
		float lengthSq = dx * dx + dy * dy;
		float t = 0f;
		if (lengthSq > 0f)
		{
			// Position of the projection along the line: 0 at start, 1 at end.
			t = ((point.x - start.x) * dx + (point.y - start.y) * dy) / lengthSq;
			if (isSegment)
			{
				t = Mathf.Min(Mathf.Max(t, 0f), 1f);
			}
		}
		closestPoint = new Vector2(start.x + t * dx, start.y + t * dy);
		return Vector2.Distance(point, closestPoint);
	}
}
