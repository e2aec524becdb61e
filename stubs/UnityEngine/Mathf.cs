// Stand-in for Unity's Mathf: float maths helpers (a struct of constants and static methods, as in Unity).
using System;

namespace UnityEngine {
	public struct Mathf {
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		// Halves round to the even integer, as in Unity.
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}

		// A critically damped spring towards target, settling in about smoothTime: the exact motion over the step of
		// x'' = -w*w*x - 2*w*x' with w = 2 / smoothTime and x the offset from target, which is first limited to
		// maxSpeed * smoothTime; a step that would cross target stops on it.
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
			if (deltaTime <= 0f) return current;
			float w = 2f / Max(0.0001f, smoothTime), decay = (float)Math.Exp(-w * deltaTime);
			float x = Clamp(current - target, -maxSpeed * smoothTime, maxSpeed * smoothTime), c = currentVelocity + w * x;
			float next = (x + c * deltaTime) * decay;
			currentVelocity = (currentVelocity - w * c * deltaTime) * decay;
			if (next * x < 0f) {
				next = 0f;
				currentVelocity = 0f;
			}
			return target + next;
		}
	}
}
