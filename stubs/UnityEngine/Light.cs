// Stand-in for Unity's Light: a plain holder of the intensity.
namespace UnityEngine {
	public sealed class Light : Behaviour {
		float m_Intensity = 1f;
		public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
	}
}
