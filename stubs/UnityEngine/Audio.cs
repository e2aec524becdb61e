// Stand-in for Unity's AudioSource and AudioClip: no sound; a source "plays" its clip for the clip's length
// (scaled by pitch, measured against Time.time), a looping one until stopped.
using System;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		internal float length;      // seconds; a blank placeholder is 0 long
		internal AudioClip() { }
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class AudioSource : Behaviour {
		internal AudioClip clip;
		float m_Volume = 1f, m_Pitch = 1f;
		bool m_Loop, m_Playing, m_Paused;
		float m_Start, m_PausedAt;   // when it started (Time.time); how far it had got when paused (clip seconds)

		public float volume { get { return m_Volume; } set { m_Volume = Math.Min(Math.Max(value, 0f), 1f); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }

		public bool isPlaying { get { return m_Playing && !m_Paused && clip != null && (m_Loop || Position() < clip.length); } }

		float Position() { return (Time.time - m_Start) * Math.Abs(m_Pitch); }

		// From the start, or from where it was paused.
		public void Play() {
			float from = m_Paused && m_Playing ? m_PausedAt : 0f;
			m_Playing = true;
			m_Paused = false;
			m_Start = Time.time - (m_Pitch != 0f ? from / Math.Abs(m_Pitch) : 0f);
		}

		public void Stop() { m_Playing = m_Paused = false; }

		public void Pause() {
			if (!isPlaying) return;
			m_PausedAt = Position();
			m_Paused = true;
		}
	}
}
