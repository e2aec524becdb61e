// Stand-in for Unity's ParticleSystem: no particles; plays for its duration (a looping one until stopped).
namespace UnityEngine {
	public sealed class ParticleSystem : Component {
		internal float duration = 5f;   // Unity's defaults
		internal bool loop = true;
		bool m_Emission = true, m_Playing;
		float m_Start;

		public bool enableEmission { get { return m_Emission; } set { m_Emission = value; } }
		public bool isPlaying { get { return m_Playing && (loop || Time.time - m_Start < duration); } }

		public void Play() {
			if (isPlaying) return;
			m_Playing = true;
			m_Start = Time.time;
		}

		public void Stop() { m_Playing = false; }
	}
}
