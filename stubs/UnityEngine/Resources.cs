// Stand-in for Unity's Resources: Load looks up the assets the host registered under their path.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Resources {
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object o;
			return path != null && s_Assets.TryGetValue(path, out o) && o ? o : null;
		}
		public static Object Load(string path, Type systemTypeInstance) {
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		// A registered GameObject becomes a prefab asset: outside the scene, never awoken, only instantiated.
		internal static void Register(string path, Object asset) {
			s_Assets[path] = asset;
			GameObject go = asset as GameObject;
			if (go != null && !go.m_Asset) { go.transform.parent = null; go.m_Asset = true; PlayerLoop.Refresh(go); }
		}
		internal static void ResetState() { s_Assets.Clear(); }
	}
}
