// Stand-in for Unity's Component, Behaviour and MonoBehaviour: the shortcuts to sibling components, messages,
// enabled with OnEnable/OnDisable, coroutines and Invoke; the per-type reflection caches the player loop uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Script components reach their sibling components and messages through the owning GameObject,
	/// while MonoBehaviour passes its enabled changes, coroutines and Invoke calls to PlayerLoop.
	/// Reflect looks up, once per type, the methods that answer each loop message or named message.
	/// It also caches which components RequireComponent demands and which list or array fields the
	/// serializer would fill. Each script instance keeps the per-type lookup it gets on first use.
	/// </summary>
	public class Component : Object {
		internal GameObject m_GameObject;

		public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }
		public GameObject gameObject { get { return m_GameObject; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;
		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed) PlayerLoop.Sync(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken, m_Started, m_EnableSent;
		internal List<Coroutine> m_Coroutines;
		Reflect.Messages m_Messages;
		internal Reflect.Messages Messages { get { return m_Messages ?? (m_Messages = Reflect.For(GetType())); } }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) {
			MethodInfo m = Reflect.Receiver(GetType(), methodName, null);
			IEnumerator e = m != null && m.GetParameters().Length == 0 ? PlayerLoop.Call(this, m, null) as IEnumerator : null;
			if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine(e);
		}
		internal void StopAllCoroutines() {
			if (m_Coroutines == null) return;
			foreach (Coroutine c in m_Coroutines) c.m_Stopped = true;
			m_Coroutines.Clear();
		}

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time); }
	}

	// Reflection caches: the loop messages of each script type, message receivers by name, serializer defaults.
	internal static class Reflect {
		internal sealed class Messages {
			internal MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationPause, OnApplicationQuit;
		}
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_Receivers = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, Type[]> s_Required = new Dictionary<Type, Type[]>();
		static readonly Dictionary<Type, FieldInfo[]> s_Defaults = new Dictionary<Type, FieldInfo[]>();

		internal static Messages For(Type type) {
			Messages m;
			if (s_Messages.TryGetValue(type, out m)) return m;
			m = new Messages {
				Awake = Loop(type, "Awake"), Start = Loop(type, "Start"), Update = Loop(type, "Update"),
				FixedUpdate = Loop(type, "FixedUpdate"), LateUpdate = Loop(type, "LateUpdate"), OnEnable = Loop(type, "OnEnable"),
				OnDisable = Loop(type, "OnDisable"), OnDestroy = Loop(type, "OnDestroy"), OnApplicationQuit = Loop(type, "OnApplicationQuit")
			};
			foreach (MethodInfo r in Candidates(type, "OnApplicationPause"))
				if (r.GetParameters().Length == 1 && r.GetParameters()[0].ParameterType == typeof(bool)) { m.OnApplicationPause = r; break; }
			return s_Messages[type] = m;
		}
		static MethodInfo Loop(Type type, string name) {
			foreach (MethodInfo r in Candidates(type, name)) if (r.GetParameters().Length == 0) return r;
			return null;
		}

		// Methods of that name with at most one parameter, the most derived first, down to MonoBehaviour.
		static MethodInfo[] Candidates(Type type, string name) {
			MethodInfo[] found;
			if (s_Receivers.TryGetValue((type, name), out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			return s_Receivers[(type, name)] = list.ToArray();
		}

		// The method a message with this value reaches: one whose parameter takes the value, else one without parameter.
		internal static MethodInfo Receiver(Type type, string name, object value) {
			MethodInfo none = null;
			foreach (MethodInfo m in Candidates(type, name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) { if (value == null) return m; if (none == null) none = m; }
				else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) { if (value != null) return m; if (none == null) none = m; }
			}
			return none;
		}

		internal static Type[] Required(Type type) {
			Type[] req;
			if (s_Required.TryGetValue(type, out req)) return req;
			List<Type> list = new List<Type>();
			foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true)) if (a.m_Type != null) list.Add(a.m_Type);
			return s_Required[type] = list.ToArray();
		}

		// Unity's serializer: a public or [SerializeField] list or array field is never null.
		internal static void SerializerDefaults(Component c) {
			FieldInfo[] fields;
			Type type = c.GetType();
			if (!s_Defaults.TryGetValue(type, out fields)) {
				List<FieldInfo> list = new List<FieldInfo>();
				foreach (FieldInfo f in Cloner.FieldsOf(type)) {
					Type ft = f.FieldType;
					bool coll = (ft.IsArray && ft.GetArrayRank() == 1) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>));
					if (coll && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) list.Add(f);
				}
				s_Defaults[type] = fields = list.ToArray();
			}
			foreach (FieldInfo f in fields)
				if (f.GetValue(c) == null)
					f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
		}
	}
}
