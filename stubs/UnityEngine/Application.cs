// Stand-in for Unity's Application: level loading from the scenes the host registered, the data folder from
// GAME_DATA_DIR, Quit, OpenURL and ExternalCall hooks.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public sealed class Application {
		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static string s_LoadedLevelName;
		internal static string s_LastURL;                                   // last URL given to OpenURL
		internal static Action<string, object[]> ExternalCallHandler;      // set by a host or test

		public static void ExternalCall(string functionName, params object[] args) {
			if (ExternalCallHandler != null) ExternalCallHandler(functionName, args);
			else Debug.Log("ExternalCall: " + functionName + "(" + string.Join(", ", args ?? new object[0]) + ")");
		}
		internal static void LoadLevel(string name) { PlayerLoop.RequestLoad(name, null); }
		// The load happens at the end of the frame; the operation is then done with progress 1.
		public static AsyncOperation LoadLevelAsync(string name) {
			AsyncOperation op = new AsyncOperation();
			PlayerLoop.RequestLoad(name, op);
			return op;
		}
		public static void OpenURL(string url) {
			s_LastURL = url;
			Console.Out.WriteLine("OpenURL: " + url);
		}
		public static void Quit() {
			Host.QuitRequested = true;
			PlayerLoop.SendAll(true, false);
		}

		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string dataPath { get { return persistentDataPath; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static string unityVersion { get { return "4.0.0"; } }

		internal static void ResetState() { s_LoadedLevelName = null; s_LastURL = null; ExternalCallHandler = null; targetFrameRate = -1; }
	}
}
