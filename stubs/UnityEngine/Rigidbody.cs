// Stand-in for Unity's Rigidbody: plain state (no dynamics; Physics.Step moves a gravity-free body at its velocity).
namespace UnityEngine {
	public sealed class Rigidbody : Component {
		Vector3 m_Velocity;
		bool m_IsKinematic, m_UseGravity = true;
		internal Vector3 force;               // sum of the forces added
		internal float explosionForce;        // last explosion: force, centre, radius
		internal Vector3 explosionPosition;
		internal float explosionRadius;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		public void AddForce(Vector3 force) { this.force += force; }

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			this.explosionForce = explosionForce;
			this.explosionPosition = explosionPosition;
			this.explosionRadius = explosionRadius;
		}
	}
}
