// Stand-in for Unity's Random: the engine's shared random number generator (one System.Random, reseedable for tests).
namespace UnityEngine {
	public sealed class Random {
		static System.Random rng = new System.Random();

		Random() { }

		// Restarts the sequence from seed (tests and hosts that want repeatable runs).
		internal static void InitState(int seed) { rng = new System.Random(seed); }

		// A float in [0,1], both ends included.
		static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// A float in [min,max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// An int in [min,max), max excluded; min when the range is empty; if max < min, in (max,min].
		public static int Range(int min, int max) {
			if (min == max) return min;
			if (max > min) return rng.Next(min, max);
			return max + 1 + rng.Next(0, min - max);
		}
	}
}
