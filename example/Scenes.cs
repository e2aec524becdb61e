// The scenes the game loads by name, built as the editor's scene files would hold them, and the small helpers that build them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example {
	internal static partial class Scenes {
		internal const string LoaderScene = "Loader", GameScene = "Game", SurveyScene = "ABTestScene";
		internal const int FloorLayer = 0, IgnoreRaycast = 2, SolidLayer = 8, MenuLayer = 9, DialogLayer = 10;

		// Registers the three scenes with the engine stand-in (a test calls this, then loads the loader).
		internal static void Register() {
			Host.RegisterScene(LoaderScene, BuildLoader);
			Host.RegisterScene(GameScene, BuildGame);
			Host.RegisterScene(SurveyScene, () => Add<ABTestSurvey>(Go("ABTestSurvey")));
		}

		// The first scene: a loading bar and the Loader, which loads the game scene.
		static void BuildLoader() {
			GameObject bar = Go("LoadingBar");
			Loader loader = Add<Loader>(Go("Loader"));
			loader.ProgressSprite = Add<UIFilledSprite>(bar);
			loader.LevelToLoad = GameScene;
			loader.BundleStore = Add<BundleKeeper>(Go("BundleKeeper"));
		}

		// ---- helpers ----

		// A scene object, optionally under parent at local position pos.
		internal static GameObject Go(string name, GameObject parent = null, Vector3 pos = default(Vector3), int layer = 0) {
			GameObject go = new GameObject(name);
			go.layer = layer;
			if (parent != null) Attach(go, parent);
			go.transform.localPosition = pos;
			return go;
		}

		// A prefab: an asset outside the scene, only ever instantiated (its children are built with Go(name, prefab)).
		internal static GameObject Prefab(string name, int layer = 0) {
			GameObject go = new GameObject(name, true);
			go.layer = layer;
			return go;
		}

		// A prefab that Resources.Load finds under path + its name.
		internal static GameObject Resource(string path, GameObject prefab) {
			Resources.Register(path + prefab.name, prefab);
			return prefab;
		}

		static void Attach(GameObject go, GameObject parent) {
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
		}

		// Puts go and all under it on layer, as the editor sets a hierarchy's layer.
		internal static void SetLayer(GameObject go, int layer) {
			go.layer = layer;
			foreach (Transform t in go.transform) SetLayer(t.gameObject, layer);
		}

		internal static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
		internal static T Add<T>(GameObject go, Action<T> set) where T : Component {
			T c = go.AddComponent<T>();
			set(c);
			return c;
		}
		// A child object carrying one component.
		internal static T Child<T>(GameObject parent, string name, Vector3 pos = default(Vector3)) where T : Component {
			return Add<T>(Go(name, parent, pos));
		}

		internal static UILabel Label(GameObject parent, string name, string text = "") {
			UILabel l = Child<UILabel>(parent, name);
			l.text = text;
			l.transform.localScale = new Vector3(20f, 20f, 1f);
			return l;
		}
		internal static UISprite Sprite(GameObject parent, string name, string sprite = "") {
			UISprite s = Child<UISprite>(parent, name);
			s.spriteName = sprite;
			return s;
		}
		// An NGUI button: a collider to touch and, when given, a caption.
		internal static GameObject Button(GameObject parent, string name, string caption = null, int layer = 0) {
			GameObject b = Go(name, parent, default(Vector3), layer);
			Add<BoxCollider>(b, c => c.size = new Vector3(100f, 40f, 1f));
			if (caption != null) Label(b, "Label", caption);
			return b;
		}
		// A button sending functionName to target when clicked (NGUI's UIButtonMessage).
		internal static GameObject MessageButton(GameObject parent, string name, string caption, GameObject target, string functionName) {
			GameObject b = Button(parent, name, caption);
			Add<UIButtonMessage>(b, m => { m.target = target; m.functionName = functionName; });
			return b;
		}
		// A button that hides panel `from` and shows `to` (the game's own EnableSubGUI).
		internal static EnableSubGUI SubButton(GameObject parent, string name, string caption, UIPanel from, UIPanel to) {
			return Add<EnableSubGUI>(Button(parent, name, caption), e => { e.MyPanel = from; e.SubPanel = to; });
		}
		internal static UIPanel Panel(string name, GameObject parent, bool shown) {
			UIPanel p = Child<UIPanel>(parent, name);
			p.gameObject.active = shown;
			return p;
		}

		internal static AudioSource Audio(GameObject go, string clip, float length = 1f) {
			return Add<AudioSource>(go, a => a.clip = new AudioClip(clip, length));
		}
		internal static Animation Anim(GameObject go, params string[] states) {
			Animation a = Add<Animation>(go);
			// "name:length" (seconds), "name*" loops; a state given without a length lasts one second.
			foreach (string s in states) {
				string[] p = s.TrimEnd('*').Split(':');
				a.AddState(p[0], p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f, s.EndsWith("*"));
			}
			return a;
		}
		internal static Material Mat(string name) {
			Material m = new Material();
			m.name = name;
			m.mainTexture = new Texture();
			return m;
		}
		// A blank mesh to look at: a renderer with one material.
		internal static MeshRenderer Mesh(GameObject parent, string name, string material = "blank") {
			MeshRenderer r = Child<MeshRenderer>(parent, name);
			r.sharedMaterial = Mat(material);
			return r;
		}
		internal static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false) {
			return Add<BoxCollider>(go, b => { b.center = center; b.size = size; b.isTrigger = trigger; });
		}
		internal static ParticleSystem Particles(GameObject parent, string name) { return Child<ParticleSystem>(parent, name); }
		// An iTween Visual Editor event on go: a tween of type with its inspector values ("key", value, ...).
		internal static iTweenEvent Tween(GameObject go, iTweenEvent.TweenType type, params object[] values) {
			iTweenEvent e = Add<iTweenEvent>(go);
			e.type = type;
			for (int i = 0; i + 1 < values.Length; i += 2) e.values[(string)values[i]] = values[i + 1];
			return e;
		}
		internal static List<T> List<T>(params T[] items) { return new List<T>(items); }
	}
}
