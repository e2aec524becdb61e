// Stand-in for Unity's legacy Animation and AnimationState: named states that play for their clip's length
// (measured against Time.time), one at a time per layer, with queued states starting when all others end.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Serializable]
	public sealed class AnimationState {
		internal string name;
		internal float length;      // the clip's length in seconds at speed 1
		internal bool loop;         // a looping clip plays until stopped
		internal bool playing;
		internal float startTime;
		float m_Speed = 1f;
		int m_Layer;

		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public int layer { get { return m_Layer; } set { m_Layer = value; } }

		// No blending here, so which bones a state moves does not matter.
		public void AddMixingTransform(Transform mix) { }

		internal float endTime { get { return loop || m_Speed == 0f ? float.PositiveInfinity : startTime + length / Math.Abs(m_Speed); } }
	}

	public sealed class Animation : Behaviour {
		internal List<AnimationState> states = new List<AnimationState>();
		internal List<string> queued = new List<string>();

		// The host declares a state (Unity gets them from the clips imported with the model).
		internal AnimationState AddState(string name, float length, bool loop = false) {
			AnimationState s = this[name];
			if (s == null) { s = new AnimationState(); s.name = name; states.Add(s); }
			s.length = length;
			s.loop = loop;
			return s;
		}

		public AnimationState this[string name] {
			get {
				foreach (AnimationState s in states) if (s.name == name) return s;
				return null;
			}
		}

		public bool isPlaying {
			get {
				Advance();
				foreach (AnimationState s in states) if (s.playing) return true;
				return false;
			}
		}

		public bool IsPlaying(string name) {
			Advance();
			AnimationState s = this[name];
			return s != null && s.playing;
		}

		// Stops the other states of its layer; a state already playing goes on without rewinding (as Unity).
		public bool Play(string animation) {
			Advance();
			AnimationState s = Find(animation);
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && o.layer == s.layer) o.playing = false;
			queued.RemoveAll(q => this[q].layer == s.layer);
			if (!s.playing) Start(s, Time.time);
			return true;
		}

		// No blending here: the fade is immediate.
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		// Plays once every other state has ended (at once when none plays).
		public AnimationState PlayQueued(string animation) {
			Advance();
			AnimationState s = Find(animation);
			if (s == null) return null;
			queued.Add(animation);
			Advance();
			return s;
		}

		public void Stop() {
			foreach (AnimationState s in states) s.playing = false;
			queued.Clear();
		}

		public void Stop(string name) {
			Advance();
			AnimationState s = this[name];
			if (s != null) s.playing = false;
			queued.Remove(name);
		}

		AnimationState Find(string name) {
			AnimationState s = this[name];
			if (s == null) Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
			return s;
		}

		void Start(AnimationState s, float at) { s.playing = true; s.startTime = at; }

		// Ends the states whose time is up, then starts the queued ones in turn when nothing else plays.
		void Advance() {
			float now = Time.time;
			float lastEnd = float.NegativeInfinity;
			while (true) {
				bool any = false;
				foreach (AnimationState s in states) {
					if (!s.playing) continue;
					float end = s.endTime;
					if (end <= now) { s.playing = false; lastEnd = Math.Max(lastEnd, end); } else any = true;
				}
				if (any || queued.Count == 0) return;
				AnimationState next = this[queued[0]];
				queued.RemoveAt(0);
				if (next != null) Start(next, float.IsNegativeInfinity(lastEnd) ? now : lastEnd);
			}
		}
	}
}
