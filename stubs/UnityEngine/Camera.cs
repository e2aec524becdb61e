// Stand-in for Unity's Camera: a plain holder of the field of view and of the layers it shows (nothing is rendered).
namespace UnityEngine {
	public sealed class Camera : Behaviour {
		float m_Fov = 60f;
		int m_CullingMask = -1;
		public float fov { get { return m_Fov; } set { m_Fov = value; } }
		// The layers this camera shows, a bit each (all by default).
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
	}
}
