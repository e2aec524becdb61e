// Stand-in for Unity's LayerMask: a bit mask of physics layers that converts to and from int.
namespace UnityEngine {
	public struct LayerMask {
		int mask;

		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.mask = intVal; return m; }
	}
}
