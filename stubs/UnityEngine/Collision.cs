// Stand-in for Unity's Collision: what OnCollisionEnter receives about the other collider.
namespace UnityEngine {
	public class Collision {
		internal Collider other;
		internal Collision(Collider other) { this.other = other; }
		public GameObject gameObject { get { return other != null ? other.gameObject : null; } }
	}
}
