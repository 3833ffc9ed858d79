// Stand-in for Unity: LayerMask, a bit mask of layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		int mask;

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
	}
}
