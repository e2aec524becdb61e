// Stand-in for Unity's Bounds: an axis-aligned box given by centre and size (e.g. NGUI widget bounds).
namespace UnityEngine {
	public struct Bounds {
		internal Vector3 center;
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		internal Vector3 extents;

		internal Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		internal Vector3 min { get { return center - extents; } }
		internal Vector3 max { get { return center + extents; } }

		// Grows the box to hold point.
		internal void Encapsulate(Vector3 point) {
			Vector3 lo = Vector3.Min(min, point), hi = Vector3.Max(max, point);
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}

		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}
}
