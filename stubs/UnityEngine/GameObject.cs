// Stand-in for Unity's GameObject (Unity 4 API): components, activation, tags, Find, and messages by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Each object adds itself to PlayerLoop's object list when it is created and gets its
	/// Transform attached before any other component. Changes to activation and added components go
	/// through PlayerLoop.Refresh. Find, tag searches and messages only see objects whose chain of
	/// parents is all active, not destroyed, and outside a prefab asset. A message finds each
	/// MonoBehaviour's receiver through Reflect and calls it through PlayerLoop.
	/// </summary>
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal readonly Transform m_Transform;
		internal bool m_ActiveSelf = true, m_Keep, m_Asset;
		internal string m_Tag = "Untagged";

		internal GameObject(string name) {
			m_Name = name;
			m_Transform = (Transform)Attach(new Transform());
			PlayerLoop.s_Objects.Add(this);
		}
		// A prefab asset: kept out of the scene (never awoken, found or updated), only instantiated.
		internal GameObject(string name, bool asset) : this(name) { m_Asset = asset; }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored and compared here, unlike Unity, which throws when a tag that is
		/// not defined in the project is assigned.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }

		// Unity 4: `active` reads whether the object is active in the hierarchy; setting it sets this object only.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool activeInHierarchy { get { return ActiveRoot() != null; } }
		// Active in the scene (not inside a prefab asset): what Awake, Update, coroutines and messages need.
		internal bool Live { get { GameObject root = ActiveRoot(); return root != null && !root.m_Asset; } }
		// The root when this object and all its parents are active (and not destroyed), else null.
		GameObject ActiveRoot() {
			for (GameObject g = this; ; g = g.m_Transform.m_Parent.m_GameObject) {
				if (!g.m_ActiveSelf || g.m_Destroyed) return null;
				if (g.m_Transform.m_Parent == null) return g;
			}
		}

		internal void SetActive(bool value) {
			if (m_ActiveSelf == value || m_Destroyed) return;
			m_ActiveSelf = value;
			PlayerLoop.Refresh(this);
		}
		public void SetActiveRecursively(bool state) {
			if (m_Destroyed) return;
			SetSelfRecursively(this, state);
			PlayerLoop.Refresh(this);
		}
		static void SetSelfRecursively(GameObject go, bool state) {
			go.m_ActiveSelf = state;
			foreach (Transform c in go.m_Transform.m_Children) SetSelfRecursively(c.m_GameObject, state);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component {
			foreach (Component c in m_Components) { T t = c as T; if (t != null) return t; }
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component {
			if (!activeInHierarchy) return null;
			T t = GetComponent<T>();
			if (t != null) return t;
			foreach (Transform c in m_Transform.m_Children) {
				t = c.m_GameObject.GetComponentInChildren<T>();
				if (t != null) return t;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> list = new List<T>();
			if (activeInHierarchy) Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list) where T : Component {
			if (!go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components) { T t = c as T; if (t != null) list.Add(t); }
			foreach (Transform c in go.m_Transform.m_Children) Collect(c.m_GameObject, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal Component AddComponent(Type type) {
			if (m_Destroyed) return null;
			foreach (Type req in Reflect.Required(type))
				if (GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			Reflect.SerializerDefaults(c);
			Attach(c);
			PlayerLoop.Refresh(this);
			return c;
		}
		// Puts the component on this object without any message.
		internal Component Attach(Component c) {
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public static GameObject Find(string name) {
			if (name == null) return null;
			int slash = name.IndexOf('/');
			string first = slash < 0 ? name : name.Substring(0, slash);
			foreach (GameObject go in PlayerLoop.s_Objects) {
				if (go.m_Name != first || !go.Live || (slash >= 0 && go.m_Transform.m_Parent != null)) continue;
				if (slash < 0) return go;
				Transform t = go.m_Transform.Find(name.Substring(slash + 1));
				if (t != null && t.m_GameObject.Live) return t.m_GameObject;
			}
			return null;
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.s_Objects) if (go.m_Tag == tag && go.Live) list.Add(go);
			return list.ToArray();
		}

		// Messages: every MonoBehaviour of an active object with a method of that name (private and inherited
		// ones too) taking no parameter or one that accepts the value.
		internal void SendMessage(string methodName, object value, SendMessageOptions options) {
			Report(Deliver(methodName, value), "SendMessage", methodName, options);
		}
		internal void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		internal void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) {
			bool any = false;
			for (Transform t = m_Transform; t != null; t = t.m_Parent) any |= t.m_GameObject.Deliver(methodName, value);
			Report(any, "SendMessageUpwards", methodName, options);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			Report(Broadcast(this, methodName, parameter), "BroadcastMessage", methodName, options);
		}
		static bool Broadcast(GameObject go, string methodName, object value) {
			bool any = go.Deliver(methodName, value);
			Transform[] children = go.m_Transform.m_Children.ToArray();
			foreach (Transform c in children) any |= Broadcast(c.m_GameObject, methodName, value);
			return any;
		}
		static void Report(bool any, string kind, string methodName, SendMessageOptions options) {
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError(kind + " " + methodName + " has no receiver!");
		}
		internal bool Deliver(string methodName, object value) {
			if (!Live) return false;
			bool any = false;
			for (int i = 0; i < m_Components.Count; i++) {
				MonoBehaviour mb = m_Components[i] as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				MethodInfo m = Reflect.Receiver(mb.GetType(), methodName, value);
				if (m == null) continue;
				any = true;
				PlayerLoop.Call(mb, m, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			return any;
		}
	}
}
