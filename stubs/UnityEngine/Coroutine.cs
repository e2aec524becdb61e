// Stand-in for Unity's coroutines: Coroutine, WaitForSeconds (scaled time), WaitForEndOfFrame, AsyncOperation; a yielded
// Coroutine waits for its end, an object with a `bool isDone` property (AsyncOperation, WWW) until it is true, anything
// else one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class Coroutine {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal object m_Wait;
		internal double m_Until;
		internal int m_Frame;
		internal bool m_Done, m_Stopped;

		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static readonly Dictionary<Type, PropertyInfo> s_IsDone = new Dictionary<Type, PropertyInfo>();

		internal Coroutine() { }

		// Runs the routine up to its first yield at once, as Unity does.
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.Live) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			(owner.m_Coroutines ?? (owner.m_Coroutines = new List<Coroutine>())).Add(c);
			s_Running.Add(c);
			c.Advance();
			return c;
		}

		void Advance() {
			m_Frame = Time.s_FrameCount;
			bool more;
			try { more = m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || m_Stopped) {
				m_Done = !m_Stopped;
				m_Wait = null;
				if (m_Owner.m_Coroutines != null) m_Owner.m_Coroutines.Remove(this);
				return;
			}
			m_Wait = m_Routine.Current;
			WaitForSeconds w = m_Wait as WaitForSeconds;
			if (w != null) m_Until = Time.s_Time + w.m_Seconds;
		}

		bool Ready(bool endOfFrame) {
			object y = m_Wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			Coroutine inner = y as Coroutine;
			if (inner != null) return inner.m_Done;
			if (m_Frame == Time.s_FrameCount) return false;
			if (y == null) return true;
			WaitForSeconds w = y as WaitForSeconds;
			if (w != null) return Time.s_Time >= m_Until - 1e-6;
			PropertyInfo p = IsDoneOf(y.GetType());
			return p == null || (bool)p.GetValue(y);
		}
		static PropertyInfo IsDoneOf(Type t) {
			PropertyInfo p;
			if (!s_IsDone.TryGetValue(t, out p)) {
				p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				s_IsDone[t] = p = p != null && p.PropertyType == typeof(bool) ? p : null;
			}
			return p;
		}

		// One pass over the running coroutines (after Update, or at the end of the frame for WaitForEndOfFrame).
		internal static void Pass(bool endOfFrame) {
			int n = s_Running.Count;
			for (int i = 0; i < n; i++) {
				Coroutine c = s_Running[i];
				if (!c.m_Done && !c.m_Stopped && c.Ready(endOfFrame)) c.Advance();
			}
			s_Running.RemoveAll(c => c.m_Done || c.m_Stopped);
		}
		internal static void ResetState() { s_Running.Clear(); }
	}

	public sealed class WaitForSeconds {
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class AsyncOperation {
		internal bool m_Done;
		internal AsyncOperation() { }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
	}
}
