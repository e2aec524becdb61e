// Stand-in for Unity's Rect: a 2D rectangle (x, y, width, height), e.g. an NGUI sprite's outer rectangle.
namespace UnityEngine {
	public struct Rect {
		internal float x, y;
		public float width { get; internal set; }
		public float height { get; internal set; }

		internal Rect(float x, float y, float width, float height) : this() {
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}
}
