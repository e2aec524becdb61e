// Stand-in for Unity's Input (keys, mouse, touches) and Touch/TouchPhase/KeyCode: the host feeds the state
// between frames; Down/Up edges and touches last for the one frame that follows.
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode {
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53,
		A = 97, D = 100, F = 102, G = 103, H = 104, J = 106, K = 107, L = 108, M = 109, N = 110, P = 112, S = 115,
		T = 116, W = 119, Y = 121,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	/// <summary>
	/// Unity's TouchPhase also has Stationary = 2, which this stub leaves out, so a touch here is
	/// never reported as held still.
	/// </summary>
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

	public struct Touch {
		Vector2 m_Position;
		TouchPhase m_Phase;
		internal Touch(Vector2 position, TouchPhase phase) { m_Position = position; m_Phase = phase; }
		public Vector2 position { get { return m_Position; } }
		public TouchPhase phase { get { return m_Phase; } }
	}

	public sealed class Input {
		static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>();
		static bool s_Mouse, s_MouseDown, s_MouseUp;
		static Vector3 s_MousePosition;
		static Touch[] s_Touches = new Touch[0];

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
		/// <summary>
		/// Only the left button (0) is tracked here, for this and GetMouseButtonUp, so buttons 1
		/// and 2 always give false; Unity reports them as well.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;	// the host feeds touches and mouse apart
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch GetTouch(int index) { return s_Touches[index]; }

		internal static void SetKey(KeyCode key, bool down) {
			if (down && s_Held.Add(key)) s_Down.Add(key);
			else if (!down && s_Held.Remove(key)) s_Up.Add(key);
		}
		internal static void SetMouse(Vector3 position, bool buttonDown) {
			s_MousePosition = position;
			if (buttonDown && !s_Mouse) s_MouseDown = true;
			if (!buttonDown && s_Mouse) s_MouseUp = true;
			s_Mouse = buttonDown;
		}
		internal static void SetTouches(Touch[] touches) { s_Touches = touches ?? new Touch[0]; }

		// End of a frame: the edges and the touches of that frame are over.
		internal static void EndFrame() {
			s_Down.Clear(); s_Up.Clear(); s_MouseDown = s_MouseUp = false;
			if (s_Touches.Length > 0) s_Touches = new Touch[0];
		}
		internal static void ResetState() {
			EndFrame(); s_Held.Clear(); s_Mouse = false; s_MousePosition = Vector3.zero; multiTouchEnabled = true; simulateMouseWithTouches = true;
		}
	}
}
