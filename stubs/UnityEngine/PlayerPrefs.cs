// Stand-in for Unity's PlayerPrefs: string preferences kept in "playerprefs.txt" under Application.persistentDataPath
// (one "key<TAB>value" line each, escaped), read on first use and whenever that folder changes, written on each change.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public sealed class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string loadedFrom;

		internal static void ResetState() { prefs = null; loadedFrom = null; }

		public static string GetString(string key) {
			string v;
			return Prefs().TryGetValue(key, out v) ? v : "";
		}

		public static void SetString(string key, string value) {
			Prefs()[key] = value ?? "";
			// Writes the whole file on every change, unlike Unity, which keeps changes in memory
			// until PlayerPrefs.Save is called or the application quits normally.
			Write();
		}

		public static bool HasKey(string key) { return Prefs().ContainsKey(key); }

		public static void DeleteKey(string key) {
			if (Prefs().Remove(key)) Write();
		}

		static string FilePath() { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }

		static Dictionary<string, string> Prefs() {
			string file = FilePath();
			if (prefs != null && file == loadedFrom) return prefs;
			prefs = new Dictionary<string, string>();
			loadedFrom = file;
			if (File.Exists(file)) {
				foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) prefs[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
				}
			}
			return prefs;
		}

		static void Write() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in prefs) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
