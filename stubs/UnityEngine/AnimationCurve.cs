// Stand-in for Unity's AnimationCurve and Keyframe: a curve through keys, evaluated by Hermite interpolation.
using System;

namespace UnityEngine {
	public struct Keyframe {
		internal float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve {
		internal Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = (Keyframe[])(keys ?? new Keyframe[0]).Clone();
			Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
		}

		// Keys made by Keyframe(time, value) have flat tangents, so between two keys the curve is the Hermite
		// ease 3s^2 - 2s^3; before the first key and after the last the value is held.
		public float Evaluate(float time) {
			int n = keys.Length;
			if (n == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			if (time >= keys[n - 1].time) return keys[n - 1].value;
			int i = 1;
			while (keys[i].time < time) i++;
			Keyframe a = keys[i - 1], b = keys[i];
			float span = b.time - a.time;
			if (span <= 0f) return b.value;
			float s = (time - a.time) / span;
			return a.value + (b.value - a.value) * s * s * (3f - 2f * s);
		}
	}
}
