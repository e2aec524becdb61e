// Stand-in for Unity's Camera: a plain holder of the field of view (nothing is rendered).
namespace UnityEngine {
	public sealed class Camera : Behaviour {
		float m_Fov = 60f;
		public float fov { get { return m_Fov; } set { m_Fov = value; } }
	}
}
