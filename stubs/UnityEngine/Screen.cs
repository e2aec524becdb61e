// Stand-in for Unity's Screen: a fixed 960x640 display (the host may change it).
namespace UnityEngine {
	public sealed class Screen {
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 640;
	}
}
