// Stand-in for Unity's Gizmos: editor-only drawing, nothing to do in the player.
namespace UnityEngine {
	public sealed class Gizmos {
		public static Color color { get; set; }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
