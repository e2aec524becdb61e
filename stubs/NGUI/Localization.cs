// Stand-in for NGUI's Localization (Tasharen's UI library): the scene's string table per language, read by src/UILocalize.cs.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour {
	static Localization mInst;

	// Language name -> key -> text, filled by the host; the first becomes current at Start.
	internal Dictionary<string, Dictionary<string, string>> languages = new Dictionary<string, Dictionary<string, string>>();
	string mLanguage;
	Dictionary<string, string> mDict;

	// The Localization in the scene, or null when there is none.
	public static Localization instance {
		get {
			if (mInst == null) mInst = Object.FindObjectOfType(typeof(Localization)) as Localization;
			return mInst;
		}
	}

	// Switching the language re-localizes every UILocalize in the scene.
	public string currentLanguage {
		get { return mLanguage; }
		set {
			if (mLanguage == value) return;
			Dictionary<string, string> dict;
			if (value == null || !languages.TryGetValue(value, out dict)) return;
			mLanguage = value;
			mDict = dict;
			foreach (UILocalize loc in Object.FindObjectsOfType(typeof(UILocalize)))
				loc.gameObject.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	// The text for key in the current language, or the key itself when there is none.
	public string Get(string key) {
		string val;
		return mDict != null && key != null && mDict.TryGetValue(key, out val) ? val : key;
	}

	void Awake() { if (mInst == null) mInst = this; }

	void Start() {
		if (mLanguage != null) return;
		foreach (string name in languages.Keys) { currentLanguage = name; break; }
	}

	void OnDestroy() { if (mInst == this) mInst = null; }
}
