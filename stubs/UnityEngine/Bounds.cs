// Stand-in for Unity's Bounds: an axis-aligned box given by centre and size (e.g. NGUI widget bounds).
namespace UnityEngine {
	public struct Bounds {
		internal Vector3 center;
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		internal Vector3 extents;

		internal Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}
}
