// The one addition to Unity's API (internal): how a host program or a test drives the engine stand-in.
using System;

namespace UnityEngine {
	internal static class Host {
		internal static bool QuitRequested;

		internal static void RegisterScene(string name, Action build) { Application.s_Scenes[name] = build; }
		// One frame of 1/60 s.
		internal static void Step() { PlayerLoop.Frame(); }
		internal static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		internal static void SetMouse(Vector3 position, bool buttonDown) { Input.SetMouse(position, buttonDown); }
		internal static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		internal static void Pause(bool paused) { PlayerLoop.SendAll(false, paused); }
		internal static void Quit() { PlayerLoop.SendAll(true, false); }

		// Destroys everything and resets Time, Input, Physics, PlayerPrefs and Resources; registered scenes stay.
		internal static void Reset() {
			PlayerLoop.ResetState();
			Time.ResetState();
			Input.ResetState();
			Resources.ResetState();
			Physics.ResetState();
			PlayerPrefs.ResetState();
			Application.ResetState();
			Debug.s_ErrorCount = 0; Debug.s_LastException = null;
			QuitRequested = false;
		}
	}
}
