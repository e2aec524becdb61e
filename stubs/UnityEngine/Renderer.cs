// Stand-in for Unity's Renderer family, Material, Texture, Mesh and AssetBundle: plain holders of what the game sets
// and reads (nothing is drawn). As Unity, renderer.material(s) gives this renderer its own copy of a shared material.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		internal Texture() { }
	}

	public sealed class Mesh : Object {
		internal Mesh() { }
	}

	public sealed class AssetBundle : Object {
		internal AssetBundle() { }
	}

	public class Material : Object {
		internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
		internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		internal Renderer owner;    // the renderer this material is the own copy of (made by reading renderer.material)
		Vector2 m_Offset = new Vector2(0f, 0f), m_Scale = new Vector2(1f, 1f);

		internal Material() { }

		public Material(Material source) {
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			m_Offset = source.m_Offset;
			m_Scale = source.m_Scale;
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return m_Offset; } set { m_Offset = value; } }
		public Vector2 mainTextureScale { get { return m_Scale; } set { m_Scale = value; } }

		// A colour never set reads white (the shaders' usual default).
		public Color GetColor(string propertyName) {
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		internal Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
	}

	public class Renderer : Component {
		bool m_Enabled = true;
		internal Material[] sharedMaterials = new Material[1];
		int m_LightmapIndex = -1;
		Vector4 m_LightmapTilingOffset = new Vector4(1f, 1f, 0f, 0f);

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public int lightmapIndex { get { return m_LightmapIndex; } set { m_LightmapIndex = value; } }
		public Vector4 lightmapTilingOffset { get { return m_LightmapTilingOffset; } set { m_LightmapTilingOffset = value; } }

		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material material {
			get { return sharedMaterials.Length > 0 ? Own(0) : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] materials {
			get {
				Material[] m = new Material[sharedMaterials.Length];
				for (int i = 0; i < m.Length; i++) m[i] = Own(i);
				return m;
			}
			set { sharedMaterials = (Material[])value.Clone(); }
		}

		// Reading material(s) swaps a material that is not yet this renderer's own copy for one.
		Material Own(int i) {
			Material m = sharedMaterials[i];
			if (m == null || ReferenceEquals(m.owner, this)) return m;
			m = sharedMaterials[i] = new Material(m);
			m.name += " (Instance)";
			m.owner = this;
			return m;
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer {
		Transform[] m_Bones = new Transform[0];
		Mesh m_SharedMesh;
		public Transform[] bones { get { return m_Bones; } set { m_Bones = value; } }
		public Mesh sharedMesh { get { return m_SharedMesh; } set { m_SharedMesh = value; } }
	}
}
