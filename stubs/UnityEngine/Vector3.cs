// Stand-in for Unity's Vector3: a 3D vector (left-handed, y up, z forward) with the engine's operators and helpers.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { Vector3 v = this; v.Normalize(); return v; } }

		public void Normalize() {
			float m = magnitude;
			if (m > 1e-5f) { x /= m; y /= m; z /= m; } else { x = y = z = 0f; }
		}

		public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		/// <summary>
		/// Dot, Cross, Scale and Max are internal here, while Unity's Vector3 makes them public.
		/// </summary>
		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		internal static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }

		// Interpolates with t clamped to [0,1].
		public static Vector3 Lerp(Vector3 from, Vector3 to, float t) {
			t = t < 0f ? 0f : (t > 1f ? 1f : t);
			return new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal) {
			float sq = Dot(onNormal, onNormal);
			if (sq < 1e-15f) return zero;
			return onNormal * (Dot(vector, onNormal) / sq);
		}

		// Gram-Schmidt: normal normalized, tangent and binormal made unit length and orthogonal to the ones before.
		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal) {
			normal.Normalize();
			if (normal.sqrMagnitude == 0f) normal = right;
			tangent = Orthogonal(tangent - Project(tangent, normal), normal);
			Vector3 b = binormal - Project(binormal, normal) - Project(binormal, tangent);
			binormal = b.sqrMagnitude > 1e-10f ? b.normalized : Cross(normal, tangent);
		}

		static Vector3 Orthogonal(Vector3 v, Vector3 n) {
			if (v.sqrMagnitude > 1e-10f) return v.normalized;
			Vector3 c = Cross(n, right);
			if (c.sqrMagnitude < 1e-10f) c = Cross(n, up);
			return c.normalized;
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed) {
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		// The spring of Mathf.SmoothDamp in three dimensions; the offset's length is limited to maxSpeed * smoothTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime) {
			if (deltaTime <= 0f) return current;
			// The decay uses the exact exponential from Math.Exp, while Unity's SmoothDamp uses a
			// cubic approximation of it, so the positions differ slightly from the engine's.
			float w = 2f / Math.Max(0.0001f, smoothTime), decay = (float)Math.Exp(-w * deltaTime);
			Vector3 x = current - target;
			float limit = maxSpeed * smoothTime, m = x.magnitude;
			if (m > limit) x = x * (limit / m);
			Vector3 c = currentVelocity + w * x, next = (x + c * deltaTime) * decay;
			currentVelocity = (currentVelocity - w * deltaTime * c) * decay;
			if (Dot(next, x) < 0f) {
				next = zero;
				currentVelocity = zero;
			}
			return target + next;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// Unity's equality is approximate: equal when closer than 1e-5.
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 1e-5f * 1e-5f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other) {
			if (!(other is Vector3)) return false;
			Vector3 o = (Vector3)other;
			return x.Equals(o.x) && y.Equals(o.y) && z.Equals(o.z);
		}
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
