// Stand-in for Unity's Physics and RaycastHit: ray/sphere/capsule casts against collider boxes, and trigger/collision
// messages at each fixed step from box overlaps (no dynamics: only a gravity-free body drifts at its velocity).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public struct RaycastHit {
		internal Vector3 m_Point, m_Normal;
		internal float m_Distance;
		internal Collider m_Collider;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		// The transform of the collider's rigidbody if it has one, else the collider's own (as Unity).
		public Transform transform {
			get {
				if (m_Collider == null) return null;
				Rigidbody rb = Physics.AttachedRigidbody(m_Collider);
				return rb != null ? rb.transform : m_Collider.transform;
			}
		}
	}

	public sealed class Physics {
		const int DefaultRaycastLayers = ~(1 << 2); // every layer but "Ignore Raycast"

		public static bool Raycast(Vector3 origin, Vector3 direction) {
			RaycastHit hit;
			return Cast(origin, Vector3.zero, 0f, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) {
			return Cast(origin, Vector3.zero, 0f, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(origin, Vector3.zero, 0f, direction, out hitInfo, distance, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(origin, Vector3.zero, radius, direction, out hitInfo, distance, layerMask);
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			return Cast(point1, point2 - point1, radius, direction, out hitInfo, distance, layerMask);
		}

		// Sweeps the shape "segment origin..origin+seg, grown by radius" along direction: a ray against each box grown by
		// the shape (exact for a ray, a sphere on a face and an axis-aligned capsule; box-shaped at the corners).
		// As Unity, a collider the shape already overlaps at the start is not hit; the nearest hit wins.
		static bool Cast(Vector3 origin, Vector3 seg, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) {
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.sqrMagnitude == 0f) return false;
			Vector3 r = new Vector3(radius, radius, radius);
			Vector3 segLo = Vector3.Min(Vector3.zero, seg), segHi = Vector3.Max(Vector3.zero, seg);
			bool found = false;
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 lo, hi;
				c.GetWorldBox(out lo, out hi);
				float t; int axis;
				if (!RayBox(origin, dir, lo - r - segHi, hi + r - segLo, out t, out axis) || t > distance) continue;
				if (found && t >= hitInfo.m_Distance) continue;
				found = true;
				Vector3 at = origin + dir * t + seg * 0.5f; // the shape's middle at the hit
				Vector3 n = Vector3.zero;
				float s = Get(dir, axis) > 0f ? -1f : 1f;
				if (axis == 0) n.x = s; else if (axis == 1) n.y = s; else n.z = s;
				hitInfo.m_Distance = t;
				hitInfo.m_Normal = n;
				hitInfo.m_Collider = c;
				hitInfo.m_Point = radius == 0f && seg.sqrMagnitude == 0f ? origin + dir * t : Clamp(at, lo, hi);
			}
			return found;
		}

		// Slab test; t is the entry distance, axis the axis of the entered face. False when missed or starting inside.
		static bool RayBox(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float t, out int axis) {
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			t = 0f; axis = 0;
			for (int i = 0; i < 3; i++) {
				float oi = Get(o, i), di = Get(d, i), l = Get(lo, i), h = Get(hi, i);
				if (Math.Abs(di) < 1e-8f) {
					if (oi < l || oi > h) return false;
					continue;
				}
				float t1 = (l - oi) / di, t2 = (h - oi) / di;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (tmin < 0f) return false;
			t = tmin;
			return true;
		}

		static float Get(Vector3 v, int i) { return i == 0 ? v.x : (i == 1 ? v.y : v.z); }
		static Vector3 Clamp(Vector3 v, Vector3 lo, Vector3 hi) {
			return new Vector3(Math.Min(Math.Max(v.x, lo.x), hi.x), Math.Min(Math.Max(v.y, lo.y), hi.y), Math.Min(Math.Max(v.z, lo.z), hi.z));
		}

		// Enabled colliders of active objects.
		static List<Collider> Colliders() {
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider))) {
				Collider c = o as Collider;
				if (c != null && c.enabled) list.Add(c);
			}
			return list;
		}

		// The Rigidbody on the collider's object or its nearest parent that has one.
		internal static Rigidbody AttachedRigidbody(Collider c) {
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}

		sealed class PairComparer : IEqualityComparer<(Collider, Collider)> {
			public bool Equals((Collider, Collider) a, (Collider, Collider) b) {
				return ReferenceEquals(a.Item1, b.Item1) && ReferenceEquals(a.Item2, b.Item2);
			}
			public int GetHashCode((Collider, Collider) p) {
				return RuntimeHelpers.GetHashCode(p.Item1) * 31 + RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		// Overlapping pairs seen at the last step (canonical order: lower index in the collider list first at entry).
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>(new PairComparer());

		internal static void ResetState() { contacts.Clear(); }

		// One fixed step: gravity-free bodies drift at their velocity, then Enter/Stay/Exit messages for trigger pairs
		// and OnCollisionEnter for solid pairs, where at least one side has a rigidbody.
		internal static void Step() {
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) {
				Rigidbody rb = o as Rigidbody;
				if (rb != null && !rb.isKinematic && !rb.useGravity && rb.velocity.sqrMagnitude > 0f)
					rb.transform.position += rb.velocity * Time.fixedDeltaTime;
			}
			List<Collider> all = Colliders();
			int n = all.Count;
			Rigidbody[] bodies = new Rigidbody[n];
			Vector3[] lo = new Vector3[n], hi = new Vector3[n];
			for (int i = 0; i < n; i++) {
				bodies[i] = AttachedRigidbody(all[i]);
				all[i].GetWorldBox(out lo[i], out hi[i]);
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>(new PairComparer());
			List<(Collider, Collider, bool)> events = new List<(Collider, Collider, bool)>(); // (a, b, entered)
			for (int i = 0; i < n; i++) {
				if (bodies[i] == null) continue;
				for (int j = 0; j < n; j++) {
					if (i == j || (bodies[j] != null && j < i) || ReferenceEquals(bodies[i], bodies[j])) continue;
					Collider a = all[i], b = all[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && bodies[i].isKinematic && (bodies[j] == null || bodies[j].isKinematic)) continue;
					if (!Overlap(lo[i], hi[i], lo[j], hi[j])) continue;
					var key = contacts.Contains((b, a)) ? (b, a) : (a, b);
					now.Add(key);
					bool entered = !contacts.Contains(key);
					if (trigger || entered) events.Add((key.Item1, key.Item2, entered));
				}
			}
			List<(Collider, Collider)> gone = new List<(Collider, Collider)>();
			foreach (var p in contacts) if (!now.Contains(p)) gone.Add(p);
			contacts = now;
			foreach (var e in events) {
				if (e.Item1.isTrigger || e.Item2.isTrigger) {
					string msg = e.Item3 ? "OnTriggerEnter" : "OnTriggerStay";
					Send(e.Item1, msg, e.Item2);
					Send(e.Item2, msg, e.Item1);
				} else {
					Send(e.Item1, "OnCollisionEnter", new Collision(e.Item2));
					Send(e.Item2, "OnCollisionEnter", new Collision(e.Item1));
				}
			}
			// As Unity, a pair that ends because a side was disabled, deactivated or destroyed gets no exit message.
			foreach (var p in gone) {
				if (!(p.Item1.isTrigger || p.Item2.isTrigger) || !Alive(p.Item1) || !Alive(p.Item2)) continue;
				Send(p.Item1, "OnTriggerExit", p.Item2);
				Send(p.Item2, "OnTriggerExit", p.Item1);
			}
		}

		static bool Alive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		static bool Overlap(Vector3 alo, Vector3 ahi, Vector3 blo, Vector3 bhi) {
			return alo.x < bhi.x && blo.x < ahi.x && alo.y < bhi.y && blo.y < ahi.y && alo.z < bhi.z && blo.z < ahi.z;
		}

		// To the collider's object, and to its rigidbody's object when that is another one (as Unity).
		static void Send(Collider to, string message, object arg) {
			if (to == null) return;
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = AttachedRigidbody(to);
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
