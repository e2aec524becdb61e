// Stand-in for Unity's UnityEngine.Object: names, destroyed objects equal to null, Destroy at the end of the frame,
// Instantiate as a deep copy of a hierarchy with its components, FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal string m_Name;
		internal bool m_Destroyed, m_Dying;

		public string name {
			get { Component c = this as Component; return c != null ? (c.m_GameObject != null ? c.m_GameObject.m_Name : null) : m_Name; }
			set { Component c = this as Component; if (c == null) m_Name = value; else if (c.m_GameObject != null) c.m_GameObject.m_Name = value; }
		}

		internal static bool Alive(Object o) { return (object)o != null && !o.m_Destroyed; }

		public static implicit operator bool(Object exists) { return Alive(exists); }
		public static bool operator ==(Object x, Object y) {
			if ((object)x == null) return !Alive(y);
			if ((object)y == null) return !Alive(x);
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) PlayerLoop.ScheduleDestroy(obj, t); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, which destroys asset objects all the
		/// same; Unity refuses to destroy an asset unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { PlayerLoop.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }

		// Marks the object's root to survive Application.LoadLevel(Async).
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).m_GameObject : null);
			if (Alive(go)) go.m_Transform.root.m_GameObject.m_Keep = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, true, position, rotation); }

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// GameObjects or components on active scene objects; the array's element type is `type` (as Unity's native arrays are).
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			List<GameObject> objects = PlayerLoop.s_Objects;
			for (int i = 0; i < objects.Count; i++) {
				GameObject go = objects[i];
				if (go.m_Destroyed || !go.Live) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				List<Component> comps = go.m_Components;
				for (int j = 0; j < comps.Count; j++) if (type.IsInstanceOfType(comps[j])) found.Add(comps[j]);
			}
			Array arr = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
	}

	// Object.Instantiate's deep copy: every instance field of every component (base classes included) is copied;
	// references to Objects of the copied hierarchy point at the copies; arrays, List<T>, Dictionary<K,V> and
	// [Serializable] classes are copied by the same rules; delegates are left null; other references are shared.
	internal static class Cloner {
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation) {
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component comp = original as Component;
			GameObject src = comp != null ? comp.m_GameObject : original as GameObject;
			if (src == null) {
				Object copy = original.ShallowCopy();
				copy.m_Destroyed = false;
				map[original] = copy;
				foreach (FieldInfo f in FieldsOf(original.GetType())) f.SetValue(copy, Copy(f.GetValue(original), map));
				copy.name = original.name + "(Clone)";
				return copy;
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) {
				Behaviour sb = p.Key as Behaviour;
				if (sb != null) ((Behaviour)p.Value).m_Enabled = sb.m_Enabled;
				if (p.Key is Transform) continue;
				// Every instance field is copied here, private ones without SerializeField
				// included; Unity's Instantiate copies only serialized fields, so in Unity the
				// clone's other fields keep the values its constructor gives them.
				foreach (FieldInfo f in FieldsOf(p.Key.GetType())) f.SetValue(p.Value, Copy(f.GetValue(p.Key), map));
			}
			root.m_Name = src.m_Name + "(Clone)";
			Transform st = src.m_Transform, rt = root.m_Transform;
			rt.m_LocalPosition = placed ? position : st.position;
			rt.m_LocalRotation = placed ? rotation : st.rotation;
			PlayerLoop.Refresh(root);
			return comp != null ? (Object)map[comp] : root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject dst = new GameObject(src.m_Name);
			dst.m_ActiveSelf = src.m_ActiveSelf; dst.m_Tag = src.m_Tag; dst.layer = src.layer;
			map[src] = dst;
			Transform st = src.m_Transform, dt = dst.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
			foreach (Component c in src.m_Components) {
				Component d = c is Transform ? dt : dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in st.m_Children) {
				if (child.m_GameObject.m_Destroyed) continue;
				Transform ct = CloneTree(child.m_GameObject, map, pairs).m_Transform;
				ct.m_Parent = dt; dt.m_Children.Add(ct);
			}
			return dst;
		}

		// Instance fields declared from `type` up to (not including) the engine's own base classes.
		internal static FieldInfo[] FieldsOf(Type type) {
			FieldInfo[] fields;
			if (s_Fields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return s_Fields[type] = list.ToArray();
		}

		static object Copy(object v, Dictionary<object, object> map) {
			if (v == null) return null;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			if (t.IsArray && t.GetArrayRank() == 1) {
				Array a = (Array)v, c = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = c;
				for (int i = 0; i < a.Length; i++) c.SetValue(Copy(a.GetValue(i), map), i);
				return c;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				map[v] = l;
				foreach (object e in (IList)v) l.Add(Copy(e, map));
				return l;
			}
			// Unity does not serialize dictionaries, so a Unity clone keeps such a field as its
			// constructor sets it, where this stub gives a deep copy.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) {
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				map[v] = d;
				foreach (DictionaryEntry e in (IDictionary)v) d[Copy(e.Key, map)] = Copy(e.Value, map);
				return d;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !(t.Namespace ?? "").StartsWith("System")) {
				object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = c;
				foreach (FieldInfo f in FieldsOf(t)) f.SetValue(c, Copy(f.GetValue(v), map));
				return c;
			}
			return v;
		}
	}
}
