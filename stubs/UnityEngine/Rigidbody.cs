// Stand-in for Unity's Rigidbody: plain state (no dynamics; Physics.Step moves a gravity-free body at its velocity,
// forces move nothing).
namespace UnityEngine {
	public sealed class Rigidbody : Component {
		Vector3 m_Velocity;
		bool m_IsKinematic, m_UseGravity = true;

		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
		public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }

		public void AddForce(Vector3 force) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
	}
}
