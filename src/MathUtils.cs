/*
 * Reports whether the distance from DistanceFromPointToLine, called with its flag true, is at most
 * dist. The closest point it outputs is discarded.
 */
using UnityEngine;

public partial class MathUtils : MonoBehaviour 
{
	public static bool DoesPointGoNearLine(Vector2 start, Vector2 end, Vector2 point, float dist)
	{
		Vector2 ClosestPoint = Vector2.zero;
		return DistanceFromPointToLine(start, end, point, true, out ClosestPoint) <= dist;
	}
}
