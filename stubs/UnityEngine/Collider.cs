// Stand-in for Unity's Collider and BoxCollider: enabled/trigger flags and a box whose world bounds follow the transform.
namespace UnityEngine {
	public class Collider : Component {
		bool m_Enabled = true, m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

		// World axis-aligned box; a plain collider is a point at its transform.
		internal virtual void GetWorldBox(out Vector3 lo, out Vector3 hi) { lo = hi = transform.position; }
	}

	public sealed class BoxCollider : Collider {
		Vector3 m_Center = Vector3.zero, m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		public Vector3 extents { get { return m_Size * 0.5f; } set { m_Size = value * 2f; } }

		// The box of the eight corners carried through the transform (position, rotation, lossy scale).
		internal override void GetWorldBox(out Vector3 lo, out Vector3 hi) {
			Transform t = transform;
			Vector3 e = extents;
			lo = hi = t.TransformPoint(m_Center - e);
			for (int i = 1; i < 8; i++) {
				Vector3 p = t.TransformPoint(m_Center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z));
				lo = Vector3.Min(lo, p);
				hi = Vector3.Max(hi, p);
			}
		}
	}
}
