// Stand-in for Unity's player loop (internal): the live objects and scripts, Awake/OnEnable/Start/OnDisable/OnDestroy,
// one frame (fixed steps, Update, coroutines, Invoke, LateUpdate, end of frame, destroy queue), Invoke and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class PlayerLoop {
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>(), s_PendingStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
		sealed class Invocation { internal MonoBehaviour Owner; internal string Method; internal double Due; }
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly List<GameObject> s_Deferred = new List<GameObject>();
		static readonly List<KeyValuePair<string, AsyncOperation>> s_Loads = new List<KeyValuePair<string, AsyncOperation>>();
		static bool s_InFrame, s_Dirty;
		static int s_Loading;

		// Calls a script method; an exception is logged (as Unity does) and the loop goes on.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args) {
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		// Brings every script of the object's hierarchy in line with its state: Awake the first time it is
		// active in the scene, OnEnable/OnDisable as its enabled-and-active state changes, coroutines stop when inactive.
		internal static void Refresh(GameObject go) {
			if (s_Loading > 0) { s_Deferred.Add(go); return; }
			RefreshTree(go);
		}
		static void RefreshTree(GameObject go) {
			if (go.m_Destroyed) return;
			for (int i = 0; i < go.m_Components.Count; i++) {
				MonoBehaviour mb = go.m_Components[i] as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed) Sync(mb);
			}
			Transform[] children = go.m_Transform.m_Children.ToArray();
			foreach (Transform c in children) RefreshTree(c.m_GameObject);
		}
		internal static void Sync(MonoBehaviour mb) {
			bool live = mb.m_GameObject.Live;
			if (live && !mb.m_Awoken) {
				mb.m_Awoken = true;
				s_Behaviours.Add(mb);
				s_PendingStart.Add(mb);
				Reflect.Messages msgs = mb.Messages;
				if (msgs.Awake != null) Call(mb, msgs.Awake, null);
				if (mb.m_Destroyed) return;
				live = mb.m_GameObject.Live;
			}
			if (!live) mb.StopAllCoroutines();
			bool want = live && mb.m_Enabled && mb.m_Awoken;
			if (want == mb.m_EnableSent) return;
			mb.m_EnableSent = want;
			MethodInfo m = want ? mb.Messages.OnEnable : mb.Messages.OnDisable;
			if (m != null) Call(mb, m, null);
		}

		static void RunStarts() {
			for (int i = 0; i < s_PendingStart.Count; i++) {
				MonoBehaviour mb = s_PendingStart[i];
				if (mb.m_Destroyed) { s_PendingStart.RemoveAt(i--); continue; }
				if (!mb.m_Enabled || !mb.m_GameObject.Live) continue;
				s_PendingStart.RemoveAt(i--);
				mb.m_Started = true;
				MethodInfo m = mb.Messages.Start;
				if (m == null) continue;
				IEnumerator e = Call(mb, m, null) as IEnumerator;
				if (e != null && !mb.m_Destroyed) mb.StartCoroutine(e);
			}
		}

		// FixedUpdate, Update or LateUpdate of the started, enabled scripts (those awoken during the pass wait for the next).
		static void Run(Func<Reflect.Messages, MethodInfo> message) {
			int n = s_Behaviours.Count;
			for (int i = 0; i < n; i++) {
				MonoBehaviour mb = s_Behaviours[i];
				MethodInfo m = message(mb.Messages);
				if (m != null && mb.m_Started && !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.Live) Call(mb, m, null);
			}
		}

		// One frame of 1/60 s.
		internal static void Frame() {
			s_InFrame = true;
			try {
				Time.BeginFrame();
				RunStarts();
				while (Time.s_FixedTime + Time.FrameStep <= Time.s_Time + 1e-6) {
					Time.s_FixedTime += Time.FrameStep;
					Time.s_InFixedStep = true;
					try { Run(m => m.FixedUpdate); Physics.Step(); } finally { Time.s_InFixedStep = false; }
				}
				RunStarts();
				Run(m => m.Update);
				Coroutine.Pass(false);
				RunInvokes();
				Run(m => m.LateUpdate);
				Coroutine.Pass(true);
				ProcessDestroyQueue();
				while (s_Loads.Count > 0) {
					KeyValuePair<string, AsyncOperation> load = s_Loads[0];
					s_Loads.RemoveAt(0);
					LoadLevel(load.Key);
					if (load.Value != null) load.Value.m_Done = true;
				}
				if (s_Dirty) {
					s_Dirty = false;
					s_Behaviours.RemoveAll(b => b.m_Destroyed);
					s_Objects.RemoveAll(g => g.m_Destroyed);
				}
			} finally {
				s_InFrame = false;
				Input.EndFrame();
			}
		}

		internal static void AddInvoke(MonoBehaviour mb, string method, float time) {
			s_Invokes.Add(new Invocation { Owner = mb, Method = method, Due = Time.s_Time + Math.Max(0f, time) });
		}
		// The due calls (those added meanwhile wait for the next frame); a destroyed owner's calls are dropped.
		static void RunInvokes() {
			Predicate<Invocation> over = v => v.Owner.m_Destroyed || Time.s_Time + 1e-6 >= v.Due;
			List<Invocation> due = s_Invokes.FindAll(over);
			s_Invokes.RemoveAll(over);
			foreach (Invocation v in due) {
				if (v.Owner.m_Destroyed) continue;
				MethodInfo m = Reflect.Receiver(v.Owner.GetType(), v.Method, null);
				if (m != null && m.GetParameters().Length == 0) Call(v.Owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + v.Owner.GetType().Name + "." + v.Method + " couldn't be called.");
			}
		}

		internal static void ScheduleDestroy(Object obj, float t) {
			s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, t)));
		}
		static void ProcessDestroyQueue() {
			List<KeyValuePair<Object, double>> later = null;
			for (int i = 0; i < s_DestroyQueue.Count; i++) {
				KeyValuePair<Object, double> d = s_DestroyQueue[i];
				if (d.Value <= Time.s_Time + 1e-6) DestroyNow(d.Key);
				else if (!d.Key.m_Destroyed) (later ?? (later = new List<KeyValuePair<Object, double>>())).Add(d);
			}
			s_DestroyQueue.Clear();
			if (later != null) s_DestroyQueue.AddRange(later);
		}

		// Destroys at once: OnDisable then OnDestroy for the scripts of the whole hierarchy, then all of it is null.
		internal static void DestroyNow(Object obj) {
			if (!Object.Alive(obj) || obj.m_Dying) return;
			if (obj is Transform) { Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject."); return; }
			obj.m_Dying = s_Dirty = true;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go == null && comp == null) { obj.m_Destroyed = true; return; }
			List<Component> comps = new List<Component>();
			if (go != null) Gather(go, comps); else comps.Add(comp);
			foreach (Component c in comps) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || !mb.m_EnableSent) continue;
				mb.m_EnableSent = false;
				if (mb.Messages.OnDisable != null) Call(mb, mb.Messages.OnDisable, null);
			}
			foreach (Component c in comps) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				mb.StopAllCoroutines();
				if (mb.m_Awoken && mb.Messages.OnDestroy != null) Call(mb, mb.Messages.OnDestroy, null);
			}
			foreach (Component c in comps) c.m_Destroyed = true;
			if (go == null) { comp.m_GameObject.m_Components.Remove(comp); return; }
			MarkDestroyed(go);
			Transform p = go.m_Transform.m_Parent;
			if (p != null) p.m_Children.Remove(go.m_Transform);
		}
		static void Gather(GameObject go, List<Component> comps) {
			comps.AddRange(go.m_Components);
			foreach (Transform c in go.m_Transform.m_Children) Gather(c.m_GameObject, comps);
		}
		static void MarkDestroyed(GameObject go) {
			go.m_Destroyed = true;
			foreach (Transform c in go.m_Transform.m_Children) MarkDestroyed(c.m_GameObject);
		}

		// Application.LoadLevel: now between frames, at the end of the frame during one.
		internal static void RequestLoad(string name, AsyncOperation op) {
			if (s_InFrame || op != null) s_Loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			else LoadLevel(name);
		}
		// Destroys the scene objects not kept by DontDestroyOnLoad, then builds the registered scene; its objects
		// are awoken once the whole scene exists.
		static void LoadLevel(string name) {
			Action build;
			if (name == null || !Application.s_Scenes.TryGetValue(name, out build)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_Keep && !go.m_Asset) DestroyNow(go);
			Application.s_LoadedLevelName = name;
			Time.s_LevelLoadTime = Time.s_Time;
			s_Loading++;
			try { build(); }
			finally {
				if (--s_Loading == 0) {
					GameObject[] deferred = s_Deferred.ToArray();
					s_Deferred.Clear();
					foreach (GameObject go in deferred) RefreshTree(go);
				}
			}
		}

		// Sends a message with an optional bool to every awoken script of an active scene object.
		internal static void SendAll(bool quit, bool pause) {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_GameObject.Live) continue;
				MethodInfo m = quit ? mb.Messages.OnApplicationQuit : mb.Messages.OnApplicationPause;
				if (m != null) Call(mb, m, quit ? null : new object[] { pause });
			}
		}

		// Everything goes, its scripts hearing OnDisable and OnDestroy as when the player closes; registered scenes stay.
		internal static void ResetState() {
			foreach (GameObject go in s_Objects.ToArray()) if (go.m_Transform.m_Parent == null) DestroyNow(go);
			foreach (GameObject go in s_Objects) { go.m_Destroyed = true; foreach (Component c in go.m_Components) c.m_Destroyed = true; }
			s_Objects.Clear(); s_Behaviours.Clear(); s_PendingStart.Clear(); s_DestroyQueue.Clear(); s_Invokes.Clear();
			s_Deferred.Clear(); s_Loads.Clear(); s_InFrame = s_Dirty = false; s_Loading = 0;
			Coroutine.ResetState();
		}
	}
}
